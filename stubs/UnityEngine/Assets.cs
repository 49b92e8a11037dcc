// Stand-in for UnityEngine's AudioClip, TextAsset, Material and Renderer (Unity is not here): plain data
// holders; nothing is played or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        /// Seconds.
        public float length { get; private set; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    /// Keeps its colour and the textures set on it, so tests can read what the scripts painted.
    public class Material : Object
    {
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Material()
        {
            color = Color.white;
        }

        public Material(Material source)
        {
            color = source.color;
            _textures = new Dictionary<string, Texture>(source._textures);
        }

        public Color color { get; set; }

        public void SetTexture(string propertyName, Texture texture)
        {
            _textures[propertyName] = texture;
        }

        /// The texture set under that name, or null.
        public Texture GetTexture(string propertyName)
        {
            Texture texture;
            return _textures.TryGetValue(propertyName, out texture) ? texture : null;
        }
    }

    public class Renderer : Component
    {
        private Material _material;
        [System.NonSerialized] private Renderer _owner; // not remapped by Instantiate: a clone sees the original here

        /// This renderer's own material, made on first use; a cloned renderer gets its own copy, as in Unity.
        public Material material
        {
            get
            {
                if (_material == null || _owner != this)
                {
                    _material = _material == null ? new Material() : new Material(_material);
                    _owner = this;
                }
                return _material;
            }
        }
    }
}
