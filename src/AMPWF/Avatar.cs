namespace AMPWF
{
    /// <summary>
    /// An AMPWF avatar from the avatar data (Resources/AMPWF/Avatars); avatarId is a VehicleType name.
    /// Stat arrays hold one value for each upgrade level.
    /// </summary>
    public class Avatar
    {
        public string avatarId;
        public string avatarName;
        public string inappId;
        public int[] accelerationLevels;
        public int[] handlingLevels;
        public int[] topSpeedLevels;
    }
}
