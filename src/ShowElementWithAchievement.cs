/*
 * Activates or deactivates its GameObject depending on whether one achievement is completed, with
 * stateWithAchievement choosing which outcome means active. The check runs after application
 * initialization, on each enable, and when that specific achievement completes.
 */
using UnityEngine;
using ParkingGame.Achievements;

public class ShowElementWithAchievement : MonoBehaviour
{
	public AchievementName achievementName;
	public bool stateWithAchievement;

	protected virtual void Awake()
	{
		AchievementManager.Instance.AchievementCompleted += HandleAchievementCompleted;

		// Before initialization the first check is deferred. Init detaches itself, so it runs only
		// once.
		if(ApplicationInitialization.IsInitialized)
		{
			Init();
		}
		else
		{
			ApplicationInitialization.InitializedEvent += Init;
		}
	}

	void HandleAchievementCompleted (AchievementName name)
	{
		// Completions of other achievements are ignored.
		if(name == achievementName)
		{
			SetState(CompletionCheck());
		}
	}

	protected void OnEnable()
	{
		SetState(CompletionCheck());
	}

	protected virtual void OnDestroy()
	{
		AchievementManager.Instance.AchievementCompleted -= HandleAchievementCompleted;
		ApplicationInitialization.InitializedEvent -= Init;
	}

	void Init ()
	{
		ApplicationInitialization.InitializedEvent -= Init;
		SetState(CompletionCheck());
	}

	protected void SetState (bool state)
	{
		if(state)
		{
			gameObject.SetActive(stateWithAchievement);
		}
		else
		{
			gameObject.SetActive(!stateWithAchievement);
		}
	}
	
	/// <summary>
	/// Virtual so that subclasses can replace the condition that SetState receives.
	/// </summary>
	protected virtual bool CompletionCheck ()
	{
		return AchievementManager.Instance.IsAchievementCompleted(achievementName);
	}
}
