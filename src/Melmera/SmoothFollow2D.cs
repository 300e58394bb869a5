/*
 * 2D camera follow that moves only x and y and keeps the z read in Awake. It snaps to the target,
 * or eases each axis once the gap exceeds that axis's margin. With both a limit collider and a
 * camera set, it clamps so the view stays inside the collider's bounds. It moves the assigned
 * camera's transform, or its own.
 */
using UnityEngine;


namespace Melmera {
    [AddComponentMenu("Melmera/Camera/2D SmoothFollow")]
    public class SmoothFollow2D : MonoBehaviour {

        #region Fields

        [SerializeField] private Transform m_target;
        [SerializeField] private Vector2 m_margin = Vector2.one;
        [SerializeField] private bool m_smooth = true;
        [SerializeField] private Vector2 m_smoothSpeed = Vector2.one * 4;
        [SerializeField] private Camera m_camera;
        [SerializeField] private BoxCollider2D m_cameraLimit;

        private bool m_following = true;

        /// <summary>
        /// Copy of the limit collider's bounds, taken in Start and SetCameraLimit. Later moves or
        /// resizes of the collider are not reflected.
        /// </summary>
        private Bounds m_bounds;
        private Transform m_t;

        #endregion // Fields

        #region Methods

        private void Awake()
        {
            m_t = (m_camera != null) ? m_camera.transform : transform;
            z = m_t.position.z;
        }

        private void Start()
        {
            if (hasBounds)
            {
                m_bounds = m_cameraLimit.bounds;
            }
        }

        public void LateUpdate()
        {
            float x = m_t.position.x;
            float y = m_t.position.y;

            if(isFollowing)
            {
                if (m_smooth)
                {
                    // Within the margin the axis stays put, so the camera can rest up to the
                    // margin away from the target.
                    if (Mathf.Abs(x - m_target.position.x) > m_margin.x)
                        x = Mathf.Lerp(x, m_target.position.x, m_smoothSpeed.x * Time.deltaTime);

                    if (Mathf.Abs(y - m_target.position.y) > m_margin.y )
                        y = Mathf.Lerp(y, m_target.position.y, m_smoothSpeed.y * Time.deltaTime);
                } else
                {
                    x = m_target.position.x;
                    y = m_target.position.y;
                }

                if(hasBounds) {
                    // Half the view width. At size 5 on a 16:9 screen it is about 8.89, so bounds
                    // from 0 to 40 keep x between about 8.89 and 31.11.
                    float camHorSize = m_camera.orthographicSize * ((float)Screen.width / Screen.height);
                    x = Mathf.Clamp(x, m_bounds.min.x + camHorSize, m_bounds.max.x - camHorSize);
                    y = Mathf.Clamp(y, m_bounds.min.y + m_camera.orthographicSize, m_bounds.max.y - m_camera.orthographicSize);
                }

                m_t.position = new Vector3(x, y, z);
            }
        }

        public void SetCameraLimit(BoxCollider2D cameraLimit) {
            m_cameraLimit = cameraLimit;
            if(hasBounds) {
                m_bounds = m_cameraLimit.bounds;
            }
        }
        #endregion // Methods

        #region Properties
        public bool isFollowing {
            get {
                return m_following && m_target != null;
            }
            set {
                // Following cannot be turned on without a target, and assigning a target
                // afterwards does not turn it back on.
                m_following = m_target == null ? false : value;
            }
        }

        public bool hasBounds {
            get {
                return m_cameraLimit != null && m_camera != null;
            }
        }

        public Transform target
        {
          get {
            return m_target;
          }
          set {
            m_target = value;
          }
        }
        public float z{ get; set; }

        #endregion // Properties
    }
}
