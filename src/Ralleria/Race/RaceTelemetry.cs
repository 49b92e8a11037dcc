/*
 * Reads a bike's live state for display: speed in the preferred unit, engine revs as a fraction, a
 * gear label, boost, damage and track progress from the waypoint tracker.
 */
using UnityEngine;
using System.Linq;
using Ralleria;
using Ralleria.Common;
using Ralleria.Common.MSK;

namespace Ralleria.Race
{
    [RequireComponent(typeof(BikeControl))]
	public class RaceTelemetry : MonoBehaviour
	{
        private BikeControl bikeController;
        private WaypointProgressTracker wpt;

        public float Position
        {
            get { return wpt.progressDistance; }
        }

        /// <summary>
        /// The components are read in Start, so the accessors can be used only after it has run.
        /// </summary>
        void Start()
        {
            bikeController = gameObject.GetComponent<BikeControl>();
            wpt = gameObject.GetComponent<WaypointProgressTracker>();
        }

        /// <summary>
        /// For example, a CurrentSpeed of 20 gives 71.98, rounded to 72, in metric, or 44.74,
        /// rounded to 45, otherwise.
        /// </summary>
        public float Speed()
        {
            float u = bikeController.CurrentSpeed;

            // Metric means km/h, anything else mph; result is rounded and capped at 9999,
            // negatives clamp to 0.
            if (Managers.Manager.Preference.Data.Units == Defaults.UnitSetting.Metric)
                return Mathf.Min(9999, Mathf.Round(Convert_Ms_Kmh(u)));
            else
                return Mathf.Min(9999, Mathf.Round(Convert_Ms_Mph(u)));
        }

        /// <summary>
        /// A fraction of maxRPM: 6000 out of 12000 gives 0.5.
        /// </summary>
        public float Rpm()
        {
            return bikeController.motorRPM / bikeController.bikeSetting.maxRPM;
        }

        /// <summary>
        /// Gear 0 is shown as N; other gears show their number.
        /// </summary>
        public string Gear()
        {
            return (bikeController.CurrentGear == 0 ? "N" : bikeController.CurrentGear.ToString());
        }
        public float Boost()
        {
            return bikeController.BoostValue;
        }
        public float Damage()
        {
            return bikeController.DamageValue;
        }
        private float Convert_Mph_To_Ms(float value)
        {
            return ClampZero(value * 0.44704f);
        }
        private float Convert_Ms_Mph(float value)
        {
            return ClampZero(value * 2.237f);
        }
        private float Convert_Kmh_To_Ms(float value)
        {
            return ClampZero(value * 0.277778f);
        }
        private float Convert_Ms_Kmh(float value)
        {
            return ClampZero(value * 3.599f);
        }
        private float ClampZero(float value)
        {
            if (value < 0)
                return 0f;

            return value;
        }
	}
}
