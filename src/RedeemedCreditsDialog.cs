using System;
using UnityEngine;

/// <summary>
/// Tells the player the credits that the ad network's offers paid.
/// </summary>
public class RedeemedCreditsDialog : MonoBehaviour
{
    public event Action OnClose;

    public tk2dTextMesh Text;
    public tk2dUIItem OKButton;

    private void Awake()
    {
        OKButton.OnClick += () =>
        {
            gameObject.SetActive(false);
            if (OnClose != null)
            {
                OnClose();
            }
        };
    }

    public void Open(float credits)
    {
        gameObject.SetActive(true);
        Text.text = "You earned " + credits + " credits!";
        Text.Commit();
    }
}
