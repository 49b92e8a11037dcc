/*
 * Handles this game's Parse backend work for one session. Start records an app-open analytics
 * event, fetches the remote config in the background and sets the earliest time an announcement
 * may appear. Callers poll ShowAnnouncement, which shows a popup in the current language once the
 * config has arrived, the delay has passed and the player has not yet accepted it. Race results go
 * to a class named after the track, with one record per player and bike class. The racing-name
 * methods cover three tracks and rename or delete the current player's records on each. Server
 * calls run as continuations that only log their outcome.
 */
using Managers;
using Parse;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ralleria.Defaults;

namespace Modules
{
    public class ParseModule : MonoBehaviour
    {
        #region Methods

        /// <summary>
        /// Copied from Unity in Start, so it is null until Start has run.
        /// </summary>
        string persistantDataPath = null;
        public string PersistantDataPath
        {
            get { return persistantDataPath; }
        }

        /// <summary>
        /// Seconds after Start before an announcement may show. If Start runs at time 2, expireTime
        /// becomes 17.
        /// </summary>
        float delay = 15f;
        /// <summary>
        /// Set by the config continuation after a failure as well as after a success, so it becomes
        /// true even when only the cached config is available.
        /// </summary>
        bool hasConfig = false;
        /// <summary>
        /// Set only when the player accepts the popup and a link is found. A dismissed announcement
        /// can therefore show again on the next ShowAnnouncement call.
        /// </summary>
        bool wasShown = false;
        bool hasTimeExpired = false;
        float expireTime = 0f;

        /// <summary>
        /// Null until GetConfig's continuation runs. Show and Callback read it only after hasConfig
        /// is true.
        /// </summary>
        ParseConfig config = null;

        void Start()
        {
            persistantDataPath = Application.persistentDataPath;
            SendAppOpened();
            GetConfig();
            // expireTime is set once here and never moved, so the delay counts from Start, not
            // from the first poll.
            expireTime = Time.time + delay;
        }

        public void ShowAnnouncement()
        {

            // Once set to true, hasTimeExpired is never cleared, so later calls pass this test
            // regardless of the time.
            if (Time.time > expireTime)
                hasTimeExpired = true;

            if (hasConfig && hasTimeExpired && !wasShown)
                Show();

        }

        /// <summary>
        /// Send Race Results to server
        /// </summary>
        /// <param name="trackEnum">Track Name</param>
        /// <param name="bikeEnum">Bike Class</param>
        /// <param name="seconds">Time result</param>
        public void SendRaceResult(TrackLocation trackEnum, BikeClass bikeEnum, float seconds)
        {
            string trackName = trackEnum.ToString();
            string bikeClass = bikeEnum.ToString();

            // Queries the class named by the track enum for the current player's record in this
            // bike class. ParseUser.CurrentUser must already exist, because its ObjectId is read
            // here.
            var query = ParseObject.GetQuery(trackName)
              .WhereEqualTo("parentId", ParseUser.CurrentUser.ObjectId)
              .WhereEqualTo("bikeClass", bikeClass);
            // FirstAsync faults with ObjectNotFound when no record matches. The branches below
            // treat that case as "create"; any other fault returns.
            query.FirstAsync().ContinueWith(task =>
            {
                if (task.IsCanceled)
                {
                    Debug.LogError("Parse - Save Was Cancelled");
                    return;
                }
                else if (task.IsFaulted && ((ParseException)task.Exception.InnerExceptions[0]).Code != ParseException.ErrorCode.ObjectNotFound)
                {
                    // Only "no record" makes a new one; any other fault leaves the record as it is.
                    Manager.Debug.Display("Parse - Save Was Faulted");
                    return;
                }
                else if (task.IsFaulted)
                {
                    Manager.Debug.Display("Parse - Save New Record");
                    // No record exists for this player, track and bike class, so one is created.
                    // It copies the player's name and country from the user object.
                    var score = new ParseObject(trackName);
                    score["parentId"] = ParseUser.CurrentUser.ObjectId;
                    score["racingName"] = ParseUser.CurrentUser["playerName"];
                    score["bikeClass"] = bikeClass;
                    score["countryCode"] = ParseUser.CurrentUser["playerCountry"];
                    score["timeSecs"] = seconds;
                    // SaveAsync is started without a continuation, so its outcome is not logged.
                    score.SaveAsync();

                    return;
                }
                else
                {
                    Manager.Debug.Display("Parse - Update Current Record");
                    ParseObject score = task.Result;
                    // The stored time is replaced by seconds whatever the old value was. For
                    // example, an old 80.5 followed by a new 95.0 leaves 95.0.
                    score["timeSecs"] = seconds;
                    score.SaveAsync();

                    return;
                }


            });

        }

        /// <summary>
        /// Update Racing Name on every track
        /// </summary>
        public void SendNewRacingName()
        {
            // Each track runs its own query, and the three calls do not wait for one another.
            UpdateNewRacingName(TrackLocation.Malaysia);
            UpdateNewRacingName(TrackLocation.Indonesia);
            UpdateNewRacingName(TrackLocation.Japan);
        }

        public void DeleteRacingName()
        {
            DeleteRacingName(TrackLocation.Malaysia);
            DeleteRacingName(TrackLocation.Indonesia);
            DeleteRacingName(TrackLocation.Japan);
        }

        void UpdateNewRacingName(TrackLocation track)
        {
            string trackName = track.ToString();
            var query = ParseObject.GetQuery(trackName)
                .WhereEqualTo("parentId", ParseUser.CurrentUser.ObjectId);
            // FindAsync returns every record this player has on the track, across all bike
            // classes. Each record is given the current playerName.
            query.FindAsync().ContinueWith(task =>
            {
                if (task.IsCanceled)
                {
                    Debug.LogError("Parse - Save Was Cancelled");
                    return;
                }
                else if (task.IsFaulted)
                {
                    Manager.Debug.Display("Parse - Save Was Faulted");
                    return;
                }
                else
                {
                    Manager.Debug.Display("Parse - Update Racing Name");
                    IEnumerable<ParseObject> results = task.Result;
                    foreach (var record in results)
                    {
                        record["racingName"] = ParseUser.CurrentUser["playerName"];
                         // Each record is saved on its own, so one failed save does not stop the
                         // rest.
                         record.SaveAsync();
                    }

                }

            });
        }


        void DeleteRacingName(TrackLocation track)
        {
            string trackName = track.ToString();
            var query = ParseObject.GetQuery(trackName)
                .WhereEqualTo("parentId", ParseUser.CurrentUser.ObjectId);
            query.FindAsync().ContinueWith(task =>
            {
                if (task.IsCanceled)
                {
                    Debug.LogError("Parse - Save Was Cancelled");
                    return;
                }
                else if (task.IsFaulted)
                {
                    Manager.Debug.Display("Parse - Save Was Faulted");
                    return;
                }
                else
                {
                    Manager.Debug.Display("Parse - Deleting Records");
                    IEnumerable<ParseObject> results = task.Result;
                    foreach (var record in results)
                    {
                        // Every record this player has on the track is deleted, whatever its bike
                        // class. Each delete is started without a continuation.
                        record.DeleteAsync();
                    }
                }

            });
        }

        void SendAppOpened()
        {
            Manager.Debug.Display("Sending Analytics - App Opened");
            ParseAnalytics.TrackAppOpenedAsync().ContinueWith(task =>
            {
                // A failed analytics call only logs a warning and is not retried.
                if (task.IsCanceled || task.IsFaulted)
                {
                    Debug.LogWarning("Send App opened event failed");
                }
                else
                {
                    Manager.Debug.Display("Send App opened event");
                }
            });
        }

        void SendAnalytics(string name, Dictionary<string, string> info)
        {
            Manager.Debug.Display("Sending Analytics - " + name);
            // Sends a named event with string dimensions; the result is only logged.
            ParseAnalytics.TrackEventAsync(name, info).ContinueWith(task =>
            {
                if (task.IsCanceled || task.IsFaulted)
                {
                    Debug.LogWarning("Send Analytics event failed");
                }
                else
                {
                    Manager.Debug.Display("Send Analytics event");
                }
            });
        }

        void GetConfig()
        {
            Manager.Debug.Display("Getting Config");

            ParseConfig.GetAsync().ContinueWith(task =>
            {
                // If the fetch fails, the last cached config is used. It may hold none of the
                // announcement keys, and in that case Show returns without a popup.
                if (task.IsFaulted || task.Exception != null)
                {
                    Debug.LogWarning("Failed to fetch. Using Cached Config.");
                    config = ParseConfig.CurrentConfig;
                }
                else
                {
                    Manager.Debug.Display("Config retrieved");
                    config = task.Result;
                }

                // Reached on both branches, so ShowAnnouncement can go ahead either way.
                hasConfig = true;
            });
        }

        void Show()
        {

            string header;
            string message;

            // English reads the English keys, and any other language reads the Bahasa keys.
            if (Manager.Language.CurrentLanguage == Vernacular.English)
            {
                // A missing header or message key ends Show without a popup. wasShown stays false,
                // so the next poll tries again.
                if (!config.TryGetValue<string>("announceHeaderEnglish", out header))
                    return;

                if (!config.TryGetValue<string>("announceMessageEnglish", out message))
                    return;
            }
            else
            {
                if (!config.TryGetValue<string>("announceHeaderBahasa", out header))
                    return;

                if (!config.TryGetValue<string>("announceMessageBahasa", out message))
                    return;
            }


            // The popup's choice comes back through Callback.
            Manager.Canvas.ShowPopup(header, message, "Now", Callback);
        }

        void Callback(bool confirm)
        {
            if (confirm)
            {
                string link;
                // Without an announceLink value the accept is ignored and wasShown stays false, so
                // the announcement can appear again.
                if (!config.TryGetValue<string>("announceLink", out link))
                    return;

                wasShown = confirm;
                Application.OpenURL(link);
            }
        }


        #endregion
    }
}
