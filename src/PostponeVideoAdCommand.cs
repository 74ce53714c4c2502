/*
 * Defers a video ad until the current game ends. When the button is pressed, the end of the game
 * shows the ad right away, while a restart that comes first holds the ad until the next level has
 * loaded. TryShowVideo shows the ad only if the unlimited-chances item (or its dependencies) is
 * not purchased and an ad of the chosen variant is available. Listeners for the ad's cancel,
 * failure and success events exist only to detach themselves. GameStarted and GameRestart drop
 * armed triggers, and OnDestroy removes every subscription.
 */
using UnityEngine;

public class PostponeVideoAdCommand : ButtonCommand
{
	/// <summary>
	/// Ad variant used both for the availability check and for showing the ad.
	/// </summary>
	public VideoAdRequest.VideoAdVariant variant;

    protected override void Awake()
    {
        base.Awake();

        // These two subscriptions last for the component's lifetime and are removed only in
        // OnDestroy.
        ParkingGame.Gameplay.GameManager.Instance.GameStarted += HandleGameStarted;
        ParkingGame.Gameplay.GameManager.Instance.GameRestart += HandleGameRestart;
    }

    void HandleGameStarted()
    {
        // A fresh game start drops any trigger armed by an earlier press, so that press no longer
        // leads to an ad.
        ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameFinished;
        ParkingGame.Gameplay.GameManager.Instance.GameRestart -= HandleGameRestartShowVideoAd;
        UnsubscribeAdsEventsListeners();
    }

    void HandleGameRestart()
    {
        // Only the finish trigger is removed here. HandleGameRestartShowVideoAd stays subscribed,
        // so a press followed by a restart still moves the ad to the next level load.
        ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameFinished;
        UnsubscribeAdsEventsListeners();
    }

	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		
		// Arms two exits. Whichever fires first, finish or restart, removes both.
		ParkingGame.Gameplay.GameManager.Instance.GameFinished += HandleGameFinished;
        ParkingGame.Gameplay.GameManager.Instance.GameRestart += HandleGameRestartShowVideoAd;
	}

    void HandleGameFinished()
    {
        ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameFinished;
        ParkingGame.Gameplay.GameManager.Instance.GameRestart -= HandleGameRestartShowVideoAd;

        //show only if not bought unlimited chances for money
        TryShowVideo();
    }

    void TryShowVideo()
    {
        if (!IAP.StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAP.IAPItemID.iap_unlimited_chances)
            && VideoAdRequest.IsVideoAdAvailable(variant))
        {
            // Listeners are attached before the show call, so an outcome event raised during
            // ShowVideoAdOnly is still caught.
            SubscribeAdsEventsListeners();
            VideoAdRequest.ShowVideoAdOnly(variant);
        }
    }

    void HandleGameRestartShowVideoAd()
    {
        ParkingGame.Gameplay.GameManager.Instance.GameRestart -= HandleGameRestartShowVideoAd;
        ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameFinished;

        //wait for level to load to avoid sounds getting interrupted
        ParkingGame.Gameplay.GameManager.Instance.LevelLoaded += HandleLevelLoadedShowVideoAd;
    }

    void HandleLevelLoadedShowVideoAd()
    {
        ParkingGame.Gameplay.GameManager.Instance.LevelLoaded -= HandleLevelLoadedShowVideoAd;

        //show only if not bought unlimited chances for money
        TryShowVideo();
    }

    void SubscribeAdsEventsListeners()
    {
        // All three outcomes lead to the same handler, whose only job is to remove these listeners
        // again.
        AdManager.VideoAdWatchingCancel += HandleVideoAdEvent;
        AdManager.VideoAdWatchingFailure += HandleVideoAdEvent;
        AdManager.VideoAdWatchingSuccess += HandleVideoAdEvent;
    }

    void HandleVideoAdEvent()
    {
        UnsubscribeAdsEventsListeners();
    }

    void UnsubscribeAdsEventsListeners()
    {
        AdManager.VideoAdWatchingCancel -= HandleVideoAdEvent;
        AdManager.VideoAdWatchingFailure -= HandleVideoAdEvent;
        AdManager.VideoAdWatchingSuccess -= HandleVideoAdEvent;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // GameManager may already be gone during teardown. The static AdManager listeners are
        // removed regardless.
        if (ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.GameStarted -= HandleGameStarted;
            ParkingGame.Gameplay.GameManager.Instance.GameRestart -= HandleGameRestart;
            ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameFinished;
            ParkingGame.Gameplay.GameManager.Instance.GameRestart -= HandleGameRestartShowVideoAd;
            ParkingGame.Gameplay.GameManager.Instance.LevelLoaded -= HandleLevelLoadedShowVideoAd;
        }

        UnsubscribeAdsEventsListeners();
    }
}
