using System.Collections;
using UnityEngine;
using Engine;

public class LobbyLoader
{
    public bool IsCached()
    {
        return default;
    }

    public GameObject LobbyBG { get; set; }

    public IEnumerator Load()
    {
        return default;
    }

    public LobbyLoader(LobbyConfig lobbyConfig)
    {
    }

    public string GetAssetUrl()
    {
        return default;
    }

    public WWW Request { get; set; }
}
