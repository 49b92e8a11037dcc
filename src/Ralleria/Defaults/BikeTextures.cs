namespace Ralleria.Defaults
{
    /// <summary>
    /// Resources names of the bike paint: "BikeTextures/&lt;dir&gt;/&lt;texture&gt;" and
    /// "BikeLogos/&lt;dir&gt;/&lt;texture&gt;". Texture order follows BikeColors.
    /// </summary>
    public static class BikeTextures
    {
        public const string Y15_Directory = "Y15";
        public const string R25_Directory = "R25";

        /// <summary>
        /// [0] silver, [1] red, [2] black.
        /// </summary>
        public static readonly string[] Y15_Texture = { "Y15_Silver", "Y15_Red", "Y15_Black" };

        /// <summary>
        /// [0] red, [1] blue.
        /// </summary>
        public static readonly string[] R25_Texture = { "R25_Red", "R25_Blue" };
    }
}
