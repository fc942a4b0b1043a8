/*
 * Keeps the music and sound on/off choices in PlayerPrefs under "Music" and "Sound", where 1 means
 * on and a missing key reads as 1. Each toggle reads the stored value and writes back its
 * opposite.
 */
using UnityEngine;

namespace PelveZo
{
    [System.Serializable]
    public class AudioManager
    {
        public void ToggleMusic()
        {
            int result = PlayerPrefs.GetInt("Music", 1);
            // Any stored value other than 0 becomes 0, so only a stored 0 switches back on.
            if (result == 0)
            {
                PlayerPrefs.SetInt("Music", 1);
            }
            else
            {
                PlayerPrefs.SetInt("Music", 0);
            }
        }

        public void ToggleSound()
        {
            int result = PlayerPrefs.GetInt("Sound", 1);
            if (result == 0)
            {
                PlayerPrefs.SetInt("Sound", 1);
            }
            else
            {
                PlayerPrefs.SetInt("Sound", 0);
            }
        }

        public bool IsMusic()
        {
            // Only exactly 1 counts as on; any other stored value reads as off.
            if (PlayerPrefs.GetInt("Music", 1) == 1)
                return true;
            else
                return false;
        }

        public bool IsSound()
        {
            if (PlayerPrefs.GetInt("Sound", 1) == 1)
                return true;
            else
                return false;
        }
    }
}
