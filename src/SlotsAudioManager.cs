using System.Collections.Generic;
using UnityEngine;

public class SlotsAudioManager
{
    public float Play(AudioClip audioClip, float time = 1f, float time2 = 0f, float time3 = -1f)
    {
        return default;
    }

    private static SlotsAudioManager instance;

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

    public void PlayFromSet(List<string> strings)
    {
    }
}
