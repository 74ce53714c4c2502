using System;
using System.Collections;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// The animation between the end of a run and the end screen.
	/// </summary>
	public class EndGameAnimation : MonoBehaviour
	{
		public float duration = 1f;

		public event Action AnimationFinished;

		public void Play()
		{
			StartCoroutine(Animate());
		}

		private IEnumerator Animate()
		{
			yield return new WaitForSeconds(duration);
			OnAnimationFinished();
		}

		private void OnAnimationFinished()
		{
			if (AnimationFinished != null)
			{
				AnimationFinished();
			}
		}
	}
}
