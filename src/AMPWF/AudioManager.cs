using UnityEngine;

namespace AMPWF
{
    /// <summary>
    /// No audio output here: a played sound is logged.
    /// </summary>
    public class AudioManager
    {
        public static readonly AudioManager Instance = new AudioManager();

        public void Play(Sound sound)
        {
            Debug.Log("Sound: " + sound);
        }
    }
}
