/*
 * Shows a message and, when the close button is tapped, hides itself and then runs the callback
 * given to the latest Show.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows a message until its button is tapped.
/// </summary>
public class GenericTextDialog : MonoBehaviour
{
    public tk2dTextMesh Text;
    public tk2dUIItem CloseButton;

    private Action onClose;

    private void Awake()
    {
        CloseButton.OnClick += () =>
        {
            gameObject.SetActive(false);
            // A null callback just closes, and each Show replaces the previous callback.
            if (onClose != null)
            {
                onClose();
            }
        };
    }

    public void Show(string message, Action onClose)
    {
        this.onClose = onClose;
        gameObject.SetActive(true);
        Text.text = message;
        Text.Commit();
    }
}
