using System;
using UnityEngine;

/// <summary>
/// Tells that a download failed; its button closes it.
/// </summary>
public class NetworkIssuesDialog : MonoBehaviour
{
    public event Action OnClose;

    public tk2dUIItem CloseButton;

    private void Awake()
    {
        CloseButton.OnClick += () =>
        {
            if (OnClose != null)
            {
                OnClose();
            }
        };
    }
}
