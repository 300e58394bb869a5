// Stand-in for the Unity engine (not rebuilt here): objects, GameObjects and components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;

        public string name { get; set; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { Player.m_toDestroy.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.m_scene = Player.DontDestroyScene;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        static IEnumerable<Component> FindObjectsOfType(Type type)
        {
            return Player.m_objects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_components).Where(type.IsInstanceOfType);
        }

        /// <summary>A new GameObject with new copies of the original's components and their serialized fields.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var go = new GameObject(source.name) { m_active = false };
            foreach (var c in source.m_components.Where(c => !(c is Transform)))
            {
                var copy = go.Add((Component)Activator.CreateInstance(c.GetType()));
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                            f.SetValue(copy, f.GetValue(c));
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
            }
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.transform.localScale = source.transform.localScale;
            go.SetActive(source.m_active);
            return original is GameObject ? (T)(Object)go : (T)(Object)go.GetComponent(original.GetType());
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal Scene m_scene;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            m_scene = Player.m_building.IsValid() ? Player.m_building : SceneManager.GetActiveScene();
            Player.m_objects.Add(this);
            Add(new Transform());
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            m_active = value;
            Player.Refresh(this);
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            c.name = name;
            m_components.Add(c);
            if (c is Behaviour b) Player.Wake(b);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)Add((Component)Activator.CreateInstance(typeof(T), true)); }
        public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return m_components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return m_components.OfType<T>().ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true, m_awake, m_on, m_started;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; Player.Wake(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) { Player.StartRoutine(this, routine, null); }

        public void StartCoroutine(string methodName)
        {
            Player.StartRoutine(this, (IEnumerator)Player.Send(this, methodName), methodName);
        }

        public void StopCoroutine(string methodName) { Player.StopRoutines(this, methodName); }
        public void StopAllCoroutines() { Player.StopRoutines(this, null); }
    }

    public class Transform : Component
    {
        Vector3 m_localPosition;
        Quaternion m_localRotation = Quaternion.identity;
        Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossyScale, m_localPosition); }
            set { m_localPosition = m_parent == null ? value : Vector3.Scale(Vector3.Inverse(m_parent.lossyScale), Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position)); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// <summary>Setting it keeps the world position and rotation.</summary>
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (m_parent != null) m_parent.m_children.Remove(this);
                m_parent = value;
                if (m_parent != null) m_parent.m_children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position); }
    }
}
