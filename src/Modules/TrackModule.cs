/*
 * Serializable progress records. TrackData holds the lock state, pass state and best time for one
 * track. BikeData holds its own lock state and a list of three TrackData, which named track
 * properties reach by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Modules
{
    [Serializable]
    public class TrackData
    {
        #region Data Members

        bool _locked;
        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        bool _passed;
        public bool Passed
        {
            get { return _passed; }
            set { _passed = value; }
        }

        float _bestTime;
        public float BestTime
        {
            get { return _bestTime; }
            set { _bestTime = value; }
        }

        #endregion

        #region Class Members

        /// <summary>
        /// Default Constructor
        /// </summary>
        public TrackData()
        {
            // A new track starts locked and not passed, with a best time of 0.
            _locked = true;
            _passed = false;
            _bestTime = 0f;
        }

        #endregion
    }

    [Serializable]
    public class BikeData
    {
        #region Data Members

        bool _locked;
        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        // Collections
        List<TrackData> _tracks = null;
        public List<TrackData> Tracks
        {
            get { return _tracks; }
            set { _tracks = value; }
        }

        /// <summary>
        /// Indexes 0, 1 and 2 map to Malaysia, Indonesia and Japan. If Tracks is replaced with a
        /// shorter list, these properties throw.
        /// </summary>
        public TrackData Malaysia
        {
            get { return _tracks[0]; }
            set { _tracks[0] = value;}
        }

        public TrackData Indonesia
        {
            get { return _tracks[1]; }
            set { _tracks[1] = value; }
        }

        public TrackData Japan
        {
            get { return _tracks[2]; }
            set { _tracks[2] = value; }
        }

        #endregion

        #region Class Members

        public BikeData()
        {
            _locked = true;

            _tracks = new List<TrackData>();
            // Exactly three tracks are created, so every named track property has an entry.
            for(int i=0; i<3; i++)
            {
                _tracks.Add(new TrackData());
            }
        }

        #endregion
    }
}
