// Stand-in for the Unity engine's object model: Object (destroyed objects equal null, Instantiate deep-copies a
// GameObject tree, Destroy, FindObjectOfType) and the plain asset types (TextAsset, AudioClip, Texture).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override bool Equals(object o) => base.Equals(o);

        public override int GetHashCode() => base.GetHashCode();

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            var root = copy is Component c ? c.gameObject : copy as GameObject;
            if (root != null)
            {
                root.transform.localPosition = position;
                root.transform.localRotation = rotation;
            }
            return copy;
        }

        // The copy's fields are set before any Awake; references into the copied tree point at the copies.
        public static Object Instantiate(Object original)
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return (Object)original.MemberwiseClone();
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Clone(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map);
                }
            }
            foreach (var copy in map.Values.OfType<MonoBehaviour>().ToList())
            {
                Player.Awaken(copy);
            }
            return (Object)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<object, object> map)
        {
            var g = new GameObject(source.name) { active = source.active };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (var c in source.comps.Where(c => !(c is Transform)))
            {
                map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (var child in source.transform.kids)
            {
                Clone(child.gameObject, map).transform.SetParent(g.transform);
            }
            return g;
        }

        // Fields marked [NonSerialized] keep the value the copy's constructor gave them.
        static void CopyFields(Component source, object copy, Dictionary<object, object> map)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // Unlike Unity, which copies only serialized fields (public or marked SerializeField),
            // this copies every field, private ones included, unless it is marked NonSerialized or
            // holds a delegate.
            for (var t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(all).Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)))
                {
                    f.SetValue(copy, Remap(f.GetValue(source), map));
                }
            }
            if (source is Behaviour b)
            {
                ((Behaviour)copy).enabled = b.enabled;
            }
        }

        /// <summary>
        /// Arrays and List&lt;T&gt; get fresh copies here, but any other object is shared by
        /// reference with the source, whereas Unity copies Serializable class fields by value.
        /// </summary>
        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value != null && map.TryGetValue(value, out var copy))
            {
                return copy;
            }
            if (value is Array a && a.Rank == 1)
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++)
                {
                    n.SetValue(Remap(a.GetValue(i), map), i);
                }
                return n;
            }
            if (value is IList l && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(value.GetType());
                foreach (var e in l)
                {
                    n.Add(Remap(e, map));
                }
                return n;
            }
            return value;
        }

        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                g.Kill();
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.Kill(c.gameObject.activeInHierarchy);
            }
            else if (!(obj is null))
            {
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null)
            {
                g.Root.keep = true;
            }
        }

        static IEnumerable<Object> Live(Type type) =>
            Player.objects.Where(g => g.Shown).SelectMany(g => g.comps.Cast<Object>().Prepend(g)).Where(type.IsInstanceOfType);

        public static Object[] FindObjectsOfType(Type type) => Live(type).ToArray();

        public static Object FindObjectOfType(Type type) => Live(type).FirstOrDefault();
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
        {
        }

        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; }

        public string text => Encoding.UTF8.GetString(bytes);
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Stores no pixels, unlike Unity's SetPixel, which writes the colour into the texture.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
        }

        /// <summary>
        /// Uploads nothing, unlike Unity's Apply, which sends the pixel changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }
}
