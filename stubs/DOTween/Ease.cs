// Stand-in for DOTween's Ease: the easing curves the game names, as the standard easing equations.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        InOutSine,
        InBack,
        OutBack,
        InOutBack,
        OutBounce,
        OutElastic,
        /// <summary>Flashes between the start and the end value; with the default setting twice, so it ends on the start value.</summary>
        Flash,
    }

    internal static class EaseCurves
    {
        private const float Overshoot = 1.70158f;
        private const int Flashes = 2;

        /// <summary>The eased progress for a linear progress t from 0 to 1.</summary>
        internal static float evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InBack: return (Overshoot + 1f) * t * t * t - Overshoot * t * t;
                case Ease.OutBack:
                {
                    float u = t - 1f;
                    return 1f + (Overshoot + 1f) * u * u * u + Overshoot * u * u;
                }
                case Ease.InOutBack:
                {
                    float c = Overshoot * 1.525f;
                    return t < 0.5f
                        ? (2f * t) * (2f * t) * ((c + 1f) * 2f * t - c) / 2f
                        : ((2f * t - 2f) * (2f * t - 2f) * ((c + 1f) * (2f * t - 2f) + c) + 2f) / 2f;
                }
                case Ease.OutBounce: return outBounce(t);
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                case Ease.Flash:
                {
                    // Each flash is one trip between the start and the end value, there or back.
                    float steps = t * Flashes;
                    int step = (int)Math.Floor(steps);
                    float f = steps - step;
                    return step % 2 == 0 ? f : 1f - f;
                }
                default: return t;
            }
        }

        private static float outBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
