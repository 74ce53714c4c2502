// Stand-in for the ad network: a full-screen ad is shown and closed at once, ads need the network,
// the more-games page opens and closes at once (nothing is shown), a video ad's watching ends as
// VideoAdRequest's ad ends.
using System;
using UnityEngine;

public static class AdManager
{
	public enum FullScreenVariant
	{
		CROSS_PROMO
	}

	public static event Action VideoAdWatchingCancel;
	public static event Action VideoAdWatchingFailure;
	public static event Action VideoAdWatchingSuccess;
	public static event Action FullscreenAdEnded;
	public static event Action MoreGamesOpen;

	public static void HideBanner()
	{
		Debug.Log("Ads: banner hidden");
	}

	public static bool ShowAdsCheck()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void ShowCachedFullScreenAdWithVariant(string variant)
	{
		Debug.Log("Ads: full-screen ad " + variant);
		PluginManager.OnInterstitialDisplayed(variant);
		if (FullscreenAdEnded != null) FullscreenAdEnded();
	}

	/// <summary>
	/// The more-games button.
	/// </summary>
	public static void OpenMoreGames()
	{
		AMMoreGamesProvider.IsShowed = true;
		if (MoreGamesOpen != null) MoreGamesOpen();
		AMMoreGamesProvider.IsShowed = false;
	}

	internal static void OnVideoAdWatched(VideoAdRequest.AdEnd end)
	{
		Action watched = end == VideoAdRequest.AdEnd.Completed ? VideoAdWatchingSuccess : end == VideoAdRequest.AdEnd.Cancelled ? VideoAdWatchingCancel : VideoAdWatchingFailure;
		if (watched != null) watched();
	}
}
