/*
 * Flips a car upright once it has stayed upside down and slow for longer than waitTime seconds.
 */
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    public class CarSelfRighting : MonoBehaviour
	{
		private float lastOkTime;
		[SerializeField] private float waitTime = 3f;
		[SerializeField] private float velocityThreshold = 1f;

		private void Update()
		{
			// Either condition resets the timer, so a flipped car still moving fast is left alone.
			if (transform.up.y > 0f || rigidbody.velocity.magnitude > velocityThreshold)
			{
				lastOkTime = Time.time;
			}

			if (Time.time > lastOkTime + waitTime)
			{
				RightCar();
			}
		}

		private void RightCar()
		{
			transform.position += Vector3.up;
			// LookRotation keeps the heading and restores world up.
			transform.rotation = Quaternion.LookRotation(transform.forward);
		}
	}
}
