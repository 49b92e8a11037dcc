/// <summary>
/// Music cue markers (AudioEvents triggers) that switch the menu rider's idle and dance animations.
/// </summary>
public enum AudioActivity
{
    Standby,
    Chorus_Starts,
    Chorus_Ends
}

/// <summary>
/// What a track pickup awards.
/// </summary>
public enum CollectableType
{
    Time,
    Logo,
    Boost
}

/// <summary>
/// Leaderboard request state; IDLE is 0, the state before any request.
/// </summary>
public enum LeaderboardActivity
{
    IDLE = 0,
    REQUESTING,
    PROCESSING,
    UPDATED,
    ERROR
}

/// <summary>
/// Characters the on-screen Keyboard accepts.
/// </summary>
public enum KeyboardInput
{
    AlphaNumeric,
    Numeric
}
