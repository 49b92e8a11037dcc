/*
 * A trigger pickup that, once the race has started and the player touches it, spawns an optional
 * particle burst, drops itself 20 units below its spot and awards a time bonus, logo or boost
 * through the race controller and static events. It keeps its own copy of the race state from
 * RaceController events. In Start it reads its height and turn speed from a parent
 * CollectableParent and registers with it. It spins or faces the camera on each managed update
 * until collected, and respawning items come back after their delay by undoing the same offset.
 */
using UnityEngine;
using System.Collections;
using Extensions;
using Managers;
using Modules;
using Ralleria.Race;

public class Collectable : ManagedBehaviour
{
	public enum ROTATE { None, CW, CCW, To_Camera };
	
	public delegate void BoostEvent();
	public static event BoostEvent OnBoostCollected;
	
	public delegate void LogoEvent( int sequenceNumber );
	public static event LogoEvent OnLogoCollected;

	[Header("Respawn delay")]
	[SerializeField]
	private bool respawn;
	[SerializeField]
	private float respawnTime = 5f;
	[SerializeField]
	private CollectableType type;
	[SerializeField]
	[Header("Logo sequence index")]
	private int sequenceNumber;
	
	[SerializeField]
	private ROTATE rotate = ROTATE.None;
	[SerializeField]
	private GameObject particlePrefab;
	
	/// <summary>
	/// Accumulated yaw in degrees, seeded from the starting local yaw in Start and advanced each
	/// update by _speed times the frame time.
	/// </summary>
	private float _rotation;
	private float _speed;
	
	private float _height;
	private bool _collected;
	/// <summary>
	/// Added on collection and subtracted on respawn; both steps must use this same vector so the
	/// item returns to exactly where it was.
	/// </summary>
	private Vector3 _hidePosition = new Vector3( 0f, -20f, 0f );
	
	private CollectableParent _collectableParent;

	/// <summary>
	/// Collection is only allowed while this equals Started; it begins at Standby so nothing can be
	/// collected before the race starts.
	/// </summary>
	private RaceControllerActivity _raceState = RaceControllerActivity.Standby;
	
	private void OnEnable()
	{
		RaceController.OnRaceController += OnRaceController;
	}

	private void OnDisable()
	{
		RaceController.OnRaceController -= OnRaceController;
	}

	// invoked when scene is loaded
	private void Start()
	{
		_rotation = gameObject.transform.localEulerAngles.y;
		
		// Start needs a CollectableParent on this object or an ancestor; without one the next line
		// throws.
		_collectableParent = gameObject.GetComponentInParent<CollectableParent>();
		_height = _collectableParent.HeightAboveGround;
		// Turn speed is scaled by ten, so a TurnSpeed of 9 gives 90 degrees per second of spin.
		_speed = _collectableParent.TurnSpeed * 10f;

		SetHeightAboveTrack();
		
		_collectableParent.RegisterCollectable( this );
	}

	// rotate the collectable if required
	public override void ManagedUpdate()
	{
		if (_collected) return;
		
		switch (rotate)
		{
			case ROTATE.CW:
				_rotation += _speed * Time.deltaTime;
				gameObject.transform.localEulerAngles = new Vector3( transform.localEulerAngles.x, _rotation, transform.localEulerAngles.z );
				break;
			case ROTATE.CCW:
				_rotation -=  _speed * Time.deltaTime;
				gameObject.transform.localEulerAngles = new Vector3( transform.localEulerAngles.x, _rotation, transform.localEulerAngles.z );
				break;
			case ROTATE.To_Camera:
				// Matches the item's forward and up directions to the main camera's, so it always
				// faces the same way as the view.
				gameObject.transform.LookAt(gameObject.transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);
				break;
		}	
	}

	// collect the item
	private void OnTriggerEnter( Collider other)
	{
		if (_collected || !other.CompareTag("Player") || _raceState != RaceControllerActivity.Started) return;

		// Set first so further trigger contacts are ignored until RespawnItem clears the flag.
		_collected = true;
		
		// instantiate a particle burst if available
		if (particlePrefab != null)
		{
			GameObject particle = (GameObject) Instantiate( particlePrefab, gameObject.transform.position, Quaternion.identity);
			Destroy( particle, 3f );
		}

		// move the item away
		gameObject.transform.position += _hidePosition;
		
		if (respawn)
		{
			StartCoroutine( RespawnItem(respawnTime) );
		}
		else
		{
			// Non-respawning items are deactivated, which also runs OnDisable and unsubscribes
			// them from race events.
			gameObject.SetActive(false);
		}
		
		// award points
		switch (type)
		{
			case CollectableType.Time:
				Manager.Game.RaceController.CurrentScore.AddTimeBonus( 1 );
				Manager.Game.RaceController.PlaySound( RaceController.RaceSound.Time );
				break;
			case CollectableType.Logo:
				Manager.Game.RaceController.PlaySound( RaceController.RaceSound.Logo );
				PublishLogoEvent( sequenceNumber );
				break;
			case CollectableType.Boost:
				Manager.Game.RaceController.PlaySound( RaceController.RaceSound.Boost );
				PublishBoostEvent();
				break;
			default:
				break;
		}
		
	}
	
	// set the height the collectable is above the track
	private void SetHeightAboveTrack()
	{
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast( transform.position, Vector3.down, out hit ))
		{
			// Only a Track hit adjusts the height, and a hit distance exactly equal to the target
			// height leaves the position unchanged.
			if (!hit.transform.CompareTag( "Track" ) || hit.distance == _height ) return;
			
			Vector3 newPosition = new Vector3( gameObject.transform.position.x, hit.point.y + _height, gameObject.transform.position.z );
			gameObject.transform.position = newPosition;
		}
	}
	
	// react to race activities
	private void OnRaceController(RaceControllerActivity activity)
	{
		switch (activity)
		{
			// Init and Introduction keep whatever state was stored before.
			case RaceControllerActivity.Init:
			case RaceControllerActivity.Introduction:
				break;
			case RaceControllerActivity.Standby:
			case RaceControllerActivity.Started:
			case RaceControllerActivity.Finished:
			case RaceControllerActivity.Stopped:
				_raceState = activity;
				break;
			default:
				break;
		}
	}
	
	// brings the item back after a delay
	private IEnumerator RespawnItem(float t)
	{
		yield return new WaitForSeconds( t );
		
		gameObject.transform.position -= _hidePosition;
		_collected = false;
	}
	
	// publish a boost collection
	private void PublishBoostEvent()
	{
		if (OnBoostCollected != null) 
		{
			OnBoostCollected();
		}
	}
	
	// publish a logo collection
	private void PublishLogoEvent( int sequenceNumber )
	{
		if (OnLogoCollected != null) 
		{
			OnLogoCollected( sequenceNumber );
		}
	}
}
