/*
 * Builds the bundle's URL from the content server base, the game version, the Android folder and
 * the config's file name, then fetches it through Unity's versioned cache, so a copy already
 * cached at config.Version is reused. Load is a coroutine that leaves LobbyBG null, and only logs,
 * when the request fails or gives no bundle.
 */
using System.Collections;
using Engine;
using UnityEngine;

/// <summary>
/// Downloads a remote lobby's background bundle from the content server, or takes it from the cache.
/// </summary>
public class LobbyLoader
{
    private readonly LobbyConfig config;

    public LobbyLoader(LobbyConfig config)
    {
        this.config = config;
    }

    public WWW Request { get; private set; }

    public GameObject LobbyBG { get; private set; }

    public string GetAssetUrl()
    {
        return PlatformConstants.S3_BASE + "/Content/" + PlatformConstants.GAME_VERSION + "/Android/" + config.Filename;
    }

    public bool IsCached()
    {
        return Caching.IsVersionCached(GetAssetUrl(), config.Version);
    }

    public IEnumerator Load()
    {
        Request = WWW.LoadFromCacheOrDownload(GetAssetUrl(), config.Version);
        yield return Request;
        if (Request.error == null && Request.assetBundle != null)
        {
            LobbyBG = Request.assetBundle.mainAsset as GameObject;
        }
        else
        {
            Debug.Log("Could not load the lobby background " + GetAssetUrl() + ": " + Request.error);
        }
    }
}
