using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Scoring
{
    /// <summary>
    /// Drift points of the level's car: a grounded car sliding sideways faster than driftSideSpeed
    /// drifts and earns a point a metre. A drift that ends without a crash is valid; a crash
    /// voids the drift under way. The values are those of the current run.
    /// </summary>
    public class PointsManager : MonoBehaviour
    {
        public static PointsManager Instance { get; private set; }

        public float driftSideSpeed = 2f;

        public float TopDriftValidSpeed { get; private set; }
        public int MaxDriftPoints { get; private set; }
        public int MaxValidDriftPoints { get; private set; }
        public bool drift { get; private set; }

        private Car car;
        private float driftPoints;
        private float driftTopSpeed;

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
            HandleVehicleLoaded();
        }

        // Each run starts from no drift with its (new) vehicle.
        void HandleVehicleLoaded()
        {
            car = FindObjectOfType<Car>();
            car.VehicleCollision += HandleVehicleCollision;
            TopDriftValidSpeed = 0f;
            MaxDriftPoints = 0;
            MaxValidDriftPoints = 0;
            HandleVehicleCollision(null);
        }

        void FixedUpdate()
        {
            drift = car.Axles.NumberOfWheelsOnGround() > 0 && Mathf.Abs(car.SideVelocity) > driftSideSpeed;
            if (drift)
            {
                driftPoints += car.Velocity * Time.deltaTime;
                driftTopSpeed = Mathf.Max(driftTopSpeed, car.Velocity);
                MaxDriftPoints = Mathf.Max(MaxDriftPoints, (int)driftPoints);
            }
            else if (driftPoints > 0f)
            {
                MaxValidDriftPoints = Mathf.Max(MaxValidDriftPoints, (int)driftPoints);
                TopDriftValidSpeed = Mathf.Max(TopDriftValidSpeed, driftTopSpeed);
                driftPoints = 0f;
                driftTopSpeed = 0f;
            }
        }

        void HandleVehicleCollision(Collision collision)
        {
            driftPoints = 0f;
            driftTopSpeed = 0f;
        }
    }
}
