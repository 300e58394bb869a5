/*
 * Sizes a background and its texture tiling so whole tiles of m_texSize pixels cover the screen on
 * the chosen axes. It uses the PixelPerfectCamera2D scale. It runs in edit mode too, and Start
 * sizes it to the current screen.
 */
using UnityEngine;
using Melmera;

namespace Melmera {
    [AddComponentMenu("Melmera/Camera/2D Tiled Background")]
    [ExecuteInEditMode]
    public class TiledBg2D : MonoBehaviour
    {
        #region Fields

            [SerializeField] private bool m_scaleHor;
            [SerializeField] private bool m_scaleVer;
            [SerializeField] private Vector2 m_texSize = new Vector2(32, 32);
        
        #endregion // Fields

        #region Properties
            public Vector2 textureSize
            {
                get
                {
                    return m_texSize;
                }
                set
                {
                    m_texSize = value;
                }
            }

            public bool scaleHor
            {
                get { return m_scaleHor; }
                set
                {
                    m_scaleHor = value;
                }
            }

            public bool scaleVer
            {
                get { return m_scaleVer; }
                set
                {
                    m_scaleVer = value;
                }
            }

        #endregion

        void Start () {
            Resize(Screen.width, Screen.height);
        }
        
        public void Resize(int screenWidth, int screenHeight)
        {
            if(PixelPerfectCamera2D.main == null) {
                Debug.LogWarning("[TiledBg2D] No PixelPerfectCamera2D instantiated;");
                return;
            }
            
            // The tile count is rounded up: 1920 / (32 × 8) = 7.5, so 8 tiles. An axis that is not
            // scaled keeps one tile.
            var hScale = m_scaleHor ? 
                Mathf.Ceil(screenWidth / (m_texSize.x * PixelPerfectCamera2D.main.scale)) : 
                1;
            
            var vScale = m_scaleVer ?
                Mathf.Ceil(screenHeight / (m_texSize.y * PixelPerfectCamera2D.main.scale)) : 
                1;
            
            // The size is tiles times texture size, and the texture repeats once per tile. The
            // Vector3 loses z when converted to the Vector2 scale. Writing sharedMaterial affects
            // every renderer that uses the material.
            transform.localScale = new Vector3(hScale * m_texSize.x, vScale * m_texSize.y, 1);
            GetComponent<Renderer>().sharedMaterial.mainTextureScale = new Vector3(hScale, vScale, 1);
        }
    }
}
