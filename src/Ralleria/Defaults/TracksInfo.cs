namespace Ralleria.Defaults
{
    /// <summary>
    /// Facts about one circuit shown in the race menu.
    /// </summary>
    public class TrackInfo
    {
        /// <summary>
        /// Lap length in km.
        /// </summary>
        public readonly float length;
        public readonly int corners;

        public TrackInfo(float length, int corners)
        {
            this.length = length;
            this.corners = corners;
        }
    }

    public static class TracksInfo
    {
        public static readonly TrackInfo Malaysia = new TrackInfo(5.543f, 15);
        public static readonly TrackInfo Indonesia = new TrackInfo(3.965f, 11);
        public static readonly TrackInfo Japan = new TrackInfo(4.801f, 14);
    }
}
