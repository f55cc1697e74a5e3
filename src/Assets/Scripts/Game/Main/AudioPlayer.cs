/*
 * Loads each group of clips from Resources under Audio/ into one child object of the scene's
 * AudioPlayer object, with one AudioSource per clip. It then plays, stops or queries those sources
 * by group and clip name. Load must run for a group before its clips can be found. A lookup that
 * misses its group or clip makes Play and Stop do nothing and IsPlaying return false.
 */
using System;
using System.Text;
using UnityEngine;

public class AudioPlayer : SingletonA<AudioPlayer>
{
    GameObject m_goAudioPlayer;
    StringBuilder m_strBuilder;

    /// <summary>
    /// Finds the AudioPlayer scene object once, when the singleton is created; every group is
    /// parented under it.
    /// </summary>
    AudioPlayer()
    {
        m_goAudioPlayer = GameObject.Find("AudioPlayer");
        m_strBuilder = new StringBuilder();
    }

    public void Release()
    {
        m_strBuilder = null;
    }

    public void Load(String groupName)
    {
        // The builder is reused across calls, so its length is reset before building a path such
        // as "Audio/Hit".
        m_strBuilder.Length = 0;
        m_strBuilder.Append("Audio/");
        m_strBuilder.Append(groupName);
        
        UnityEngine.Object[] audioClips = Resources.LoadAll(m_strBuilder.ToString());

        // An empty or missing folder creates no group object, so later lookups for that group find
        // nothing.
        if (audioClips.Length == 0)
            return;

        GameObject go = new GameObject();
        go.name = groupName;

        for (int i=0; i< audioClips.Length; ++i)
        {
            // Each clip gets its own AudioSource with playOnAwake off, so nothing sounds until
            // Play is called.
            AudioSource audioSource = go.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
            audioSource.clip = audioClips[i] as AudioClip;
        }

        GameObjectManager.AddChild(m_goAudioPlayer, go);
    }

    public AudioSource FindAudioSource(String groupName, String soundName)
    {
        // Finds the group by child name, then returns the first source whose clip name matches; if
        // clip names repeat, only the first is reachable.
        Transform tr = m_goAudioPlayer.transform.Find(groupName);
        if (null != tr)
        {
            AudioSource[] audioSrcs = tr.gameObject.GetComponents<AudioSource>();

            foreach (AudioSource audioSrc in audioSrcs)
            {
                if (audioSrc.clip.name == soundName)
                    return audioSrc;
            }
        }

        return null;
    }

    public void Play(AudioSource audioSource, bool loop)
    {
        // Loop is set on every call, so a source played once with loop true stops looping on a
        // later call with false.
        audioSource.loop = loop;
        audioSource.Play();
    }

    public void Play(String groupName, String soundName, bool loop = false)
    {
        AudioSource audioSource = FindAudioSource(groupName, soundName);

        if (null == audioSource)
            return;

        Play(audioSource, loop);
    }

    public void Stop(AudioSource audioSource)
    {
        audioSource.Stop();
    }

    public void Stop(String groupName, String soundName)
    {
        AudioSource audioSource = FindAudioSource(groupName, soundName);

        if (null == audioSource)
            return;

        Stop(audioSource);
    }
 
     public bool IsPlaying(String groupName, String soundName)
    {
        AudioSource audioSource = FindAudioSource(groupName, soundName);

        if (null == audioSource)
            return false;

        return audioSource.isPlaying;
    }
 }
