using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// The route of a level: its children are the waypoints in order. While the game plays, the active one
	/// moves on when the player's car comes within reachDistance of it; reaching the last wins the level.
	/// A level load starts the route again.
	/// </summary>
	public class WaypointManager : MonoBehaviour
	{
		public static WaypointManager Instance { get; private set; }

		public float reachDistance = 3f;

		public int Count
		{
			get { return transform.childCount; }
		}

		public int ActiveWaypointIndex { get; private set; }

		void Awake()
		{
			Instance = this;
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		}

		void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			if (GameManager.Instance != null)
			{
				GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
			}
		}

		void HandleLevelLoaded()
		{
			ActiveWaypointIndex = 0;
		}

		void Update()
		{
			Car car = FindObjectOfType<Car>();
			if (GameManager.Instance.GameState == GameState.Playing && car != null && ActiveWaypointIndex < Count && (car.transform.position - transform.GetChild(ActiveWaypointIndex).position).magnitude <= reachDistance)
			{
				ActiveWaypointIndex++;
				if (ActiveWaypointIndex == Count)
				{
					GameManager.Instance.FinishGame(GameResult.Success);
				}
			}
		}
	}
}
