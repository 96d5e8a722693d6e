/*
 * Holds the music and sound sources and the clips for them, and survives scene loads through
 * DontDestroyOnLoad. Callers reach it through the static instance, which is set in Awake, so Awake
 * must have run before they use it.
 */
using UnityEngine;

public class AudioClipFiles : MonoBehaviour
{
    public static AudioClipFiles instance;

    public AudioSource musicSource;
    public AudioSource soundSource;

    public AudioClip[] storyMusic;
    public AudioClip buttonClick;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Volumes from the saved settings, full when none is saved
    public void SettingGlobalSoundAndMusicVolume()
    {
        musicSource.volume = PlayerPrefs.GetFloat(StaticKey.MusicVolume, 1f);
        soundSource.volume = PlayerPrefs.GetFloat(StaticKey.SoundVolume, 1f);
    }

    public void PlayStoryMusic(int storyNo)
    {
        // storyNo indexes storyMusic directly, so it must lie from 0 to Length - 1.
        musicSource.clip = storyMusic[storyNo];
        musicSource.Play();
    }

    public void PlayUIButtonSound()
    {
        soundSource.PlayOneShot(buttonClick);
    }

    public void PauseAllMusic()
    {
        musicSource.Pause();
    }

    public void ResumeAllMusic()
    {
        musicSource.UnPause();
    }
}
