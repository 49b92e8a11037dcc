/// <summary>
/// One leaderboard row as read from the server: the racing name, the bike class name, the
/// two-letter country code and the race time in seconds.
/// </summary>
public class LeaderboardPlayer
{
    public string PlayerName;
    public string PlayerBike;
    public string PlayerCountryCode;
    public float PlayerTime;
}
