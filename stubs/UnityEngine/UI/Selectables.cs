// Stand-in for UnityEngine.UI's Selectable, Button, Slider, Scrollbar and ColorBlock (Unity is not here): they
// keep their state (values clamped as in Unity); clicks reach the scripts' handlers through the host.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        private bool _interactable = true;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public ColorBlock colors { get; set; }
    }

    /// Its onClick handlers are wired in the scenes; the host calls them.
    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        private float _value;

        /// Clamped to the slider's range, 0..1 (Unity's default).
        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp(value, 0f, 1f); }
        }
    }

    public class Scrollbar : Selectable
    {
        private float _value;

        /// Clamped to 0..1.
        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp01(value); }
        }
    }
}
