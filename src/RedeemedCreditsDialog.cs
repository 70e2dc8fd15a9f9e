using System;
using UnityEngine;

public class RedeemedCreditsDialog : MonoBehaviour
{
    public event Action OnClose;

    public void Open(float time)
    {
    }
}
