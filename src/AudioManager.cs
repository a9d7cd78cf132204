using UnityEngine;

/// <summary>
/// Plays the music and the sound effects.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    public void PlaySFX(AudioClip clip, float volume = 1f)
    {
        throw new System.NotImplementedException();
    }

    public void PlayMusic(AudioClip music, bool loop, bool fade)
    {
        throw new System.NotImplementedException();
    }
}
