/*
 * Gives the rest of the code static access to the nine manager components found among this
 * object's children. Awake looks each one up once and marks the object to survive scene loads, so
 * the static references stay valid afterwards. Anything read before this Awake runs is null.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

namespace Managers
{
    public class Manager : MonoBehaviour
    {

        /// <summary>
        /// These are static, so a second Manager waking up would overwrite them with its own
        /// children's managers.
        /// </summary>
        private static DebugManager _debug;
        private static PreferenceManager _preference;
        private static SceneManager _scene;
        private static LanguageManager _language;
        private static AudioManager _audio;
        private static GameManager _game;
        private static CanvasManager _canvas;
        private static PoolManager _pool;
        private static NetworkManager _network;

        public static DebugManager Debug
        {
            get { return _debug; }
        }

        public static PreferenceManager Preference
        {
            get { return _preference; }
        }

        public static SceneManager Scene
        {
            get { return _scene; }
        }

        public static LanguageManager Language
        {
            get { return _language; }
        }

        public static AudioManager Audio
        {
            get { return _audio; }
        }

        public static GameManager Game
        {
            get { return _game; }
        }

        public static CanvasManager Canvas
        {
            get { return _canvas; }
        }

        public static PoolManager Pool
        {
            get { return _pool; }
        }

        public static NetworkManager Network
        {
            get { return _network; }
        }

        // Use this for initialization
        void Awake()
        {
            // DebugManager is fetched first because the missing-manager report below is written
            // through it.
            _debug = GetComponentInChildren<DebugManager>();

            if (!_debug)
            {
                UnityEngine.Debug.Log("Couldn't find the DebugManager!");
            }

            _preference = GetComponentInChildren<PreferenceManager>();
            _scene = GetComponentInChildren<SceneManager>();
            _language = GetComponentInChildren<LanguageManager>();
            _audio = GetComponentInChildren<AudioManager>();
            _game = GetComponentInChildren<GameManager>();
            _canvas = GetComponentInChildren<CanvasManager>();
            _pool = GetComponentInChildren<PoolManager>();
            _network = GetComponentInChildren<NetworkManager>();

            // Unity objects test false when null or destroyed; a missing manager is only reported,
            // and Awake carries on.
            if (!_preference || !_scene || !_language || !_canvas || !_audio || !_game || !_pool || !_network)
            {
                Debug.Display("Couldn't find one of the Managers...", Extensions.MessageType.Error);
            }


            // Keeping this root alive also keeps its child managers alive, and the static fields
            // point at them.
            DontDestroyOnLoad(gameObject);
        }
    }
}
