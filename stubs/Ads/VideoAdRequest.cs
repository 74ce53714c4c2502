// Stand-in for rewarded video ads: available when the network is reachable; a shown ad starts and is watched to the end at once
// (or, while the host holds ads, when the host finishes it).
using System;
using UnityEngine;

public class VideoAdRequest
{
	public enum VideoAdVariant
	{
		CRASH,
		UNLOCK_LEVEL,
		AMPWF
	}

	public static event Action<VideoAdVariant> VideoAdCycleStarted;
	public static event Action<VideoAdVariant> VideoAdCycleCompleted;
	public static event Action<VideoAdVariant> VideoAdCycleCanceled;
	public static event Action<VideoAdVariant> VideoAdCycleFailed;

	static bool hold;
	static VideoAdVariant? held;

	/// <summary>Host: while held, a shown ad keeps running until HostFinishAd.</summary>
	public static void HostHoldAds(bool on)
	{
		hold = on;
	}

	/// <summary>Host: the held ad is watched to its end.</summary>
	public static void HostFinishAd()
	{
		if (held == null) return;
		VideoAdVariant variant = held.Value;
		held = null;
		AdManager.OnVideoAdWatchingSuccess();
		if (VideoAdCycleCompleted != null) VideoAdCycleCompleted(variant);
	}

	public static bool IsVideoAdAvailable(VideoAdVariant variant)
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void ShowVideoAdOnly(VideoAdVariant variant)
	{
		Debug.Log("Ads: video ad " + variant);
		held = variant;
		if (VideoAdCycleStarted != null) VideoAdCycleStarted(variant);
		if (!hold) HostFinishAd();
	}
}
