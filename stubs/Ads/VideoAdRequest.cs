// Stand-in for rewarded video ads: available when the network is reachable; a shown ad starts and ends at once, watched to
// its end unless the host chose another end for it (`ad held|completed|cancelled|failed`).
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

	/// <summary>
	/// How a shown ad ends; a held one runs until the host ends it.
	/// </summary>
	public enum AdEnd
	{
		Held,
		Completed,
		Cancelled,
		Failed
	}

	public static event Action<VideoAdVariant> VideoAdCycleStarted;
	public static event Action<VideoAdVariant> VideoAdCycleCompleted;
	public static event Action<VideoAdVariant> VideoAdCycleCanceled;
	public static event Action<VideoAdVariant> VideoAdCycleFailed;

	static AdEnd nextEnd = AdEnd.Completed;
	static VideoAdVariant? running;

	/// <summary>
	/// Host action `ad END`: ends the running ad so, or else the next ad shown (then ads complete again).
	/// </summary>
	public static void HostEndAd(AdEnd end)
	{
		if (running != null && end != AdEnd.Held)
		{
			End(end);
		}
		else
		{
			nextEnd = end;
		}
	}

	public static bool IsVideoAdAvailable(VideoAdVariant variant)
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void ShowVideoAdOnly(VideoAdVariant variant)
	{
		Debug.Log("Ads: video ad " + variant);
		running = variant;
		if (VideoAdCycleStarted != null) VideoAdCycleStarted(variant);
		AdEnd end = nextEnd;
		nextEnd = AdEnd.Completed;
		if (end != AdEnd.Held)
		{
			End(end);
		}
	}

	/// <summary>
	/// The ad network's and the ad cycle's events of that end.
	/// </summary>
	static void End(AdEnd end)
	{
		VideoAdVariant variant = running.Value;
		running = null;
		Debug.Log("Ads: video ad " + end);
		AdManager.OnVideoAdWatched(end);
		Action<VideoAdVariant> cycle = end == AdEnd.Completed ? VideoAdCycleCompleted : end == AdEnd.Cancelled ? VideoAdCycleCanceled : VideoAdCycleFailed;
		if (cycle != null) cycle(variant);
	}
}
