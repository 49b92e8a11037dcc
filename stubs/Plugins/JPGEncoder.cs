// Stand-in for the community JPGEncoder script (a pure C# JPEG encoder): SkiaSharp encodes the texture on a worker thread.
using System.Threading.Tasks;
using SkiaSharp;
using UnityEngine;

public class JPGEncoder
{
    private volatile bool done;
    private byte[] bytes;

    /// <summary>Copies the texture's pixels now, then encodes them off the main thread (quality 0..100).</summary>
    public JPGEncoder(Texture2D texture, float quality)
    {
        Color[] pixels = texture.GetPixels();
        int width = texture.width;
        int height = texture.height;
        int level = (int)System.Math.Clamp(quality, 0f, 100f);
        Task.Run(() => Encode(pixels, width, height, level));
    }

    /// <summary>True once encoding has ended.</summary>
    public bool isDone
    {
        get { return done; }
    }

    /// <summary>The JPEG file's bytes (null before isDone, or if the texture could not be encoded).</summary>
    public byte[] GetBytes()
    {
        return bytes;
    }

    private void Encode(Color[] pixels, int width, int height, int quality)
    {
        try
        {
            // Texture rows run bottom-up, image rows top-down.
            byte[] rgba = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    rgba[i] = c.r;
                    rgba[i + 1] = c.g;
                    rgba[i + 2] = c.b;
                    rgba[i + 3] = 255;
                }
            }
            SKImageInfo info = new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Opaque);
            using (SKImage image = SKImage.FromPixelCopy(info, rgba))
            using (SKData data = image == null ? null : image.Encode(SKEncodedImageFormat.Jpeg, quality))
            {
                bytes = data == null ? null : data.ToArray();
            }
        }
        finally
        {
            done = true;
        }
    }
}
