using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A machine's card on the lobby map; a tap on it asks to play the machine.
/// </summary>
public class MapCard : MonoBehaviour
{
    public event EventHandler<MachineClickedEvent> OnPlayClicked;

    public string LoadType;
    public string MachineName;
    public tk2dSprite HeaderSprite;
    public tk2dTextMesh DescriptionText;
    public tk2dUIProgressBar DownloadBar;

    private void Start()
    {
        gameObject.name = MachineName;
        GetComponent<tk2dUIItem>().OnClick += RaisePlayClicked;
    }

    private void RaisePlayClicked()
    {
        if (OnPlayClicked != null)
        {
            OnPlayClicked(this, new MachineClickedEvent() { MachineName = MachineName, LoadType = LoadType });
        }
    }

    /// <summary>
    /// Shows the machine's download on the bar and opens the machine once it is cached; stops
    /// when the download fails.
    /// </summary>
    public IEnumerator AwaitDownload()
    {
        bool failed = false;
        Action onError = () => failed = true;
        AssetBundleManager.Instance.OnLoadError += onError;
        DownloadBar.gameObject.SetActive(true);
        while (!failed && !AssetBundleManager.Instance.IsMachineLoaded(MachineName))
        {
            DownloadBar.Value = AssetBundleManager.Instance.GetProgress(MachineName);
            yield return null;
        }
        AssetBundleManager.Instance.OnLoadError -= onError;
        if (failed)
        {
            ClearDownloadBar();
            yield break;
        }
        DownloadBar.Value = 1f;
        RaisePlayClicked();
    }

    public void ClearDownloadBar()
    {
        DownloadBar.Value = 0f;
        DownloadBar.gameObject.SetActive(false);
    }
}

public class MachineClickedEvent : EventArgs
{
    public string LoadType { get; set; }
    public string MachineName { get; set; }
}
