/*
 * Activates or deactivates its GameObject from the game state. The active state equals
 * stateWithGameStarted during Playing or EndGameAnimation and is its opposite in every other
 * state. The state is re-evaluated on game start and on level load. If GameManager does not exist
 * yet, setup waits for InstanceInit.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class ShowElementAfterGameStarted : MonoBehaviour
{
	public bool stateWithGameStarted = true;

	// Use this for initialization
	void Start ()
	{
		if(GameManager.Instance != null)
		{
			GameManager_InstanceInit();
		}
		else
		{
			GameManager.InstanceInit += GameManager_InstanceInit;
		}
	}

	void GameManager_InstanceInit()
	{
		// Detaches itself, so setup runs only once even if InstanceInit fires again.
		GameManager.InstanceInit -= GameManager_InstanceInit;

		GameManager.Instance.GameStarted += SetState;
		GameManager.Instance.LevelLoaded += SetState;
		// The handlers stay subscribed while the object is inactive, so it can switch itself back
		// on.
		SetState();
	}

	void OnDestroy()
	{
		GameManager.InstanceInit -= GameManager_InstanceInit;
		if(GameManager.Instance != null)
		{
			GameManager.Instance.GameStarted -= SetState;
			GameManager.Instance.LevelLoaded -= SetState;
		}
	}

	void SetState ()
	{
		if(GameManager.Instance.GameState == GameState.Playing || GameManager.Instance.GameState == GameState.EndGameAnimation)
		{
			gameObject.SetActive(stateWithGameStarted);
		}
		else
		{
			gameObject.SetActive(!stateWithGameStarted);
		}
	}
}
