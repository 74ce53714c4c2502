using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// The route of a level: its children are the waypoints in order. The active one moves on when the
	/// player's car comes within reachDistance of it.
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
		}

		void OnDestroy()
		{
			if (Instance == this) Instance = null;
		}

		void Update()
		{
			Car car = FindObjectOfType<Car>();
			if (car != null && ActiveWaypointIndex < Count && (car.transform.position - transform.GetChild(ActiveWaypointIndex).position).magnitude <= reachDistance)
			{
				ActiveWaypointIndex++;
			}
		}
	}
}
