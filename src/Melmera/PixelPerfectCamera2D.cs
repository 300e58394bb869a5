/*
 * Sets an orthographic camera's size so the native resolution fills the screen along height or
 * width. Resize computes the ratio of screen pixels to native pixels. It then divides the screen
 * extent by base pixels-to-units times that ratio. It runs in Awake and must be called again after
 * a screen size change. Awake sets main, OnDestroy clears it, and TiledBg2D reads scale from it.
 */
using UnityEngine;

namespace Melmera {
    [RequireComponent(typeof(Camera))]
    [AddComponentMenu("Melmera/Camera/2D Pixel Perfect Camera")]
    public class PixelPerfectCamera2D : MonoBehaviour {

        #region Enums
            public enum BasedOn {
                height,
                width
            }
        #endregion // Enums

        #region  Fields
            [SerializeField] private BasedOn m_basedOn;
            private static PixelPerfectCamera2D m_main;
            [SerializeField] private Vector2 m_nativeResolution = new Vector2(240, 160);
            /// <summary>
            /// Overwritten by Resize and not necessarily whole: 720 screen pixels over 160 native
            /// gives 4.5.
            /// </summary>
            [SerializeField] private float m_scale = 1;
            [SerializeField] private float m_pixelsToUnits = 1;
        #endregion // Fields

        #region  Properties
            public BasedOn basedOn
            {
                get
                {
                    return m_basedOn;
                }
                set
                {
                    m_basedOn = value;
                }
            }

            public Vector2 nativeResolution
            {
                get
                {
                    return m_nativeResolution;
                }
                set
                {
                    m_nativeResolution = value;
                }
            }

            public float basePixelToUnits
            {
                get
                {
                    return m_pixelsToUnits;
                }
                set
                {
                    m_pixelsToUnits = value;
                }
            }

            public float pixelsToUnits {
                get
                {
                    return m_pixelsToUnits * m_scale;
                }
            }

            public float scale
            {
                get
                {
                    return m_scale;
                }
            }

            public static PixelPerfectCamera2D main
            {
                get
                {
                    if(m_main == null)
                    {
                        // Searched in the scene when no Awake has set it yet. Stays null if the
                        // scene has none.
                        m_main = FindObjectOfType<PixelPerfectCamera2D>();
                    }
                    if(m_main == null)
                    {
                        Debug.LogWarning("PixelPerfectCamera2D already exist in the scene");
                    }
                    return m_main;
                }
            }
        #endregion // Properties

        #region Methods

            private void Awake()
            {
                m_main = this;
                Resize();
            }

            public void Resize()
            {
                var cameraInstance = GetComponent<Camera>();
                // A perspective camera is left untouched, and m_scale keeps its last value.
                if(cameraInstance.orthographic)
                {
                    var width = Screen.width;
                    var height = Screen.height;

                    switch(m_basedOn)
                    {
                        case BasedOn.height:
                            // Example at 720 pixels high, native 160, base 1: scale is 4.5 and the
                            // size is 360 / 4.5 = 80. The view is then 160 units tall.
                            m_scale = height / m_nativeResolution.y;
                            cameraInstance.orthographicSize = (height / 2f) / pixelsToUnits;
                            break;

                        case BasedOn.width:
                            m_scale = width / m_nativeResolution.x;
                            // orthographicSize is half the view height, so dividing by aspect
                            // fixes the width instead. Example: 1920 over 240 gives scale 8, and
                            // the half-width is 960 / 8 = 120 units.
                            cameraInstance.orthographicSize = (width / 2f) / pixelsToUnits / cameraInstance.aspect;
                            break;
                        default:
                            break;
                    }
                }
            }

            private void OnDestroy()
            {
                m_main = null;
            }
        #endregion // Methods
    }
}
