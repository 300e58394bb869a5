/*
 * A generic base class keeps one static instance per component type T. The first component to run
 * Awake claims the slot, and later copies destroy their whole GameObject. If nothing has
 * registered yet, the instance getter searches the scene. OnDestroy frees the slot only when the
 * registered object itself is destroyed.
 */
using UnityEngine;
using Melmera;

/// <summary>
/// A Singleton class that helps you create the Singleton pattern.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// There is one field per closed generic type, so each T gets its own slot.
    /// </summary>
    protected static T m_instance;

    // ------------------------------------------------------------
    // Properties
    // ------------------------------------------------------------

    public static bool hasInstance { get { return m_instance != null; } }

    public static T instance
    {
        get
        {
            // The slot is filled lazily by a scene search; it stays null, with a warning, when no
            // T exists.
            if ( m_instance == null )
            {
                m_instance = (T) FindObjectOfType( typeof(T) );

                if ( !hasInstance && DebugU.logLevel > DebugU.LogLevel.NONE )
                    Debug.LogWarning( "Singlenton<" + typeof( T ) + "> An instance of " + typeof( T ) + " is needed in the scene, but there is none." );
            }

            return m_instance;
        }
    }

    // ------------------------------------------------------------
    // Methods
    // ------------------------------------------------------------

    protected virtual void Awake ()
    {
        InitSinglenton();
    }

    protected void InitSinglenton ( bool dontDestroy = false )
    {
        if ( !hasInstance )
        {
            // GetComponent is used because `this` is typed as Singleton<T>, not as T.
            m_instance = (T) GetComponent( typeof(T) );

            if ( dontDestroy )
                DontDestroyOnLoad( gameObject );
        }
        else if ( m_instance != this )
        {
            if ( DebugU.logLevel > DebugU.LogLevel.NONE )
                Debug.Log( "Singlenton<" + typeof( T ) + "> An instance of " + typeof( T ) + " already exist." );

            // Destroys the whole GameObject, not just this component, so other components on a
            // duplicate go too.
            Destroy( gameObject );
        }
    }

    protected virtual void OnDestroy ()
    {
        // The check keeps a destroyed duplicate from clearing the real instance.
        if ( m_instance == this )
            m_instance = null;
    }
}
