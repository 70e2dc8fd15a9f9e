using System;
using UnityEngine;

/// <summary>
/// The machine's rules, shown when it starts; its play button starts the game.
/// </summary>
public class HelpDialog : MonoBehaviour
{
    public event Action OnPlayClicked;

    public tk2dUIItem PlayButton;

    private void Awake()
    {
        PlayButton.OnClick += () =>
        {
            if (OnPlayClicked != null)
            {
                OnPlayClicked();
            }
        };
    }
}
