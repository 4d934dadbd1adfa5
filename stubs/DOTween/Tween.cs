// Stand-in for DOTween (DG.Tweening): tweens, sequences and their settings. Tweens run on the engine loop
// (UnityEngine.EngineLoop.FrameUpdate) by the scaled Time.deltaTime, really interpolate their target's property
// and call OnComplete when done. A tween whose target was destroyed stops silently (no OnComplete).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        InCirc,
        OutCirc
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>Base of tweeners and sequences: a timeline of delay + duration × loops.</summary>
    public abstract class Tween
    {
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal float elapsed;
        internal bool playing = true;
        internal bool completed;
        internal bool killed;
        internal bool nested;

        internal abstract float Duration { get; }

        /// <summary>Delay plus every loop; infinite loops give float.PositiveInfinity.</summary>
        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + Duration * loops; }
        }

        /// <summary>False once a target this tween animates has been destroyed.</summary>
        internal abstract bool TargetsAlive();

        /// <summary>Puts the animated values at the given position of one loop (0..1, before easing).</summary>
        internal abstract void ApplyLoopPosition(float t);

        /// <summary>Moves the tween to the given time on its own timeline and fires OnComplete when it first ends.</summary>
        internal void Goto(float time)
        {
            elapsed = time;
            if (time < delay || completed)
            {
                return;
            }
            float local = time - delay;
            float duration = Duration;
            bool done = loops >= 0 && local >= duration * loops;
            int loop;
            float t;
            if (duration <= 0f)
            {
                loop = loops < 0 ? 0 : loops - 1;
                t = 1f;
            }
            else if (done)
            {
                loop = loops - 1;
                t = 1f;
            }
            else
            {
                loop = (int)(local / duration);
                t = (local - loop * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1f - t;
            }
            ApplyLoopPosition(t);
            if (done)
            {
                completed = true;
                if (onComplete != null)
                {
                    try
                    {
                        onComplete();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        /// <summary>Back to the start values, paused.</summary>
        internal abstract void Rewind();

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case Ease.OutCirc:
                    return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    /// <summary>Animates one property of one target from its value when the tween starts to an end value.</summary>
    public class Tweener : Tween
    {
        private readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        internal bool ownCurve;

        /// <param name="begin">Called when the tween starts: reads the start value and returns the setter,
        /// which takes the eased progress (0 = start value, 1 = end value).</param>
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal UnityEngine.Object Target
        {
            get { return target; }
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override bool TargetsAlive()
        {
            return target;
        }

        internal override void ApplyLoopPosition(float t)
        {
            if (apply == null)
            {
                apply = begin();
            }
            apply(ownCurve ? t : Evaluate(ease, t));
        }

        internal override void Rewind()
        {
            if (apply != null && target)
            {
                apply(0f);
            }
            elapsed = 0f;
            completed = false;
            playing = false;
        }
    }

    /// <summary>Runs other tweens on one timeline: Append puts a tween after everything so far, Join beside the last one.</summary>
    public sealed class Sequence : Tween
    {
        private class Entry
        {
            public Tween tween;
            public float start;
        }

        private readonly List<Entry> entries = new List<Entry>();
        private float lastStart;

        internal Sequence()
        {
        }

        internal override float Duration
        {
            get
            {
                float end = 0f;
                foreach (Entry e in entries)
                {
                    end = Math.Max(end, e.start + e.tween.FullDuration);
                }
                return end;
            }
        }

        public Sequence Append(Tween tween)
        {
            return Add(tween, Duration);
        }

        public Sequence Join(Tween tween)
        {
            return Add(tween, lastStart);
        }

        private Sequence Add(Tween tween, float start)
        {
            if (tween == null)
            {
                return this;
            }
            tween.nested = true;
            tween.playing = true;
            lastStart = start;
            entries.Add(new Entry { tween = tween, start = start });
            return this;
        }

        internal override bool TargetsAlive()
        {
            foreach (Entry e in entries)
            {
                if (!e.tween.TargetsAlive())
                {
                    return false;
                }
            }
            return true;
        }

        internal override void ApplyLoopPosition(float t)
        {
            float time = t * Duration;
            foreach (Entry e in entries)
            {
                // At the sequence's end every child ends too, whatever the float rounding of the start times.
                float local = t >= 1f ? float.MaxValue : time - e.start;
                if (local < 0f)
                {
                    continue;
                }
                e.tween.Goto(Math.Min(local, e.tween.FullDuration));
            }
        }

        internal override void Rewind()
        {
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                entries[i].tween.Rewind();
            }
            elapsed = 0f;
            completed = false;
            playing = false;
        }

        internal void RewindTarget(UnityEngine.Object target, ref int count)
        {
            foreach (Entry e in entries)
            {
                if (e.tween is Tweener tw && ReferenceEquals(tw.Target, target))
                {
                    Rewind();
                    count++;
                    return;
                }
            }
        }
    }

    /// <summary>The settings calls chained on a tween.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null)
            {
                t.delay = Math.Max(0f, delay);
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }

        /// <summary>loops -1 repeats forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.playing = true;
            }
            return t;
        }
    }

    /// <summary>The tween runner: advances every playing top-level tween once a frame.</summary>
    public static class DOTween
    {
        private static readonly List<Tween> running = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            running.Add(tween);
            // The loop's hook is cleared when the engine resets; removing first keeps exactly one subscription.
            EngineLoop.FrameUpdate -= Update;
            EngineLoop.FrameUpdate += Update;
            return tween;
        }

        internal static int RewindTarget(UnityEngine.Object target)
        {
            int count = 0;
            foreach (Tween t in running.ToArray())
            {
                if (t.killed || t.nested)
                {
                    continue;
                }
                if (t is Tweener tw && ReferenceEquals(tw.Target, target))
                {
                    tw.Rewind();
                    count++;
                }
                else if (t is Sequence s)
                {
                    s.RewindTarget(target, ref count);
                }
            }
            return count;
        }

        private static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in running.ToArray())
            {
                if (t.killed || t.nested || t.completed)
                {
                    running.Remove(t);
                    continue;
                }
                if (!t.playing)
                {
                    continue;
                }
                if (!t.TargetsAlive())
                {
                    t.killed = true;
                    running.Remove(t);
                    continue;
                }
                t.Goto(t.elapsed + dt);
                if (t.completed)
                {
                    running.Remove(t);
                }
            }
        }
    }
}
