using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
	public class SkidTrail : MonoBehaviour
	{
		[SerializeField] private float persistTime;
		[SerializeField] private float fadeDuration;
		private float startAlpha;

		// this is used to control the fading and removal of
		// the trail after it has been instantiated
		private System.Collections.IEnumerator Start()
		{
			while (true)
			{
				yield return new WaitForSeconds(1.0f);
				// Checked once a second; fading starts only after the trail has been detached from
				// its parent.
				if (transform.parent == null)
				{
					var startCol = renderer.material.color;
					// coroutines let you wait until something has been completed (persist) before
					// doing something (fade). since instantiation of the skidtrail happens very often
					// this saves a lot on manual delegating
					yield return new WaitForSeconds(persistTime);
					// once persisttime has passed, fade the renderer component
					float t = Time.time;
					while (Time.time < t + fadeDuration)
					{
						// adjusts the alpha of the renderer's material over the fade duration
						float i = Mathf.InverseLerp(t, t + fadeDuration, Time.time);
						// Alpha scales from the starting alpha to zero; halfway through a 2 s fade
						// it is multiplied by 0.5.
						renderer.material.color = startCol * new Color(1, 1, 1, 1 - i);
						// wait until next frame
						yield return null;
					}
					Destroy(gameObject);
				}
			}
		}
	}
}
