/// <summary>
/// Integer preferences kept through RemotePrefsAgent; the member name is the stored key.
/// </summary>
public enum PrefNamesInt
{
    WasCloudInfoDisplayed,
    ShouldShowMultiplayerRankingEndedPopup,
    WasLevelsMapHelpShown,
    RunsCount,
    WasMenuSkipped,
    WasCrossPromoDisplayed,
    WasAppRated,
    WasRatePopupDisplayed,
    FirstModeSelectLogged
}
