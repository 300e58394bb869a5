/*
 * Base class for pooled GameObjects. Awake collects every MonoBehaviour on the same GameObject
 * that implements IPoolable, including the subclass itself. Spawn and Despawn then set the
 * GameObject's active state and call OnSpawn or OnDespawn on each collected component.
 * GameObjectPool calls Spawn and Despawn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melmera {
    public abstract class AbsPoolableGO : MonoBehaviour, IPoolable {

        #region Atributtes

        private int m_componentsLen;
        private List<IPoolable> m_components = new List<IPoolable>();

        #endregion // Atributtes

        #region Methods

        public abstract void OnSpawn();
        public abstract void OnDespawn();


        /// <summary>
        /// The list is built only here, so IPoolable components added after Awake never receive
        /// callbacks.
        /// </summary>
        protected virtual void Awake() {
            var scripts = GetComponents<MonoBehaviour>();

            for(int i = 0, imax = scripts.Length; i < imax; ++i) {
                if(scripts[i] is IPoolable) {
                    m_components.Add(scripts[i] as IPoolable);
                }
            }

            m_componentsLen = m_components.Count;
        }

        public void Spawn() {
            // Activating first matters for an instance that was inactive since it was
            // instantiated. Its Awake runs during SetActive, so the list is filled before the loop
            // reads m_componentsLen.
            if(!activeSelf) {
                gameObject.SetActive(true);
            }
            for(int i = 0; i < m_componentsLen; ++i) {
                m_components[i].OnSpawn();
            }
        }

        public void Despawn() {
            if(activeSelf) {
                gameObject.SetActive(false);
            }
            for(int i = 0; i < m_componentsLen; ++i) {
                m_components[i].OnDespawn();
            }
        }

        #endregion // Methods

        #region Properties
        public bool activeSelf {
            get {
                return gameObject.activeSelf;
            }
        }

        #endregion // Properties
    }
}
