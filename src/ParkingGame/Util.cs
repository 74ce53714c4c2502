using System.Collections;

namespace ParkingGame
{
    public static class Util
    {
        public static int BoolToInt(bool value)
        {
            return value ? 1 : 0;
        }

        /// <summary>
        /// Waits the given seconds of real time, whatever Time.timeScale is.
        /// </summary>
        public static IEnumerator WaitForSecondsRealTime(float seconds)
        {
            return AMPWF.WaitForSecondsRealTime.Wait(seconds);
        }
    }
}
