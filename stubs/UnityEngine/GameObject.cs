// Stand-in for the Unity engine's GameObject: name, components, active state and the tree through its Transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, asset, keep;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Player.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;

        // Active in the hierarchy of a tree that is not an asset.
        internal bool Shown
        {
            get
            {
                for (var t = transform; ; t = t.parent)
                {
                    if (!t.gameObject.active)
                    {
                        return false;
                    }
                    if (t.parent == null)
                    {
                        return !t.gameObject.asset;
                    }
                }
            }
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour m)
            {
                Player.behaviours.Add(m);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Attach((T)Activator.CreateInstance(typeof(T), true));
            if (c is MonoBehaviour m)
            {
                Player.Awaken(m);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => includeInactive || activeInHierarchy ? Search<T>(includeInactive) : default;

        T Search<T>(bool includeInactive)
        {
            if (GetComponent<T>() is T own)
            {
                return own;
            }
            foreach (var k in transform.kids)
            {
                if ((includeInactive || k.gameObject.active) && k.gameObject.Search<T>(includeInactive) is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy && !Root.asset)
            {
                Cascade(value);
            }
        }

        void Cascade(bool on)
        {
            // Unity prints nothing here, while this stub logs each object whose name contains
            // Dialog as it becomes shown.
            if (on && name.Contains("Dialog"))
            {
                Player.Print("[dialog] " + name + " shown");
            }
            foreach (var m in comps.OfType<MonoBehaviour>().ToList())
            {
                if (on)
                {
                    Player.Awaken(m);
                }
                else
                {
                    m.Disable(true);
                }
            }
            foreach (var k in transform.kids.ToList().Where(k => k.gameObject.active))
            {
                k.gameObject.Cascade(on);
            }
        }

        internal void Kill()
        {
            if (destroyed)
            {
                return;
            }
            bool on = activeInHierarchy;
            foreach (var c in comps.Where(c => c != transform).ToList())
            {
                c.Kill(on);
            }
            foreach (var k in transform.kids.ToList())
            {
                k.gameObject.Kill();
            }
            transform.SetParent(null);
            Player.objects.Remove(this);
            destroyed = transform.destroyed = true;
        }
    }
}
