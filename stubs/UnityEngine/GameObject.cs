// Stand-in for UnityEngine.GameObject (Unity is not here): name, tag, layer, active state, its components
// (the first is always its Transform), AddComponent with [RequireComponent], GetComponent*.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a scene object's component list with its Transform in slot 0 and registers the object
    /// with Engine on construction. AddComponent and SetActive hold Engine.Gate and pass each
    /// change to Engine.Sync or SyncTree, which send the lifecycle messages. Lookups scan the list
    /// in order; the children variants walk active objects depth first.
    /// </summary>
    public sealed class GameObject : Object
    {
        // Bookkeeping: components (Transform first); where the object lives; DontDestroyOnLoad.
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool inScene, pending, prefab, dying, keep;
        bool m_active = true;
        string m_tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            lock (Engine.Gate)
            {
                Transform t = new Transform();
                t.owner = this;
                components.Add(t);
                Engine.Register(this);
            }
        }

        /// <summary>In the scene, built and not destroyed: messages reach it.</summary>
        internal bool IsLive
        {
            get { return inScene && !pending && !dying && !destroyed; }
        }

        public string tag
        {
            get { return m_tag; }
            // This stub accepts any string as a tag, unlike Unity, which reports an error for a
            // tag that is not defined in the tag manager.
            set { m_tag = value; }
        }

        /// <summary>
        /// This stub stores any int here, unlike Unity, which rejects layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_active; }
        }

        public bool activeInHierarchy
        {
            get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        /// <summary>Deactivating runs OnDisable at once; activating runs Awake (first time) and OnEnable.</summary>
        public void SetActive(bool value)
        {
            lock (Engine.Gate)
            {
                if (m_active == value)
                    return;
                m_active = value;
                Engine.SyncTree(this);
            }
        }

        public bool CompareTag(string tag)
        {
            return m_tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the [RequireComponent] types first; a RectTransform replaces the Transform.</summary>
        internal Component AddComponent(Type type)
        {
            lock (Engine.Gate)
            {
                foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
                    if (GetComponent(need.type) == null)
                        AddComponent(need.type);
                Component c = (Component)Activator.CreateInstance(type, true);
                c.owner = this;
                if (c is Transform)
                {
                    if (type.IsInstanceOfType(transform))
                        return transform;
                    transform.ReplaceWith((Transform)c);
                    components[0] = c;
                }
                else
                {
                    components.Add(c);
                }
                Engine.Sync(c);
                return c;
            }
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T)
                    return (T)(object)c;
            return default(T);
        }

        /// <summary>This object first, then its children depth first; active objects only.</summary>
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components)
                if (c is T)
                    found.Add((T)(object)c);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, found);
        }

        internal override void Fresh()
        {
            base.Fresh();
            components = new List<Component>();
            inScene = pending = prefab = dying = keep = false;
        }
    }
}
