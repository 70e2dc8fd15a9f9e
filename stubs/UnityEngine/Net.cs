// Stand-in for the Unity engine's networking: WWW over file:// and http(s)://, the versioned bundle cache on disk
// (Caching, LoadFromCacheOrDownload with a CRC-32 check) and AssetBundle as a text file naming its assets.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    // Fetched at once; isDone turns true on the next frame. A bundle that is not cached yet takes DownloadSeconds
    // of game time, over which its progress rises, and enters the cache when isDone finds it done.
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        static readonly uint[] table = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++)
            {
                c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            }
            return c;
        }).ToArray();

        const float DownloadSeconds = 0.4f;
        readonly int frame = Player.frame;
        readonly float start = Time.time;
        float until;
        string cachePath;
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("file://"))
                {
                    var path = new Uri(url).LocalPath;
                    bytes = File.Exists(path) ? File.ReadAllBytes(path) : Fail("Couldn't open file " + path);
                }
                else
                {
                    // The request blocks the calling frame, up to the client's 20-second timeout,
                    // while Unity's WWW downloads without stopping the game.
                    var response = http.GetAsync(url).GetAwaiter().GetResult();
                    bytes = response.IsSuccessStatusCode
                        ? response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult()
                        : Fail((int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                bytes = Fail(e.Message);
            }
        }

        WWW(string url, byte[] data)
        {
            this.url = url;
            bytes = data;
        }

        byte[] Fail(string message)
        {
            error = message;
            return new byte[0];
        }

        public string url { get; }

        public byte[] bytes { get; private set; }

        public string error { get; private set; }

        public string text => Encoding.UTF8.GetString(bytes);

        public bool isDone
        {
            get
            {
                bool done = Player.frame > frame && Time.time >= until;
                if (done && cachePath != null)
                {
                    File.WriteAllBytes(cachePath, bytes);
                    cachePath = null;
                }
                return done;
            }
        }

        public float progress => isDone ? 1f : until > start ? (Time.time - start) / (until - start) : 0f;

        // Width and height come from a PNG header.
        public Texture2D texture => bytes.Length >= 24 && Encoding.ASCII.GetString(bytes, 1, 3) == "PNG"
            ? new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)))
            : new Texture2D(1, 1);

        public AssetBundle assetBundle => bundle ??= AssetBundle.From(bytes);

        /// <summary>
        /// This is empty here, while Unity's Dispose stops a download in progress and frees the
        /// memory the WWW holds.
        /// </summary>
        public void Dispose()
        {
        }

        internal static uint Crc(byte[] data)
        {
            uint c = ~0u;
            foreach (var b in data)
            {
                c = table[(c ^ b) & 0xff] ^ (c >> 8);
            }
            return ~c;
        }

        // A CRC mismatch drops the cached copy, so that the next request downloads again.
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc = 0)
        {
            var path = Caching.PathOf(url, version);
            bool cached = File.Exists(path);
            var www = cached ? new WWW(url, File.ReadAllBytes(path)) : new WWW(url);
            if (www.error != null)
            {
                return www;
            }
            uint actual = Crc(www.bytes);
            if (crc != 0 && crc != actual)
            {
                www.bytes = www.Fail($"CRC Mismatch. Provided {crc}, calculated {actual:x8} from data. Will not load AssetBundle");
                File.Delete(path);
            }
            else if (!cached)
            {
                www.until = www.start + DownloadSeconds;
                www.cachePath = path;
            }
            return www;
        }
    }

    public static class Caching
    {
        public static bool ready => true;

        public static bool IsVersionCached(string url, int version) => File.Exists(PathOf(url, version));

        internal static string PathOf(string url, int version)
        {
            var dir = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Cache")).FullName;
            return Path.Combine(dir, WWW.Crc(Encoding.UTF8.GetBytes(url)).ToString("x8") + "-" + version);
        }
    }

    // Text whose first line is "#AssetBundle"; each following line names an asset registered with Player.RegisterPrefab.
    public class AssetBundle : Object
    {
        List<string> names;

        internal static AssetBundle From(byte[] bytes)
        {
            var lines = Encoding.UTF8.GetString(bytes).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
            return lines.FirstOrDefault() == "#AssetBundle" ? new AssetBundle { names = lines.Skip(1).ToList() } : null;
        }

        public Object mainAsset => names.Count > 0 ? Load(names[0], typeof(Object)) : null;

        public Object Load(string name, Type type) =>
            names.Contains(name) && Player.prefabs.TryGetValue(name, out var asset) && type.IsInstanceOfType(asset) ? asset : null;

        /// <summary>
        /// This does nothing in this stub, while Unity frees the bundle and, when
        /// unloadAllLoadedObjects is true, also destroys the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
