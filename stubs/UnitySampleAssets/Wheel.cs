// Stand-in for Unity's sample-asset Wheel (Standard Assets are not here): a car's wheel on flat ground, no wheel physics.
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    public class Wheel : MonoBehaviour
    {
        public Transform wheelModel;    // the visible wheel

        /// <summary>The CarController on this object or a parent.</summary>
        public CarController car
        {
            get { return GetComponentInParent<CarController>(); }
        }

        /// <summary>Spring travel; always 0 here (flat ground, no suspension simulated).</summary>
        public float suspensionSpringPos
        {
            get { return 0f; }
        }
    }
}
