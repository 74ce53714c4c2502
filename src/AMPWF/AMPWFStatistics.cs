/*
 * Keeps the AMPWF retry count in PlayerPrefs, saving on each set so it persists; reads 0 until
 * first set.
 */
using UnityEngine;

namespace AMPWF
{
    public static class AMPWFStatistics
    {
        public static int retries
        {
            get { return PlayerPrefs.GetInt("AMPWFRetries"); }
            set
            {
                PlayerPrefs.SetInt("AMPWFRetries", value);
                PlayerPrefs.Save();
            }
        }
    }
}
