/*
 * Per-prefab pooling. The static Spawn finds or creates a SimpleObjectPool for the prefab under a
 * container kept across scenes. That pool reuses or instantiates an instance and then calls its
 * Spawn. Instances are never destroyed; DestroyAll only despawns the live ones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melmera {

    public sealed class GameObjectPool : StaticInstance<GameObjectPool> {

        #region Atributtes
        /// <summary>
        /// Keyed by the prefab reference itself, so two prefabs with the same name still get
        /// separate pools.
        /// </summary>
        private Dictionary<AbsPoolableGO, SimpleObjectPool> m_pools;
        private Transform m_poolsContainer;
        #endregion // Atributtes

        #region Methods

        /// <summary>
        /// The pools live under one container that is kept across scene loads.
        /// </summary>
        protected override void OnInstantiated() {
            m_pools = new Dictionary<AbsPoolableGO, SimpleObjectPool>();
            m_poolsContainer = new GameObject("GameObjectPool").transform;
            Object.DontDestroyOnLoad(m_poolsContainer.gameObject);
        }

        /// <summary>
        /// Takes an instance of the prefab from its pool, which is made on the first call.
        /// </summary>
        public static AbsPoolableGO Spawn(AbsPoolableGO prefab, Vector3 position, Quaternion rotation) {
            SimpleObjectPool pool;
            if(!instance.m_pools.TryGetValue(prefab, out pool)) {
                var go = new GameObject(prefab.name);
                go.transform.parent = instance.m_poolsContainer;
                pool = go.AddComponent<SimpleObjectPool>().Init(prefab);
                instance.m_pools.Add(prefab, pool);
            }
            return pool.NextObject(position, rotation);
        }

        /// <summary>
        /// Despawns every live instance of the prefab.
        /// </summary>
        public static void DestroyAll(AbsPoolableGO prefab) {
            SimpleObjectPool pool;
            if(instance.m_pools.TryGetValue(prefab, out pool)) {
                pool.DestroyAll();
            }
        }

        #endregion // Methods

        private sealed class SimpleObjectPool : MonoBehaviour {

            #region Atributtes
            private List<AbsPoolableGO> m_pool = new List<AbsPoolableGO>();
            private AbsPoolableGO m_prefab;
            private int m_len;
            private int m_index;
            #endregion // Atributtes

            #region Methods

            public SimpleObjectPool Init(AbsPoolableGO prefab) {
                m_prefab = prefab;
                return this;
            }

            public AbsPoolableGO NextObject(Vector3 pos, Quaternion rotation) {
                AbsPoolableGO go = null;
                // Only the slot under the cursor is checked. If that instance is inactive it is
                // reused; otherwise a new one is made, even when another slot is inactive.
                if(m_len > 0 && !m_pool[m_index].gameObject.activeSelf) {
                    go = m_pool[m_index];
                    go.transform.position = pos;
                    go.transform.rotation = rotation;
                } 
                m_index++;           
                // The cursor wraps past the last slot. Example: slot 0 active, slot 1 inactive,
                // cursor 0. A call moves the cursor to 1 and appends slot 2. The next call reuses
                // slot 1. With an empty pool the cursor goes to 1 and wraps to 0.
                if(m_index > m_len - 1) {
                    m_index = 0;
                }

                if(go == null) {
                    go = CreateInstance(pos, rotation);
                }

                go.Spawn();

                return go;
            }

            public void DestroyAll() {
                for(int i = 0, imax = m_pool.Count; i < imax; ++i) {
                    // Active instances go through Despawn so their IPoolable callbacks run;
                    // inactive ones are skipped.
                    if(m_pool[i].activeSelf) {
                        m_pool[i].Despawn();
                    }
                }
            }

            private AbsPoolableGO CreateInstance(Vector3 pos, Quaternion rotation) {
                var go = Instantiate(m_prefab, pos, rotation) as AbsPoolableGO;
                // The clone is parented under this pool's GameObject and counted in m_len, which
                // bounds the cursor in NextObject.
                go.transform.parent = transform;
                m_pool.Add(go);
                m_len++;

                return go;
            }
            #endregion // Methods
            
            #region Properties
            public AbsPoolableGO prefab {
                get {
                    return m_prefab;
                }
            }

            #endregion // Properties
        }
    }
}
