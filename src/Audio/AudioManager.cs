using UnityEngine;

namespace Audio
{
    /// <summary>
    /// Plays the background music (the same music is not restarted) and one-shot sounds.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        private string musicPath;
        private AudioClip music;

        public void PlayMusic(string resourcePath)
        {
            if (musicPath == resourcePath) return;

            musicPath = resourcePath;
            music = Resources.Load<AudioClip>(resourcePath);
        }

        public void PlaySound(AudioClip clip)
        {
        }
    }
}
