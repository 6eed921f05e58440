// Stand-in for the Unity engine (UnityEngine.dll): not the engine, only the objects, components and life cycle
// that PPAP's scripts and its console host call, so that the scripts run as Unity runs a loaded scene.
// Engine (namespace UnityEngine.StandIn) is the stand-in's own: the host loads the scene and runs frames with it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class SerializeField : Attribute
    {
    }

    public sealed class GameObject : Object
    {
        readonly List<Component> m_components = new List<Component>();
        bool m_active = true;

        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            m_components.Add(transform);
            StandIn.Engine.Register(this);
        }

        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            m_active = value;
            if (!wasActive && activeInHierarchy)
                StandIn.Engine.Enable(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            m_components.Add(component);
            StandIn.Engine.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_components)
                if (component is T found)
                    return found;
            return default(T);
        }

        internal List<Component> components { get { return m_components; } }

        public static GameObject Find(string name)
        {
            return StandIn.Engine.Find(go => go.name == name);
        }

        public static GameObject FindWithTag(string tag)
        {
            return StandIn.Engine.Find(go => go.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        internal bool m_awoken, m_started;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get; private set; }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }

        public Vector3 lossyScale
        {
            get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale;
            Vector3 offset = point - position;
            return new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
        }

        static float Divide(float value, float scale)
        {
            return scale == 0 ? 0 : value / scale;
        }

        // Keeps the world position, as Unity's SetParent does.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parent != null)
                parent.m_children.Remove(this);
            parent = newParent;
            if (parent != null)
                parent.m_children.Add(this);
            position = world;
        }
    }
}

namespace UnityEngine.StandIn
{
    // Does Unity's part for a loaded scene: Awake and OnEnable when a component's object is first active,
    // Start once before its first Update, Update once a frame while the object is active in the hierarchy.
    public static class Engine
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Component> s_components = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static bool s_loaded;

        // Forgets the scene and what the program kept while it ran, as a new start of the program does.
        public static void Reset()
        {
            s_objects.Clear();
            s_components.Clear();
            s_loaded = false;
            Application.targetFrameRate = -1;
            Input.mousePosition = Vector3.zero;
            Social.Reset();
        }

        // The scene is built: every component on an object active in the hierarchy gets Awake and OnEnable.
        public static void Load()
        {
            s_loaded = true;
            foreach (Component component in s_components.ToArray())
                Wake(component);
        }

        public static void Frame()
        {
            Component[] components = s_components.ToArray();
            foreach (Component component in components)
            {
                if (component.m_awoken && !component.m_started && component.gameObject.activeInHierarchy)
                {
                    component.m_started = true;
                    Call(component, "Start");
                }
            }
            foreach (Component component in components)
            {
                if (component.m_started && Method(component, "Update") != null && component.gameObject.activeInHierarchy)
                    Call(component, "Update");
            }
        }

        public static IEnumerable<T> FindAll<T>()
        {
            foreach (Component component in s_components)
                if (component is T found)
                    yield return found;
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static void Added(Component component)
        {
            s_components.Add(component);
            Wake(component);
        }

        internal static void Enable(GameObject go)
        {
            if (!s_loaded)
                return;
            foreach (Component component in go.components.ToArray())
            {
                if (component.m_awoken)
                    Call(component, "OnEnable");
                else
                    Wake(component);
            }
            for (int i = 0; i < go.transform.childCount; ++i)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeSelf)
                    Enable(child);
            }
        }

        // Awake once, then OnEnable, for a component whose object is active in the hierarchy.
        static void Wake(Component component)
        {
            if (!s_loaded || component.m_awoken || !component.gameObject.activeInHierarchy)
                return;
            component.m_awoken = true;
            Call(component, "Awake");
            Call(component, "OnEnable");
        }

        internal static GameObject Find(Predicate<GameObject> match)
        {
            foreach (GameObject go in s_objects)
                if (go.activeInHierarchy && match(go))
                    return go;
            return null;
        }

        // The scripts' messages are private methods, found by name as Unity finds them.
        static MethodInfo Method(Component component, string message)
        {
            Type type = component.GetType();
            if (!s_methods.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                s_methods[(type, message)] = method;
            }
            return method;
        }

        static void Call(Component component, string message)
        {
            MethodInfo method = Method(component, message);
            if (method == null)
                return;
            try
            {
                method.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception thrown by a script and goes on with the frame.
                Debug.LogError(e.InnerException);
            }
        }
    }
}
