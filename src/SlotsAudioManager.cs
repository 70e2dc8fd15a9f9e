using System.Collections.Generic;
using UnityEngine;

public class SlotsAudioManager
{
    /// <summary>
    /// Plays the clip and returns how long it plays.
    /// </summary>
    public float Play(AudioClip clip, float volume = 1f, float delay = 0f, float length = -1f)
    {
        if (clip == null)
        {
            return 0f;
        }
        if (source == null)
        {
            GameObject speaker = new GameObject("SlotsAudio");
            Object.DontDestroyOnLoad(speaker);
            source = speaker.AddComponent<AudioSource>();
        }
        source.PlayOneShot(clip, volume);
        return length >= 0f ? length : clip.length;
    }

    private static SlotsAudioManager instance;
    private static readonly System.Random random = new System.Random();
    private AudioSource source;

    public static SlotsAudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SlotsAudioManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Plays one clip of the set, under Audio/, chosen at random.
    /// </summary>
    public void PlayFromSet(List<string> names)
    {
        Play(Resources.Load("Audio/" + names[random.Next(names.Count)]) as AudioClip);
    }
}
