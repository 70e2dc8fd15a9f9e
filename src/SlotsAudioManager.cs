using System.Collections.Generic;
using UnityEngine;

public class SlotsAudioManager
{
    public float Play(AudioClip audioClip, float time = 1f, float time2 = 0f, float time3 = -1f)
    {
        return default;
    }

    public static SlotsAudioManager Instance { get; set; }

    public void PlayFromSet(List<string> strings)
    {
    }
}
