namespace Ralleria.Race
{
    /// <summary>
    /// States RaceController publishes, in race order. Init is 0, the value before any event.
    /// </summary>
    public enum RaceControllerActivity
    {
        Init = 0,
        Introduction,
        Standby,
        Countdown,
        Started,
        Pause,
        Continue,
        FinishedWaitForPlayer,
        Finished,
        Results,
        Stopped
    }

    /// <summary>
    /// Published by RaceCountdown: the pips are running, then the race may start.
    /// </summary>
    public enum RaceCountdownActivity
    {
        Counting,
        Done
    }
}
