/*
 * A scene-persistent singleton that warms Unity's asset bundle cache in the background.
 * RefreshBundleConfig builds a queue from the user's bundle config. PreloadLoop takes one bundle
 * at a time from that queue and runs Preload to completion. PromoteDownload starts Preload at
 * once, alongside the loop. CurrentDownloads maps each in-flight bundle to its live WWW, which
 * lets GetProgress report progress and stops a bundle from being fetched twice at once. Preload
 * repeats the loader's CRC retry scheme, then unloads the bundle so only the cached copy remains,
 * and raises OnLoadError if every retry fails. Separately, DownloadNewGameDataAndLobbyCards
 * fetches the game data file and lobby card bundle once per session.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Engine;

public class AssetBundleManager : MonoBehaviour
{
    private string platformFolder;

    /// <summary>
    /// Holds only downloads in progress. Preload adds the entry before its first yield and removes
    /// it at the end.
    /// </summary>
    private Dictionary<BundleDescription, WWW> CurrentDownloads;
    /// <summary>
    /// Null until RefreshBundleConfig runs, so UpdatePreloadQueue must not be called before it.
    /// </summary>
    private Queue<BundleDescription> LoadQueue;
    private static AssetBundleManager instance;

    public bool PromotedDownloadFailure;

    public event Action OnLoadError;
    /// <summary>
    /// Finds an existing component in the scene, or creates a new GameObject carrying one. Later
    /// calls return the stored instance.
    /// </summary>
    public static AssetBundleManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof (AssetBundleManager)) as AssetBundleManager;

                if (instance == null)
                {
                    instance = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
                }
            }
            return instance;
        }
    }

    private AssetBundleManager()
    {
        // The platform folder is part of every bundle URL built here.
        platformFolder = "Android/";

        this.PromotedDownloadFailure = false;
        
        this.CurrentDownloads = new Dictionary<BundleDescription, WWW>();
    }

    /// <summary>
    /// Keeps the manager alive across scene loads, so coroutines started on it keep running.
    /// </summary>
    private void Awake()
    {
    	DontDestroyOnLoad(gameObject);
    }

    private void Start()
	{

	    DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Set before the first request, so even a failed attempt is not repeated in this session. When
	/// the network is unreachable the flag stays unset, and a later call can still try.
	/// </summary>
	private bool attemptedDownloadThisSession = false;
    public void DownloadNewData()
    {
       
            StartCoroutine(DownloadNewGameDataAndLobbyCards());
    }


    public IEnumerator DownloadNewGameDataAndLobbyCards()
    {
        Debug.Log("Kicking off config update");
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (!attemptedDownloadThisSession)
            {
                attemptedDownloadThisSession = true;
                WWW gamewww = new WWW(PlatformConstants.S3_BASE + "/Content/" + PlatformConstants.GAME_VERSION + "/Game.bytes");
                yield return gamewww;

                // The file on disk is replaced only after a download with no error, so a failure
                // leaves any earlier copy in place.
                if (string.IsNullOrEmpty(gamewww.error))
                {
                    Debug.Log("Game file loaded from Net");

                    File.WriteAllBytes(Application.persistentDataPath + "/" + PreLobbyLogic.DISK_GAME_BYTES_NAME, gamewww.bytes);
                }
                gamewww.Dispose();
                // The lobby cards are downloaded only when their configured version is not already
                // cached. The bundle is disposed without being read, so the download serves only
                // to fill the cache.
                bool cached = Caching.IsVersionCached(PlatformConstants.S3_BASE + "/Content/" + PlatformConstants.GAME_VERSION + "/" + platformFolder + "LobbyCards.unity3d", UserManager.Instance.User.LastBundleConfig.LobbyCardsVersion);

                // Start a download of the given URL if it's not in the cache
                if (!cached)
                {
                    WWW cardswww = WWW.LoadFromCacheOrDownload(PlatformConstants.S3_BASE + "/Content/" + PlatformConstants.GAME_VERSION + "/" + platformFolder + "LobbyCards.unity3d", UserManager.Instance.User.LastBundleConfig.LobbyCardsVersion);
                    // Wait for download to complete
                    yield return cardswww;

                    if (string.IsNullOrEmpty(cardswww.error))
                    {
                        Debug.Log("Lobby cards loaded from net");
                    }
                    cardswww.Dispose();
                }
            }
        }
    }

    public void RefreshBundleConfig()
    {
        this.LoadQueue = new Queue<BundleDescription>();
        this.UpdatePreloadQueue();
    }

    /// <summary>
    /// Here "loaded" means the configured version is in Unity's disk cache, not in memory. A name
    /// missing from the config gives false.
    /// </summary>
    public bool IsMachineLoaded(string name)
    {
        BundleDescription desc = UserManager.Instance.User.LastBundleConfig.Bundles.Find(b => {return b.Name == name;} );
        
        if (desc != null)
        {
            return Caching.IsVersionCached(desc.GetURL(platformFolder, PlatformConstants.GAME_VERSION + "/"), desc.Version);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Runs Preload at once, in parallel with PreloadLoop. Nothing happens if the name is unknown
    /// or the bundle is already downloading.
    /// </summary>
    public void PromoteDownload(string name)
    {
        BundleDescription desc = UserManager.Instance.User.LastBundleConfig.Bundles.Find(b => {return b.Name == name;});
        
        if (desc != null && !CurrentDownloads.ContainsKey(desc))
        {
            //Start the priority download
            StartCoroutine(Preload(desc, true));
        }
    }

    /// <summary>
    /// A bundle is queued only if it is remote, if the player's level has reached its PreloadLevel,
    /// if it is not cached and if it is not already queued. Calling this again adds only new
    /// matches.
    /// </summary>
    public void UpdatePreloadQueue()
    {
        foreach (BundleDescription desc in UserManager.Instance.User.LastBundleConfig.Bundles)
        {
            if (desc.LoadType == "Remote" &&
                desc.PreloadLevel <= UserManager.Instance.User.Level.LevelNum &&
                !IsMachineLoaded(desc.Name) &&
                !LoadQueue.Contains(desc))
            {
                LoadQueue.Enqueue(desc);
            }
        }
    }

    /// <summary>
    /// Handles at most one bundle per cycle and waits for its Preload to finish. It then sleeps for
    /// frequency seconds, even when the queue is empty, and never exits on its own. The queue is
    /// not refilled here.
    /// </summary>
    public IEnumerator PreloadLoop(float delay, float frequency)
    {
        yield return new WaitForSeconds(delay);

        if (LoadQueue == null)
        {
            this.RefreshBundleConfig();
        }

        while (true)
        {
            if (LoadQueue.Count > 0)
            {
                BundleDescription desc = LoadQueue.Dequeue();

                // Skips a bundle that a promoted download is already fetching.
                if (!CurrentDownloads.ContainsKey(desc))
                {
                    yield return StartCoroutine(Preload(desc));
                }
            }
            
            yield return new WaitForSeconds(frequency);
        }
    }
	
    public IEnumerator Preload(BundleDescription bundle, bool promoted = false)
    {
    	StatsManager.Instance.LogEvent("MachinePreLoadStart", new Dictionary<string, object> { { "machine", bundle.Name } });

        string url = bundle.GetURL(platformFolder, PlatformConstants.GAME_VERSION + "/");
        int version = bundle.Version;
        
        while (!Caching.ready) // Wait until cache is ready if not already
               yield return null;

        // Start a download of the given URL
        bool cached = Caching.IsVersionCached(url, version);
        WWW download = WWW.LoadFromCacheOrDownload(url, version);

        // Dictionary.Add throws on a duplicate key, so callers check ContainsKey before starting
        // Preload.
        CurrentDownloads.Add(bundle, download);

        // Wait for download to complete
        yield return download;

        int retryCount = 0;
        bool success = true;

        //This prevents crashing on retry failure
        while (download.error != null || (download.assetBundle == null))
        {
	        if (retryCount != 0)
	        {
		        StatsManager.Instance.LogEvent("MachinePreLoadRetry", new Dictionary<string, object> { { "machine", bundle.Name } });
	        }
	        
            if (retryCount > 2) //3 Try
            {
                success = false;
		        StatsManager.Instance.LogEvent("MachinePreLoadFail", new Dictionary<string, object> { { "machine", bundle.Name } });
                download.Dispose();
                break;
            }

            retryCount++;

            Debug.Log("[HTTP FAIL] EMPTY BUNDLE, ATTEMPTING RELOAD " + url + download.error);
            
            bool suspectCorrupt = false;
            if (download.error == null)
            {
                Debug.Log("[HTTP FAIL] SUSPECT CORRUPT " + url);
                download.Dispose();
                suspectCorrupt = true;
                download = WWW.LoadFromCacheOrDownload(url, version, 1);
            }
            else
            {
                Debug.Log("[HTTP FAIL] RETRYING ON ERROR" + url + ":" + download.error);

                if (download.error.Contains("CRC"))
                {
                    string[] parts = download.error.Split(' ');
                    uint crc2 = System.Convert.ToUInt32(parts[5].Replace(".", string.Empty), 16);
                    Debug.Log("NEW CRC2 IS " + crc2);

                    download.Dispose();
                    download = WWW.LoadFromCacheOrDownload(url, version, crc2);
                }
                else
                {
                    download.Dispose();
                    download = WWW.LoadFromCacheOrDownload(url, version);
                }
            }

            // Pointing the entry at the new WWW lets GetProgress follow the retry instead of the
            // disposed download.
            CurrentDownloads[bundle] = download;
            // Wait for download to complete
            yield return download;

            Debug.Log("[HTTP FAIL] RETRYING COMPLETED " + url);

            if (download.error != null)
            {
                if (suspectCorrupt && download.error.Contains("CRC"))
                {
                    Debug.Log("[HTTP FAIL] CRC CHECK " + url + download.error);
                    string[] parts = download.error.Split(' ');
                    uint crc = System.Convert.ToUInt32(parts[5].Replace(".", string.Empty), 16);

                    download.Dispose();
                    download = WWW.LoadFromCacheOrDownload(url, version, crc);
                    CurrentDownloads[bundle] = download;

                    // Wait for download to complete
                    yield return download;
                }
                else
                {
                    Debug.Log("[HTTP FAIL] RETRY HIT ERROR " + url + download.error);
                }
            }
            else if (download.assetBundle != null)
            {
                Debug.Log("[HTTP FAIL] RETRY SUCCEEDED " + download.assetBundle);
                success = true;
                break;
            }
        }

        if (success)
        {
	        if (cached)
	        {
		        StatsManager.Instance.LogEvent("MachinePreLoadedFromCache", new Dictionary<string, object> { { "machine", bundle.Name } });
	        }
	        else
	        {
		        StatsManager.Instance.LogEvent("MachinePreLoadedFromNet", new Dictionary<string, object> { { "machine", bundle.Name } });
	        }
	        
	        //Touch file/System to ensure persistence
        	AssetBundle liveBundle = download.assetBundle;
	        download.Dispose();
	        download = null;

            // Unload(false) frees the in-memory bundle. The cached copy stays, so a later load of
            // this URL and version reads from disk.
            liveBundle.Unload(false);
        } 
        else 
        {
            // Raised only after all retries fail.
            if (OnLoadError != null)
            {
                OnLoadError();
            }
        }
        
		// Removed on both outcomes, so GetProgress falls back to 0 and the bundle can be promoted
		// again.
		CurrentDownloads.Remove(bundle);
    }
    
    /// <summary>
    /// Linear search by name. It returns 0 both before a download starts and after it ends.
    /// </summary>
    public float GetProgress(string name)
    {
        foreach (BundleDescription desc in CurrentDownloads.Keys)
        {
            if (desc.Name == name)
            {
                return CurrentDownloads[desc].progress;
            }
        }
        
        return 0;
    }

}
