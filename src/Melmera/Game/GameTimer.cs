/*
 * Counts a refilling stock, such as charges or stamina. Its value is a stored count plus the whole
 * refill intervals elapsed since the UTC stamp of the last drop from full. Init stores the
 * settings, loads the count and stamp, and starts a polling coroutine. While below max, the
 * coroutine recomputes the elapsed intervals and folds them into the count once max is reached.
 * Add, Set and Fill change the count and raise onValueChange. The component's own handler for that
 * event saves to PlayerPrefs. Add does nothing until Init has run.
 */
using UnityEngine;
using System.Collections;
using System;
using Melmera;

namespace Melmera.Game
{

	/// <summary>
	/// 游戏中的加速符/体力什么的 只有时间=可以同步的东西
	/// </summary>
	public class GameTimer : MonoBehaviour,ILoadAndSaveable
	{
		#region const
		private const string PP_VALUE = "_value";
		private const string PP_LOSTSTAMP = "_lostValueStamp";
		#endregion
		#region private fields
		private bool m_initialized = false;
		/// <summary>
		/// 数据存储位置
		/// </summary>
		private DataSaveLocation m_save;
		private string m_id;
		/// <summary>
		/// 花费了多少个周期
		/// </summary>
		private int m_passedInterval;
		/// <summary>
		/// 多少个周期回复1个符
		/// </summary>
		private int m_intervalSeconds;
		/// <summary>
		/// 刷新间隔
		/// </summary>
		private float m_updateInterval;
		/// <summary>
		/// 上限
		/// </summary>
		private int m_maxValue;
		/// <summary>
		/// 过掉的符
		/// </summary>
		private int m_value;
		private bool m_running = false;
		/// <summary>
		/// If set to true, when recovered, passed times will be cleared
		/// </summary>
		private bool m_forceMax;
		/// <summary>
		/// Time left until the next interval completes; zero when full.
		/// </summary>
		private System.TimeSpan m_remainingSpan;
		/// <summary>
		/// UTC moment the refill clock started counting.
		/// </summary>
		private System.DateTime m_lostValueTimeStamp;
		/// <summary>
		/// Scales every interval counted since the stamp, including those that had already elapsed
		/// when the multiplier changed.
		/// </summary>
		private int m_intervalMultiplier = 1;
		#endregion
		#region extern field only
		public event Action<int> onValueChange;
		#endregion
		#region properties
		/// <summary>
		/// 计时器的id
		/// </summary>
		/// <value>The identifier.</value>
		public string id{
			get { 
				return m_id;
			}
		}
		/// <summary>
		/// 当前?的数量
		/// </summary>
		/// <value>The value.</value>
		public int value{
			get { 
				// Stored count plus pending refills, e.g. 3 stored and 2 intervals elapsed gives
				// 5.
				return m_value + m_passedInterval;
			}
		}
		/// <summary>
		/// ?
		/// </summary>
		/// <value>The max value.</value>
		public int maxValue{
			get { 
				return m_maxValue;
			}
		}
		/// <summary>
		/// 回复倍频
		/// </summary>
		/// <value>The interval multiplier.</value>
		public int intervalMultiplier{
			get { 
				return m_intervalMultiplier;
			}
			set { 
				m_intervalMultiplier = value;
			}
		}

		public TimeSpan remainingSpan {
			get { 
				return m_remainingSpan;
			}
		}

		public DateTime lostValueTimeStamp {
			get { 
				return m_lostValueTimeStamp;
			}
		}

		#endregion

		#region Init
		public GameTimer Init(string id,TimeSpan interval,int maxValue, bool forceMax)
		{
			return this.Init (id, interval, maxValue, forceMax, 0.5f);
		}

		public GameTimer Init(string id,TimeSpan interval,int maxValue, bool forceMax,float updateInterval)
		{
			return this.Init (id, interval, maxValue, forceMax, updateInterval, DataSaveLocation.LOCAL);
		}

		/// <summary>
		/// 初始化计时器
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="interval">Interval.</param>
		/// <param name="maxValue">Max value.</param>
		public GameTimer Init(string id, TimeSpan interval, int maxValue, bool forceMax, float updateInterval, DataSaveLocation saveLocation)
		{
			if (m_initialized) {
				if (DebugU.logLevel > DebugU.LogLevel.NONE)
					Debug.LogWarning ("GameTimer is already initialized");
				return this;
			}
			this.m_id = id;
			//turn seconds
			this.m_intervalSeconds = (int)interval.TotalSeconds;
			this.m_maxValue = maxValue;
			this.m_forceMax = forceMax;
			this.m_updateInterval = updateInterval;
			this.m_save = saveLocation;

			// Subscribing here makes every change raise a save.
			this.onValueChange += OnValueChange;

			// Loading before the coroutine starts means the first tick measures from the stored
			// stamp.
			LoadData ();

			StartCoroutine (UpdateEnumerator());
			m_initialized = true;
			if (DebugU.logLevel > DebugU.LogLevel.NONE)
				Debug.Log ("GameTimer(" + m_id + ") Initialized;");
			return this;
		}
		#endregion

		#region Enumerator + Events + monoFunction
		private IEnumerator UpdateEnumerator(){
			// If OnEnable already started a loop, this start ends at once, so only one loop polls.
			if (m_running)
				yield break;
			m_running = true;
			while (true) {
				//check time length   if:long   then: add to value
				if (m_value < m_maxValue) {
					TimeSpan passedSpan = DateTime.UtcNow - m_lostValueTimeStamp;
					// Clamped so that very long gaps still fit in an int before the cast.
					int passedSeconds = (int)Math.Min (passedSpan.TotalSeconds, int.MaxValue);

					try{
						// E.g. interval 60, 150 s elapsed, multiplier 2: 150/60 = 2, times 2 gives
						// 4 refills.
						m_passedInterval = checked((passedSeconds / m_intervalSeconds) * m_intervalMultiplier);
					}catch(OverflowException){
						m_value = m_maxValue;
					}
					// E.g. interval 60, 150 s elapsed: 60 - 30 - 1 = 29 s until the next refill.
					m_remainingSpan = new System.TimeSpan(0,0,m_intervalSeconds - passedSeconds%m_intervalSeconds - 1);

					//If time exceeds
					if(value >= m_maxValue){
						m_value = m_maxValue;
						m_passedInterval = 0;
						m_remainingSpan = new TimeSpan ();
					}

					if (DebugU.logLevel > DebugU.LogLevel.NONE)
						Debug.Log (m_id + ": it's been " +
							passedSpan + 
							" since value dropped from full (now " + 
							m_value + "). " +
							m_passedInterval + " reloads. Left: " +
							value + ". next reload:" +
							m_remainingSpan +
							" s.");
				}
				yield return new WaitForSeconds (m_updateInterval);
			}
		}

		private void OnValueChange(int value)
		{
			SaveData ();
			if (DebugU.logLevel > DebugU.LogLevel.NONE)
				Debug.Log (m_id + ";Value changed: " + (m_value - value) + " + " + value + " = " + m_value + " passed:" + m_passedInterval + " value:" + this.value);
		}

		void OnEnable(){
			StartCoroutine (UpdateEnumerator ());
		}

		void OnDisable(){
			// Clearing m_running lets a later OnEnable start a fresh loop.
			StopAllCoroutines ();
			m_running = false;
		}
		#endregion

		#region public functions
		/// <summary>
		/// 添加符
		/// </summary>
		/// <param name="value">Value.</param>
		public void Add(int value){
			if (value == 0 || !m_initialized)
				return;

			// The loss stamp moves only when dropping from full or above. A further loss while below
			// full keeps the refill clock running from the first loss.
			if(value < 0 && m_value >= m_maxValue )
				m_lostValueTimeStamp = DateTime.UtcNow;

			m_value += value;
			if (this.value >= m_maxValue) {
				// With forceMax the count is clamped. Otherwise the pending refills are added on
				// top, e.g. max 5, stored 3, 1 pending, Add(2): forceMax gives 5, else 6.
				if (m_forceMax)
					m_value = m_maxValue;
				else
					m_value += m_passedInterval;
				// Reaching full restarts the stamp so that no refills accrue until the next drop.
				m_lostValueTimeStamp = DateTime.UtcNow;
				m_passedInterval = 0;
				m_remainingSpan = new TimeSpan ();
			}

			onValueChange.Fire (value);
		}
		/// <summary>
		/// set符
		/// </summary>
		/// <param name="value">Value.</param>
		public void Set(int value){
			// Old total, so the event receives the change, e.g. setting a total of 4 to 7 reports
			// 3. Set neither checks Init nor clamps to max.
			int dif = this.value;
			m_value = value;
			m_lostValueTimeStamp = DateTime.UtcNow;
			m_passedInterval = 0;
			m_remainingSpan = new TimeSpan ();

			onValueChange.Fire (value - dif);
		}
		/// <summary>
		/// 补完
		/// </summary>
		public void Fill(){
			if (this.value >= maxValue)
				return;
			// Going through Add makes reaching max reset the stamp and the pending count.
			Add (maxValue - this.value);
		}
		#endregion
		#region LoadAndSave
		private void LoadData(){
			switch (m_save) {
				case DataSaveLocation.LOCAL: 
				{
					// A missing key starts the timer full.
					m_value = PlayerPrefs.GetInt (m_id + PP_VALUE, m_maxValue);
					DateTime dTime = DateTime.UtcNow;
					// If parsing fails, TryParse writes DateTime.MinValue to dTime, replacing the
					// UtcNow default.
					DateTime.TryParse (PlayerPrefs.GetString (m_id + PP_LOSTSTAMP),out dTime);
					m_lostValueTimeStamp =  dTime;
					break;
				}
				default:{
					break;
				}
			}
		}

		private void SaveData(){
			// Only LOCAL is persisted; other locations neither save nor load.
			switch (m_save) {
				case DataSaveLocation.LOCAL: 
				{
					PlayerPrefs.SetInt (m_id + PP_VALUE, m_value);
					PlayerPrefs.SetString (m_id + PP_LOSTSTAMP, m_lostValueTimeStamp.ToString());
					break;
				}
				default:{
					break;
				}
			}
		}
		#endregion
	}
}
