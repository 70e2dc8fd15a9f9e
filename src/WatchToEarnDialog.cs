using System;
using UnityEngine;

public class WatchToEarnDialog : MonoBehaviour
{
    public event Action OnClose;

    public void Open(string name, bool flag)
    {
    }
}
