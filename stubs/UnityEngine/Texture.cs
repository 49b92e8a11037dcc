// Stand-in for UnityEngine's Texture, Texture2D, TextureFormat and Sprite (Unity is not here): textures keep
// their pixels in memory (row 0 at the bottom, as Unity); PNG encoding goes through SkiaSharp.
using System;
using SkiaSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        private readonly TextureFormat _format;
        private Color32[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            _format = format;
            Resize(width, height);
        }

        /// New size; the pixels start over (transparent black, opaque for RGB24).
        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color32[width * height];
            for (int i = 0; i < _pixels.Length; i++)
            {
                _pixels[i] = Store(Color.clear);
            }
            return true;
        }

        public Color[] GetPixels()
        {
            Color[] colors = new Color[_pixels.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = _pixels[i];
            }
            return colors;
        }

        /// Row by row from the bottom; the array must hold width * height colours.
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != _pixels.Length)
            {
                throw new ArgumentException("SetPixels needs " + _pixels.Length + " colours");
            }
            for (int i = 0; i < colors.Length; i++)
            {
                _pixels[i] = Store(colors[i]);
            }
        }

        /// Copies the screen's source rectangle to (destX, destY). No renderer draws here, so the screen is black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width, h = (int)source.height;
            for (int y = Math.Max(destY, 0); y < Math.Min(destY + h, height); y++)
            {
                for (int x = Math.Max(destX, 0); x < Math.Min(destX + w, width); x++)
                {
                    _pixels[y * width + x] = new Color32(0, 0, 0, 255);
                }
            }
        }

        /// Uploads to the GPU in Unity; the pixels here are already in place.
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            SKAlphaType alpha = _format == TextureFormat.RGB24 ? SKAlphaType.Opaque : SKAlphaType.Unpremul;
            using (SKBitmap bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Rgba8888, alpha)))
            {
                SKColor[] colors = new SKColor[_pixels.Length];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // PNG rows run top-down, Unity's bottom-up.
                        Color32 c = _pixels[(height - 1 - y) * width + x];
                        colors[y * width + x] = new SKColor(c.r, c.g, c.b, c.a);
                    }
                }
                bitmap.Pixels = colors;
                using (SKImage image = SKImage.FromBitmap(bitmap))
                using (SKData data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return data.ToArray();
                }
            }
        }

        private Color32 Store(Color color)
        {
            Color32 c = color;
            if (_format == TextureFormat.RGB24)
            {
                c.a = 255;
            }
            return c;
        }
    }

    /// A blank placeholder: nothing draws sprites here.
    public sealed class Sprite : Object
    {
    }
}
