using System.Collections.Generic;
using ParkingGame.Statistics;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StatsTests
    {
        /// <summary>A car like the game scene's, driven by the example's `car` physics.</summary>
        static VehicleStatsMeter NewCar(float start)
        {
            TestGame.Start();
            var car = new GameObject("TestCar");
            car.AddComponent<Rigidbody>();
            for (int i = 0; i < 4; i++)
            {
                var wheel = new GameObject("Wheel");
                wheel.transform.SetParent(car.transform);
                wheel.AddComponent<WheelCollider>().isGrounded = true;
            }
            car.AddComponent<Car>();
            var meter = car.AddComponent<VehicleStatsMeter>();
            meter.distanceNotificationThreshold = 100f;
            meter.startDistance = start;
            new GameObject("Rock").AddComponent<ParkingGame.Gameplay.Obstacle>();
            TestGame.Frames(1);
            return meter;
        }

        static void Drive(params string[] actions)
        {
            foreach (var action in actions) TestGame.Do(action);
        }

        [Fact]
        public void MeterCountsForwardReverseAirborneAndCollisions()
        {
            var meter = NewCar(0f);
            try
            {
                Drive("car speed 10", "frames 3", "car direction 180", "frames 2", "car direction 0", "car wheels 0", "frames 2",
                    "car wheels 4", "frames 1", "car collide Rock", "car collide Wheel", "car speed 0");
                Assert.Equal(60f, meter.distance, 3);
                Assert.Equal(20f, meter.distanceReverse, 3);
                Assert.Equal(20f, meter.distanceInAir, 3);
                Assert.Equal(0.2f, meter.timeInAir, 3);
                Assert.Equal(1, meter.CollisionCount);
                Assert.Same(meter, StatisticsManager.Instance.VehicleStatsMeter);
            }
            finally
            {
                Object.Destroy(meter.gameObject);
                Object.Destroy(GameObject.Find("Rock"));
            }
        }

        [Fact]
        public void AirborneKeepsLongestDistanceAndTimeFromDifferentJumps()
        {
            var meter = NewCar(0f);
            try
            {
                Drive("car speed 5", "car wheels 0", "frames 4", "car wheels 2", "frames 1",
                    "car speed 40", "car wheels 0", "frames 1", "car wheels 4", "frames 1", "car speed 0");
                Assert.Equal(4f, meter.distanceInAir, 3);
                Assert.Equal(0.4f, meter.timeInAir, 3);
            }
            finally
            {
                Object.Destroy(meter.gameObject);
                Object.Destroy(GameObject.Find("Rock"));
            }
        }

        [Fact]
        public void MilestonesFollowLifetimeDistanceOncePerStep()
        {
            var meter = NewCar(250f);
            var reached = new List<float>();
            meter.DistanceThresholdReached += reached.Add;
            try
            {
                Drive("car speed 20", "frames 2");
                Assert.Empty(reached);
                Drive("frames 1", "car speed 3000", "frames 1", "car speed 0");
                Assert.Equal(new[] { 310f, 610f }, reached.ToArray());
            }
            finally
            {
                Object.Destroy(meter.gameObject);
                Object.Destroy(GameObject.Find("Rock"));
            }
        }
    }
}
