// Replacement for the HOTween tween library (Holoville.HOTween): tweens of a target's Vector3, Color,
// float and string fields or properties, set by reflection each frame on scaled time, with eases,
// delays, yoyo loops, OnUpdate and OnComplete callbacks, Kill, Complete and the overwrite manager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseInBack, EaseOutBack, EaseOutElastic }

    public enum LoopType { YoyoInverse }

    public class TweenEvent
    {
        public object[] parms;
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal float delay;
        internal int loops = 1;
        internal TweenDelegate.TweenCallback onComplete;
        internal TweenDelegate.TweenCallbackWParms onCompleteWParms, onUpdate;
        internal object[] completeParms;

        public TweenParms Prop(string propName, object endValue)
        {
            props.Add(new KeyValuePair<string, object>(propName, endValue));
            return this;
        }

        public TweenParms NewProp(string propName, object endValue)
        {
            props.Clear();
            return Prop(propName, endValue);
        }

        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
        public TweenParms Delay(float delay) { this.delay = delay; return this; }
        /// <summary>
        /// The loop type is not stored, so every count plays as yoyo. A count of -1, which HOTween
        /// treats as looping forever, gives a total time below zero here, so the first Update sets
        /// the end values and completes the tween.
        /// </summary>
        public TweenParms Loops(int loops, LoopType loopType) { this.loops = loops; return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallback function) { onComplete = function; return this; }

        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms function, params object[] funcParms)
        {
            onCompleteWParms = function;
            completeParms = funcParms;
            return this;
        }

        public TweenParms OnUpdate(TweenDelegate.TweenCallbackWParms function) { onUpdate = function; return this; }
    }

    public class Tweener
    {
        private class Property
        {
            public MemberInfo member;
            public object start, end;
        }

        internal readonly object target;
        private readonly TweenParms parms;
        private readonly float duration;
        private readonly List<Property> props = new List<Property>();
        private float elapsed;
        private bool started;
        internal bool finished;

        internal Tweener(object target, float duration, TweenParms parms, bool from)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
            foreach (KeyValuePair<string, object> p in parms.props)
            {
                MemberInfo member = (MemberInfo)target.GetType().GetProperty(p.Key) ?? target.GetType().GetField(p.Key);
                Property prop = new Property { member = member, end = Convert(p.Value, Get(member)) };
                if (from)
                {
                    // From: jump to the given value now and tween back to the value the target had.
                    prop.start = prop.end;
                    prop.end = Get(member);
                    Set(member, prop.start);
                }
                props.Add(prop);
            }
            started = from;
        }

        private object Get(MemberInfo m)
        {
            return m is PropertyInfo ? ((PropertyInfo)m).GetValue(target) : ((FieldInfo)m).GetValue(target);
        }

        private void Set(MemberInfo m, object value)
        {
            if (m is PropertyInfo) ((PropertyInfo)m).SetValue(target, value); else ((FieldInfo)m).SetValue(target, value);
        }

        private static object Convert(object value, object like)
        {
            if (like is Vector3 && value is Vector2) return (Vector3)(Vector2)value;
            if (like is float && !(value is float)) return System.Convert.ToSingle(value);
            return value;
        }

        internal bool Has(string name) { return props.Any(p => p.member.Name == name); }

        // Advances by dt seconds; true once the tween is over and can be dropped.
        internal bool Update(float dt)
        {
            UnityEngine.Object engineTarget = target as UnityEngine.Object;
            if (finished || (engineTarget != null && engineTarget == null)) return true;
            elapsed += dt;
            if (elapsed < parms.delay) return false;
            if (!started) Begin();
            float total = duration * parms.loops;
            Apply(total <= 0 ? total : Math.Min(elapsed - parms.delay, total));
            if (parms.onUpdate != null) parms.onUpdate(new TweenEvent());
            if (elapsed - parms.delay >= total) Finish();
            return finished;
        }

        private void Begin()
        {
            started = true;
            foreach (Property p in props) p.start = Get(p.member);
            if (HOTween.overwrite)
                foreach (Tweener other in HOTween.tweens.Where(t => t != this && t.target == target && t.started && !t.finished))
                {
                    other.props.RemoveAll(p => Has(p.member.Name));
                    if (other.props.Count == 0) other.finished = true;
                }
        }

        private void Apply(float time)
        {
            float t = 1f;
            if (duration > 0 && time < duration * parms.loops)
            {
                int loop = (int)(time / duration);
                t = Ease(parms.ease, time / duration - loop);
                if (loop % 2 == 1) t = 1 - t;
            }
            else if (parms.loops % 2 == 0) t = 0f;
            foreach (Property p in props) Set(p.member, Lerp(p.start, p.end, t));
        }

        private static object Lerp(object a, object b, float t)
        {
            if (b is Vector3) return Vector3.Lerp((Vector3)a, (Vector3)b, t);
            if (b is Color) return Color.Lerp((Color)a, (Color)b, t);
            if (b is float) return (float)a + ((float)b - (float)a) * t;
            string end = (string)b;
            // A string grows letter by letter towards its end value.
            return t >= 1 ? end : end.Substring(0, (int)(end.Length * t));
        }

        private static float Ease(EaseType ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case EaseType.EaseInQuad: return t * t;
                case EaseType.EaseOutQuad: return -t * (t - 2);
                case EaseType.EaseInBack: return t * t * ((s + 1) * t - s);
                case EaseType.EaseOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case EaseType.EaseOutElastic:
                    if (t <= 0 || t >= 1) return t;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * 2 * Math.PI / 0.3f) + 1);
                default: return t;
            }
        }

        private void Finish()
        {
            if (finished) return;
            finished = true;
            if (parms.onComplete != null) parms.onComplete();
            if (parms.onCompleteWParms != null) parms.onCompleteWParms(new TweenEvent { parms = parms.completeParms });
        }

        public void Kill() { finished = true; }

        public void Complete()
        {
            if (finished) return;
            if (!started) Begin();
            Apply(duration * parms.loops);
            Finish();
        }
    }

    public static class HOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        internal static bool overwrite;
        private static GameObject runner;

        private class Runner : MonoBehaviour
        {
            private void Update()
            {
                foreach (Tweener t in tweens.ToList()) if (t.Update(Time.deltaTime)) tweens.Remove(t);
            }
        }

        /// <summary>
        /// All three arguments are ignored, and the runner is always kept across scene loads. In
        /// HOTween, a false permanentInstance lets a scene change destroy it.
        /// </summary>
        public static void Init(bool permanentInstance, bool renameInstance, bool allowOverwriteManager) { EnsureRunner(); }

        public static void EnableOverwriteManager() { overwrite = true; }

        private static void EnsureRunner()
        {
            if (runner != null) return;
            runner = new GameObject("HOTween");
            runner.AddComponent<Runner>();
            UnityEngine.Object.DontDestroyOnLoad(runner);
        }

        public static Tweener To(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, false)); }
        public static Tweener From(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, true)); }

        private static Tweener Add(Tweener t)
        {
            EnsureRunner();
            tweens.Add(t);
            return t;
        }

        public static void Kill(object target)
        {
            foreach (Tweener t in tweens.Where(t => t.target == target).ToList()) t.Kill();
        }

        public static void Complete(object target)
        {
            foreach (Tweener t in tweens.Where(t => t.target == target).ToList()) t.Complete();
        }
    }
}

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
        public delegate void TweenCallbackWParms(TweenEvent e);
    }
}
