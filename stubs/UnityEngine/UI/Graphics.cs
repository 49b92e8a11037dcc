// Stand-in for UnityEngine.UI's Graphic, Text, Image, RawImage, Shadow and Outline (Unity is not here): they keep
// what the scripts set (texts, colours, sprites) and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// Asks the layout to be rebuilt in Unity; there is no layout here.
        public virtual void SetLayoutDirty()
        {
        }
    }

    public class Text : Graphic
    {
        private string _text = string.Empty;

        public virtual string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
    }

    /// A drop shadow behind a graphic; effectColor only is kept.
    public class Shadow : UIBehaviour
    {
        private Color _effectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get { return _effectColor; }
            set { _effectColor = value; }
        }
    }

    public class Outline : Shadow
    {
    }
}
