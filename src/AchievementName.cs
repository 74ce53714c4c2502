/// <summary>
/// The game's achievements. Member names are saved ids ("achievement_" + name): never rename them.
/// </summary>
public enum AchievementName
{
    /// <summary>
    /// Underlying values follow declaration order from zero, so a member inserted in the middle
    /// renumbers those after it, while the saved ids, built from names, stay the same.
    /// </summary>
    AchievementEarn50000Cash,
    AchievementDriveAllVehicles,
    AchievementFinishAllLevels,
    AchievementUseRevindAndGetGoldMedal,
    AchievementCollect20GoldMedals,
    AchievementCollect20SilverMedals,
    AchievementCollect20BronzeMedals,
    AchievementWinEveryRaceAndCollectAllGoldMedals,
    AchievementCompleteFullRaceWithoutCrash,
    AchievementBeatBronzeGhostBySeconds,
    AchievementBeatSilverGhostBySeconds,
    AchievementBeatGoldGhostBySeconds,
    AchievementDriveDistanceTotal,
    AchievementWinRaceInBackwardDirection,
    AchievementDriftIntoFinishZone,
    AchievementHighSpeedDriftWithoutCrashing,
    AchievementCarAirborne,
    AchievementBeatEasyGhost1,
    AchievementBeatMediumGhost1,
    /// <summary>
    /// Members added after this last one leave the existing underlying values unchanged.
    /// </summary>
    AchievementBeatExpertGhost1
}
