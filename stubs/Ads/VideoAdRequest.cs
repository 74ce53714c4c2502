// Stand-in for rewarded video ads: available when the network is reachable; a shown ad starts and is watched to the end at once.
using System;
using UnityEngine;

public class VideoAdRequest
{
	public enum VideoAdVariant
	{
		CRASH
	}

	public static event Action<VideoAdVariant> VideoAdCycleStarted;
	public static event Action<VideoAdVariant> VideoAdCycleCompleted;
	public static event Action<VideoAdVariant> VideoAdCycleCanceled;
	public static event Action<VideoAdVariant> VideoAdCycleFailed;

	public static bool IsVideoAdAvailable(VideoAdVariant variant)
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void ShowVideoAdOnly(VideoAdVariant variant)
	{
		Debug.Log("Ads: video ad " + variant);
		if (VideoAdCycleStarted != null) VideoAdCycleStarted(variant);
		AdManager.OnVideoAdWatchingSuccess();
		if (VideoAdCycleCompleted != null) VideoAdCycleCompleted(variant);
	}
}
