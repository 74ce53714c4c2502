/*
 * Holds the state the game hands over when it starts AMPWF and turns AMPWF calls into game events.
 * StartAMPWFManager must run first: it is the only place the playChallenge and
 * backFromBattleScreen delegates, Avatars and currentAvatar are set. PlayChallenge marks a match
 * as running and sets the gameplay type before calling the game; ReportScore reads that state
 * before clearing it. The On raisers forward to their event only when it has subscribers, and
 * those taking avatar ids first look the records up in the avatar resource.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using AMPWF;
using UnityEngine;

/// <summary>
/// The game's side of the AMPWF framework. The game starts it with the callbacks that start a match
/// and leave the battle screen; AMPWF windows and the server call the raisers below, the game
/// listens to the events.
/// </summary>
public static class AMPWFHandler
{
    /// <summary>
    /// Called by PlayChallenge with isChallenged, primaryData, additionalData, score, opponentName,
    /// profilePicture, category and the current avatar id, in that order.
    /// </summary>
    static Action<bool, string, byte[], float?, string, Sprite, string, string> playChallenge;
    static Action backFromBattleScreen;
    /// <summary>
    /// Set once by StartAMPWFManager and never cleared here.
    /// </summary>
    static bool initialized;

    /// <summary>
    /// True from the start of a battle or ranking challenge until its score is reported.
    /// </summary>
    public static bool isPlayingMultiplayer { get; private set; }

    /// <summary>
    /// The avatars handed over at start, as the choose-avatar window lists them.
    /// </summary>
    public static List<AvatarInfo> Avatars { get; private set; }

    /// <summary>
    /// The avatar the player drives in AMPWF games; the choose-avatar window sets it. At start, the
    /// first purchased avatar.
    /// </summary>
    public static string currentAvatar;

    public static event Action<string> VideoCalled;
    public static event Action<string> VideoSuccess;
    public static event Action<string> VideoCancelled;
    public static event Action<string> VideoFailed;
    public static event Action AMPWFInitializedEvent;
    public static event Action EnableTouchesInGame;
    public static event Action DisableTouchesInGame;
    public static event Action BackToMapScreenEvent;
    public static event Action<string, string> GoldSingleChallengerEvent;
    public static event Action<string, string> SilverSingleChallengerEvent;
    public static event Action<string, string> BronzeSingleChallengerEvent;
    /// <summary>
    /// With several subscribers, invoking this multicast Func returns only the last one's answer;
    /// the same holds for IsCategoryUnlockedEvent and GetChallengeTimeToBeat.
    /// </summary>
    public static event Func<int, bool> CanTakeCoinsEvent;
    public static event Action SingleResultScreenContinueButtonEvent;
    public static event Action SingleResultScreenRetryButtonEvent;
    public static event Action<string> CarBoughtEvent;
    public static event Action<string> CarUpgradedEvent;
    public static event Func<string, bool> IsCategoryUnlockedEvent;
    public static event Action<int> RewardEvent;
    public static event Action ChooseAvatarBackButtonPressed;
    public static event Func<string, string, string> GetChallengeTimeToBeat;
    public static event Action UpgradePopupShown;
    public static event Action<Category> UpgradeButtonPressed;
    public static event Action<AMPWF.Avatar> ChooseAvatarUpgradeForCoinsPressed;
    public static event Action<AMPWF.Avatar> ChooseAvatarUpgradeForAdPressed;
    public static event Action<AMPWF.Avatar> ChooseAvatarBuyForCoinsPressed;
    public static event Action<AMPWF.Avatar> ChooseAvatarRentForAdPressed;
    public static event Action<AMPWF.Avatar> UpgradePopupRentForAdPressed;
    public static event Action<AMPWF.Avatar> UpgradePopupBuyForCoinsPressed;
    public static event Action<AMPWF.Avatar, AMPWF.Avatar> RentPopupShown;
    public static event Action<string> AvatarBuyEvent;
    public static event Action<string> AvatarUpgradeEvent;
    /// <summary>
    /// Gets the same list passed to OnRankingReset, after RewardManager has stored it.
    /// </summary>
    public static event Action<List<Reward>> RewardReceived;
    public static event Action NoRewardReceived;

    public static bool IsInitialized()
    {
        return initialized;
    }

    /// <summary>
    /// A battle from PlayChallenge(true, …) sets AsyncMultiplayer and gives true; a ranking
    /// challenge sets MultiplayerChallenge and gives false, as does any time after ReportScore.
    /// </summary>
    public static bool IsPlayingBattleMode()
    {
        return isPlayingMultiplayer && Settings.GameSettings.Instance.levelSettings.GameplayType == GameplayType.AsyncMultiplayer;
    }

    /// <summary>
    /// avatars must not be null, since Find runs on it. A second call replaces both delegates and
    /// the avatar list and raises AMPWFInitializedEvent again.
    /// </summary>
    public static void StartAMPWFManager(Action<bool, string, byte[], float?, string, Sprite, string, string> playChallenge, Action backFromBattleScreen, List<AvatarInfo> avatars)
    {
        AMPWFHandler.playChallenge = playChallenge;
        AMPWFHandler.backFromBattleScreen = backFromBattleScreen;
        Avatars = avatars;
        AvatarInfo first = avatars.Find(a => a.purchased);
        // currentAvatar is null when no avatar is purchased.
        currentAvatar = first != null ? first.avatarId : null;
        initialized = true;
        // Raised last, so listeners already see IsInitialized true and the new Avatars and
        // currentAvatar.
        if (AMPWFInitializedEvent != null) AMPWFInitializedEvent();
    }

    /// <summary>
    /// AMPWF starts a match in a category: a battle against an opponent (battle mode) or a ranking
    /// challenge. primaryData and additionalData are the opponent's reported match data and ghost.
    /// </summary>
    public static void PlayChallenge(bool battle, bool isChallenged, string primaryData, byte[] additionalData, float? score, string opponentName, Sprite profilePicture, string category)
    {
        // Set before the callback so game code it runs already sees the match as multiplayer.
        isPlayingMultiplayer = true;
        Settings.GameSettings.Instance.levelSettings.GameplayType = battle ? GameplayType.AsyncMultiplayer : GameplayType.MultiplayerChallenge;
        // battle itself is not passed on; the game learns it only from the gameplay type set
        // above. Throws if StartAMPWFManager has not run, as playChallenge is still null.
        playChallenge(isChallenged, primaryData, additionalData, score, opponentName, profilePicture, category, currentAvatar);
    }

    /// <summary>
    /// The battle screen shown after a match closes.
    /// </summary>
    public static void BackFromBattleScreen()
    {
        // Wired to the battle window's Hidden in ScreenControl.Start, so every hide of that window
        // calls the game's callback.
        backFromBattleScreen();
    }

    /// <summary>
    /// The career window's play button: the ranking game of the category it shows.
    /// </summary>
    public static void StartChallengeGame(bool rankingGame)
    {
        ScreenControl.Instance.careerWindowControl.Hide();
        // rankingGame true gives battle false, a MultiplayerChallenge; false gives a battle. No
        // opponent data or score is passed, and the category is AMPWFManager's
        // categoryToShowChallenges.
        PlayChallenge(!rankingGame, false, null, null, null, null, null, AMPWFManager.Instance.categoryToShowChallenges);
    }

    /// <summary>
    /// The career window's back: it closes with the map's obscurer under it, as the avatar window's back does.
    /// </summary>
    public static void HideChallengeScreen()
    {
        ScreenControl.Instance.careerWindowControl.Hide();
        // Closes the map obscurer menu by name after the career window hides.
        MenuManager.Instance.CloseMenu("LevelsMapObscurer");
    }

    public static void ReportScore(float score, string scoreText, string primaryData, byte[] secondaryData, string category)
    {
        // IsPlayingBattleMode is read before the flag is cleared below; in the other order it
        // would always be false.
        MultiplayerServer.ReportScore(category, score, scoreText, primaryData, secondaryData, IsPlayingBattleMode());
        isPlayingMultiplayer = false;
    }

    public static void ShowSinglePlayerResultScreen(TruckerResult result)
    {
        ScreenControl.Instance.resultWindowControl.Show(result);
    }

    public static void ShowMultiplayerScreen()
    {
        ScreenControl.Instance.battleWindowControl.Show();
    }

    /// <summary>
    /// The avatar data, Resources/AMPWF/Avatars.
    /// </summary>
    public static List<AMPWF.Avatar> GetAvatars()
    {
        // Loads and parses the resource on every call and returns a new list; nothing is cached,
        // so each GetAvatar lookup parses it again.
        return JsonSerializer.Deserialize<List<AMPWF.Avatar>>(Resources.Load<TextAsset>("AMPWF/Avatars").text, DataManagement.DocsDataManager.JsonOptions);
    }

    static AMPWF.Avatar GetAvatar(string avatarId)
    {
        // Returns the first avatar with this id, or the type's default when none matches.
        return GetAvatars().Find(a => a.avatarId == avatarId);
    }

    public static void LoginToFB()
    {
        AMPWFManager.Instance.fbHandler.Login();
    }

    public static void OnTracking(AMPWFTrackingType type)
    {
        // The event name is "AMPWF_" followed by the enum member's name, since concatenating an
        // enum uses its ToString.
        PluginManager.LogEvent("AMPWF_" + type);
    }

    /// <summary>
    /// A ranking ended: the rewards won are kept until collected.
    /// </summary>
    public static void OnRankingReset(List<Reward> rewards)
    {
        // An empty list stores nothing and raises only NoRewardReceived; a non-empty one is stored
        // first, so RewardReceived listeners already find it available for collection.
        if (rewards.Count > 0)
        {
            RewardManager.AddRewards(rewards);
            if (RewardReceived != null) RewardReceived(rewards);
        }
        else if (NoRewardReceived != null)
        {
            NoRewardReceived();
        }
    }

    public static void OnGoldSingleChallenger(string category)
    {
        // The gold, silver and bronze raisers differ only in their event; each sends the category
        // with the avatar current at the time of the call.
        if (GoldSingleChallengerEvent != null) GoldSingleChallengerEvent(category, currentAvatar);
    }

    public static void OnSilverSingleChallenger(string category)
    {
        if (SilverSingleChallengerEvent != null) SilverSingleChallengerEvent(category, currentAvatar);
    }

    public static void OnBronzeSingleChallenger(string category)
    {
        if (BronzeSingleChallengerEvent != null) BronzeSingleChallengerEvent(category, currentAvatar);
    }

    /// <summary>
    /// Null when nobody answers.
    /// </summary>
    public static bool? OnCanTakeCoins(int amount)
    {
        // Null means nobody subscribed, which callers can tell apart from a refusal.
        if (CanTakeCoinsEvent != null) return CanTakeCoinsEvent(amount);
        return null;
    }

    public static bool OnIsCategoryUnlocked(string category)
    {
        // False when nobody subscribed, so a category counts as locked by default.
        return IsCategoryUnlockedEvent != null && IsCategoryUnlockedEvent(category);
    }

    public static string OnGetChallengeTimeToBeat(string categoryId, string difficulty)
    {
        // Without a subscriber the empty string is returned, and RewardSubview then shows each
        // tier's label with nothing after it.
        return GetChallengeTimeToBeat != null ? GetChallengeTimeToBeat(categoryId, difficulty) : string.Empty;
    }

    public static void OnVideoCalled(string variant)
    {
        // The four video raisers pass the variant string through unchanged.
        if (VideoCalled != null) VideoCalled(variant);
    }

    public static void OnVideoSuccess(string variant)
    {
        if (VideoSuccess != null) VideoSuccess(variant);
    }

    public static void OnVideoCancelled(string variant)
    {
        if (VideoCancelled != null) VideoCancelled(variant);
    }

    public static void OnVideoFailed(string variant)
    {
        if (VideoFailed != null) VideoFailed(variant);
    }

    public static void OnEnableTouchesInGame()
    {
        if (EnableTouchesInGame != null) EnableTouchesInGame();
    }

    public static void OnDisableTouchesInGame()
    {
        if (DisableTouchesInGame != null) DisableTouchesInGame();
    }

    public static void OnBackToMapScreen()
    {
        if (BackToMapScreenEvent != null) BackToMapScreenEvent();
    }

    public static void OnSingleResultScreenContinueButton()
    {
        if (SingleResultScreenContinueButtonEvent != null) SingleResultScreenContinueButtonEvent();
    }

    public static void OnSingleResultScreenRetryButton()
    {
        if (SingleResultScreenRetryButtonEvent != null) SingleResultScreenRetryButtonEvent();
    }

    public static void OnCarBought(string avatar)
    {
        if (CarBoughtEvent != null) CarBoughtEvent(avatar);
    }

    public static void OnCarUpgraded(string avatar)
    {
        if (CarUpgradedEvent != null) CarUpgradedEvent(avatar);
    }

    public static void OnReward(int amount)
    {
        // RewardManager.CollectRewards calls this once per stored reward, passing only its amount.
        if (RewardEvent != null) RewardEvent(amount);
    }

    public static void OnChooseAvatarBackButtonPressed()
    {
        if (ChooseAvatarBackButtonPressed != null) ChooseAvatarBackButtonPressed();
    }

    public static void OnUpgradePopupShown()
    {
        if (UpgradePopupShown != null) UpgradePopupShown();
    }

    public static void OnUpgradeButtonPressed(string categoryId)
    {
        // The category lookup runs only when someone subscribed.
        if (UpgradeButtonPressed != null) UpgradeButtonPressed(ConfigurationManager.GetCategory(categoryId));
    }

    public static void OnChooseAvatarUpgradeForCoinsPressed(string avatarId)
    {
        // Each avatar raiser converts the id with GetAvatar, reparsing the avatar resource per
        // press; an unknown id passes the default value.
        if (ChooseAvatarUpgradeForCoinsPressed != null) ChooseAvatarUpgradeForCoinsPressed(GetAvatar(avatarId));
    }

    public static void OnChooseAvatarUpgradeForAdPressed(string avatarId)
    {
        if (ChooseAvatarUpgradeForAdPressed != null) ChooseAvatarUpgradeForAdPressed(GetAvatar(avatarId));
    }

    public static void OnChooseAvatarBuyForCoinsPressed(string avatarId)
    {
        if (ChooseAvatarBuyForCoinsPressed != null) ChooseAvatarBuyForCoinsPressed(GetAvatar(avatarId));
    }

    public static void OnChooseAvatarRentForAdPressed(string avatarId)
    {
        if (ChooseAvatarRentForAdPressed != null) ChooseAvatarRentForAdPressed(GetAvatar(avatarId));
    }

    public static void OnUpgradePopupRentForAdPressed(string avatarId)
    {
        if (UpgradePopupRentForAdPressed != null) UpgradePopupRentForAdPressed(GetAvatar(avatarId));
    }

    public static void OnUpgradePopupBuyForCoinsPressed(string avatarId)
    {
        if (UpgradePopupBuyForCoinsPressed != null) UpgradePopupBuyForCoinsPressed(GetAvatar(avatarId));
    }

    public static void OnRentPopupShown(string currentId, string proposedId)
    {
        // Looks up both ids, parsing the resource twice.
        if (RentPopupShown != null) RentPopupShown(GetAvatar(currentId), GetAvatar(proposedId));
    }

    public static void OnAvatarBuy(string avatarId)
    {
        // Unlike the ChooseAvatar raisers, this passes the id itself, with no lookup.
        if (AvatarBuyEvent != null) AvatarBuyEvent(avatarId);
    }

    public static void OnAvatarUpgrade(string avatarId)
    {
        if (AvatarUpgradeEvent != null) AvatarUpgradeEvent(avatarId);
    }
}
