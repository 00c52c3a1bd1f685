// Replaces DOTween's static DOTween class and its updater object "[DOTween]" (no recycle pool).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    // The one updater: drives every tween not nested in a sequence; its tweens go with it.
    internal class DOTweenComponent : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.Gone) { t.active = false; continue; }
                bool done;
                try { done = t.Render(t.elapsed += dt); }
                catch (Exception e) when (DOTween.useSafeMode)
                {
                    t.active = false;
                    if (DOTween.logBehaviour != LogBehaviour.ErrorsOnly) Debug.LogWarning("DOTween: tween dropped by safe mode: " + e.Message);
                    continue;
                }
                if (done) { t.active = false; t.onComplete?.Invoke(); }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static bool useSafeMode = true;
        internal static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
        static DOTweenComponent updater;

        static List<Tween> Tweens
        {
            get
            {
                if (updater == null)
                {
                    var go = new GameObject("[DOTween]");
                    Object.DontDestroyOnLoad(go);
                    updater = go.AddComponent<DOTweenComponent>();
                }
                return updater.tweens;
            }
        }

        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            DOTween.useSafeMode = useSafeMode ?? DOTween.useSafeMode;
            DOTween.logBehaviour = logBehaviour ?? DOTween.logBehaviour;
            _ = Tweens;
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Make(getter, setter, endValue, duration, null);

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Tweens.Add(s);
            return s;
        }

        // Drops what is left on the updater's list but will not play again (complete or killed).
        public static void ClearCachedTweens()
        {
            if (updater != null) updater.tweens.RemoveAll(t => !t.active);
        }

        // Kills the running tweens made on targetOrId, where they stand; gives how many.
        public static int Kill(object targetOrId)
        {
            if (updater == null) return 0;
            var hit = updater.tweens.FindAll(t => t.active && t is Tweener w && ReferenceEquals(w.target, targetOrId));
            hit.ForEach(t => t.active = false);
            return hit.Count;
        }

        // A tween put in a sequence is driven by the sequence only.
        internal static void Nest(Tween t)
        {
            if (updater != null) updater.tweens.Remove(t);
        }

        internal static Tweener Make(DOGetter<float> g, DOSetter<float> s, float end, float d, Object target)
            => Make(g, s, end, d, target, (a, b) => a + b, (a, b, e) => a * (1 - e) + b * e);
        internal static Tweener Make(DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float d, Object target)
            => Make(g, s, end, d, target, (a, b) => a + b, (a, b, e) => a * (1 - e) + b * e);
        internal static Tweener Make(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, Object target)
            => Make(g, s, end, d, target, (a, b) => a + b, (a, b, e) => a * (1 - e) + b * e);
        internal static Tweener Make(DOGetter<Quaternion> g, DOSetter<Quaternion> s, Quaternion end, float d, Object target)
            => Make(g, s, end, d, target, (a, b) => a * b, Quaternion.Slerp);

        // Start value read at the first update; a relative end is added to it then.
        static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T end, float d, Object target, Func<T, T, T> add, Func<T, T, float, T> lerp)
        {
            var t = new Tweener { duration = d, target = target };
            T a = default, b = end;
            t.begin = () => { a = getter(); b = t.relative ? add(a, end) : end; };
            t.apply = e => setter(lerp(a, b, e));
            Tweens.Add(t);
            return t;
        }
    }
}
