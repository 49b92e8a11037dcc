namespace Ralleria.Defaults
{
    /// <summary>
    /// Resources paths "&lt;Directory&gt;/&lt;name&gt;" of the race bike prefabs (player and droid).
    /// </summary>
    public static class BikePrefabs
    {
        public const string Directory = "Bikes";

        public const string Y15_Race = "Y15_Race";
        public const string Y15_Race_Droid = "Y15_Race_Droid";
        public const string R25_Race = "R25_Race";
        public const string R25_Race_Droid = "R25_Race_Droid";
    }
}
