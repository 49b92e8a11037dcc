using UnityEngine;
using Extensions;
using Ralleria;
using Ralleria.Defaults;
using Modules;
using Managers;

// this class will add the parent script and behaviours to the character object 
public class CharacterParent : MonoBehaviour
{
	public delegate void GearChangeEvent();
	/// <summary>
	/// Static, so subscribers hear gear changes from every rider instance.
	/// </summary>
	public static event GearChangeEvent OnGearChange;

	public GameObject body;
	public GameObject helmet;

	private RiderColors _previousRiderColors;
	private Animator _character;

	// when script is enabled
	private void OnEnable()
	{
		// Paired with the unsubscribe in OnDisable so a disabled rider stops reacting to the
		// static audio event.
		AudioEvents.OnAudioEvent += OnAudioEvent;
	}

	// when script is disabled
    private void OnDisable()
    {
    	AudioEvents.OnAudioEvent -= OnAudioEvent;
    }

	// invoked when the scene is loaded
	private void Start()
	{
		_character = gameObject.GetComponent<Animator>();
		// Forced so the first call applies textures even when the stored colour already matches
		// the current one.
		ChangeLeathers( true );
	}
	
	public void ChangeLeathers(bool forceChange=false)
	{
		// don't do anything if the colors haven't changed
		if (!forceChange && _previousRiderColors == Module.Stages.Data.CurrentRiderColor) return;
		
		// Fires before the textures are swapped, and on every forced call even if the colour is
		// unchanged.
		PublishEvent();
		_previousRiderColors = Module.Stages.Data.CurrentRiderColor;

		string bodyGear;
		string helmetGear;
		
		if (Module.Stages.Data.CurrentRiderColor == RiderColors.Ralleria1)
		{
			bodyGear = "RiderOrange";
			helmetGear = "HelmetRalleria1";
		}
		else if (Module.Stages.Data.CurrentRiderColor == RiderColors.Ralleria2)
		{
			bodyGear = "RiderBlueSilver";
			helmetGear = "HelmetRalleria2";
		}
		else
		{
			// Any colour other than the two above gets this third set.
			bodyGear = "RiderRalleria";
			helmetGear = "HelmetRalleria3";
		}

		// load the texture from the filename based on color settings
		Texture2D texBody = Resources.Load("Character/" + bodyGear,typeof(Texture2D)) as Texture2D;
		Texture2D texHelmet = Resources.Load("Character/" + helmetGear,typeof(Texture2D)) as Texture2D;
			
		if (texBody)
		{
			// apply new materials
			body.renderer.material.SetTexture("_MainTex",texBody);
		}
		else
		{
			Manager.Debug.Display("Couldn't find the rider leathers", MessageType.Error);
		}
		
		if (texHelmet)
		{
			// apply new materials
			helmet.renderer.material.SetTexture("_MainTex",texHelmet);
		}
		else
		{
			Manager.Debug.Display("Couldn't find the rider helmet", MessageType.Error);
		}

		// make sure the animator is in the correct state
		if (_character.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
		{
			// Only leaves Idle; any other running state is kept.
			_character.CrossFade("Looking", 0.25f);
		}
	}

	// publish an event to other scripts that the gear has changed
	private void PublishEvent()
	{
		if (OnGearChange != null)
		{
			OnGearChange();
		}
	}

	// animate the character based on music
	private void OnAudioEvent(AudioActivity activity)
	{
		Manager.Debug.Display("Received an audio event: " + activity );

		// Other audio activities are ignored.
		switch (activity)
		{
			case AudioActivity.Standby:
				_character.Play("Idle");
				break;
			case AudioActivity.Chorus_Starts:
				_character.CrossFade("Gangnam",.15f);
				break;
			case AudioActivity.Chorus_Ends:
				_character.CrossFade("Idle", .5f);
				break;
		}
	}
}
