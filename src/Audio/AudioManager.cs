using UnityEngine;

namespace Audio
{
    /// <summary>
    /// Plays the background music in a loop (the same music is not restarted) and one-shot sounds.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        private AudioSource music;
        private AudioSource sound;
        private string musicPath;

        private void Awake()
        {
            music = gameObject.AddComponent<AudioSource>();
            music.loop = true;
            sound = gameObject.AddComponent<AudioSource>();
        }

        public void PlayMusic(string resourcePath)
        {
            if (musicPath == resourcePath && music.isPlaying) return;

            musicPath = resourcePath;
            music.clip = Resources.Load<AudioClip>(resourcePath);
            music.Play();
        }

        public void PlaySound(AudioClip clip)
        {
            sound.PlayOneShot(clip);
        }
    }
}
