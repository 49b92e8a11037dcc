/*
 * Keeps the player's race progress on disk. StageData holds one record per bike, the progress bike
 * and track, the current selection and the colors, and it writes them by name through
 * ISerializable. StageModule owns one StageData: in Start it loads the record from stage.dat,
 * checks it against the preference release and data version, and resaves it when needed.
 * UpgradeStage moves the progress pointer through tracks and then bikes after a first-place
 * finish, and UpdateRaceTime keeps the best time per bike and track; both save at once. Start must
 * run before the other StageModule members, because they all dereference the data it creates.
 */
using System;
using Ralleria.Defaults;
using Managers;
using Utilities;
using UnityEngine;

namespace Modules
{
    /// <summary>
    /// Binary-serializable save record. The bikes list is indexed by the integer value of
    /// BikeClass, with Y15 in slot 0 and R25 in slot 1.
    /// </summary>
    [Serializable]
    public class StageData : System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// The default constructor fills three entries; the Y15 and R25 properties read slots 0 and
        /// 1.
        /// </summary>
        System.Collections.Generic.List<BikeData> _bikes = new System.Collections.Generic.List<BikeData>();
        /// <summary>
        /// The bike and track the player must win next to advance. BikeClass.Any here makes
        /// UpgradeStage report Completed_All for every race.
        /// </summary>
        BikeClass _progressBike;
        TrackLocation _progressTrack;
        /// <summary>
        /// The player's current selection; StageModule uses it to pick the record that a race
        /// result updates.
        /// </summary>
        BikeClass _currentBike;
        TrackLocation _currentTrack;
        BikeColors _currentBikeColor;
        RiderColors _currentRiderColor;
        BikeColors _previousY15Color;
        BikeColors _previousR25Color;
        /// <summary>
        /// StageModule.StagesSave stamps these from preferences, and StagesCheck compares them on
        /// load to decide whether the saved data is kept.
        /// </summary>
        ReleaseSetting _release;
        int _version;

        /// <summary>
        /// Starts a fresh game on the Y15 at Malaysia. Lock and pass states come from the BikeData
        /// constructor.
        /// </summary>
        public StageData()
        {
            _release = ReleaseSetting.Published;
            _version = 0;

            // Add bikes
            for (var i = 0; i < 3; i++)
            {
                _bikes.Add(new BikeData());
            }

            _progressBike = BikeClass.Y15;
            _progressTrack = TrackLocation.Malaysia;

            _currentBike = BikeClass.Y15;
            _currentTrack = TrackLocation.Malaysia;
            _currentBikeColor = BikeColors.Y15_Silver;
            _currentRiderColor = RiderColors.Ralleria1;
            _previousY15Color = BikeColors.Y15_Silver;
            _previousR25Color = BikeColors.R25_Red;
        }

        // Serialization

        protected StageData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            // Keys must match those written in GetObjectData, and SerializationInfo.GetValue
            // throws when a key is missing. CurrentTrack has no key, so a loaded record keeps that
            // field's default value.
            _release = (ReleaseSetting) info.GetValue("Release", typeof (int));
            _version = (int) info.GetValue("Version", typeof (int));
            _bikes = (System.Collections.Generic.List<BikeData>) info.GetValue("BikeData",
                typeof (System.Collections.Generic.List<BikeData>));
            _progressBike = (BikeClass) info.GetValue("ProgressBike", typeof (int));
            _progressTrack = (TrackLocation) info.GetValue("ProgressTrack", typeof (int));
            _currentBike = (BikeClass) info.GetValue("CurrentBike", typeof (int));
            _currentBikeColor = (BikeColors) info.GetValue("CurrentBikeColor", typeof (int));
            _currentRiderColor = (RiderColors) info.GetValue("CurrentRiderColor", typeof (int));
            _previousY15Color = (BikeColors) info.GetValue("PreviousY15Color", typeof (int));
            _previousR25Color = (BikeColors) info.GetValue("PreviousR25Color", typeof (int));
        }
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("Release", _release);
            info.AddValue("Version", _version);
            info.AddValue("BikeData", _bikes);
            // Enums are stored as their int values, so reordering BikeClass, TrackLocation or the
            // color enums changes what existing save files mean.
            info.AddValue("ProgressBike", (int) _progressBike);
            info.AddValue("ProgressTrack", (int) _progressTrack);
            info.AddValue("CurrentBike", (int) _currentBike);
            info.AddValue("CurrentBikeColor", (int) _currentBikeColor);
            info.AddValue("CurrentRiderColor", (int) _currentRiderColor);
            info.AddValue("PreviousY15Color", (int) _previousY15Color);
            info.AddValue("PreviousR25Color", (int) _previousR25Color);
        }

        // Members

        public ReleaseSetting Release
        {
            get { return _release; }
            set { _release = value; }
        }

        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public System.Collections.Generic.List<BikeData> Bikes
        {
            get { return _bikes; }
            set { _bikes = value; }
        }

        /// <summary>
        /// Fixed slot for the Y15 bike; the list indexer throws if Bikes has been replaced by a
        /// list with no entries.
        /// </summary>
        public BikeData Y15
        {
            get { return _bikes[0]; }
            set { _bikes[0] = value; }
        }
        public BikeData R25
        {
            get { return _bikes[1]; }
            set { _bikes[1] = value; }
        }

        public BikeClass ProgressBike
        {
            get { return _progressBike; }
            set { _progressBike = value; }
        }

        public TrackLocation ProgressTrack
        {
            get { return _progressTrack; }
            set { _progressTrack = value; }
        }

        public BikeClass CurrentBike
        {
            get { return _currentBike; }
            set { _currentBike = value; }
        }

        public TrackLocation CurrentTrack
        {
            get { return _currentTrack; }
            set { _currentTrack = value; }
        }

        public BikeColors CurrentBikeColor
        {
            get { return _currentBikeColor; }
            set { _currentBikeColor = value; }
        }

        public RiderColors CurrentRiderColor
        {
            get { return _currentRiderColor; }
            set { _currentRiderColor = value; }
        }

        public BikeColors PreviousY15Color
        {
            get { return _previousY15Color; }
            set { _previousY15Color = value; }
        }

        public BikeColors PreviousR25Color
        {
            get { return _previousR25Color; }
            set { _previousR25Color = value; }
        }
    }

    /// <summary>
    /// Scene component that owns the single StageData for the session; other code reaches it
    /// through Data and the methods below.
    /// </summary>
    public class StageModule : MonoBehaviour
    {
        StageData _stageData;
        /// <summary>
        /// File name handed to FileSerializer; that class decides where it lives on disk.
        /// </summary>
        string _stageFile = "stage.dat";

        // Properties

        public StageData Data
        {
            get { return _stageData; }
        }

        // Functions

        void Start()
        {
            Manager.Debug.Display("Starting stageModule...");
            // Defaults are created first, so _stageData is not null when the file is absent and
            // StagesLoad short-circuits before DeSerialize.
            _stageData = new StageData();

            // A loaded file is kept only if StagesCheck accepts it. Otherwise StagesCheck has
            // already swapped in default or all-open data, and saving writes that data over the
            // file.
            if (StagesLoad())
            {
                if (StagesCheck())
                {
                    Debug.LogWarning("Stages check, loaded stages");
                }
                else
                {
                    // Stages were not the same, resave
                    StagesSave();
                }
            }
            else
            {
                Debug.LogWarning("Stage data doesn't exist or is corrupted. Using defaults!!");
                // Called for its side effect: it replaces the data with defaults, or with all-open
                // stages when preferences select Debug, before the save.
                StagesCheck();
                StagesSave();
            }
        }

        public void Save()
        {
            StagesSave();
        }

        public void ChangeBike(BikeClass bikeClass)
        {
            _stageData.CurrentBike = bikeClass;
        }
        public void ChangeBikeColor(BikeColors bikeColor)
        {
            _stageData.CurrentBikeColor = bikeColor;
        }
        public void ChangeRiderColor(RiderColors riderColor)
        {
            _stageData.CurrentRiderColor = riderColor;
        }

        // Setters

        public UpgradedStage UpgradeStage(int placing, float raceTime)
        {
            // Bike and track enum values are used directly as indexes into Bikes and Tracks.
            var b = (int)_stageData.CurrentBike;
            var t = (int)_stageData.CurrentTrack;

            // Stays None when the player loses the progress stage, or races a track that has not
            // been passed.
            UpgradedStage stage = UpgradedStage.None;

            // Check if we are on a progress stage
            if (_stageData.ProgressBike != BikeClass.Any)
            {
                // Check if our race is the progress bike
                if (_stageData.CurrentBike == _stageData.ProgressBike)
                {
                    // Only a first place on the exact progress bike and track advances progress;
                    // any other placing leaves the result as None.
                    if (_stageData.CurrentTrack == _stageData.ProgressTrack)
                    {
                        if (placing == 1)
                        {
                            // Get data for this stage
                            _stageData.Bikes[b].Tracks[t].Passed = true;
                            stage = UpgradedStage.NewTrack;

                            // Increment the progress level
                            t++;

                            // Check if we exceed our total tracks
                            if (t >= Enum.GetNames(typeof(TrackLocation)).Length - 1)
                            {
                                // The name count minus one leaves out the last enum member. For
                                // example, with four TrackLocation names, winning track index 2
                                // makes t equal 3, which meets 3 >= 3, so t wraps to the next
                                // bike's track 0.
                                t = 0;
                                stage = UpgradedStage.NewBike;

                                // Increment the bike
                                b++;
                                // Past the last playable bike, b is set to the final enum value;
                                // the Any test below ends the game only if that value is
                                // BikeClass.Any.
                                if (b >= Enum.GetNames(typeof(BikeClass)).Length - 1)
                                {
                                    // All stages complete
                                    stage = UpgradedStage.Completed_All;
                                    b = Enum.GetNames(typeof(BikeClass)).Length - 1;
                                }
                            }
                            // Written back even when only the track moved, because b is unchanged
                            // in that case.
                            _stageData.ProgressBike = (BikeClass)b;

                            if (_stageData.ProgressBike == BikeClass.Any)
                            {
                                // All stages completed
                                _stageData.ProgressTrack = TrackLocation.Any;
                            }
                            else
                            {
                                // Unlock the new bike
                                _stageData.Bikes[b].Locked = false;
                                // Unlocks the next track, which after a bike change is that bike's
                                // first track.
                                _stageData.Bikes[b].Tracks[t].Locked = false;
                                _stageData.ProgressTrack = (TrackLocation)t;
                            }
                        }
                    }
                    else
                    {
                        // Check to see if this track has been completed
                        if (_stageData.Bikes[b].Tracks[t].Passed)
                        {
                            // A replay of an already-won track on the progress bike is reported,
                            // but progress does not change.
                            stage = UpgradedStage.Completed_Stage;
                        }
                    }
                }
                else
                {
                    // Check to see if this track has been completed
                    if (_stageData.Bikes[b].Tracks[t].Passed)
                    {
                        // On a non-progress bike, a passed track reports Completed_Stage, and
                        // nothing is unlocked.
                        stage = UpgradedStage.Completed_Stage;
                    }
                }
            }
            else
            {
                // With no progress bike left, every race reports Completed_All.
                stage = UpgradedStage.Completed_All;
            }

            // We have changed something, so save the stage
            StagesSave();

            // The save above runs on every call, even when nothing changed. A failed save is only
            // logged, and the result is returned either way.
            return stage;
        }

        public bool UpdateRaceTime(float raceTime)
        {
            var b = (int)_stageData.CurrentBike;
            var t = (int)_stageData.CurrentTrack;

            // A BestTime of 0 means no time has been recorded yet. For example, a stored 62.5 and
            // a raceTime of 60.1 replaces the time, saves and returns true; 63.0 returns false
            // without saving.
            if (_stageData.Bikes[b].Tracks[t].BestTime == 0 || raceTime < _stageData.Bikes[b].Tracks[t].BestTime)
            {
                _stageData.Bikes[b].Tracks[t].BestTime = raceTime;
                StagesSave();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the locked state of each bike
        /// </summary>
        public Options CurrentBikes()
        {
            // The third flag is always false; only Y15 and R25 are reported.
            return new Options(_stageData.Y15.Locked, _stageData.R25.Locked, false);
        }

        /// <summary>
        /// Get the locked state of each track for the current bike
        /// </summary>
        public Options CurrentTracks()
        {
            var list = new Options();
            // Any bike other than R25 reads the Y15 tracks.
            if (_stageData.CurrentBike == BikeClass.R25)
            {
                list.item1 = _stageData.R25.Malaysia.Locked;
                list.item2 = _stageData.R25.Indonesia.Locked;
                list.item3 = _stageData.R25.Japan.Locked;
            }
            else
            {
                list.item1 = _stageData.Y15.Malaysia.Locked;
                list.item2 = _stageData.Y15.Indonesia.Locked;
                list.item3 = _stageData.Y15.Japan.Locked;
            }
            return list;
        }

        /// <summary>
        /// Gets passed stages for the current bike
        /// </summary>
        public Options CurrentPassed()
        {
            var list = new Options();
            // Same bike choice as CurrentTracks: anything but R25 reads the Y15 records.
            if (_stageData.CurrentBike == BikeClass.R25)
            {
                list.item1 = _stageData.R25.Malaysia.Passed;
                list.item2 = _stageData.R25.Indonesia.Passed;
                list.item3 = _stageData.R25.Japan.Passed;
            }
            else
            {
                list.item1 = _stageData.Y15.Malaysia.Passed;
                list.item2 = _stageData.Y15.Indonesia.Passed;
                list.item3 = _stageData.Y15.Japan.Passed;
            }
            return list;
        }

        public void ResetAndSave()
        {
            Manager.Debug.Display("Reset Game Progress");
            // Discards all progress and best times, then overwrites the file at once.
            StagesDefault();
            StagesSave();
        }

        // Supporting Functions

        void StagesDefault()
        {
            Manager.Debug.Display("Using default stages");
            _stageData = new StageData();
            // Only the Y15 and its Malaysia track are unlocked here; every other flag keeps the
            // BikeData default.
            _stageData.Y15.Locked = false;
            _stageData.Y15.Malaysia.Locked = false;
        }

        void StagesAllOpen()
        {
            Manager.Debug.Display("Using DEBUG stages");
            // Used when preferences select Debug. It opens every bike and track and marks Y15
            // Malaysia passed, but leaves the progress pointer at Y15 Malaysia.
            _stageData = new StageData();
            _stageData.Y15.Locked = false;
            _stageData.Y15.Malaysia.Locked = false;
            _stageData.Y15.Malaysia.Passed = true;
            _stageData.Y15.Indonesia.Locked = false;
            _stageData.Y15.Japan.Locked = false;
            _stageData.R25.Locked = false;
            _stageData.R25.Malaysia.Locked = false;
            _stageData.R25.Indonesia.Locked = false;
            _stageData.R25.Japan.Locked = false;
        }

        bool StagesLoad()
        {
            // Exists is checked first, so a missing file never reaches DeSerialize and _stageData
            // stays as it was.
            return (FileSerializer.Exists(_stageFile) &&
                    FileSerializer.DeSerialize(_stageFile, SaveMode.Normal, out _stageData));
        }

        bool StagesSave()
        {
            Manager.Debug.Display("Saving stages");
            // Stamping the current release and version makes the version match on the next
            // StagesCheck, as long as preferences stay the same.
            _stageData.Release = Manager.Preference.Release;
            _stageData.Version = Manager.Preference.DataVersion;
            if (FileSerializer.Serialize(_stageFile, _stageData, SaveMode.Normal)) return true;
            Debug.LogError("Error saving Stage data");
            return false;
        }

        // Comparisons

        bool StagesCheck()
        {
            // The Debug preference always discards the loaded data for all-open stages and returns
            // false, so Start resaves.
            if (Manager.Preference.Release == ReleaseSetting.Debug)
            {
                StagesAllOpen();
                return false;
            }
            // Data stamped with any release other than Beta or Published, or with a different
            // DataVersion, is reset to defaults.
            if (_stageData.Release == ReleaseSetting.Beta || _stageData.Release == ReleaseSetting.Published)
            {
                if (_stageData.Version == Manager.Preference.DataVersion) return true;
            }
            StagesDefault();
            return false;
        }
    }
}
