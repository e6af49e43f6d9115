// Stand-in for DOTween's entry points (DOTween, DOVirtual) and its manager, which plays the tweens in the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(null, getter, setter, endValue, duration, Values.lerp, Values.distance);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new TweenerCore<int>(null, getter, setter, endValue, duration,
                (a, b, t) => (int)Math.Round(a + (b - a) * (double)t), (a, b) => Math.Abs(b - a));
        }

        /// <summary>Kills the tweens whose target is the given object (completing them first if asked); returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = TweenManager.withTarget(targetOrId);
            foreach (Tween t in found) t.Kill(complete);
            return found.Count;
        }

        public static int Pause(object targetOrId)
        {
            List<Tween> found = TweenManager.withTarget(targetOrId);
            foreach (Tween t in found) t.Pause();
            return found.Count;
        }

        public static int Play(object targetOrId)
        {
            List<Tween> found = TweenManager.withTarget(targetOrId);
            foreach (Tween t in found) t.Play();
            return found.Count;
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after a delay; by default in real time, not slowed by Time.timeScale.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence s = DOTween.Sequence().AppendInterval(delay).OnComplete(callback);
            s.m_independent = ignoreTimeScale;
            return s;
        }
    }

    /// <summary>Keeps the tweens not inside a Sequence and plays them each frame, after Update.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> s_tweens = new List<Tween>();

        static TweenManager()
        {
            EngineLoop.frameUpdate += update;
            EngineLoop.reset += clear;
        }

        internal static void add(Tween t) { s_tweens.Add(t); }

        internal static List<Tween> withTarget(object target)
        {
            return s_tweens.FindAll(t => t.m_active && t.m_parent == null && ReferenceEquals(t.m_target, target) && target != null);
        }

        private static void update(float scaledDelta, float unscaledDelta)
        {
            // Tweens made during this pass start on the next frame.
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.m_active && t.m_parent == null) t.update(scaledDelta, unscaledDelta);
            }
            s_tweens.RemoveAll(t => !t.m_active || t.m_parent != null);
        }

        private static void clear()
        {
            foreach (Tween t in s_tweens) t.kill();
            s_tweens.Clear();
        }

        /// <summary>A callback that throws is logged, as in DOTween's safe mode; the other tweens go on.</summary>
        internal static void invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
