/*
 * Third-person follow camera that runs in LateUpdate, after targets move in Update. Each frame it
 * eases its yaw toward the target's yaw and its height toward target height plus m_height. It then
 * sits m_distance behind the target along that yaw and looks at it. Without a target it disables
 * itself until the target property is set.
 */
using UnityEngine;

namespace Melmera {
    [AddComponentMenu("Melmera/Camera/Smooth Follow")]
    public class SmoothFollow : MonoBehaviour {

        #region Fields

        [SerializeField] private Transform m_target;

        [SerializeField] private float m_distance = 4.0f;
        [SerializeField] private float m_height = 8.0f;

        [SerializeField] private float m_hLerpSpeed = 2f;
        [SerializeField] private float m_rotLerpSpeed = 3f;

        /// <summary>
        /// Per-frame working values; every one is reassigned each LateUpdate, so nothing carries
        /// over between frames.
        /// </summary>
        private float m_wantedRotationAngle;
        private float m_wantedHeight;

        private float m_curRotationAngle;
        private float m_curHeight;

        private Quaternion m_curRotation;
        private Transform t;

        #endregion // Fields

        #region Methods

        private void Awake()
        {
            t = transform;
        }

        private void LateUpdate()
        {
            if(!m_target) {
                if(DebugU.logLevel > DebugU.LogLevel.NONE) {
                    Debug.LogWarning("There is no target to SmoothFollow");
                }
                enabled = false;
                return;
            }

            Vector3 pos = t.position;
            m_wantedRotationAngle = m_target.eulerAngles.y;
            m_wantedHeight = m_target.position.y + m_height;
            m_curRotationAngle = t.eulerAngles.y;
            m_curHeight = pos.y;

            // The blend fraction is speed times frame time, for example 3 × 0.02 = 6% of the
            // remaining angle. LerpAngle takes the short way around, so 350° to 10° passes through
            // 0°.
            m_curRotationAngle = Mathf.LerpAngle (m_curRotationAngle, m_wantedRotationAngle, m_rotLerpSpeed * Time.deltaTime);
            m_curHeight = Mathf.Lerp (m_curHeight, m_wantedHeight, m_hLerpSpeed * Time.deltaTime);

            m_curRotation = Quaternion.Euler(0, m_curRotationAngle, 0);

            pos = m_target.position;
            pos -= m_curRotation * Vector3.forward * m_distance;
            pos.y = m_curHeight;

            t.position = pos;

            t.LookAt (m_target);
        }
        #endregion // Methods

        #region Properties
        public Transform target
        {
          get {
            return m_target;
          }
          set {
            m_target = value;
            if(m_target != null && !enabled) {
                enabled = true;
            }
          }
        }

        #endregion // Properties
    }
}
