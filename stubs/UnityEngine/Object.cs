// Stand-in for UnityEngine.Object (Unity is not here): names, instance ids, Unity's "destroyed equals null",
// Instantiate (deep clone of a hierarchy, references inside it remapped), Destroy, DontDestroyOnLoad, Find*.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;

        // Engine bookkeeping is [NonSerialized]: Instantiate rebuilds it instead of copying it.
        [NonSerialized] int id = Interlocked.Increment(ref nextId);
        [NonSerialized] internal bool destroyed;
        string m_name = "";

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int GetInstanceID()
        {
            return id;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
                Engine.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Objects and components on active scene objects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            lock (Engine.Gate)
            {
                foreach (GameObject go in Engine.sceneObjects)
                {
                    if (!go.IsLive || !go.activeInHierarchy)
                        continue;
                    if (go is T)
                        found.Add(go as T);
                    foreach (Component c in go.components)
                        if (c is T)
                            found.Add(c as T);
                }
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        /// <summary>A shallow copy with fresh bookkeeping.</summary>
        internal Object Copy()
        {
            Object o = (Object)MemberwiseClone();
            o.Fresh();
            return o;
        }

        internal virtual void Fresh()
        {
            id = Interlocked.Increment(ref nextId);
            destroyed = false;
        }

        // Clones the hierarchy of a GameObject (or of a component's object); the clone has no parent and enters
        // the scene (Awake/OnEnable at once) unless made while building a scene or a prefab.
        static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return original.Copy();
            lock (Engine.Gate)
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                List<GameObject> made = new List<GameObject>();
                GameObject root = CloneTree(source, null, map, made);
                root.name = source.name + "(Clone)";
                root.transform.localPosition = placed ? position : source.transform.position;
                root.transform.localRotation = placed ? rotation : source.transform.rotation;
                foreach (Object clone in map.Values)
                    if (clone is Component)
                        RemapFields(clone, map);
                if (root.IsLive)
                    Engine.Wake(made);
                return map[original];
            }
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject go = (GameObject)source.Copy();
            map[source] = go;
            made.Add(go);
            foreach (Component c in source.components)
            {
                // MemberwiseClone copies every field, including private fields without
                // SerializeField, so the clone keeps their values; Unity's Instantiate carries
                // only serialized fields over and leaves the rest at their initial values.
                Component k = (Component)c.Copy();
                k.owner = go;
                go.components.Add(k);
                map[c] = k;
            }
            Engine.Register(go);
            if (parent != null)
            {
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, go.transform, map, made);
            return go;
        }

        // Points every field (and array / List<T> element) that references the source hierarchy at the clone.
        static void RemapFields(Object target, Dictionary<Object, Object> map)
        {
            for (Type t = target.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields without SerializeField are remapped here as well; Unity
                    // remaps references only in the fields it serializes.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    object value = f.GetValue(target);
                    object remapped = Remap(value, map);
                    if (!ReferenceEquals(value, remapped))
                        f.SetValue(target, remapped);
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object clone;
            if (value is Object && map.TryGetValue((Object)value, out clone))
                return clone;
            Array array = value as Array;
            if (array != null && array.Rank == 1)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
