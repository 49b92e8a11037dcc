/*
 * Named menu colours as Color32, each channel a byte from 0 to 255 with every alpha at 255, so all
 * are fully opaque. The swatch fields repeat the BikeColors member names, and each race tint adds
 * Bg to one of them, so a swatch and its tint pair by name.
 */
using UnityEngine;

namespace Ralleria.Defaults
{
    /// <summary>
    /// Colours of the menus: highlights, popups, brand colours, bike swatches and race tints.
    /// </summary>
    public static class UIColor32
    {
        // Per-bike menu highlight
        public static readonly Color32 Y15 = new Color32(52, 152, 219, 255);
        /// <summary>
        /// Y15 and R25 match the BikeClass member names.
        /// </summary>
        public static readonly Color32 R25 = new Color32(192, 57, 43, 255);

        // Popup message, warning and error
        public static readonly Color32 Emerald = new Color32(46, 204, 113, 255);
        public static readonly Color32 Carrot = new Color32(230, 126, 34, 255);
        public static readonly Color32 Alizarin = new Color32(231, 76, 60, 255);

        // Ralleria brand
        public static readonly Color32 RalleriaRed = new Color32(227, 30, 36, 255);
        public static readonly Color32 RalleriaBlue = new Color32(0, 84, 166, 255);
        public static readonly Color32 RalleriaLightBlue = new Color32(0, 174, 239, 255);
        public static readonly Color32 RalleriaOrange = new Color32(247, 148, 29, 255);
        public static readonly Color32 RalleriaBlack = new Color32(35, 31, 32, 255);

        // Locked buttons
        public static readonly Color32 MenuDisabled = new Color32(128, 128, 128, 255);

        // Garage colour swatches
        public static readonly Color32 Y15_Silver = new Color32(189, 195, 199, 255);
        /// <summary>
        /// Listed in BikeColors order, Y15 first and then R25.
        /// </summary>
        public static readonly Color32 Y15_Red = new Color32(200, 16, 46, 255);
        public static readonly Color32 Y15_Black = new Color32(40, 40, 40, 255);
        public static readonly Color32 R25_Red = new Color32(204, 0, 0, 255);
        public static readonly Color32 R25_Blue = new Color32(0, 71, 171, 255);

        // Darker tints of the swatches for the race background
        public static readonly Color32 Y15_SilverBg = new Color32(94, 98, 100, 255);
        /// <summary>
        /// Each tint is its swatch halved and rounded to the nearest byte, halves up: 200, 16, 46
        /// gives 100, 8, 23 here, and Y15_Silver's 195 gives 98 above.
        /// </summary>
        public static readonly Color32 Y15_RedBg = new Color32(100, 8, 23, 255);
        public static readonly Color32 Y15_BlackBg = new Color32(20, 20, 20, 255);
        public static readonly Color32 R25_RedBg = new Color32(102, 0, 0, 255);
        public static readonly Color32 R25_BlueBg = new Color32(0, 36, 86, 255);
    }
}
