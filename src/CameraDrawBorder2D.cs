/*
 * Draws an orthographic camera's visible area in the Scene view as a gizmo rectangle, also while
 * editing. Cache picks the camera, using the assigned one, else one on this GameObject, else the
 * main camera, and records position and orthographic size. Resize turns that size and the aspect
 * into four corner points.
 */
using UnityEngine;

[AddComponentMenu( "Melmera/Camera/Draw Border 2D" )]
[ExecuteInEditMode]
public class CameraDrawBorder2D : MonoBehaviour
{
    private Vector3 m_cachedPos;
    private float m_cachedSize;
    private Vector3 topLeft;
    private Vector3 bottomLeft;
    private Vector3 topRight;
    private Vector3 bottomRight;
    [SerializeField]
    private Camera m_targetCamera;
    [SerializeField]
    private Color m_borderColor = new Color(0.8f, 0.5f, 0.2f);

    private void OnDrawGizmos()
    {
        // With no camera yet, Cache tries to find one and nothing is drawn this pass.
        if (m_targetCamera == null)
        {
            Cache();

            return;
        }

        // Perspective cameras are skipped.
        if (!m_targetCamera.orthographic)
            return;

        if (m_targetCamera != (m_targetCamera == null ? Camera.main : m_targetCamera) ||
            m_cachedPos != transform.position || m_cachedSize != m_targetCamera.orthographicSize)
        {
            Cache();
        }

        Resize();

        // Corners are local offsets, so this matrix moves them to the transform's position,
        // rotation and scale.
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
        Gizmos.color = m_borderColor;
        Gizmos.DrawLine(topLeft, bottomLeft);
        Gizmos.DrawLine(bottomLeft, bottomRight);
        Gizmos.DrawLine(bottomRight, topRight);
        Gizmos.DrawLine(topRight, topLeft);
    }
    private void Cache()
    {
        if (m_targetCamera == null)
        {
            m_targetCamera = (GetComponent<Camera>() == null) ? Camera.main : GetComponent<Camera>();
        }

        if (m_targetCamera == null)
            return;

        m_cachedPos = transform.position;
        m_cachedSize = m_targetCamera.orthographicSize;
        Resize();
    }
    private void Resize()
    {
        // Example: orthographicSize 5 and aspect 1.6 give height 10 and width 16, so corners sit
        // at x ±8 and y ±5.
        float height = 2f * m_targetCamera.orthographicSize;
        float width = height * m_targetCamera.aspect;
        topLeft = new Vector3(width / 2, height / 2, 0);
        bottomLeft = new Vector3(width / 2, -(height / 2), 0);
        topRight = new Vector3(-(width / 2), height / 2, 0);
        bottomRight = new Vector3(-(width / 2), -(height / 2), 0);
    }
}
