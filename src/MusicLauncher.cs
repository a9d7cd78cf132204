/*
 * Asks the AudioManager singleton to play the assigned music clip when the scene starts, passing
 * true for both of its flags.
 */
using UnityEngine;

public class MusicLauncher : MonoBehaviour
{
    public AudioClip Music;

    void Start()
    {
        MonoSingleton<AudioManager>.Instance.PlayMusic(Music, true, true);
    }
}
