using System;
using UnityEngine;

public class NetworkIssuesDialog : MonoBehaviour
{
    public event Action OnClose;
}
