/*
 * Measures one vehicle's run for the statistics manager, which it registers with on Start and
 * which reads its public fields when a level finishes. Each physics step adds speed times step
 * time to either the forward or the reverse distance. It raises an event each time a running total
 * passes a new multiple of distanceNotificationThreshold. It also tracks the longest airborne
 * stretch and counts collisions reported by the Vehicle component.
 */
using System;
using UnityEngine;

namespace ParkingGame.Statistics
{
    [RequireComponent(typeof (Vehicle))]
	public class VehicleStatsMeter : MonoBehaviour
	{
		/// <summary>
		/// Prior distance added to the run distance, so threshold events continue from an earlier
		/// total.
		/// </summary>
		public float startDistance;
		public float startDistanceReverse;

		public float distance;
		public float distanceReverse;

		public float distanceNotificationThreshold;

		public float distanceInAir;
		public float timeInAir;

		private float currentDistanceInAir;
		private float currentTimeInAir;

		/// <summary>
		/// Index of the last threshold multiple signalled for each direction, kept so that each
		/// multiple fires once.
		/// </summary>
		private int lastSignaledDistanceForwards;
		private int lastSignaledDistanceReverse;

		private Vehicle vehicle;
		private Car car;

		private bool registerStatistics;

		public int CollisionCount { get; private set; }

		public bool checkCarJump = true;

		// --------------------------

		private void Start()
		{
			CollisionCount = 0;

			vehicle = GetComponent<Vehicle>();
			car = GetComponent<Car>();

			vehicle.VehicleCollision += HandleVehicleCollision;

			// With distance 0, startDistance 250 and a threshold of 100, this gives 2, so the
			// first forward event fires once the total passes 300.
			lastSignaledDistanceForwards = InitNotificationsCount(distance, startDistance);
			lastSignaledDistanceReverse = InitNotificationsCount(distanceReverse, startDistanceReverse);

			registerStatistics = StatisticsManager.Instance != null;
			if (registerStatistics)
			{
				StatisticsManager.Instance.RegisterCarMeter(this);
			}
		}

		private void FixedUpdate()
		{
			if (registerStatistics)
			{
				// A negative direction adds to reverse distance; zero or positive adds to forward
				// distance. In FixedUpdate, Time.deltaTime is the fixed step.
				if (vehicle.DrivingDirection < 0f)
				{
					distanceReverse += vehicle.Velocity * Time.deltaTime;
					CheckForNotification(distanceReverse + startDistanceReverse, ref lastSignaledDistanceReverse, OnReverseDistanceThresholdReached);
				}
				else
				{
					distance += vehicle.Velocity * Time.deltaTime;
					CheckForNotification(distance + startDistance, ref lastSignaledDistanceForwards, OnDistanceThresholdReached);
				}
			}

			if (checkCarJump)
			{
				// Distance and time build up while no wheel touches the ground. On landing, each
				// is kept only if it beats the stored maximum, then both reset.
				if (car.Axles.NumberOfWheelsOnGround() == 0)
				{
					currentDistanceInAir += car.Velocity * Time.deltaTime;
					currentTimeInAir += Time.deltaTime;
				}
				else
				{
					if (currentDistanceInAir > distanceInAir)
					{
						distanceInAir = currentDistanceInAir;
					}

					currentDistanceInAir = 0f;

					if (currentTimeInAir > timeInAir)
					{
						timeInAir = currentTimeInAir;
					}
					currentTimeInAir = 0f;
				}
			}
		}

		private int InitNotificationsCount(float distanceCurrent, float distanceStart)
		{
			return (int)((distanceCurrent + distanceStart) / distanceNotificationThreshold);
		}

		private void CheckForNotification(float currentDistance, ref int lastNotificationValue, Action<float> notify)
		{
			// With a threshold of 100, a total of 299 gives 2 and 301 gives 3, so the event fires
			// once with 301. A step that crosses several multiples still fires only once.
			int currentNotificationValue = (int)(currentDistance / distanceNotificationThreshold);
			if (currentNotificationValue > lastNotificationValue)
			{
				lastNotificationValue = currentNotificationValue;
				notify(currentDistance);
			}
		}


		public float VehicleDrivingDirection()
		{
			// Before Start assigns the vehicle, this returns 0, which callers read as neither
			// forward nor reverse.
			if (vehicle != null)
			{
				return vehicle.DrivingDirection;
			}
			Debug.LogWarning("Vehicle is missing!");
			return 0f;
		}

		private void HandleVehicleCollision(Collision collision)
		{
			// Counts every collision the Vehicle reports, with no filtering by obstacle, then
			// forwards it to ObstacleCollision listeners.
			CollisionCount++;

			OnObstacleCollision(collision);
		}

		public event Action<float> DistanceThresholdReached;
		private void OnDistanceThresholdReached(float distance)
		{
			if (DistanceThresholdReached != null)
			{
				DistanceThresholdReached(distance);
			}
		}

		public event Action<float> ReverseDistanceThresholdReached;
		private void OnReverseDistanceThresholdReached(float distance)
		{
			if (ReverseDistanceThresholdReached != null)
			{
				ReverseDistanceThresholdReached(distance);
			}
		}

		public event Action<UnityEngine.Collision> ObstacleCollision;
		private void OnObstacleCollision(UnityEngine.Collision collision)
		{
			if (ObstacleCollision != null)
			{
				ObstacleCollision(collision);
			}
		}
	}
}
