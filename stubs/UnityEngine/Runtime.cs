// Stand-in for the Unity engine (not rebuilt here): time, screen, platform, logging, saved
// preferences, yield instructions, web requests, attributes, gizmos and GUI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }

        internal static void Reset() { deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0; timeScale = 1f; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>
        /// The fullscreen argument is ignored here, so only the reported width and height change.
        /// Unity's SetResolution also switches the window between fullscreen and windowed.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum RuntimePlatform { LinuxPlayer, OSXPlayer, WindowsPlayer, IPhonePlayer, Android, WebGLPlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    /// <summary>Kept in memory for the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return m_values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return m_values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { m_values[key] = value; }
        public static void SetString(string key, string value) { m_values[key] = value; }
        public static bool HasKey(string key) { return m_values.ContainsKey(key); }
    }

    public sealed class WaitForFixedUpdate { }
    public sealed class WaitForEndOfFrame { }

    /// <summary>Yielded, it holds its coroutine while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>Waits in scaled time.</summary>
    public sealed class WaitForSeconds : CustomYieldInstruction
    {
        readonly float m_until;

        public WaitForSeconds(float seconds) { m_until = Time.time + seconds; }

        public override bool keepWaiting { get { return Time.time < m_until; } }
    }

    /// <summary>Its progress rises once a frame, over the given number of frames; then it is done.</summary>
    public class AsyncOperation : CustomYieldInstruction
    {
        readonly int m_frames;
        readonly Action m_onDone;
        int m_frame;

        internal AsyncOperation(int frames, Action onDone)
        {
            m_frames = frames;
            m_onDone = onDone;
            Player.m_operations.Add(this);
        }

        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public override bool keepWaiting { get { return !isDone; } }

        internal void Step()
        {
            if (++m_frame < m_frames) { progress = 0.9f * m_frame / m_frames; return; }
            if (m_onDone != null) m_onDone();
            progress = 1f;
            isDone = true;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Nothing is unloaded here. The operation completes on its first step with no callback,
        /// whereas Unity frees the assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(1, null); }
    }

    /// <summary>A real HTTP GET through System.Net.Http, which follows .NET's proxy setting.</summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpClient m_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task m_request;

        public WWW(string url)
        {
            this.url = url;
            m_request = Get();
        }

        public string url { get; }
        public string error { get; private set; }
        /// <summary>Upper-case names; empty on failure.</summary>
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public override bool keepWaiting { get { return !m_request.IsCompleted; } }

        async Task Get()
        {
            try
            {
                using (var response = await m_client.GetAsync(url))
                {
                    foreach (var header in response.Headers.Concat(response.Content.Headers))
                        responseHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                responseHeaders.Clear();
                error = e.Message;
            }
        }

        public void Dispose() { m_client.Dispose(); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order = 0) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped here. Unity's RangeAttribute keeps them in its public min and max
        /// fields for the Inspector slider.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>Records into Player.drawn.</summary>
    public static class Gizmos
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { Player.drawn.Add(new DrawCall { kind = "Line", points = new[] { from, to }, color = color, matrix = matrix }); }
        /// <summary>
        /// The radius is not recorded, so only the center, color and matrix can be checked. Unity
        /// draws a solid sphere of that radius in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { Player.drawn.Add(new DrawCall { kind = "Sphere", points = new[] { center }, color = color, matrix = matrix }); }
    }

    public enum TextAnchor { MiddleRight }

    public class GUIStyleState
    {
        public Color textColor = new Color(0, 0, 0);
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Records into Player.drawn.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
            Player.drawn.Add(new DrawCall { kind = "Label", rect = position, text = text, style = style, color = style.normal.textColor, matrix = Matrix4x4.identity });
        }
    }
}
