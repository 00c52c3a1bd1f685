// Replaces DOTween's Tween, Tweener, Sequence, delegates and enums (DG.Tweening), for what the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutCirc, OutExpo }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started, active = true;
        internal TweenCallback onComplete;

        // True once a target the tween works on has been destroyed.
        internal abstract bool Gone { get; }
        internal abstract void Begin();
        // Sets the values for the eased position e (0 start, 1 end) of one loop.
        internal abstract void Apply(float e);

        // Goes to the given time since the start, loops included; true when past the last loop.
        internal bool Render(float time)
        {
            if (!started) { started = true; Begin(); }
            bool done = duration <= 0 || loops > 0 && time >= duration * loops;
            int loop = done ? Math.Max(loops - 1, 0) : (int)(time / duration);
            float p = done ? 1 : time / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            Apply(Evaluate(p));
            return done;
        }

        float Evaluate(float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.OutCirc: return Mathf.Sqrt(1 - (p - 1) * (p - 1));
                case Ease.OutExpo: return p >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * p);
                default: return -p * (p - 2);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Object target;
        internal Action begin;
        internal Action<float> apply;

        internal Tweener() { }
        internal override bool Gone => !ReferenceEquals(target, null) && target == null;
        internal override void Begin() => begin();
        internal override void Apply(float e) => apply(e);
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween t)> items = new List<(float at, Tween t)>();
        internal float last;

        internal Sequence() { ease = Ease.Linear; }
        internal override bool Gone => items.Exists(i => i.t.Gone);
        internal override void Begin() { }

        // A nested tween starts when the sequence first reaches it; once started it follows the
        // sequence both ways, by its own clamped local time.
        internal override void Apply(float e)
        {
            float s = e * duration;
            foreach (var (at, t) in items)
                if (t.started || s >= at) t.Render(Math.Clamp(s - at, 0, t.Duration()));
        }

        internal Sequence Add(float at, Tween t)
        {
            DOTween.Nest(t);
            items.Add((at, t));
            last = at;
            duration = Math.Max(duration, at + t.Duration());
            return this;
        }
    }
}
