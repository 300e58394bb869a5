/*
 * Shows a frames-per-second and milliseconds label along the bottom of the screen. The static
 * calls go through the lazily created StaticInstance, whose construction builds a hidden
 * FPSDisplayObject. That MonoBehaviour smooths the frame time, refreshes the text once per
 * interval and draws it in OnGUI. Deactivating its GameObject stops both.
 */
using UnityEngine;

namespace Melmera {
    public sealed class FPSDisplay : StaticInstance<FPSDisplay> {

        #region Fields

        FPSDisplayObject m_current;

        #endregion // Fields

        #region Methods

        /// <summary>
        /// The display lives on its own GameObject, kept across scene loads and hidden at first.
        /// </summary>
        protected override void OnInstantiated() {
            m_current = new GameObject("FPSDisplay").AddComponent<FPSDisplayObject>();
            Object.DontDestroyOnLoad(m_current.gameObject);
            m_current.Show(false);
        }

        public static void Show(bool value) {
            instance.m_current.Show(value);
        }

        public static void Show(bool value, float interval) {
            instance.m_current.Show(value, interval);
        }

        public static void UpdateDisplay() {
            instance.m_current.UpdateDisplay();
        }

        #endregion // Methods

        private sealed class FPSDisplayObject : MonoBehaviour {

            #region Fields

            public float updateInterval { get { return m_interval; } set { m_interval = value; } }
            private float m_interval = 0.21f;
            private float m_delay, m_deltaTime;
            private string m_fps;
            private Rect m_rect;
            private GUIStyle m_style;

            #endregion // Fields

            #region Methods

            private void Update() {
                float dt = Time.unscaledDeltaTime;
                // Exponential average that moves a tenth of the way toward each new frame time.
                // From 0.016, a 0.02 frame gives 0.0164, shown as 60.98 fps and 16.40 ms.
                m_deltaTime += (dt - m_deltaTime) * 0.1f;

                m_delay -= dt;
                // m_delay starts at 0, so the first Update fills the text at once. After that the
                // text refreshes every m_interval seconds of unscaled time.
                if(m_delay <= 0) {
                    m_fps = "[fps: " + (1.0f / m_deltaTime).ToString("f2") + " ms:" + (m_deltaTime * 1000.0f).ToString("f2") + "]";
                    m_delay = m_interval;
                }
            }

            private void OnGUI() {
                GUI.Label(m_rect, m_fps, m_style);
            }

            public void Show(bool value) {
                Show(value, m_interval);
            }

            public void Show(bool value, float interval) {
                gameObject.SetActive(value);

                if(value) {
                    m_interval = interval;
                    UpdateDisplay();
                }
            }

            public void UpdateDisplay() {
                m_style = new GUIStyle();
                m_style.alignment = TextAnchor.MiddleRight;
                m_style.normal.textColor = Color.green;

                int w = Screen.width, h = Screen.height;

                // With integer division the font is 2/75 of the screen height, for example 28
                // pixels at 1080. The rect spans the full width in the bottom fontSize pixels. It
                // is recomputed only when UpdateDisplay runs, which Show(true) does.
                int fontSize = h * 2 / 75;

                m_rect = new Rect(0, h - fontSize, w, fontSize);

                m_style.fontSize = fontSize;
            }

            #endregion // Methods
        }
    }
}
