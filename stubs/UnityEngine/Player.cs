// Stand-in for the Unity player: the frame loop over a simulated clock, scene loads, and what a host or a test
// uses to drive the game (register scenes and prefabs, run frames, tap, key, look at the screen).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour b, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static string gui, scene;
        internal static AsyncOperation sceneOperation;
        internal static int frame;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<MonoBehaviour> asleep = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int building;
        static TextWriter output;

        public static TextWriter Output
        {
            get => output ?? Console.Out;
            set => output = value;
        }

        public static bool QuitRequested { get; set; }

        public static List<string> OpenedUrls { get; } = new List<string>();

        public static void Print(string line) => Output.WriteLine(line);

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterPrefab(string name, Object asset)
        {
            prefabs[name] = asset;
            var g = asset as GameObject ?? (asset as Component)?.gameObject;
            if (g != null)
            {
                g.Root.asset = true;
            }
        }

        public static void Frame()
        {
            foreach (var b in Running().Where(b => !b.started))
            {
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine)
                {
                    b.StartCoroutine(routine);
                }
            }
            Each("Update");
            Resume(false);
            foreach (var i in invokes.ToList().Where(i => Time.time >= i.time))
            {
                invokes.Remove(i);
                if (!i.b.destroyed)
                {
                    Call(i.b, i.method);
                }
            }
            Each("OnGUI");
            Resume(true);
            if (scene != null)
            {
                Load();
            }
            keys.Clear();
            gui = null;
            // The clock moves only when a frame runs, and always by the fixed step, whereas
            // Unity's clock follows real time.
            Time.time += Time.deltaTime;
            frame++;
        }

        public static void Wait(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / Time.deltaTime - 0.001f); n > 0; n--)
            {
                Frame();
            }
        }

        public static void LoadScene(string name)
        {
            Application.LoadLevel(name);
            Frame();
            Frame();
        }

        public static bool Tap(string name) => Touch(name, true, true);

        public static bool Press(string name) => Touch(name, true, false);

        public static bool Release(string name) => Touch(name, false, true);

        static bool Touch(string name, bool down, bool up)
        {
            var item = objects.Where(g => g.name == name && g.Shown).Select(g => g.GetComponent<tk2dUIItem>()).FirstOrDefault(i => i != null);
            if (item == null)
            {
                Print("[player] no button " + name);
                return false;
            }
            try
            {
                if (down)
                {
                    item.Down();
                }
                if (up)
                {
                    item.Up();
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
            Frame();
            return true;
        }

        // The physics is the engine's part: the host says what touched what. A trigger collider
        // gets OnTriggerEnter2D, anything else OnCollisionEnter2D, on the first object's scripts.
        public static bool Collide(string name, string other)
        {
            var a = objects.FirstOrDefault(g => g.name == name && g.Shown);
            var b = objects.FirstOrDefault(g => g.name == other && g.Shown);
            if (a == null || b == null)
            {
                Print("[player] nothing to collide: " + name + ", " + other);
                return false;
            }
            var trigger = b.GetComponent<Collider2D>();
            if (trigger != null && trigger.isTrigger)
            {
                a.transform.SendMessage("OnTriggerEnter2D", trigger, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                a.transform.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b }, SendMessageOptions.DontRequireReceiver);
            }
            Frame();
            return true;
        }

        public static void Where(string name)
        {
            var g = objects.FirstOrDefault(g => g.name == name && g.Shown);
            Print(g == null ? "[player] no object " + name : "[where] " + name + ": " + g.transform.position);
        }

        public static void Key(KeyCode code)
        {
            keys.Add(code);
            Frame();
        }

        public static void Gui(string text)
        {
            gui = text;
            Frame();
        }

        public static void Pause() => Each("OnApplicationPause", true);

        public static void Resume() => Each("OnApplicationPause", false);

        public static List<string> Look()
        {
            var lines = new List<string>();
            foreach (var g in objects.Where(g => g.Shown))
            {
                if (g.name.Contains("Dialog"))
                {
                    lines.Add("dialog " + g.name);
                }
                foreach (var c in g.comps)
                {
                    if (c is tk2dTextMesh t && !string.IsNullOrEmpty(t.text))
                    {
                        lines.Add("text " + g.name + ": " + t.text);
                    }
                    else if (c is tk2dSprite s && !string.IsNullOrEmpty(s.SpriteName))
                    {
                        lines.Add("sprite " + g.name + ": " + s.SpriteName);
                    }
                    else if (c is tk2dUIProgressBar p)
                    {
                        lines.Add("bar " + g.name + ": " + p.Value.ToString("0.00"));
                    }
                }
            }
            return lines;
        }

        public static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList())
            {
                g.Kill();
            }
            foreach (var asset in prefabs.Values.Where(a => !(a is null)))
            {
                asset.destroyed = true;
            }
            prefabs.Clear();
            asleep.Clear();
            invokes.Clear();
            keys.Clear();
            gui = scene = null;
            sceneOperation = null;
            Time.time = 0f;
            frame = 0;
            QuitRequested = false;
            OpenedUrls.Clear();
            Application.loadedLevelName = null;
        }

        static IEnumerable<MonoBehaviour> Running() => behaviours.ToList().Where(b => b.Running);

        internal static void Each(string method, params object[] args)
        {
            foreach (var b in Running().Where(b => b.started))
            {
                Call(b, method, args);
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var b in Running())
            {
                foreach (var c in b.routines.ToList())
                {
                    if (b.Running && b.routines.Contains(c) && c.Ready(endOfFrame))
                    {
                        c.Step();
                        if (c.done)
                        {
                            b.routines.Remove(c);
                        }
                    }
                }
            }
        }

        // Awake waits while a scene builder runs, so that it sees the fields the builder sets.
        internal static void Awaken(MonoBehaviour b)
        {
            if (building > 0)
            {
                asleep.Add(b);
            }
            else
            {
                b.Wake();
            }
        }

        static void Load()
        {
            string name = scene;
            var operation = sceneOperation;
            scene = null;
            sceneOperation = null;
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.Log("Error: scene '" + name + "' couldn't be loaded, it is not registered");
                return;
            }
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.asset && !g.keep).ToList())
            {
                g.Kill();
            }
            Print("[scene] " + name);
            Application.loadedLevelName = name;
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
                var woken = asleep.ToList();
                asleep.Clear();
                woken.ForEach(b => b.Wake());
            }
            if (operation != null)
            {
                operation.isDone = true;
            }
        }

        // Lifecycle methods and messages are found by name on any visibility, base classes included.
        internal static object Call(MonoBehaviour b, string name, params object[] args)
        {
            var m = Find(b.GetType(), name, args.Length);
            if (m == null && args.Length == 1)
            {
                m = Find(b.GetType(), name, 0);
                args = new object[0];
            }
            try
            {
                return m?.Invoke(b, args);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        static MethodInfo Find(Type type, string name, int arity)
        {
            if (!methods.TryGetValue((type, name, arity), out var m))
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var t = type; m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethods(all).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == arity);
                }
                methods[(type, name, arity)] = m;
            }
            return m;
        }

        // As in Unity, an exception in a script is printed and the frame goes on.
        internal static void Report(Exception e)
        {
            e = e is TargetInvocationException { InnerException: { } inner } ? inner : e;
            Print("[error] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.TrimStart().Split('\n')[0].Trim());
        }
    }
}
