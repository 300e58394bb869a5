// Stand-in for the Unity engine (not rebuilt here): the built-in components, each doing its plain
// part (no rendering, physics or real navigation).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;

        /// <summary>From the Screen.</summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled) return c;
                return null;
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Rigidbody : Component
    {
        public void MovePosition(Vector3 position) { transform.position = position; }
    }

    /// <summary>Moves its transform straight toward the destination by speed × deltaTime each frame.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3? m_destination;

        public float speed = 3.5f;

        public bool SetDestination(Vector3 target) { m_destination = target; return true; }

        void Update()
        {
            if (m_destination.HasValue)
                transform.position = Vector3.MoveTowards(transform.position, m_destination.Value, speed * Time.deltaTime);
        }
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;

        /// <summary>World-space bounds.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0), new Vector3(size.x * s.x, size.y * s.y, 0));
            }
        }
    }

    public class Material
    {
        public Vector2 mainTextureScale = Vector2.one;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
    }

    public class ParticleSystem : Component
    {
        public float time;
        public bool isPaused { get; private set; }

        /// <summary>Advances the time, then leaves the system paused, as the engine does.</summary>
        public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; isPaused = true; }

        public void Play() { isPaused = false; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class Animator : Behaviour { }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
    }

    /// <summary>Its calls are made by whoever does the animator's part.</summary>
    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
