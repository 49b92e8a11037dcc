// Stand-in for the community TextureScale script: resizes a texture in place, nearest pixel.
using UnityEngine;

public static class TextureScale
{
    /// <summary>Each new pixel takes the source pixel its position falls on.</summary>
    public static void Point(Texture2D tex, int newWidth, int newHeight)
    {
        Color[] source = tex.GetPixels();
        int width = tex.width;
        int height = tex.height;
        Color[] scaled = new Color[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            int row = y * height / newHeight * width;
            for (int x = 0; x < newWidth; x++)
                scaled[y * newWidth + x] = source[row + x * width / newWidth];
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels(scaled);
        tex.Apply();
    }
}
