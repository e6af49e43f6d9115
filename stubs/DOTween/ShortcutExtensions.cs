// Stand-in for DOTween's shortcut extension methods (DOFade, DOMove, DOAnchorPos, DOPunch*, DOJump, DOPath ...) on engine components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Each shortcut tweens one property of its target from the value it has when the tween starts; the target is the component.</summary>
    public static class ShortcutExtensions
    {
        // ---- Colour and alpha ------------------------------------------------------------------

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return fl(target, () => target.alpha, x => target.alpha = x, endValue, duration, false);
        }

        /// <summary>Image, Text and TextMeshProUGUI: only the alpha changes.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return fl(target, () => target.color.a, x => target.color = Values.withAlpha(target.color, x), endValue, duration, false);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return fl(target, () => target.color.a, x => target.color = Values.withAlpha(target.color, x), endValue, duration, false);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return fl(target, () => target.color.a, x => target.color = Values.withAlpha(target.color, x), endValue, duration, false);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new TweenerCore<Color>(target, () => target.color, x => target.color = x, endValue, duration, Values.lerp, null);
        }

        // ---- Transform --------------------------------------------------------------------------

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return v3(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return fl(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return fl(target, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return fl(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return v3(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Shoots the local position towards punch and springs back, ending where it started.</summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return v3(target, () => target.localPosition, v => target.localPosition = v, punch, duration, snapping,
                (s, p, t) => s + p * Values.punch(t, vibrato, elasticity));
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return v3(target, () => target.localScale, v => target.localScale = v, punch, duration, false,
                (s, p, t) => s + p * Values.punch(t, vibrato, elasticity));
        }

        /// <summary>Moves to endValue in numJumps hops of jumpPower height; a Sequence, as in DOTween.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = Math.Max(1, numJumps);
            Tweener move = v3(target, () => target.position, v => target.position = v, endValue, duration, snapping,
                (s, e, t) => Values.lerp(s, e, t) + Vector3.up * (jumpPower * Values.hop(t, jumps)));
            Sequence jump = DOTween.Sequence().Append(move.SetEase(Ease.Linear));
            jump.m_target = target;
            return jump;
        }

        /// <summary>Moves through the points in straight lines at an even pace, from the position it has when it starts.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            Vector3[] points = (Vector3[])path.Clone();
            Tweener tween = null;
            // Only straight segments are walked, and resolution and gizmoColor are not read:
            // DOTween draws the path in that colour while gizmos are shown, which nothing does in
            // this stub.
            tween = new TweenerCore<Vector3>(target, () => target.position, v => target.position = v, Vector3.zero, duration,
                (start, unused, t) => Values.alongPath(tween, start, points, t), (start, unused) => Values.pathLength(start, points));
            return tween;
        }

        // ---- RectTransform ----------------------------------------------------------------------

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return v2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return fl(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return fl(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, snapping);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return v2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);
        }

        public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return v2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, punch, duration, snapping,
                (s, p, t) => s + p * Values.punch(t, vibrato, elasticity));
        }

        /// <summary>Shakes the anchored position along the strength (not at random), ending where it started.</summary>
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, Vector2 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // The randomness argument is never read here, so each call with the same arguments
            // gives the same shake, while DOTween varies the shake direction at random within that
            // many degrees.
            return v2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, strength, duration, snapping,
                (s, p, t) => s + p * Values.shake(t, vibrato, fadeOut));
        }

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return target.DOShakeAnchorPos(duration, new Vector2(strength, strength), vibrato, randomness, snapping, fadeOut);
        }

        // ---- ScrollRect, Slider -----------------------------------------------------------------

        public static Tweener DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration, bool snapping = false)
        {
            return v2(target, () => target.normalizedPosition, v => target.normalizedPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return fl(target, () => target.value, x => target.value = x, endValue, duration, snapping);
        }

        // ---- By target --------------------------------------------------------------------------

        /// <summary>Pauses the tweens whose target is this component; returns how many.</summary>
        public static int DOPause(this Component target) { return DOTween.Pause(target); }

        public static int DOPlay(this Component target) { return DOTween.Play(target); }

        // ---- Builders ---------------------------------------------------------------------------

        private static Tweener fl(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration, bool snapping)
        {
            Func<float, float, float, float> eval = Values.lerp;
            if (snapping) eval = (a, b, t) => (float)Math.Round(Values.lerp(a, b, t));
            return new TweenerCore<float>(target, get, set, end, duration, eval, Values.distance);
        }

        private static Tweener v2(object target, DOGetter<Vector2> get, DOSetter<Vector2> set, Vector2 end, float duration, bool snapping, Func<Vector2, Vector2, float, Vector2> eval = null)
        {
            Func<Vector2, Vector2, float, Vector2> f = eval ?? Values.lerp;
            Func<Vector2, Vector2, float, Vector2> value = f;
            if (snapping) value = (a, b, t) => { Vector2 v = f(a, b, t); return new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)); };
            return new TweenerCore<Vector2>(target, get, set, end, duration, value, Values.distance);
        }

        private static Tweener v3(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration, bool snapping, Func<Vector3, Vector3, float, Vector3> eval = null)
        {
            Func<Vector3, Vector3, float, Vector3> f = eval ?? Values.lerp;
            Func<Vector3, Vector3, float, Vector3> value = f;
            if (snapping) value = (a, b, t) => { Vector3 v = f(a, b, t); return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)); };
            return new TweenerCore<Vector3>(target, get, set, end, duration, value, Values.distance);
        }
    }

    /// <summary>Arithmetic for the tweened values and the shapes of punch, shake, jump and path.</summary>
    internal static class Values
    {
        internal static float lerp(float a, float b, float t) { return a + (b - a) * t; }
        internal static Vector2 lerp(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
        internal static Vector3 lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        internal static Color lerp(Color a, Color b, float t) { return a + (b - a) * t; }

        internal static float distance(float a, float b) { return Math.Abs(b - a); }
        internal static float distance(Vector2 a, Vector2 b) { return (b - a).magnitude; }
        internal static float distance(Vector3 a, Vector3 b) { return (b - a).magnitude; }

        internal static Color withAlpha(Color c, float a) { return new Color(c.r, c.g, c.b, a); }

        /// <summary>A swing that dies away: vibrato half-swings, the ones back past the start scaled by elasticity (0 to 1); 0 at the end.</summary>
        internal static float punch(float t, int vibrato, float elasticity)
        {
            if (t >= 1f) return 0f;
            float w = (float)Math.Sin(t * Math.PI * Math.Max(1, vibrato));
            if (w < 0) w *= Math.Max(0f, Math.Min(1f, elasticity));
            return w * (1f - t);
        }

        /// <summary>vibrato full swings to both sides, fading out when asked; 0 at the end.</summary>
        internal static float shake(float t, int vibrato, bool fadeOut)
        {
            if (t >= 1f) return 0f;
            float w = (float)Math.Sin(t * 2 * Math.PI * Math.Max(1, vibrato));
            return fadeOut ? w * (1f - t) : w;
        }

        /// <summary>Height of the hops (0 to 1) at progress t: jumps arcs, each up and back to the ground.</summary>
        internal static float hop(float t, int jumps)
        {
            if (t >= 1f || t <= 0f) return 0f;
            float u = t * jumps - (float)Math.Floor(t * jumps);
            return 4f * u * (1f - u);
        }

        internal static float pathLength(Vector3 start, Vector3[] points)
        {
            float length = 0f;
            Vector3 from = start;
            foreach (Vector3 p in points) { length += (p - from).magnitude; from = p; }
            return length;
        }

        /// <summary>The point at fraction t of the path's length; tells the tween each waypoint passed.</summary>
        internal static Vector3 alongPath(Tween tween, Vector3 start, Vector3[] points, float t)
        {
            float want = Math.Max(0f, Math.Min(1f, t)) * pathLength(start, points), walked = 0f;
            Vector3 from = start, at = start;
            int reached = 0;
            for (int i = 0; i < points.Length; i++)
            {
                float segment = (points[i] - from).magnitude;
                if (walked + segment > want)
                {
                    at = lerp(from, points[i], (want - walked) / segment);
                    break;
                }
                walked += segment;
                from = at = points[i];
                reached = i + 1;
            }
            tween.reachWaypoint(reached);
            return at;
        }
    }
}
