/*
 * Orbits the object around the world Y axis through the origin.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {

	[SerializeField] private float speed = 250f;
	void Start () {
	
	}
	
	void Update () {
	
		// Turns speed degrees per second, frame-rate independent.
		gameObject.transform.RotateAround(Vector3.zero, Vector3.up, speed*Time.deltaTime);
	}
	
}
