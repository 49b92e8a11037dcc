using UnityEngine;

/// <summary>
/// Draws a race number into a plate texture with a small built-in 5x7 pixel font: white digits
/// on black, centred; characters other than digits stay blank.
/// </summary>
public class BikeNumber : MonoBehaviour
{
    private const int PlateWidth = 64;
    private const int PlateHeight = 32;
    private const int Margin = 2;

    /// <summary>
    /// Digits 0 to 9, top row first; '#' is ink.
    /// </summary>
    private static readonly string[][] Digits =
    {
        new[] { ".###.", "#...#", "#..##", "#.#.#", "##..#", "#...#", ".###." },
        new[] { "..#..", ".##..", "..#..", "..#..", "..#..", "..#..", ".###." },
        new[] { ".###.", "#...#", "....#", "...#.", "..#..", ".#...", "#####" },
        new[] { "#####", "...#.", "..#..", "...#.", "....#", "#...#", ".###." },
        new[] { "...#.", "..##.", ".#.#.", "#..#.", "#####", "...#.", "...#." },
        new[] { "#####", "#....", "####.", "....#", "....#", "#...#", ".###." },
        new[] { "..##.", ".#...", "#....", "####.", "#...#", "#...#", ".###." },
        new[] { "#####", "....#", "...#.", "..#..", ".#...", ".#...", ".#..." },
        new[] { ".###.", "#...#", "#...#", ".###.", "#...#", "#...#", ".###." },
        new[] { ".###.", "#...#", "#...#", ".####", "....#", "...#.", ".##.." },
    };

    public Texture2D CreateNumberTexture(string text)
    {
        Color[] pixels = new Color[PlateWidth * PlateHeight];
        for (int i = 0; i < pixels.Length; i++)
            pixels[i] = new Color(0f, 0f, 0f, 1f);

        // Each character takes 5 columns and a 1-column gap; the largest whole scale that fits
        // the plate is used (a longer text is cut off at the right).
        int columns = Mathf.Max(1, text.Length * 6 - 1);
        int scale = Mathf.Clamp((PlateWidth - 2 * Margin) / columns, 1, (PlateHeight - 2 * Margin) / 7);
        int left = Mathf.Max(0, (PlateWidth - columns * scale) / 2);
        int top = (PlateHeight + 7 * scale) / 2 - 1;

        for (int c = 0; c < text.Length; c++)
        {
            if (text[c] < '0' || text[c] > '9')
                continue;

            string[] glyph = Digits[text[c] - '0'];
            for (int row = 0; row < 7; row++)
            {
                for (int col = 0; col < 5; col++)
                {
                    if (glyph[row][col] == '#')
                        Fill(pixels, left + (c * 6 + col) * scale, top - row * scale, scale);
                }
            }
        }

        Texture2D texture = new Texture2D(PlateWidth, PlateHeight);
        texture.SetPixels(pixels);
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// Paints a scale-sized block whose top-left pixel is (x, y); rows count up from the bottom,
    /// as in Unity's textures.
    /// </summary>
    private static void Fill(Color[] pixels, int x, int y, int scale)
    {
        for (int dy = 0; dy < scale; dy++)
        {
            for (int dx = 0; dx < scale; dx++)
            {
                int px = x + dx;
                int py = y - dy;
                if (px < PlateWidth && py >= 0 && py < PlateHeight)
                    pixels[py * PlateWidth + px] = Color.white;
            }
        }
    }
}
