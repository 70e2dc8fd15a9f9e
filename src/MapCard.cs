using System;
using System.Collections;
using UnityEngine;

public class MapCard : MonoBehaviour
{
    public event EventHandler<MachineClickedEvent> OnPlayClicked;

    public IEnumerator AwaitDownload()
    {
        return default;
    }

    public string LoadType;

    public string MachineName;

    public tk2dSprite HeaderSprite;

    public tk2dTextMesh DescriptionText;

    public void ClearDownloadBar()
    {
    }
}

public class MachineClickedEvent : EventArgs
{
    public string LoadType { get; set; }

    public string MachineName { get; set; }
}
