/*
 * Finds the four module components among this object's children and exposes them as static
 * properties for the rest of the game. Awake logs an error when any of them is absent, and it
 * keeps the object alive across scene loads.
 */
using UnityEngine;
using Managers;

namespace Modules {
	public class Module : MonoBehaviour {

		static private ParseModule _parseModule;
		static private ProfileModule _profileModule;
		static private SocialModule _socialModule;
		static private StageModule _stageModule;
		
		public static ParseModule ParseWrapper {
			get { return _parseModule; }
		}
		
		public static ProfileModule Profile {
			get { return _profileModule; }
		}
		
		public static SocialModule Social {
			get { return _socialModule; }
		}
		
		public static StageModule Stages {
			get { return _stageModule; }
		}
		
		void Awake () {
			_parseModule = GetComponentInChildren<ParseModule>();
			_profileModule = GetComponentInChildren<ProfileModule>();
			_socialModule = GetComponentInChildren<SocialModule>();
			_stageModule = GetComponentInChildren<StageModule>();

			// Each Awake overwrites the statics, so the last Module to wake supplies every
			// accessor.
			if (!_parseModule || !_profileModule || !_socialModule || !_stageModule) {
				Manager.Debug.Display("Couldn't find one of the Modules...", Extensions.MessageType.Error);
			}
			
			DontDestroyOnLoad(gameObject);
		}
	}
}
