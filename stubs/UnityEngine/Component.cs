// Stand-in for the Unity engine's components: Component, Transform (translation only), Behaviour, MonoBehaviour
// with its coroutines and Invoke, and the few engine components the game touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

        /// <summary>
        /// The options argument is ignored here, while Unity logs an error under
        /// SendMessageOptions.RequireReceiver when no script on the object has the method.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, new object[0]);

        public void SendMessage(string methodName, object value, SendMessageOptions options) => Send(methodName, new[] { value });

        void Send(string methodName, object[] args)
        {
            if (go.activeInHierarchy)
            {
                foreach (var b in go.comps.OfType<MonoBehaviour>().ToList())
                {
                    Player.Call(b, methodName, args);
                }
            }
        }

        internal void Kill(bool on)
        {
            if (this is MonoBehaviour m)
            {
                m.Disable(on);
                if (m.awoken)
                {
                    Player.Call(m, "OnDestroy");
                }
                Player.behaviours.Remove(m);
            }
            go.comps.Remove(this);
            destroyed = true;
        }
    }

    public class Transform : Component
    {
        Transform up;
        internal readonly List<Transform> kids = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// Here rotation is only localRotation, while Unity's rotation combines the rotations of
        /// every parent.
        /// </summary>
        public Quaternion rotation
        {
            get => localRotation;
            set => localRotation = value;
        }

        public Vector3 position
        {
            get => up == null ? localPosition : up.position + localPosition;
            set => localPosition = up == null ? value : value - up.position;
        }

        public Transform parent
        {
            get => up;
            set
            {
                var p = position;
                SetParent(value);
                position = p;
            }
        }

        internal void SetParent(Transform p)
        {
            up?.kids.Remove(this);
            up = p;
            p?.kids.Add(this);
        }

        public int GetChildCount() => kids.Count;

        public Transform GetChild(int index) => kids[index];

        public Transform FindChild(string name) => kids.FirstOrDefault(k => k.name == name);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this calls neither OnEnable nor OnDisable in this stub, while Unity calls them
        /// when the value changes on an active object.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();
        internal bool awoken, started;

        internal bool Running => !destroyed && awoken && enabled && go.Shown;

        internal void Wake()
        {
            if (!awoken && !destroyed && go.Shown)
            {
                awoken = true;
                Player.Call(this, "Awake");
            }
        }

        internal void Disable(bool on)
        {
            if (on && awoken && enabled)
            {
                Player.Call(this, "OnDisable");
            }
            routines.Clear();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine);
            routines.Add(c);
            c.Step();
            if (c.done)
            {
                routines.Remove(c);
            }
            return c;
        }

        public void Invoke(string methodName, float time) => Player.invokes.Add((this, methodName, Time.time + time));
    }

    // A stack of enumerators: a yielded IEnumerator runs nested, its caller resumes when it ends.
    public sealed class Coroutine
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        int frame;
        float until;
        internal bool done;

        internal Coroutine(IEnumerator routine)
        {
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame) => wait switch
        {
            WaitForEndOfFrame _ => endOfFrame,
            _ when endOfFrame => false,
            Coroutine c => c.done,
            WWW w => w.isDone,
            AsyncOperation a => a.isDone,
            _ => Player.frame > frame && Time.time >= until
        };

        internal void Step()
        {
            while (stack.Count > 0)
            {
                bool more;
                try
                {
                    more = stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    Player.Report(e);
                    break;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                wait = stack.Peek().Current;
                if (wait is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                frame = Player.frame;
                until = wait is WaitForSeconds s ? Time.time + s.seconds : 0f;
                return;
            }
            stack.Clear();
            done = true;
        }
    }

    public class Camera : Behaviour
    {
        public TransparencySortMode transparencySortMode { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;

        /// <summary>
        /// This only prints the clip's name. Nothing is played and both volume and volumeScale are
        /// ignored, where Unity plays the clip at volume times volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => Player.Print("[sound] " + clip.name);
    }

    public class Collider2D : Component
    {
        public bool isTrigger { get; set; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; set; }
    }
}
