using UnityEngine;

/// <summary>
/// Plays the music and the sound effects through its two AudioSources. Kept across scene loads.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    public AudioSource MusicSource;
    private AudioSource _sfxSource;

    protected override void Init()
    {
        DontDestroyOnLoad(gameObject);
        if (MusicSource == null)
            MusicSource = gameObject.AddComponent<AudioSource>();
        _sfxSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySFX(AudioClip clip, float volume = 1f)
    {
        if (clip != null)
            _sfxSource.PlayOneShot(clip, volume);
    }

    /// <summary>
    /// A null clip stops the music.
    /// </summary>
    public void PlayMusic(AudioClip music, bool loop, bool fade)
    {
        MusicSource.Stop();
        MusicSource.clip = music;
        MusicSource.loop = loop;
        if (music != null)
            MusicSource.Play();
    }
}
