using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleLoader
{
	/// <summary>
	/// Result of the last LoadBundle. It is reset to null at the start, so it is non-null only
	/// after a successful load.
	/// </summary>
	public UnityEngine.Object Machine;
	public AssetBundle Bundle;

    /// <summary>
    /// The current download. It is replaced on every retry and set to null once the bundle has been
    /// taken from it.
    /// </summary>
    public WWW m_WWW;
    public IEnumerator LoadBundle(string url, int version, string machineName, string assetPath)
    {
        // Clearing this first means a failed load leaves null rather than the previous machine.
        Machine = null;

        StatsManager.Instance.LogEvent("MachineLoadStart", new Dictionary<string, object> { { "machine", machineName } });

	    while (!Caching.ready) // Wait until cache is ready if not already
	        yield return null;

        // Start a download of the given URL
	    bool cached = Caching.IsVersionCached(url, version);
        // The cache state is read before the download starts, so the success event reports whether
        // this exact version was already on disk.
        m_WWW = WWW.LoadFromCacheOrDownload(url, version);

        // Wait for download to complete
        yield return m_WWW;

        int retryCount = 0;
        bool success = true;

        //This prevents crashing on retry failure
        while (m_WWW.error != null || (m_WWW.assetBundle == null))
        {
	        // The first pass is the initial failure, not a retry, so no retry event is logged for
	        // it.
	        if (retryCount != 0)
	        {
		        StatsManager.Instance.LogEvent("MachineLoadRetry", new Dictionary<string, object> { { "machine", machineName } });
	        }
	        
            // retryCount goes 0, 1, 2, 3 over the passes, so the fourth failing pass gives up.
            // That means one initial download plus up to three retries.
            if (retryCount > 2) //3 Try
            {
                success = false;
		        StatsManager.Instance.LogEvent("MachineLoadFail", new Dictionary<string, object> { { "machine", machineName } });
                m_WWW.Dispose();
                break;
            }

            retryCount++;

            Debug.Log("[HTTP FAIL] EMPTY BUNDLE, ATTEMPTING RELOAD " + url + m_WWW.error);
            
            bool suspectCorrupt = false;
            // No error but no bundle means the data arrived yet would not load as a bundle. It is
            // fetched again with CRC 1 and marked as suspect.
            if (m_WWW.error == null)
            {
                Debug.Log("[HTTP FAIL] SUSPECT CORRUPT " + url);
                m_WWW.Dispose();
                suspectCorrupt = true;
                m_WWW = WWW.LoadFromCacheOrDownload(url, version, 1);
            }
            else
            {
                Debug.Log("[HTTP FAIL] RETRYING ON ERROR" + url + ":" + m_WWW.error);

                if (m_WWW.error.Contains("CRC"))
                {
                    string[] parts = m_WWW.error.Split(' ');
                    // Takes the sixth space-separated word of the error message, strips dots and
                    // parses it as hexadecimal. The result is the CRC passed to the next download.
                    // Fewer than six words or non-hex text makes this line throw.
                    uint crc2 = System.Convert.ToUInt32(parts[5].Replace(".", string.Empty), 16);
                    Debug.Log("NEW CRC2 IS " + crc2);

                    m_WWW.Dispose();
                    m_WWW = WWW.LoadFromCacheOrDownload(url, version, crc2);
                }
                else
                {
                    m_WWW.Dispose();
                    m_WWW = WWW.LoadFromCacheOrDownload(url, version);
                }
            }

            // Wait for download to complete
            yield return m_WWW;

            Debug.Log("[HTTP FAIL] RETRYING COMPLETED " + url);

            if (m_WWW.error != null)
            {
                // A suspect reload that fails a CRC check gets one more download within the same
                // pass, using the CRC read from its message. The while condition then judges that
                // result.
                if (suspectCorrupt && m_WWW.error.Contains("CRC"))
                {
                    Debug.Log("[HTTP FAIL] CRC CHECK " + url + m_WWW.error);
                    string[] parts = m_WWW.error.Split(' ');
                    uint crc = System.Convert.ToUInt32(parts[5].Replace(".", string.Empty), 16);

                    m_WWW.Dispose();
                    m_WWW = WWW.LoadFromCacheOrDownload(url, version, crc);

                    // Wait for download to complete
                    yield return m_WWW;
                }
                else
                {
                    Debug.Log("[HTTP FAIL] RETRY HIT ERROR " + url + m_WWW.error);
                }
            }
            else if (m_WWW.assetBundle != null)
            {
                Debug.Log("[HTTP FAIL] RETRY SUCCEEDED " + m_WWW.assetBundle);
                // Success may also be reached without this break, when the extra CRC download in
                // the previous pass succeeds and the while condition ends the loop with success
                // still true.
                success = true;
                break;
            }
        }

        if (success)
        {
	        if (cached)
	        {
		        StatsManager.Instance.LogEvent("MachineLoadedFromCache", new Dictionary<string, object> { { "machine", machineName } });
	        }
	        else
	        {
		        StatsManager.Instance.LogEvent("MachineLoadedFromNet", new Dictionary<string, object> { { "machine", machineName } });
	        }
	        
        	// The bundle is read before Dispose, because the WWW object is released right after.
        	AssetBundle liveBundle = m_WWW.assetBundle;
	        m_WWW.Dispose();
	        m_WWW = null;

	        // An empty or null name falls back to the bundle's main asset instead of a named
	        // lookup.
	        if (machineName == string.Empty || machineName == null)
			{
				Machine = liveBundle.mainAsset;
			}
			else
			{
				Machine = liveBundle.Load(machineName, typeof(GameObject));
			}
			
	        Bundle = liveBundle; 
	        
	        // Registering here lets the next SlotLoader run release this bundle before loading
	        // another machine.
	        SlotLoader.LatestLoader = this;
        } 
	}

	/// <summary>
	/// Unload(false) frees the bundle but keeps objects already loaded from it, such as Machine. It
	/// needs a prior successful LoadBundle, because Bundle is only set there.
	/// </summary>
	public void Cleanup()
    {  
		//Unload all the assets
		Bundle.Unload(false);
    }

}
