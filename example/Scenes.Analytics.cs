using ParkingGame.Levels;
using ParkingGame.Waypoints;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The touch observer and the unlock-level popup, with its unlock button (the object that offers
        /// it, built shown, still Closed, so that its Awake runs) and its back button.
        /// </summary>
        static void AnalyticsMenu(GameObject root)
        {
            Child(root, "DragObserver").AddComponent<DragObserver>();
            var popup = Menu(root, "UnlockPopup", true);
            popup.SetActive(true);
            Child(popup, "UnlockLevel").AddComponent<UnlockLevel>();
            MenuButton<MenuBackCommand>(popup, "UnlockPopupBack");
        }

        /// <summary>
        /// As in the menu, plus the level's route (eight waypoints 5 m apart ahead of the car) and
        /// the button that postpones the crash video ad.
        /// </summary>
        static void AnalyticsGame(GameObject root)
        {
            AnalyticsMenu(root);
            var route = Child(root, "Waypoints");
            for (int i = 1; i <= 8; i++)
            {
                Child(route, "Waypoint" + i).transform.position = new Vector3(0f, 0f, 5f * i);
            }
            route.AddComponent<WaypointManager>();
            var postpone = Child(root, "PostponeVideoAd");
            postpone.AddComponent<Button>();
            postpone.AddComponent<PostponeVideoAdCommand>().variant = VideoAdRequest.VideoAdVariant.CRASH;
        }
    }
}
