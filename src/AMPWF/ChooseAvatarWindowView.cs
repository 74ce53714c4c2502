namespace AMPWF
{
    /// <summary>
    /// The avatar window's content (Texts "TopLine", "TimeToBeat", "Stats").
    /// </summary>
    public class ChooseAvatarWindowView : WindowView
    {
        public void ShowChallenge(string topLine, string timeToBeat)
        {
            SetText("TopLine", topLine);
            SetText("TimeToBeat", timeToBeat == string.Empty ? string.Empty : "TIME TO BEAT " + timeToBeat);
        }

        public void ShowStats(AvatarInfo avatar)
        {
            SetText("Stats", avatar.avatarId + (avatar.purchased ? " LEVEL " + (avatar.upgradeLevel + 1) : " (LOCKED)") + ": ACCELERATION " + avatar.accelerationLevels[avatar.upgradeLevel]
                + ", HANDLING " + avatar.handlingLevels[avatar.upgradeLevel] + ", TOP SPEED " + avatar.topSpeedLevels[avatar.upgradeLevel]);
        }
    }
}
