// Stand-in for the HOTween tweening library: tweens of properties and fields, played over the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }

    public abstract class ABSTweenComponent
    {
        internal bool killed;
        internal bool owned;
        internal float duration;

        public bool isComplete { get; internal set; }

        public void Play()
        {
            if (!killed && !isComplete && !owned)
            {
                HOTween.Add(this);
            }
        }

        public void Kill()
        {
            killed = true;
            HOTween.tweens.Remove(this);
        }

        public IEnumerator WaitForCompletion()
        {
            while (!isComplete && !killed)
            {
                yield return null;
            }
        }

        // Advances by dt, leaving in dt the time that remains past the end; true once finished.
        internal abstract bool Step(ref float dt);

        internal abstract void Rewind();
    }
}

namespace Holoville.HOTween
{
    /// <summary>
    /// The interface declares no members here, while HOTween's IHOTweenComponent carries the
    /// playback members, such as Play and Kill.
    /// </summary>
    public interface IHOTweenComponent
    {
    }

    /// <summary>
    /// Only three ease types exist in this stub, while HOTween's EaseType offers many more, such as
    /// the ease-in and ease-in-out forms of each curve.
    /// </summary>
    public enum EaseType
    {
        Linear,
        EaseOutQuad,
        EaseOutBounce
    }

    public class PlugDouble
    {
        internal readonly double value;

        public PlugDouble(double endValue)
        {
            value = endValue;
        }
    }

    public class TweenParms
    {
        internal readonly List<(string name, object value, bool relative)> props = new List<(string, object, bool)>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal TweenDelegate.TweenCallback onComplete;

        public TweenParms Prop(string name, object value)
        {
            return Prop(name, value, false);
        }

        public TweenParms Prop(string name, object value, bool relative)
        {
            props.Add((name, value, relative));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            ease = easeType;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
        {
            onComplete = callback;
            return this;
        }
    }

    public class SequenceParms
    {
        internal int loops = 1;

        public SequenceParms Loops(int count)
        {
            loops = count;
            return this;
        }
    }

    public static class HOTween
    {
        internal static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
        static Updater updater;

        class Updater : MonoBehaviour
        {
            void Update()
            {
                foreach (var t in tweens.ToArray())
                {
                    float dt = Time.deltaTime;
                    if (!t.killed && t.Step(ref dt))
                    {
                        tweens.Remove(t);
                    }
                }
            }
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var t = new Tweener(target, duration, parms);
            Add(t);
            return t;
        }

        public static int Kill(object target)
        {
            var hit = tweens.FindAll(t => t is Tweener tw && tw.target == target);
            hit.ForEach(t => t.Kill());
            return hit.Count;
        }

        internal static void Add(ABSTweenComponent t)
        {
            if (updater == null)
            {
                tweens.Clear();
                var go = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<Updater>();
            }
            if (!tweens.Contains(t))
            {
                tweens.Add(t);
            }
        }
    }

    public class Tweener : ABSTweenComponent, IHOTweenComponent
    {
        internal readonly object target;
        readonly TweenParms parms;
        List<(Action<object> set, object start, object end)> running;
        float elapsed;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.parms = parms;
        }

        internal override bool Step(ref float dt)
        {
            if (killed || target is UnityEngine.Object o && o == null)
            {
                return killed = true;
            }
            running ??= parms.props.ConvertAll(Begin);
            elapsed += dt;
            dt = Math.Max(0f, elapsed - duration);
            float t = duration > 0f ? Math.Min(1f, elapsed / duration) : 1f;
            foreach (var (set, start, end) in running)
            {
                set(t >= 1f ? end : Lerp(start, end, Eased(t)));
            }
            if (elapsed < duration)
            {
                return false;
            }
            isComplete = true;
            parms.onComplete?.Invoke();
            return true;
        }

        internal override void Rewind()
        {
            elapsed = 0f;
            isComplete = false;
        }

        (Action<object>, object, object) Begin((string name, object value, bool relative) prop)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var p = type.GetProperty(prop.name, flags);
                var f = type.GetField(prop.name, flags);
                if (p != null || f != null)
                {
                    object start = p != null ? p.GetValue(target) : f.GetValue(target);
                    object value = prop.value is PlugDouble plug ? plug.value : prop.value;
                    if (start.GetType().IsPrimitive)
                    {
                        value = Convert.ChangeType(value, start.GetType(), CultureInfo.InvariantCulture);
                    }
                    Action<object> set = p != null ? v => p.SetValue(target, v) : v => f.SetValue(target, v);
                    return (set, start, prop.relative ? Add(start, value) : value);
                }
            }
            throw new MissingMemberException(target.GetType().Name, prop.name);
        }

        static object Add(object a, object b)
        {
            switch (a)
            {
                case Vector2 v: return v + (Vector2)b;
                case Vector3 v: return v + (Vector3)b;
                case Quaternion q: return q * (Quaternion)b;
                default: return Convert.ChangeType(Convert.ToDouble(a) + Convert.ToDouble(b), a.GetType(), CultureInfo.InvariantCulture);
            }
        }

        static object Lerp(object a, object b, float t)
        {
            switch (a)
            {
                case float f: return f + ((float)b - f) * t;
                case double d: return d + ((double)b - d) * t;
                case int i: return (int)Math.Round(i + ((int)b - i) * (double)t);
                case Vector2 v: return Vector2.Lerp(v, (Vector2)b, t);
                case Vector3 v: return Vector3.Lerp(v, (Vector3)b, t);
                case Quaternion q: return Quaternion.Slerp(q, (Quaternion)b, t);
                case Color c: return Color.Lerp(c, (Color)b, t);
                // A type not listed here, such as Rect or string, keeps its start value until the
                // tween ends and then takes its end value. HOTween itself has plugins that tween
                // Rect and string values smoothly.
                default: return a;
            }
        }

        float Eased(float t)
        {
            switch (parms.ease)
            {
                case EaseType.Linear:
                    return t;
                case EaseType.EaseOutBounce:
                    const float k = 7.5625f, w = 2.75f;
                    if (t < 1f / w) return k * t * t;
                    if (t < 2f / w) return k * (t -= 1.5f / w) * t + 0.75f;
                    if (t < 2.5f / w) return k * (t -= 2.25f / w) * t + 0.9375f;
                    return k * (t -= 2.625f / w) * t + 0.984375f;
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Sequence : ABSTweenComponent, IHOTweenComponent
    {
        readonly List<ABSTweenComponent> items = new List<ABSTweenComponent>();
        readonly int loops;
        int index;
        int loop;

        public Sequence() : this(new SequenceParms())
        {
        }

        public Sequence(SequenceParms parms)
        {
            loops = parms.loops;
        }

        public float Append(IHOTweenComponent component)
        {
            var c = (ABSTweenComponent)component;
            HOTween.tweens.Remove(c);
            c.owned = true;
            items.Add(c);
            return duration += c.duration;
        }

        public float AppendInterval(float interval)
        {
            return Append(new Tweener(null, interval, new TweenParms()));
        }

        public float AppendCallback(TweenDelegate.TweenCallback callback)
        {
            return Append(new Tweener(null, 0f, new TweenParms().OnComplete(callback)));
        }

        internal override bool Step(ref float dt)
        {
            // At most one restart per step, so an empty looping sequence cannot spin forever.
            for (int pass = 0; pass < 2; pass++)
            {
                for (; index < items.Count && !killed; index++)
                {
                    if (!items[index].Step(ref dt))
                    {
                        return false;
                    }
                }
                if (killed)
                {
                    return true;
                }
                if (loops >= 0 && ++loop >= loops)
                {
                    isComplete = true;
                    return true;
                }
                Restart();
            }
            return false;
        }

        internal override void Rewind()
        {
            Restart();
            loop = 0;
            isComplete = false;
        }

        void Restart()
        {
            index = 0;
            items.ForEach(i => i.Rewind());
        }
    }
}
