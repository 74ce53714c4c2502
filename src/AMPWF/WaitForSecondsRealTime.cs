/*
 * Coroutine that waits the given seconds of real time, unaffected by Time.timeScale, by yielding
 * one frame at a time.
 */
using System.Collections;
using UnityEngine;

namespace AMPWF
{
    public static class WaitForSecondsRealTime
    {
        public static IEnumerator Wait(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            // Zero or negative seconds end without yielding.
            while (Time.realtimeSinceStartup < end)
            {
                yield return null;
            }
        }
    }
}
