/*
 * Static LoadScene calls record the target scene (by name or build index), the active scene's name
 * and an optional transition type in static fields, mark a load as running, then additively load
 * the loader scene. The SceneLoader in that scene picks up those statics in Awake and Start,
 * because the request is made before that instance exists. It plays the transition forward, makes
 * the loader scene active and unloads the previous scene. It then waits for unused assets to
 * unload and for the target to load additively, while UpdateLoader reports progress every frame.
 * At the end it activates the target, plays the transition backward, unloads the loader scene and
 * clears the loading flag.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Melmera;

/// <summary>
/// A Singleton instance of the SceneLoader manager. It handles scene loading.
/// </summary>
[AddComponentMenu("Melmera/Managers/Scene Loader (Singleton)")]
public class SceneLoader : Singleton<SceneLoader>
{
    /// <summary>
    /// Name of the intermediate scene; it is loaded and looked up by this name, and LoadScene
    /// refuses it as a target so the loader never loads itself.
    /// </summary>
    const string LOADERLEVEL = "SceneLoader";

    // ------------------------------------------------------------

    static string m_lastSceneName;
    /// <summary>
    /// Start uses the name whenever it is non-empty and falls back to the index otherwise;
    /// ResetTargets returns both to "" and -1 after each load.
    /// </summary>
    static string m_targetSceneName;
    static int    m_targetSceneIndex;

    /// <summary>
    /// Only read in Awake, which matches it against the exact runtime type of each transition, so a
    /// subclass of the requested type is not picked.
    /// </summary>
    static Type m_transitionType;

    /// <summary>
    /// True from the moment LoadScene starts the loader scene until OnTransisionFinish; while it is
    /// set, further LoadScene calls are rejected.
    /// </summary>
    static bool m_loading;

    // ------------------------------------------------------------

    [SerializeField] bool  m_smoothProgress = true;
    /// <summary>
    /// Fraction of the remaining gap closed per second of unscaled time; at 60 fps, 4.2 closes
    /// about 7% of the gap each frame (4.2 / 60 = 0.07).
    /// </summary>
    [SerializeField] float m_smoothFactor   = 4.2f;

    /// <summary>
    /// Only ever rises, is capped at rawProgress and snaps to 1 above 0.99; it is advanced only by
    /// UpdateLoader.
    /// </summary>
    float m_smoothedProgress;


    /// <summary>
    /// Slot 0 holds the unused-asset unload and slot 1 the target scene load; rawProgress averages
    /// both slots.
    /// </summary>
    AsyncOperation[] m_operations;
    int              m_operationsCount;

    /// <summary>
    /// Kept so the loader scene can be made active while the previous scene is unloaded, and
    /// unloaded itself at the end.
    /// </summary>
    Scene m_scene;

    SceneLoaderTransition m_transition;
    /// <summary>
    /// Set by OnStartTransitionFinish; Start polls it every frame before starting any asset or
    /// scene operation.
    /// </summary>
    bool                  m_startTransitionEnded;

    // ------------------------------------------------------------

    protected override void Awake ()
    {
        // Called without dontDestroy, so the instance goes away when the loader scene is unloaded,
        // and OnDestroy then clears the static instance.
        InitSinglenton();

        // Fixed at two because rawProgress divides by this count; a third operation would need a
        // slot here.
        m_operationsCount = 2;
        m_operations      = new AsyncOperation[m_operationsCount];

        // Find the transition of the specified loader
        if ( m_transitionType != null )
        {
            // If no transition has the requested type, m_transition stays null and the load runs
            // without any transition.
            var transitions = FindObjectsOfType<SceneLoaderTransition>();
            for ( int i=0, t=transitions.Length; i < t; i++ )
            {
                if ( m_transitionType == transitions[i].GetType() )
                {
                    m_transition = transitions[i];
                    break;
                }
            }
        }

        // Looked up by name because this component is expected to live in the loader scene.
        m_scene = SceneManager.GetSceneByName( LOADERLEVEL );
    }

    // ------------------------------------------------------------

    IEnumerator Start ()
    {
        // Starts the forward transition and the progress coroutine; with no transition,
        // OnStartTransitionFinish runs at once, so the wait below ends immediately.
        OnStart();

        while ( !m_startTransitionEnded )
            yield return null;

        // Runs after the previous scene has been unloaded, so that scene's assets can be released.
        m_operations [0] = Resources.UnloadUnusedAssets();
        while ( !m_operations [0].isDone )
            yield return new WaitForFixedUpdate ();

        // Necessary to avoid stuck system
        yield return new WaitForEndOfFrame();

        // Load target scene
        if ( string.IsNullOrEmpty( m_targetSceneName ) )
        {
            // Index path: taken only when no name was stored.
            m_operations[1] = SceneManager.LoadSceneAsync( m_targetSceneIndex, LoadSceneMode.Additive );
        }
        else
        {
            m_operations[1] = SceneManager.LoadSceneAsync( m_targetSceneName, LoadSceneMode.Additive );
        }

        while ( !m_operations [ 1 ].isDone )
            yield return new WaitForFixedUpdate ();

        // With smoothing, the finish waits until the eased value reaches 1, which UpdateLoader
        // forces once it passes 0.99 after both operations are done.
        if ( m_smoothProgress )
        {
            while ( progress < 1f )
                yield return null;
        }
        else
        {
            // Necessary to avoid stuck system
            yield return new WaitForEndOfFrame();   
        }

        OnLoadFinish();
    }

    // ------------------------------------------------------------

    void OnStart ()
    {
        // Play the preloader transition and notify when it's finished, if it has one
        if ( hasTransition )
            m_transition.PlayForward( OnStartTransitionFinish );
        else
            OnStartTransitionFinish();

        // Started by its string name so that OnLoadFinish can stop it by the same name.
        StartCoroutine( "UpdateLoader" );
    }

    /// <summary>
    /// The target is made active before the loader scene is unloaded, so it never ends up as the
    /// active scene being unloaded.
    /// </summary>
    void OnLoadFinish ()
    {
        // Change the active scene: the target by name, or by build index when no name was stored
        SceneManager.SetActiveScene( string.IsNullOrEmpty( m_targetSceneName ) ? SceneManager.GetSceneByBuildIndex( m_targetSceneIndex ) : SceneManager.GetSceneByName( m_targetSceneName ) );

        // Progress notifications stop here, even though the backward transition may still be
        // playing.
        StopCoroutine( "UpdateLoader" );

        // Play the start transition and unload the loader scene when finished, if it has one
        if ( hasTransition )
            m_transition.PlayBackward( OnTransisionFinish );
        else
            OnTransisionFinish();

        // Runs straight after starting the backward transition; m_loading stays true until
        // OnTransisionFinish, so no new load can reuse the cleared targets meanwhile.
        ResetTargets();
    }

    void OnStartTransitionFinish ()
    {
        // Fetched before the active scene changes, while m_lastSceneName still names the scene the
        // load began from.
        var lastScene = SceneManager.GetSceneByName( m_lastSceneName );

        /* 
        It's necessary to change the active scene to the loader scene temporarily,
        since Unity doesn't allow to unload the current active scene; */
        SceneManager.SetActiveScene( m_scene );

        // Notify that the last scene will be unloaded
        ActionExtensions.Fire( onWillUnloadLastScene, lastScene );

        // Unload load last scene
        SceneManager.UnloadScene( lastScene.name );

        // Releases the wait at the top of Start, which then begins the asset unload and the target
        // load.
        m_startTransitionEnded = true;
    }

    void OnTransisionFinish ()
    {
        // Notify that the finish transition has ended
        ActionExtensions.Fire( onFinishTransitionEnd );

        // Unloads the scene that contains this component, which ends the loader's life.
        SceneManager.UnloadScene( m_scene.name );

        // Cleared only after the loader scene unload has been issued, so a new LoadScene cannot
        // start the loader scene while the old one is still loaded.
        m_loading = false;

        GC.Collect();
    }

    /// <summary>
    /// Loops forever; only StopCoroutine in OnLoadFinish ends it.
    /// </summary>
    IEnumerator UpdateLoader ()
    {
        while ( true )
        {
            // Example: smoothed 0.2, raw 0.6, dt 0.016, factor 4.2 gives 0.2 + 0.4 × 0.0672 ≈
            // 0.227.
            if ( m_smoothProgress && m_smoothedProgress < rawProgress && m_smoothedProgress < 1f )
            {
                m_smoothedProgress += ( ( rawProgress - m_smoothedProgress ) * Time.unscaledDeltaTime * m_smoothFactor );
                
                // To not pass the raw progress
                if ( m_smoothedProgress > rawProgress )
                    m_smoothedProgress = rawProgress;

                // To avoid the loader to end up in 0.99999f value;
                if ( m_smoothedProgress > .99f )
                        m_smoothedProgress = 1f;
            }

            // Notify progress
            ActionExtensions.Fire( onUpdateLoader, progress );

            yield return null;
        }
    }

    void ResetTargets ()
    {
        m_targetSceneIndex = -1;
        m_targetSceneName  = "";
    }

    // ------------------------------------------------------------

    #region Loader Methods
    //=============================================================================
    // Loader Methods
    //=============================================================================

    /// <summary>
    /// Load next level with a default transition.
    /// </summary>
    /// <param name="sceneName">The scene name.</param>
    public static void LoadScene ( string sceneName )
    {
        // A null transition type means Awake looks for no transition at all.
        LoadScene( sceneName, null );
    }

    /// <summary>
    /// Load next level with a default transition.
    /// </summary>
    /// <param name="sceneName">The scene index.</param>
    public static void LoadScene ( int sceneIndex )
    {
        LoadScene( sceneIndex, null );
    }

    /// <summary>
    /// Load next level with a specific transition type.
    /// </summary>
    /// <param name="sceneName">The scene name.</param>
    /// <param name="transitionType">The transition type class.</param>
    public static void LoadScene ( string sceneName, Type transitionType )
    {
        // Rejected because loading the loader scene as a target would nest a second loader.
        if (  sceneName == LOADERLEVEL )
        {
            if ( DebugU.logLevel > DebugU.LogLevel.NONE )
                Debug.LogError( "Invalid operation, you can't call the Loader to load the Loader scene;" );

            return;
        }

        if (  !string.IsNullOrEmpty( sceneName ) )
        {
            // -1 fills the index slot; the core overload stores only the name.
            LoadScene( -1, sceneName, transitionType );
        }
        else
        {
            Debug.LogError( "Scene name to be loaded is null;" );
        }
    }

    /// <summary>
    /// Load next level with a specific transition type.
    /// </summary>
    /// <param name="sceneIndex">The scene index.</param>
    /// <param name="transitionType">The transition type class.</param>
    public static void LoadScene ( int sceneIndex, Type transitionType )
    {
        // Checked against the build settings here, since the core overload does no range check.
        if ( sceneIndex >= 0 && sceneIndex < SceneManager.sceneCountInBuildSettings )
        {
            LoadScene( sceneIndex, null, transitionType );
        }
        else
        {
            if ( DebugU.logLevel > DebugU.LogLevel.NONE )
                Debug.LogError( "Scene index to be loaded is out of range;" );
        }
    }

    /// <summary>
    /// Stores only one of the two targets; the other keeps its reset value of "" or -1.
    /// </summary>
    static void LoadScene ( int sceneIndex, string levelName, Type transitionType )
    {
        if ( m_loading )
        {
            if ( DebugU.logLevel > DebugU.LogLevel.NONE )
                Debug.LogWarning( "There is another Loader operation running and another can't be started;" );

            return;
        }

        if ( !string.IsNullOrEmpty( levelName ) )
        {
            m_targetSceneName = levelName;
        }
        else
        {
            m_targetSceneIndex = sceneIndex;
        }
            
        // Recorded now, because once the loader scene loads, OnStartTransitionFinish unloads the
        // scene with this name.
        m_lastSceneName = SceneManager.GetActiveScene().name;
        m_transitionType = transitionType;
        m_loading = true;

        // Additive, so the current scene stays loaded until the forward transition has finished.
        SceneManager.LoadSceneAsync( LOADERLEVEL, LoadSceneMode.Additive );
    }

    /// <summary>
    /// Force the Loader to enter in step of loading the scene desired by index.
    /// Be aware that the Loader will Unload the current active scene somewhere during the process;
    /// TIP: Use callback: SceneLoader.instance.onWillUnloadLastScene to save some context before the scene is unloaded.
    /// </summary>
    /// <param name="sceneIndex">The scene index.</param>
    public static void ForceSetTarget ( int sceneIndex )
    {
        ForceSetTarget( sceneIndex, null, null );
    }

    /// <summary>
    /// Force the Loader to enter in step of loading the scene desired by index with a specific transition.
    /// Be aware that the Loader will Unload the current active scene somewhere during the process;
    /// TIP: Use callback: SceneLoader.instance.onWillUnloadLastScene to save some context before the scene is unloaded.
    /// </summary>
    /// <param name="sceneName">The scene index.</param>
    /// <param name="transitionType">The transition type class.</param>
    public static void ForceSetTarget ( int sceneIndex, Type transitionType )
    {
        ForceSetTarget( sceneIndex, null, transitionType );
    }

    /// <summary>
    /// Force the Loader to enter in step of loading the scene desired by name.
    /// Be aware that the Loader will Unload the current active scene somewhere during the process;
    /// </summary>
    /// <param name="sceneName">The scene name.</param>
    public static void ForceSetTarget ( string sceneName )
    {
        ForceSetTarget( -1, sceneName, null );
    }

    /// <summary>
    /// Force the Loader to enter in step of loading the scene desired by name with a specific transition.
    /// Be aware that the Loader will Unload the current active scene somewhere during the process;
    /// TIP: Use callback: SceneLoader.instance.onWillUnloadLastScene to save some context before the scene is unloaded.
    /// </summary>
    /// <param name="sceneName">The scene name.</param>
    /// <param name="transitionType">The transition type class.</param>
    public static void ForceSetTarget ( string sceneName, Type transitionType )
    {
        ForceSetTarget( -1, sceneName, transitionType );
    }

    /// <summary>
    /// Does not check m_loading or start a load; it only overwrites the statics. Start reads the
    /// targets once the asset unload ends, and the transition type only in Awake, so later calls
    /// change nothing.
    /// </summary>
    static void ForceSetTarget ( int sceneIndex, string sceneName, Type transitionType )
    {
        if ( string.IsNullOrEmpty( sceneName ) )
        {
            m_targetSceneIndex = sceneIndex;
            // Cleared, since Start takes a stored name before the index.
            m_targetSceneName = null;
        }
        else
        {
            m_targetSceneName = sceneName;
        }

        m_transitionType = transitionType;
    }

    #endregion

    // ------------------------------------------------------------

    #region Properties and Callbacks
    //=============================================================================
    // Properties and Callbacks
    //=============================================================================

    public event Action<float> onUpdateLoader;
    /// <summary>
    /// Fired when the backward transition ends, before the loader scene is unloaded.
    /// </summary>
    public event Action onFinishTransitionEnd;
    /// <summary>
    /// Receives the previous scene while it is still loaded, so its state can be saved first.
    /// </summary>
    public event Action<Scene> onWillUnloadLastScene;

    // ------------------------------------------------------------

    /// <summary>
    /// The name of the loader scene.
    /// </summary>
    public static string loaderSceneName { get { return LOADERLEVEL; } }

    /// <summary>
    /// If there is a loading process running.
    /// </summary>
    public static bool loading { get { return m_loading; } }

    /// <summary>
    /// Read live each frame by UpdateLoader and progress, so changing it mid-load switches the
    /// reported value at once.
    /// </summary>
    public bool smoothProgress
    {
        get { return m_smoothProgress; }
        set { m_smoothProgress = value; }
    }

    public float smoothFactor
    {
        get { return m_smoothFactor; }
        set { m_smoothFactor = value; }
    }

    /// <summary>
    /// The raw progress without smoothing.
    /// </summary>
    public float rawProgress
    {
        // Sums both slots and divides by two, counting empty slots as 0; with slot 0 done (1) and
        // slot 1 at 0.45 the result is 0.725.
        get
        {
            float result = 0;
            for ( int n=0; n < m_operationsCount; n++ )
            {
                // If it's a operation is null so it will be ignored
                if ( m_operations[n] != null )
                    result += m_operations[n].progress;
            }

            return result / m_operationsCount;
        }
    }

    /// <summary>
    /// The progress of the current loading.
    /// </summary>
    public float progress
    {
        // Returns the eased value when smoothing is on, and the raw average otherwise.
        get
        {
            if ( !m_smoothProgress )
                return rawProgress;

            return m_smoothedProgress;
        }
    }

    bool hasTransition
    {
        // Null when no type was requested or none matched, which makes OnStart and OnLoadFinish
        // call their callbacks directly.
        get { return m_transition != null; }
    }

    #endregion
}
