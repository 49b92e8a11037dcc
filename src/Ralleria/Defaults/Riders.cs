namespace Ralleria.Defaults
{
    /// <summary>
    /// Droids on the grid for each GraphicSetting; the player takes the next grid slot.
    /// </summary>
    public static class Riders
    {
        public const int Fast = 3;
        public const int Good = 4;
        public const int Advanced = 5;
    }
}
