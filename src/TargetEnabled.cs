/*
 * Disables or destroys its GameObject on start when the running platform is not ticked, or when
 * the Debug flag is ticked and DebugU.enabled is false. Awake builds the chosen action from
 * m_handle, then tests the platform and the debug flag against it.
 */
using UnityEngine;
using System;
using Melmera;

[AddComponentMenu("Melmera/Tools/Target Enabled")]
public class TargetEnabled : MonoBehaviour
{
    /// <summary>
    /// Picks what happens to the object when a check fails: Disable deactivates it and Destroy
    /// removes it.
    /// </summary>
    [SerializeField] private TargetEnabledHandle m_handle;
    [SerializeField] private bool m_iOS;
    [SerializeField] private bool m_Android;
    [SerializeField] private bool m_Standalone;
    [SerializeField] private bool m_Web;
    [SerializeField] private bool m_Debug;

    public TargetEnabledHandle action
    {
        get { return m_handle; }
        set { m_handle = value; }
    }

    public bool iOS
    {
        get { return m_iOS; }
        set { m_iOS = value; }
    }

    public bool Android
    {
        get { return m_Android; }
        set { m_Android = value; }
    }

    public bool Standalone
    {
        get { return m_Standalone; }
        set { m_Standalone = value; }
    }

    public bool Web
    {
        get { return m_Web; }
        set { m_Web = value; }
    }

    public bool Debug
    {
        get { return m_Debug; }
        set { m_Debug = value; }
    }

    private void Awake()
    {
        Action onFalse = null;

        switch (m_handle)
        {
            case TargetEnabledHandle.Disable: onFalse = () => { gameObject.SetActive(false); };
                break;
            case TargetEnabledHandle.Destroy: onFalse = () => { Destroy(gameObject); };
                break;
        }

        // Platforms with no case here, such as the editor, skip this check, so only the debug
        // check can act there.
        switch (Application.platform)
        {
            case RuntimePlatform.Android: { if (!m_Android) onFalse(); }
                break;
            case RuntimePlatform.IPhonePlayer: { if (!m_iOS) onFalse(); }
                break;

            // macOS and Windows players both follow the single Standalone flag.
            case RuntimePlatform.OSXPlayer: { if (!m_Standalone) onFalse(); }
                break;
            case RuntimePlatform.WindowsPlayer: { if (!m_Standalone) onFalse(); }
                break;

            case RuntimePlatform.WebGLPlayer: { if (!m_Web) onFalse(); }
                break;
        }

        // Runs after the platform check, so an object on an allowed platform can still be removed
        // when debugging is off.
        if (m_Debug)
            if (!DebugU.enabled)
                onFalse();
    }
}
