using System;
using UnityEngine;
using IAP;
using ParkingGame.Achievements;
using ParkingGame.Statistics;
using PluginAgents;
using PluginAgents.ValvitixAsyncMultiplayer;

/// <summary>
/// The program's start, on the first scene's root object: initialises the game's managers once,
/// then raises InitializedEvent. Loading the first scene again does not initialise them again.
/// </summary>
public class ApplicationInitialization : MonoBehaviour
{
	public static bool IsInitialized
	{
		get;
		private set;
	}

	public static event Action InitializedEvent;

	private static void OnInitialized()
	{
		if (InitializedEvent != null) InitializedEvent();
	}

	void Awake()
	{
		if (IsInitialized)
		{
			return;
		}

		// The store goes first: the statistics read their currency baseline from it.
		StoreManager.Instance.Init();
		StatisticsManager.Instance.LoadStatistics();
		StatisticsManager.Instance.Init();
		AchievementManager.Instance.Init();
		StatsTrackingController.Instance.Init();
		CustomPluginAgent.Init();
		ValvitixAsyncMultiplayerManager.Init();

		IsInitialized = true;
		OnInitialized();

		CustomPluginAgent.TryImmediateLaunch();
	}
}
