/*
 * Orbits a camera around a centre point at a fixed distance, driven by UI pointer drags within
 * pitch and yaw limits. Update turns drag deltas into clamped angles and places the camera on a
 * sphere around the target's x/z and the height transform's y. When no drag is active, the camera
 * eases back toward its starting rotation. Bike or gear change events jump the view to a random
 * angle inside the limits. SetFirstPosition re-bases the starting pose and orbit distance.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraDrag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	public delegate void CameraDragEvent();
	public static event CameraDragEvent OnCameraDrag;
	
	public Camera dragCam;
	public Transform target;
	public Transform height;
	
	private Vector3 firstRotation;
	
	public float speed = 6.0f;
	public float damping = 2;
	public float minPitch = -5.0f;
	public float maxPitch = 20.0f;
	public float minYaw = -25.0f;
	public float maxYaw = 25.0f;
	
	private float distance = 4;
	private float pitch;
	private float yaw;
	
	private float inputPitch;
	private float inputYaw;
	
	private bool isDragging;
	private bool waitForReset;
	
	
	private bool isRecalc;


 #region UNITY_METHODS

	void OnEnable()
	{
		BikesParent.OnBikeChange 	+= OnBikeChange;
		
		CharacterParent.OnGearChange += OnBikeChange;
	}
	
	void OnDisable()
	{
		BikesParent.OnBikeChange 	-= OnBikeChange;
		
		CharacterParent.OnGearChange -= OnBikeChange;
	}

	
	void Start()
	{
		CalcFirstPosition();
	}
	
	void Update()
	{
		if(!isRecalc) 
		{
			Quaternion rotation;
			if(isDragging)
			{
				pitch -= inputPitch * speed * Time.deltaTime;
				yaw += inputYaw * speed * Time.deltaTime;
				// Each drag event's delta moves the camera once; a pointer held still sends none.
				inputPitch = inputYaw = 0;
				
				pitch = Mathf.Clamp(pitch, minPitch, maxPitch);
				yaw = Mathf.Clamp(yaw, minYaw, maxYaw);	
				
				// Touching any limit ends the drag and sets waitForReset, so OnDrag ignores deltas
				// until OnPointerUp; e.g. pitch reaching 20 stops motion even if the pointer keeps
				// moving.
				if((pitch == minPitch || pitch == maxPitch) || (yaw == minYaw || yaw == maxYaw))
				{
					isDragging = false;
					waitForReset = true;
				}
				
				rotation = Quaternion.Euler(pitch, yaw, 0);
			}
			else
			{
				// With t = deltaTime*damping (about 0.033 at 60 fps with damping 2), each frame
				// covers a fraction of the remaining angle, easing back toward firstRotation.
				rotation = Quaternion.Slerp(dragCam.transform.localRotation, Quaternion.Euler(firstRotation), Time.deltaTime*damping);
			}

			// Rotating (0,0,-distance) places the camera distance units from the orbit centre,
			// which takes x and z from target and y from height.
			Vector3 position = rotation * new Vector3(0, 0, -distance) + new Vector3(target.localPosition.x, height.localPosition.y, target.localPosition.z);
			dragCam.transform.localRotation = rotation;
			dragCam.transform.localPosition = position;
		}
	}

 #endregion
 
 #region CALCULATE_POSITION
 
 	public void SetFirstPosition( Vector3 pos, Vector3 rot, float height )
	{
		isRecalc = true;
		
		dragCam.transform.localPosition = pos;
		dragCam.transform.localEulerAngles = rot;
		
		this.height.localPosition = new Vector3(0, height, 0);
		
		CalcFirstPosition();
	}
	
	public void CalcFirstPosition()
	{
		firstRotation = dragCam.transform.localEulerAngles;
		// The orbit radius is taken from the camera's current placement, so the scene layout sets
		// the spacing.
		distance = Vector3.Distance(dragCam.transform.localPosition, new Vector3(target.localPosition.x, height.localPosition.y, target.localPosition.z));
		pitch = firstRotation.x;
		yaw = firstRotation.y;

		Quaternion rotation = Quaternion.Euler(pitch, yaw, 0);
		Vector3 position = rotation * new Vector3(0, 0, -distance) + new Vector3(target.localPosition.x, height.localPosition.y, target.localPosition.z);
		dragCam.transform.localRotation = rotation;
		dragCam.transform.localPosition = position;
		
		isRecalc = false;
	}
 
 #endregion
 
 #region DRAG_INPUT
 
	public void OnPointerDown(PointerEventData eventData)
	{
		// Starting from the camera's current angles avoids a jump when a drag begins partway
		// through the return.
		pitch = dragCam.transform.localEulerAngles.x;
		yaw = dragCam.transform.localEulerAngles.y;
		
		// Euler angles read back as 0 to 360; mapping values above 180 to negatives keeps them
		// comparable with limits like -25..25, e.g. 350 becomes -10.
		if(yaw > 180) yaw -= 360;
		if(pitch > 180) pitch -= 360;
		
		PublishEvent();
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		isDragging = false;
		waitForReset = false;
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		if(!waitForReset)
		{
			isDragging = true;
			inputPitch = eventData.delta.y;
			inputYaw = eventData.delta.x;
		}
	}
 
 #endregion
 
 #region PLAYBACK_ROTATION
 
	void OnBikeChange()
	{
		// Only the angles change; the orbit distance stays the same.
		pitch = Random.Range(minPitch, maxPitch);
		yaw = Random.Range(minYaw, maxYaw);
		
		Quaternion rotation = Quaternion.Euler(pitch, yaw, 0);
		Vector3 position = rotation * new Vector3(0, 0, -distance) + new Vector3(target.localPosition.x, height.localPosition.y, target.localPosition.z);
		dragCam.transform.localRotation = rotation;
		dragCam.transform.localPosition = position;
	}
	
 #endregion
 
 #region EVENT_PROCESS
 	
 	private void PublishEvent()
  	{
  		if(OnCameraDrag != null)
  			OnCameraDrag();
  	}
 #endregion
 
 #region OnDrawGizmosSelected

	void OnDrawGizmosSelected()
	{
		if(target)
		{
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireSphere(target.transform.position, 0.125f);
			
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(new Vector3(target.transform.position.x, height.localPosition.y, target.transform.position.z), 0.125f);
		}
	}

 #endregion
}
