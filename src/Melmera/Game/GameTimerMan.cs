/*
 * Registry of GameTimer components keyed by string id, each added to this manager's own
 * GameObject. Awake creates the dictionary only when hasInstance is false and otherwise destroys
 * this GameObject. Timers are made once with CreateTimer and then fetched or disabled by id.
 */
using System;
using UnityEngine;
using Melmera;
using System.Collections.Generic;

namespace Melmera.Game {

    [AddComponentMenu("Melmera/Managers/Game Timer Manager (God Class)", 500)]
    public class GameTimerMan : Singleton<GameTimerMan> {

        #region  Fields
        [SerializeField] private float m_timersUpdateInterval = 0.9f;
        private Dictionary<string, GameTimer> m_timers;
        #endregion // Fields

        #region Methods

        protected override void Awake() {
            if(!hasInstance) {
                InitSinglenton(true);

                m_timers = new Dictionary<string,GameTimer>();
            } else {
                Destroy(gameObject);
            }
        }

        #endregion // Methods

        #region  Properties

        public float timersUpdateInterval {
            get {
                return m_timersUpdateInterval;
            }
            set {
                m_timersUpdateInterval = value;
            }
        }
        #endregion // Properties

        public GameTimer GetTimer(string id) {
            // Fetching a timer re-enables it if DisableTimer turned it off. An unknown id returns
            // null, and a null id throws from the dictionary.
            if(m_timers.ContainsKey(id)) {
                var timer = m_timers[id];
                if(!timer.enabled) {
                    timer.enabled = true;
                }
                return timer;
            } else {
                return null;
            }
        }

        public void DisableTimer(string id) {
            if(m_timers.ContainsKey(id)) {
                m_timers[id].enabled = false;
            } else {
                if(DebugU.logLevel > DebugU.LogLevel.NONE) {
                    Debug.LogError("GameTimer(" + id + ") don't exist");
                }
            }
        }

        public void CreateTimer(string id, TimeSpan interval, int maxValue, bool forceMax) {
            if(m_timers.ContainsKey(id)) {
                if(DebugU.logLevel > DebugU.LogLevel.NONE) {
                    Debug.LogError("GameTimer with id(" + id + ") already exists");
                }
                return;
            }

            // Each timer receives the update interval current at creation. A duplicate id is
            // rejected above; it does not replace the existing timer.
            m_timers.Add(id, gameObject.AddComponent<GameTimer>().Init(id, interval, maxValue, forceMax, m_timersUpdateInterval));
        }
    }
}
