namespace AMPWF
{
    /// <summary>
    /// An avatar as the game hands it to AMPWF: whether the player owns it and its upgrade level (from 1).
    /// </summary>
    public class AvatarInfo
    {
        public string avatarId;
        public bool purchased;
        public int upgradeLevel;
        public string inappId;
        public int[] accelerationLevels;
        public int[] handlingLevels;
        public int[] topSpeedLevels;

        public AvatarInfo(string avatarId, bool purchased, int upgradeLevel, string inappId, int[] accelerationLevels, int[] handlingLevels, int[] topSpeedLevels)
        {
            this.avatarId = avatarId;
            this.purchased = purchased;
            this.upgradeLevel = upgradeLevel;
            this.inappId = inappId;
            this.accelerationLevels = accelerationLevels;
            this.handlingLevels = handlingLevels;
            this.topSpeedLevels = topSpeedLevels;
        }
    }
}
