using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Modules;
using Parse;
using Ralleria.Defaults;
using UnityEngine;

/// <summary>
/// Reads the fastest times of a track (the Parse class named after it) for a bike class, or for
/// all classes with BikeClass.Any. OnLeaderboard reports REQUESTING at once, PROCESSING when the
/// answer has arrived and Players is filled, then UPDATED on the next frame, or ERROR.
/// </summary>
public class Leaderboard : MonoBehaviour
{
    public delegate void LeaderboardEvent(LeaderboardActivity activity);
    public static event LeaderboardEvent OnLeaderboard;

    private readonly List<LeaderboardPlayer> players = new List<LeaderboardPlayer>();
    // The Parse answer comes on another thread: it leaves its rows in rows (locked) and its state
    // in received; Update takes them over on the main thread, where Players and the event live.
    // Rows are tagged with their request's number; the answer of an older request is dropped.
    private readonly ParseData rows = new ParseData();
    private readonly object requestLock = new object();
    private volatile LeaderboardActivity received;
    private int request;

    public List<LeaderboardPlayer> Players
    {
        get { return players; }
    }

    public void GetPlayers(TrackLocation track, BikeClass bike)
    {
        int thisRequest;
        lock (requestLock)
        {
            thisRequest = ++request;
            received = LeaderboardActivity.IDLE;
        }
        players.Clear();
        PublishEvent(LeaderboardActivity.REQUESTING);

        ParseQuery<ParseObject> query = ParseObject.GetQuery(track.ToString());
        if (bike != BikeClass.Any)
        {
            query = query.WhereEqualTo("bikeClass", bike.ToString());
        }
        query.OrderBy("timeSecs").FindAsync().ContinueWith(task =>
        {
            LeaderboardActivity answer = LeaderboardActivity.ERROR;
            if (!task.IsFaulted && !task.IsCanceled)
            {
                answer = ReadRows(thisRequest, task.Result);
            }
            lock (requestLock)
            {
                if (thisRequest == request)
                {
                    received = answer;
                }
            }
        });
    }

    void Update()
    {
        switch (received)
        {
            case LeaderboardActivity.PROCESSING:
                received = LeaderboardActivity.UPDATED;
                TakeRows();
                PublishEvent(LeaderboardActivity.PROCESSING);
                break;
            case LeaderboardActivity.UPDATED:
            case LeaderboardActivity.ERROR:
                LeaderboardActivity activity = received;
                received = LeaderboardActivity.IDLE;
                PublishEvent(activity);
                break;
        }
    }

    /// <summary>
    /// Runs on the Parse thread: copies each row's fields, as text, into rows. ERROR when a row
    /// lacks a field.
    /// </summary>
    private LeaderboardActivity ReadRows(int thisRequest, IEnumerable<ParseObject> result)
    {
        try
        {
            foreach (ParseObject row in result)
            {
                Dictionary<string, string> vals = new Dictionary<string, string>();
                vals.Add("racingName", Convert.ToString(row["racingName"], CultureInfo.InvariantCulture));
                vals.Add("bikeClass", Convert.ToString(row["bikeClass"], CultureInfo.InvariantCulture));
                vals.Add("countryCode", Convert.ToString(row["countryCode"], CultureInfo.InvariantCulture));
                vals.Add("timeSecs", Convert.ToString(row["timeSecs"], CultureInfo.InvariantCulture));
                rows.Add(thisRequest, vals);
            }
        }
        catch (KeyNotFoundException)
        {
            return LeaderboardActivity.ERROR;
        }
        return LeaderboardActivity.PROCESSING;
    }

    /// <summary>
    /// Moves the rows of the current request from rows into Players, in the server's order, and
    /// drops any left by older requests.
    /// </summary>
    private void TakeRows()
    {
        while (rows.Count > 0)
        {
            Hashtable row = rows.Get(0);
            rows.Remove();
            if ((int)row["id"] != request)
            {
                continue;
            }
            Dictionary<string, string> vals = (Dictionary<string, string>)row["vals"];
            LeaderboardPlayer player = new LeaderboardPlayer();
            player.PlayerName = vals["racingName"];
            player.PlayerBike = vals["bikeClass"];
            player.PlayerCountryCode = vals["countryCode"];
            player.PlayerTime = float.Parse(vals["timeSecs"], CultureInfo.InvariantCulture);
            players.Add(player);
        }
    }

    private void PublishEvent(LeaderboardActivity activity)
    {
        if (OnLeaderboard != null)
        {
            OnLeaderboard(activity);
        }
    }
}
