using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// After a crash the game waits in CheckingContinue with the continue popup open: a rewind
	/// (GameStateRecorder.Rewind) plays on, EndGame fails the level.
	/// </summary>
	public class CrashHandling : MonoBehaviour
	{
		public string continueMenuName = "ContinuePopup";

		public static CrashHandling Instance { get; private set; }

		public bool IsHandlingCrash { get; private set; }

		void Awake()
		{
			Instance = this;
		}

		void Start()
		{
			GameStateRecorder.Instance.StateChanged += HandleRecorderStateChanged;
		}

		/// <summary>
		/// The car's hit on an obstacle while playing (GameManager).
		/// </summary>
		internal void HandleCrash()
		{
			IsHandlingCrash = true;
			GameManager.Instance.GameState = GameState.CheckingContinue;
			MenuManager.Instance.OpenMenu(continueMenuName);
		}

		/// <summary>
		/// Fails the level of the crash being handled; a run that has ended is not ended again.
		/// </summary>
		public void EndGame()
		{
			if (IsHandlingCrash)
			{
				IsHandlingCrash = false;
				MenuManager.Instance.CloseMenu(continueMenuName);
				GameManager.Instance.FinishGame(GameResult.Failed);
			}
		}

		private void HandleRecorderStateChanged(GameStateRecorder.RecorderState state)
		{
			if (state == GameStateRecorder.RecorderState.Rewinding && IsHandlingCrash)
			{
				MenuManager.Instance.CloseMenu(continueMenuName);
			}
			else if (state == GameStateRecorder.RecorderState.Recording && IsHandlingCrash)
			{
				IsHandlingCrash = false;
				GameManager.Instance.GameState = GameState.Playing;
			}
		}
	}
}
