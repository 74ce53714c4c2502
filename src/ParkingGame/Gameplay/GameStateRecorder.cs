using System;
using System.Collections;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// The run's rewind: Recording while the game plays, Rewinding for a while after Rewind.
	/// </summary>
	public class GameStateRecorder : MonoBehaviour
	{
		public enum RecorderState
		{
			Recording,
			Rewinding,
			ForcingRewind
		}

		public float rewindDuration = 1f;

		public static GameStateRecorder Instance { get; private set; }

		public RecorderState State { get; private set; }

		public event Action<RecorderState> StateChanged;

		void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Rewinding for rewindDuration seconds, then Recording again.
		/// </summary>
		public void Rewind()
		{
			StartCoroutine(Rewinding());
		}

		private IEnumerator Rewinding()
		{
			SetState(RecorderState.Rewinding);
			yield return new WaitForSeconds(rewindDuration);
			SetState(RecorderState.Recording);
		}

		private void SetState(RecorderState state)
		{
			State = state;
			if (StateChanged != null)
			{
				StateChanged(state);
			}
		}
	}
}
