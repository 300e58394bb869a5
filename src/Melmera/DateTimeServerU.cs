/*
 * Keeps a clock that a server time fetch can correct. UtcNow adds the seconds elapsed on Unity's
 * real-time counter since the last sync to a base stamp. SyncTime asks TimeU for the server time
 * from two addresses. On success the returned date becomes the base and the counter mark is reset.
 * The syncing flag blocks overlapping requests and is cleared on both outcomes.
 */
using UnityEngine;
using System;

namespace Melmera
{
    public sealed class DateTimeServerU
	{
		#region extern fields
		private static System.DateTime m_lastSyncedTime = DateTime.Now;
		/// <summary>
		/// Counter reading at the last successful sync. realAppTime subtracts it, so a stamp taken
		/// at 100 s read at 130 s gives 30 s.
		/// </summary>
		private static float m_lastSyncedFloat = UnityEngine.Time.realtimeSinceStartup;
		private static bool m_synced = false;
		private static DateTime m_syncedTime;
		private static bool m_syncing = false;
		private static Action<bool> onSyncTime;
		#endregion
		#region properties
		public static bool synced{
			get{
				return m_synced;
			}
		}

		public static bool syncing{
			get {
				return m_syncing;
			}
		}
		/// <summary>
		/// 世界协调时间
		/// </summary>
		/// <value>The UTC within seconds.</value>
		public static DateTime UtcNow {
			// Base stamp plus seconds since the last sync. Before any sync, the base is the local
			// time taken at class init, and the offset runs from class init too.
			get { 
				DateTime dt = syncedTimeStamp;
				dt = dt.AddSeconds (realAppTime);
				return dt.ToUniversalTime ();
			}
		}

		public static float realAppTime{
			get{
				return (UnityEngine.Time.realtimeSinceStartup - m_lastSyncedFloat);
			}
		}

		private static DateTime syncedTimeStamp {
			get {
				return (m_synced) ? m_syncedTime : m_lastSyncedTime;
			}
		}

		#endregion
		#region public functions
		public static void SyncTime(MonoBehaviour monoObject)
		{
			// A second call while a request is pending is dropped, so only one callback can update
			// the shared fields.
			if(syncing){
				if (DebugU.enabled)
					Debug.LogWarning ("DateTimeServerU Already in sync;");
				return;
			}



			m_syncing = true;
			string[] defaultAddresses = new string[] {
				TimeU.googleURL,
				TimeU.baiduURL
			};

			TimeU.GetServerTime (monoObject, delegate(ServerTimeResponse r) {
				if (r.success) {
					// Keeps the previous base: on the first success it is the local time, and
					// later it is the prior server date.
					m_lastSyncedTime = (m_synced) ? m_syncedTime : DateTime.Now;
					m_syncedTime = r.date;
					// Base and counter mark are replaced together, so UtcNow does not jump by the
					// time spent waiting for the reply.
					m_lastSyncedFloat = UnityEngine.Time.realtimeSinceStartup;
					m_synced = true;
					m_syncing = false;
					onSyncTime.Fire(r.success);
                    
				}else{
					m_syncing = false;
					onSyncTime.Fire(r.success);
				}
			}, defaultAddresses);
		}
		#endregion
	}
}
