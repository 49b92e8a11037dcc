using System;
using UnityEngine;

namespace Ralleria.Common.MSK
{
    /// <summary>
    /// Engine and gearbox figures of one bike model.
    /// </summary>
    [Serializable]
    public class BikeSetting
    {
        public float maxRPM = 11000f;
        public float idleRPM = 1500f;
        /// <summary>
        /// Metres per second at full throttle without boost.
        /// </summary>
        public float topSpeed = 36f;
        public int gears = 5;
        /// <summary>
        /// Metres per second gained each second at full throttle.
        /// </summary>
        public float acceleration = 4f;
        /// <summary>
        /// Metres per second lost each second when coasting; braking adds brakes times the brake input.
        /// </summary>
        public float deceleration = 3f;
        public float brakes = 8f;
        /// <summary>
        /// Metres per second added to the top speed at full boost.
        /// </summary>
        public float boostSpeed = 8f;
        /// <summary>
        /// Seconds a full boost takes to run down.
        /// </summary>
        public float boostTime = 3f;
        /// <summary>
        /// Roll in degrees at full steering.
        /// </summary>
        public float leanAngle = 30f;
    }

    /// <summary>
    /// The bike's engine and motion: speed follows the throttle up to the top speed, the gear and
    /// RPM follow the speed, and the bike moves along its forward axis each fixed step.
    /// </summary>
    public class BikeControl : MonoBehaviour
    {
        public BikeSetting bikeSetting = new BikeSetting();

        [SerializeField] private Transform riderView;
        [SerializeField] private float delayForCrash = 2f;

        private float steer;
        private float throttle;
        private float currentSpeed;
        private int currentGear;
        private float boostValue;
        private float lean;
        private Vector3 uprightAngles;

        public float CurrentSpeed
        {
            get { return currentSpeed; }
        }
        public int CurrentGear
        {
            get { return currentGear; }
        }
        public float motorRPM { get; private set; }
        public float BoostValue
        {
            get { return boostValue; }
        }
        /// <summary>
        /// Nothing collides with the bike in this physics, so it stays 0.
        /// </summary>
        public float DamageValue { get; private set; }
        public float DelayForCrash
        {
            get { return delayForCrash; }
            set { delayForCrash = value; }
        }
        /// <summary>
        /// Child transform the race camera uses for the rider's-eye view.
        /// </summary>
        public Transform RiderView
        {
            get { return riderView; }
        }

        void OnEnable()
        {
            Collectable.OnBoostCollected += OnBoostCollected;
        }

        void OnDisable()
        {
            Collectable.OnBoostCollected -= OnBoostCollected;
        }

        void Start()
        {
            uprightAngles = transform.localEulerAngles;
            motorRPM = bikeSetting.idleRPM;
        }

        /// <summary>
        /// Sets the rider's inputs, kept until the next call: steer -1..1 (leans the bike), throttle
        /// -1..1 (negative brakes).
        /// </summary>
        public void Move(float steer, float throttle)
        {
            this.steer = Mathf.Clamp(steer, -1f, 1f);
            this.throttle = Mathf.Clamp(throttle, -1f, 1f);
        }

        void FixedUpdate()
        {
            // No game time passes while the race is paused.
            if (Time.timeScale == 0f)
                return;

            float dt = Time.fixedDeltaTime;
            float power = Mathf.Clamp(throttle, 0f, 1f);

            // Boost raises the speed limit and the pull, and runs down while it does so.
            float limit = bikeSetting.topSpeed * power + bikeSetting.boostSpeed * boostValue;
            if (currentSpeed < limit)
            {
                currentSpeed = Mathf.Min(limit, currentSpeed + bikeSetting.acceleration * (power + boostValue) * dt);
            }
            else
            {
                float braking = bikeSetting.deceleration + bikeSetting.brakes * Mathf.Clamp(-throttle, 0f, 1f);
                currentSpeed = Mathf.Clamp(currentSpeed - braking * dt, limit, currentSpeed);
            }
            boostValue = Mathf.Clamp(boostValue - dt / bikeSetting.boostTime, 0f, 1f);

            UpdateGearbox();

            transform.position += transform.forward * (currentSpeed * dt);

            // Lean around the forward axis only, so the direction of travel never changes.
            float newLean = -steer * bikeSetting.leanAngle;
            if (newLean != lean)
            {
                lean = newLean;
                transform.localEulerAngles = new Vector3(uprightAngles.x, uprightAngles.y, uprightAngles.z + lean);
            }
        }

        /// <summary>
        /// Neutral when standing, else gears by equal speed bands up to the top speed; the RPM
        /// climbs from idle to the maximum across each band.
        /// </summary>
        private void UpdateGearbox()
        {
            if (currentSpeed < 0.01f)
            {
                currentGear = 0;
                motorRPM = bikeSetting.idleRPM;
                return;
            }

            float band = bikeSetting.topSpeed / bikeSetting.gears;
            currentGear = Mathf.Clamp(Mathf.CeilToInt(currentSpeed / band), 1, bikeSetting.gears);

            float inGear = Mathf.Clamp((currentSpeed - (currentGear - 1) * band) / band, 0f, 1f);
            motorRPM = bikeSetting.idleRPM + inGear * (bikeSetting.maxRPM - bikeSetting.idleRPM);
        }

        /// <summary>
        /// Only a Player-tagged rider can collect a pickup, so only the player's bike takes the boost.
        /// </summary>
        private void OnBoostCollected()
        {
            if (gameObject.CompareTag("Player"))
                boostValue = 1f;
        }
    }
}
