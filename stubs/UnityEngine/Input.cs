// Stand-in for UnityEngine's Input and KeyCode (Unity is not here): keys the host presses are down for one
// frame; axes keep the value the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only three of Unity's many key codes exist here.
    /// </summary>
    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        C = 99
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            float value;
            // An unknown axis reads 0 here; Unity throws an ArgumentException instead.
            lock (axes) return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        internal static void Press(KeyCode key)
        {
            lock (pressed) pressed.Add(key);
        }

        internal static void SetAxis(string axisName, float value)
        {
            lock (axes) axes[axisName] = value;
        }

        internal static void BeginFrame()
        {
            lock (pressed)
            {
                down.UnionWith(pressed);
                pressed.Clear();
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Clear()
        {
            lock (pressed) pressed.Clear();
            lock (axes) axes.Clear();
            down.Clear();
        }
    }
}
