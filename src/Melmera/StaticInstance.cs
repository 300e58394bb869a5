using UnityEngine;

namespace Melmera {
    public abstract class StaticInstance<T> where T : new() {

        #region Fields

        private static T m_instance;

        #endregion // Fields

        #region Methods 

        protected StaticInstance() {
            #if UNITY_EDITOR 
            if(DebugU.enabled) {
                Debug.Log("StaticInstante<" + typeof(T).Name + "> instantiated");
            }            
            #endif
            OnInstantiated();
        }

        protected virtual void OnInstantiated() {}
        #endregion // Methods

        #region  Properties

        protected static T instance
        {
            get 
            {
                if (m_instance == null)
                    m_instance = new T ();
                return m_instance;
            }
        }
        #endregion // Properties
    }
}
