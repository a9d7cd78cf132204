/*
 * Keeps a fixed set of AudioSources on this object, all routed to one mixer group, and plays each
 * clip on the first source that is idle. When every source is busy, the clip is not played.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;

public class AudioSourcePool : MonoBehaviour 
{
    public AudioMixerGroup  Group;
    public int PoolSize = 5;
    private List<AudioSource> Sources = new List<AudioSource>();

	void Awake () 
    {
        // PoolSize is read only here, so changing it after Awake does not grow or shrink the pool.
        for (int i = 0; i < PoolSize; ++i)
        {
            Sources.Add(gameObject.AddComponent<AudioSource>());
            Sources[i].outputAudioMixerGroup = Group;
        }
    }

    public void Play(AudioClip clip, float volume = 1)
    {
        foreach(AudioSource source in Sources)
        {
            if (!source.isPlaying)
            {
                source.volume = volume;
                source.PlayOneShot(clip);
                break;
            }
        }
    }
}
