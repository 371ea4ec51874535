/*
 * A singleton pool of AudioSource components on this GameObject plays sound-effect clips. play
 * asks getSource for an idle source, growing the pool up to 20, then sets its loop flag, volume
 * and clip. setSfxVolume stores a global level and applies it again to the non-looping sources
 * already in the pool. Awake must run before any static call, since every one of them reads
 * ms_instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class Audio : MonoBehaviour {

    public AudioClip click_simple;
    public AudioClip plant;
    public AudioClip pop;
    public AudioClip walk_grass;
    public AudioClip bite;
    public AudioClip cash;

    private List<AudioSource> m_sources = new List<AudioSource>();
    private float m_sfxVolume = 1.0f;
    private static Audio ms_instance = null;
    void Awake()
    {
        ms_instance = this;
    }

    public static Audio get()
    {
        return ms_instance;
    }

    /// <summary>
    /// Looping sources keep their volume. Other sources get the bare global level, which drops any
    /// per-call factor that play applied to them.
    /// </summary>
    public static void setSfxVolume(float volume)
    {
        ms_instance.m_sfxVolume = volume;
        for (int i = 0; i < ms_instance.m_sources.Count; i++)
        {
            AudioSource source = ms_instance.m_sources[i];
            if (source.loop == false)
            {
                source.volume = ms_instance.m_sfxVolume;
            }
        }
    }

    public static AudioSource getSource()
    {
        AudioSource source = null;
        for (int i = 0; i < ms_instance.m_sources.Count; i++)
        {
            if (!ms_instance.m_sources[i].isPlaying)
            {
                source = ms_instance.m_sources[i];
                break;
            }
        }

        // The first idle source is reused. When all 20 are playing, null is returned and play
        // skips the clip.
        if (source == null && ms_instance.m_sources.Count < 20)
        {
            source = ms_instance.gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            ms_instance.m_sources.Add(source);
        }
        return source;
    }

    public static void play(AudioClip clip, float volume=1.0f, bool loop=false)
    {
        AudioSource source = getSource();
        if(source != null)
        {
            
            source.loop = loop;
            // The per-call volume scales the global level: a global 0.5 with a call volume of 0.8
            // plays at 0.4.
            source.volume = ms_instance.m_sfxVolume * volume;
            source.clip = clip;
            source.Play();
        }
    }


}
