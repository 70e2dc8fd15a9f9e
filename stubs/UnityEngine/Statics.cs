// Stand-in for the Unity engine's static services: Application (scenes, data path, quit, URLs), Resources, Time,
// Screen, Input, immediate-mode GUI, Debug, Mathf and Random.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Always reports a local network, unlike Unity, which reports the device's actual
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        // SLOTS_DATA_PATH, else a folder under the temp folder.
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("SLOTS_DATA_PATH");
                return Directory.CreateDirectory(string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "slots-data") : path).FullName;
            }
        }

        // The load happens at the end of the frame; the caller goes on running.
        public static void LoadLevel(string name)
        {
            Player.scene = name;
            Player.sceneOperation = null;
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            LoadLevel(name);
            return Player.sceneOperation = new AsyncOperation();
        }

        public static void Quit()
        {
            Player.Each("OnApplicationQuit");
            // Unlike Unity's Quit, the process is not ended; OnApplicationQuit runs on started
            // scripts and the flag is set for the host to read.
            Player.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Player.Print("[url] " + url);
            Player.OpenedUrls.Add(url);
        }
    }

    public static class Resources
    {
        // A file Resources/PATH.* in the output folder (.bytes first), else a registered prefab, else a blank clip for Audio/.
        public static Object Load(string path)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => !f.EndsWith(".bytes")).FirstOrDefault() : null;
            if (file != null)
            {
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            if (Player.prefabs.TryGetValue(path, out var asset))
            {
                return asset;
            }
            // A missing path under Audio/ yields a blank clip, whereas Unity gives null for any
            // asset it cannot find.
            return path.StartsWith("Audio/") ? new AudioClip { name = Path.GetFileName(path) } : null;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/32 s for every frame, unlike Unity, where it is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime => 0.03125f;

        public static float time { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, which reports the real display or window size.
        /// </summary>
        public static int width => 1920;

        public static int height => 1080;

        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Player.keys.Contains(key);
    }

    public static class GUI
    {
        public static Color color { get; set; }

        /// <summary>
        /// Draws nothing, unlike Unity, which draws the texture in the given rectangle.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            // Returns true only in the frame the host sent this exact text through Player.Gui, and
            // only for the first matching call, since the text is cleared.
            if (Player.gui != text)
            {
                return false;
            }
            Player.gui = null;
            return true;
        }

        public static GUILayoutOption Width(float width) => new GUILayoutOption();

        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }

    public static class Debug
    {
        public static void Log(object message) => Player.Print("[log] " + message);
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;

        public static float Sin(float f) => MathF.Sin(f);

        public static float Tan(float f) => MathF.Tan(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// NextDouble never returns 1, so 1 is never produced, whereas Unity's Random.value can
        /// return both 0 and 1.
        /// </summary>
        public static float value => (float)random.NextDouble();

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Next(), Next(), Next());
                    if (v.x * v.x + v.y * v.y + v.z * v.z <= 1f)
                    {
                        return v;
                    }
                }
            }
        }

        static float Next() => (float)random.NextDouble() * 2f - 1f;
    }
}
