// Stand-in for DOTween's tweens (DG.Tweening): Tween, Tweener and Sequence, played over the engine stand-in's frames.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear }
    public enum PathMode { Full3D }

    /// <summary>
    /// Something that plays over time. It plays by itself from the first frame after it is made, unless it is
    /// added to a Sequence, which then plays it. Once complete (or killed) it is no longer active.
    /// </summary>
    public abstract class Tween
    {
        /// <summary>Scales this tween's own time (0 holds it). Tweens inside a Sequence follow the Sequence's time.</summary>
        public float timeScale = 1f;

        internal object m_target;
        internal Sequence m_parent;
        internal float m_duration;
        internal float m_delay;
        internal int m_loops = 1;
        internal LoopType m_loopType;
        internal Ease m_ease = Ease.OutQuad;
        internal bool m_independent;
        internal bool m_speedBased;
        internal bool m_active = true;
        internal bool m_playing = true;
        internal bool m_started;
        internal bool m_complete;
        internal float m_delayElapsed;
        internal float m_position;
        internal int m_waypoint = -1;
        internal TweenCallback m_onStart, m_onUpdate, m_onComplete;
        internal TweenCallback<int> m_onWaypointChange;

        internal Tween() { TweenManager.add(this); }

        public bool IsActive() { return m_active; }

        public bool IsPlaying() { return m_active && m_playing && !m_complete; }

        /// <summary>The length of one loop, or of all of them (infinite for endless loops); the delay is not counted.</summary>
        public float Duration(bool includeLoops = true)
        {
            if (!includeLoops) return m_duration;
            return m_loops < 0 ? float.PositiveInfinity : m_duration * m_loops;
        }

        /// <summary>Stops the tween for good; with complete, first sends it to its end (an endless one to the end of this loop) and calls OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!m_active) return;
            if (complete && m_parent == null)
            {
                if (loopCount() < 0) m_loops = m_duration > 0 ? (int)(m_position / m_duration) + 1 : 1;
                goTo(float.MaxValue);
            }
            kill();
        }

        internal virtual void kill() { m_active = false; }

        /// <summary>Safe mode: a tween whose target object was destroyed is dropped instead of failing.</summary>
        internal bool targetGone() { return m_target is UnityEngine.Object o && o == null; }

        internal int loopCount() { return m_duration <= 0 || (m_parent != null && m_loops < 0) ? 1 : m_loops; }

        internal float total() { int n = loopCount(); return n < 0 ? float.PositiveInfinity : m_duration * n; }

        /// <summary>The time this tween takes inside a Sequence.</summary>
        internal float span() { return m_delay + total(); }

        /// <summary>Played by the frames (tweens not inside a Sequence).</summary>
        internal void update(float scaledDelta, float unscaledDelta)
        {
            if (!m_playing) return;
            if (targetGone()) { kill(); return; }
            float dt = (m_independent ? unscaledDelta : scaledDelta) * timeScale;
            if (m_delayElapsed < m_delay)
            {
                m_delayElapsed += dt;
                if (m_delayElapsed < m_delay) return;
                dt = m_delayElapsed - m_delay;
                m_delayElapsed = m_delay;
            }
            goTo(m_position + dt);
            if (m_complete) kill();
        }

        /// <summary>Sends the tween to a time after its delay (starting it first if needed) and fires its callbacks.</summary>
        internal void goTo(float position)
        {
            if (!m_started)
            {
                m_started = true;
                startup();
                TweenManager.invoke(m_onStart);
                if (!m_active) return;
            }
            float end = total();
            bool atEnd = position >= end;
            m_position = atEnd ? end : Math.Max(0f, position);
            render();
            if (!m_active) return;
            TweenManager.invoke(m_onUpdate);
            bool wasComplete = m_complete;
            m_complete = atEnd;
            if (atEnd && !wasComplete) TweenManager.invoke(m_onComplete);
        }

        /// <summary>The loop the position is in and the linear progress through it (0 to 1).</summary>
        internal void loopAt(float position, out int loop, out float progress)
        {
            int n = loopCount();
            if (m_duration <= 0 || (n >= 0 && position >= m_duration * n))
            {
                loop = Math.Max(n, 1) - 1;
                progress = 1f;
                return;
            }
            loop = (int)Math.Floor(position / m_duration);
            progress = position / m_duration - loop;
        }

        /// <summary>Yoyo loops play every other loop backwards.</summary>
        internal bool backwards(int loop) { return m_loopType == LoopType.Yoyo && loop % 2 == 1; }

        internal void reachWaypoint(int index)
        {
            while (m_waypoint < index)
            {
                m_waypoint++;
                if (m_onWaypointChange != null) TweenManager.invoke(() => m_onWaypointChange(m_waypoint));
            }
        }

        /// <summary>Called once, when the tween first starts playing (start values are read here).</summary>
        internal virtual void startup() { }

        /// <summary>Applies the current position.</summary>
        internal abstract void render();
    }

    /// <summary>A tween that moves one value from its start to an end value.</summary>
    public abstract class Tweener : Tween
    {
        /// <summary>Gives new start and end values (and a new duration when not negative) and sends the tween back to its start.</summary>
        public Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1f)
        {
            setValues(newStartValue, newEndValue);
            if (newDuration >= 0) m_duration = newDuration;
            m_position = 0f;
            m_complete = false;
            if (m_started) render();
            return this;
        }

        internal abstract void setValues(object start, object end);

        /// <summary>Makes it a FROM tween: the given value becomes the start, the current one the end; the target jumps to the start now.</summary>
        internal abstract void from();
    }

    /// <summary>A Tweener of one value type: reads it with a getter, writes it with a setter, computes it with eval(start, end, eased progress).</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> m_getter;
        private readonly DOSetter<T> m_setter;
        private readonly Func<T, T, float, T> m_eval;
        private readonly Func<T, T, float> m_distance;
        private T m_start, m_end;
        private bool m_startGiven;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> eval, Func<T, T, float> distance)
        {
            m_target = target;
            m_getter = getter;
            m_setter = setter;
            m_end = endValue;
            m_duration = Math.Max(0f, duration);
            m_eval = eval;
            m_distance = distance;
        }

        internal override void startup()
        {
            if (!m_startGiven) m_start = m_getter();
            if (m_speedBased && m_distance != null)
            {
                // The duration given was a speed, in units per second.
                m_duration = m_duration > 0 ? m_distance(m_start, m_end) / m_duration : 0f;
            }
        }

        internal override void render()
        {
            loopAt(m_position, out int loop, out float progress);
            if (backwards(loop)) progress = 1f - progress;
            m_setter(m_eval(m_start, m_end, EaseCurves.evaluate(m_ease, progress)));
        }

        internal override void setValues(object start, object end)
        {
            m_start = convert(start);
            m_end = convert(end);
            m_startGiven = true;
        }

        internal override void from()
        {
            m_start = m_end;
            m_end = m_getter();
            m_startGiven = true;
            m_setter(m_start);
        }

        private static T convert(object value) { return value is T t ? t : (T)Convert.ChangeType(value, typeof(T)); }
    }

    /// <summary>
    /// Plays tweens, intervals and callbacks on one timeline: Append puts one after the current end, Join at the
    /// time of the last one added, Insert at a given time.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> m_items = new List<Item>();
        private float m_lastAdded;
        private int m_lastLoop;
        private float m_lastTime = -1f;

        internal Sequence() { m_ease = Ease.Linear; }

        public Sequence Append(Tween t) { return Insert(m_duration, t); }

        public Sequence Join(Tween t) { return Insert(m_lastAdded, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t.m_parent != null || t.m_started || !t.m_active || t == this) return this;
            t.m_parent = this;
            m_lastAdded = atPosition;
            add(new Item { time = atPosition, tween = t });
            m_duration = Math.Max(m_duration, atPosition + t.span());
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_lastAdded = m_duration;
            m_duration += Math.Max(0f, interval);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            m_lastAdded = m_duration;
            add(new Item { time = m_duration, callback = callback });
            return this;
        }

        // Items stay in time order (in the order added at equal times), so one frame plays them in order.
        private void add(Item item)
        {
            m_items.Insert(m_items.FindLastIndex(i => i.time <= item.time) + 1, item);
        }

        internal override void kill()
        {
            base.kill();
            foreach (Item item in m_items) item.tween?.kill();
        }

        internal override void render()
        {
            loopAt(m_position, out int loop, out float progress);
            while (m_lastLoop < loop)
            {
                // Finishes the loop it was in before starting the next.
                advance(backwards(m_lastLoop) ? 0f : m_duration);
                if (!m_active) return;
                m_lastLoop++;
                if (m_loopType == LoopType.Restart) rewind();
            }
            float inLoop = progress >= 1f ? m_duration : m_position - loop * m_duration;
            if (backwards(loop)) inLoop = m_duration - inLoop;
            if (m_ease != Ease.Linear && m_duration > 0) inLoop = EaseCurves.evaluate(m_ease, inLoop / m_duration) * m_duration;
            advance(inLoop);
        }

        /// <summary>Sends the started tweens back to their start, latest first, to play the timeline again.</summary>
        private void rewind()
        {
            for (int i = m_items.Count - 1; i >= 0; i--)
            {
                Tween t = m_items[i].tween;
                if (t != null && t.m_started && t.m_active) t.goTo(0f);
            }
            m_lastTime = -1f;
        }

        /// <summary>Moves the timeline to a time: each tween to its own time, each callback passed over fires.</summary>
        private void advance(float time)
        {
            float from = m_lastTime;
            m_lastTime = time;
            foreach (Item item in m_items.ToArray())
            {
                if (!m_active) return;
                if (item.callback != null)
                {
                    if (from < item.time && item.time <= time) TweenManager.invoke(item.callback);
                    continue;
                }
                Tween t = item.tween;
                if (!t.m_active) continue;
                if (t.targetGone()) { t.kill(); continue; }
                float local = time - item.time - t.m_delay;
                if (local < 0 && !t.m_started) continue;
                if (t.m_complete && local >= t.total()) continue;
                t.goTo(local);
            }
        }
    }

    /// <summary>Settings and callbacks, each returning the tween so they chain.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_ease = ease; return t; }

        /// <summary>Loops (-1 for endless); OnComplete fires only after the last one.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.m_loops = loops == 0 ? 1 : loops; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_delay = Math.Max(0f, delay); return t; }

        /// <summary>The duration given becomes a speed (units per second); the time follows from the distance when the tween starts.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.m_speedBased = isSpeedBased; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.m_onStart = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.m_onUpdate = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_onComplete = action; return t; }

        /// <summary>On a path, called with each waypoint reached: 0 is the start, 1 the first point given, and so on.</summary>
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { t.m_onWaypointChange = action; return t; }

        public static T From<T>(this T t) where T : Tweener
        {
            if (!t.m_started) t.from();
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween { t.m_playing = false; return t; }

        public static T Play<T>(this T t) where T : Tween { t.m_playing = true; return t; }
    }
}
