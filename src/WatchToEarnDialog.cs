/*
 * Shows a dialog that offers credits for watching a video. Open stores the ad placement, activates
 * the dialog and sets its prompt, so it must run before the watch button is used. The watch button
 * passes that placement to the ad manager's hook and swaps in a notice when no full-screen ad is
 * ready. Closing hides the dialog and raises OnClose.
 */
using System;
using UnityEngine;

/// <summary>
/// Offers credits for watching a video, when the ad network has one.
/// </summary>
public class WatchToEarnDialog : MonoBehaviour
{
    public event Action OnClose;

    public tk2dTextMesh Text;
    public tk2dUIItem WatchButton;
    public tk2dUIItem CloseButton;

    private string placement;

    private void Awake()
    {
        WatchButton.OnClick += () =>
        {
            AdManager.Instance.TriggerAdHook(placement);
            if (!AdManager.Instance.HasFullScreenAdReady)
            {
                Show("No video is available right now.");
            }
        };
        CloseButton.OnClick += () =>
        {
            gameObject.SetActive(false);
            if (OnClose != null)
            {
                OnClose();
            }
        };
    }

    public void Open(string placement, bool fromButton)
    {
        this.placement = placement;
        gameObject.SetActive(true);
        Show("Watch a video to earn credits!");
    }

    private void Show(string text)
    {
        Text.text = text;
        Text.Commit();
    }
}
