/*
 * Player name, battles, and a country taken from the system region's two-letter ISO code.
 */
namespace AMPWF
{
    public static class PlayerProfile
    {
        public static string playerName = "You";
        public static string country = System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;
        public static Battle[] currentBattles = new Battle[0];
    }
}
