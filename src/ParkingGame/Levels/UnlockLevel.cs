using UnityEngine;

namespace ParkingGame.Levels
{
	/// <summary>
	/// The popup that offers to unlock a locked level; it sits on the menu named menuName.
	/// </summary>
	public class UnlockLevel : MonoBehaviour
	{
		public static UnlockLevel Instance { get; private set; }

		public string menuName = "UnlockPopup";

		/// <summary>Number of the level the popup offers.</summary>
		public int LevelID { get; private set; }

		void Awake()
		{
			Instance = this;
		}

		void OnDestroy()
		{
			if (Instance == this) Instance = null;
		}

		/// <summary>Opens the popup for a locked level.</summary>
		public void Open(int levelID)
		{
			LevelID = levelID;
			MenuManager.Instance.OpenMenu(menuName);
		}
	}
}
