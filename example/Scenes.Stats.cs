using System;
using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using ParkingGame.Statistics;
using Garage;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static float carSpeed, carDirection;

        /// <summary>
        /// The achievements menu: a slide list of every achievement (each element shows
        /// "NAMEDone" or "NAMETodo") and the title and description of the one in focus.
        /// </summary>
        static void StatsMenu(GameObject root)
        {
            var menu = Menu(root, "Achievements");
            var list = new GameObject("AchievementList");
            list.transform.SetParent(menu.transform);
            foreach (AchievementName name in Enum.GetValues(typeof(AchievementName)))
            {
                var element = new GameObject(name.ToString());
                element.transform.SetParent(list.transform);
                element.AddComponent<ListElement>();
                AchievementState(element, name + "Done", name, true);
                AchievementState(element, name + "Todo", name, false);
            }
            list.AddComponent<SlideList>();
            var texts = menu.AddComponent<SetAchievementNameAndDescription>();
            texts.list = list.GetComponent<SlideList>();
            texts.achievementName = Child(menu, "AchievementTitle").AddComponent<exSpriteFont>();
            texts.achievementDescription = Child(menu, "AchievementDescription").AddComponent<exSpriteFont>();
        }

        static void AchievementState(GameObject parent, string name, AchievementName achievement, bool state)
        {
            var show = Child(parent, name).AddComponent<ShowElementWithAchievement>();
            show.achievementName = achievement;
            show.stateWithAchievement = state;
        }

        /// <summary>
        /// The player's car prefab (GameManager spawns it each run), an obstacle, drift points,
        /// and a badge shown once the clean-driver achievement is completed.
        /// </summary>
        static void StatsGame(GameObject root)
        {
            foreach (VehicleType type in Enum.GetValues(typeof(VehicleType)))
            {
                EngineHost.RegisterPrefab("Vehicles/" + type, CarPrefab);
            }
            carSpeed = carDirection = 0f;
            Child(root, "Obstacle").AddComponent<Obstacle>();
            Child(root, "PointsManager").AddComponent<PointsManager>();
            AchievementState(root, "CleanDriverBadge", AchievementName.AchievementCompleteFullRaceWithoutCrash, true);
        }

        /// <summary>
        /// The player's vehicle: body, four wheels, and its stats meter (milestones every 100 m).
        /// </summary>
        static GameObject CarPrefab()
        {
            var car = new GameObject("PlayerCar");
            car.AddComponent<Rigidbody>();
            for (int i = 0; i < 4; i++)
            {
                Child(car, "Wheel" + i).AddComponent<WheelCollider>().isGrounded = true;
            }
            car.AddComponent<Car>();
            car.AddComponent<VehicleStatsMeter>().distanceNotificationThreshold = 100f;
            return car;
        }

        /// <summary>
        /// Physics for the player's car: `car speed M_PER_S`, `car direction DEGREES` (of its
        /// motion against its heading: 0 forwards, 180 reversing, 90 sliding sideways),
        /// `car wheels N` (wheels on the ground), `car collide [OBJECT]` (default "Obstacle").
        /// </summary>
        public static void Car(string[] args)
        {
            var car = UnityEngine.Object.FindObjectOfType<Car>();
            switch (args[0])
            {
                case "speed": carSpeed = float.Parse(args[1]); break;
                case "direction": carDirection = float.Parse(args[1]); break;
                case "wheels":
                    int grounded = int.Parse(args[1]);
                    var wheels = car.GetComponentsInChildren<WheelCollider>(true);
                    for (int i = 0; i < wheels.Length; i++) wheels[i].isGrounded = i < grounded;
                    break;
                case "collide":
                    car.SendMessage("OnCollisionEnter", new Collision(EngineHost.FindAny(args.Length > 1 ? args[1] : "Obstacle")));
                    break;
            }
            double angle = carDirection * Math.PI / 180.0;
            car.GetComponent<Rigidbody>().velocity = new Vector3((float)Math.Sin(angle), 0f, (float)Math.Cos(angle)) * carSpeed;
            Console.WriteLine("car: velocity " + car.GetComponent<Rigidbody>().velocity + ", wheels on ground " + car.Axles.NumberOfWheelsOnGround());
        }
    }
}
