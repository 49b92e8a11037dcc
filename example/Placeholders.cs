using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the editor's inspector held for the scenes: a blank placeholder object for every serialized
    /// reference, and the small object helpers the scene builders share.
    /// </summary>
    static class Placeholders
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Length of every blank clip: long enough for the menu music's audio events.</summary>
        const float ClipLength = 30f;

        static readonly MethodInfo addComponent = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

        /// <summary>
        /// Gives each null serialized field of c (public or [SerializeField]) whose type is a component,
        /// GameObject, AudioClip, Texture2D or Sprite a placeholder, made as a child of under (default: c's
        /// object) named after the field. With prefixes, only the fields whose names start with one.
        /// Arrays, lists and values are left to the builder.
        /// </summary>
        public static void Fill(Component c, Component under = null, params string[] prefixes)
        {
            for (Type t = c.GetType(); t.Assembly != typeof(Component).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.GetValue(c) != null)
                        continue;
                    if (prefixes.Length > 0 && !prefixes.Any(p => f.Name.StartsWith(p)))
                        continue;
                    object value = Placeholder(f.FieldType, f.Name, (under ?? c).transform);
                    if (value != null)
                        f.SetValue(c, value);
                }
            }
        }

        /// <summary>Makes the placeholder of one field now (e.g. a canvas that other fields go under).</summary>
        public static T Place<T>(Component owner, string field, Component under = null) where T : Component
        {
            T value = (T)Placeholder(typeof(T), field, (under ?? owner).transform);
            Set(owner, field, value);
            return value;
        }

        /// <summary>A new object (a root when parent is null) with a filled T on it.</summary>
        public static T Part<T>(Transform parent, string name) where T : Component
        {
            return (T)Placeholder(typeof(T), name, parent);
        }

        /// <summary>
        /// A blank asset, or a child object with the component: UI ones get a RectTransform, a Button or
        /// Selectable an Image and a child label Text, a canvas starts hidden (the menus show theirs).
        /// Null for the types the builders set themselves.
        /// </summary>
        static object Placeholder(Type type, string name, Transform parent)
        {
            if (type == typeof(AudioClip))
                return new AudioClip(name, ClipLength);
            if (type == typeof(Texture2D))
                return new Texture2D(1, 1);
            if (type == typeof(Sprite))
                return new Sprite();
            if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract))
                return null;
            bool ui = parent is RectTransform || type == typeof(RectTransform)
                || typeof(UIBehaviour).IsAssignableFrom(type) || type.Name.StartsWith("UI");
            GameObject go = Child(parent, name, ui);
            if (type == typeof(GameObject))
                return go;
            if (typeof(Transform).IsAssignableFrom(type))
                return go.transform;
            if (typeof(Selectable).IsAssignableFrom(type))
            {
                go.AddComponent<Image>();
                Child(go.transform, name + "Text", true).AddComponent<Text>();
            }
            Component c = (Component)addComponent.MakeGenericMethod(type).Invoke(go, null);
            if (c is UICanvasSwitcher)
            {
                Set(c, "_startHidden", true);
                Set(c, "_offscreen", new Vector3(0f, -2000f, 0f));
            }
            Fill(c);
            return c;
        }

        public static GameObject Child(Transform parent, string name, bool ui = false)
        {
            GameObject go = new GameObject(name);
            if (ui)
                go.AddComponent<RectTransform>();
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>A mesh stand-in: an object with a Renderer (bike parts, number plates, leathers).</summary>
        public static GameObject Model(Transform parent, string name)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Renderer>();
            return go;
        }

        public static GameObject MainCamera(string name)
        {
            GameObject go = new GameObject(name);
            go.tag = "MainCamera";
            go.AddComponent<Camera>();
            return go;
        }

        public static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Fields);
                if (f != null)
                    return f;
            }
            return null;
        }

        public static T Get<T>(object target, string field)
        {
            return (T)Find(target, field).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            Find(target, field).SetValue(target, value);
        }

        static FieldInfo Find(object target, string field)
        {
            FieldInfo f = Field(target.GetType(), field);
            if (f == null)
                throw new MissingFieldException(target.GetType().Name, field);
            return f;
        }
    }
}
