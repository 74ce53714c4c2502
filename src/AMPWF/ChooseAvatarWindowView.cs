namespace AMPWF
{
    /// <summary>
    /// The avatar window's content (Texts "TopLine", "TimeToBeat", "Stats", and the better-car popup
    /// "RentPopup").
    /// </summary>
    public class ChooseAvatarWindowView : WindowView
    {
        public void ShowChallenge(string topLine, string timeToBeat)
        {
            SetText("TopLine", topLine);
            SetText("TimeToBeat", timeToBeat == string.Empty ? string.Empty : "TIME TO BEAT " + timeToBeat);
        }

        /// <summary>
        /// Upgrade levels count from 1; the stat arrays hold one value a level.
        /// </summary>
        public void ShowStats(AvatarInfo avatar)
        {
            int level = avatar.upgradeLevel - 1;
            SetText("Stats", avatar.avatarId + (avatar.purchased ? " LEVEL " + avatar.upgradeLevel : " (LOCKED)") + ": ACCELERATION " + avatar.accelerationLevels[level]
                + ", HANDLING " + avatar.handlingLevels[level] + ", TOP SPEED " + avatar.topSpeedLevels[level]);
        }

        /// <summary>
        /// Offers the proposed avatar; null hides the popup.
        /// </summary>
        public void ShowRentPopup(string proposedAvatarId)
        {
            ShowChild("RentPopup", proposedAvatarId != null);
            SetText("RentPopup", "GET A BETTER CAR: " + proposedAvatarId);
        }
    }
}
