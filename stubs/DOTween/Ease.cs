// Stand-in for DOTween (DG.Tweening): the Ease enum and the easing curves (Penner's equations), evaluated at
// a time inside a duration; overshoot (Back) and amplitude/period (Elastic) as SetEase passes them.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween's Ease, this enum has no Flash, InFlash, OutFlash or InOutFlash curves and
    /// none of its internal members, so those names cannot be used against this stub.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce
    }

    internal static class EaseCurves
    {
        private const float HalfPi = (float)(Math.PI / 2.0);
        private const float TwoPi = (float)(Math.PI * 2.0);

        // Returns the eased fraction (0 at time 0, 1 at duration; Back and Elastic go beyond the range).
        // overshootOrAmplitude: Back's overshoot, Elastic's amplitude; period: Elastic's period (0 = 0.3 of the duration).
        internal static float Evaluate(Ease ease, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            float t = time / duration;
            if (t <= 0f)
            {
                t = 0f;
            }
            else if (t >= 1f)
            {
                t = 1f;
            }
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine:
                    return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    {
                        float u = t - 1f;
                        return u * u * u + 1f;
                    }
                case Ease.InOutCubic:
                    {
                        if (t < 0.5f)
                        {
                            return 4f * t * t * t;
                        }
                        float u = 2f * t - 2f;
                        return 0.5f * u * u * u + 1f;
                    }
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.OutQuart:
                    {
                        float u = t - 1f;
                        return 1f - u * u * u * u;
                    }
                case Ease.InOutQuart:
                    {
                        if (t < 0.5f)
                        {
                            return 8f * t * t * t * t;
                        }
                        float u = t - 1f;
                        return 1f - 8f * u * u * u * u;
                    }
                case Ease.InQuint:
                    return t * t * t * t * t;
                case Ease.OutQuint:
                    {
                        float u = t - 1f;
                        return u * u * u * u * u + 1f;
                    }
                case Ease.InOutQuint:
                    {
                        if (t < 0.5f)
                        {
                            return 16f * t * t * t * t * t;
                        }
                        float u = 2f * t - 2f;
                        return 0.5f * u * u * u * u * u + 1f;
                    }
                case Ease.InExpo:
                    return t == 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1f));
                case Ease.OutExpo:
                    return t == 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
                case Ease.InOutExpo:
                    if (t == 0f || t == 1f)
                    {
                        return t;
                    }
                    if (t < 0.5f)
                    {
                        return 0.5f * (float)Math.Pow(2.0, 20.0 * t - 10.0);
                    }
                    return 1f - 0.5f * (float)Math.Pow(2.0, -20.0 * t + 10.0);
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc:
                    {
                        float u = t - 1f;
                        return (float)Math.Sqrt(1f - u * u);
                    }
                case Ease.InOutCirc:
                    {
                        if (t < 0.5f)
                        {
                            return 0.5f * (1f - (float)Math.Sqrt(1f - 4f * t * t));
                        }
                        float u = 2f * t - 2f;
                        return 0.5f * ((float)Math.Sqrt(1f - u * u) + 1f);
                    }
                case Ease.InElastic:
                    return 1f - Elastic(1f - t, duration, overshootOrAmplitude, period);
                case Ease.OutElastic:
                    return Elastic(t, duration, overshootOrAmplitude, period);
                case Ease.InOutElastic:
                    {
                        // Both halves use a period 1.5 times longer, as the usual in-out elastic does.
                        float p = period == 0f ? duration * 0.3f * 1.5f : period;
                        if (t < 0.5f)
                        {
                            return 0.5f * (1f - Elastic(1f - 2f * t, duration, overshootOrAmplitude, p));
                        }
                        return 0.5f * Elastic(2f * t - 1f, duration, overshootOrAmplitude, p) + 0.5f;
                    }
                case Ease.InBack:
                    {
                        float s = overshootOrAmplitude;
                        return t * t * ((s + 1f) * t - s);
                    }
                case Ease.OutBack:
                    {
                        float s = overshootOrAmplitude;
                        float u = t - 1f;
                        return u * u * ((s + 1f) * u + s) + 1f;
                    }
                case Ease.InOutBack:
                    {
                        float s = overshootOrAmplitude * 1.525f;
                        if (t < 0.5f)
                        {
                            float u = 2f * t;
                            return 0.5f * (u * u * ((s + 1f) * u - s));
                        }
                        float v = 2f * t - 2f;
                        return 0.5f * (v * v * ((s + 1f) * v + s) + 2f);
                    }
                case Ease.InBounce:
                    return 1f - BounceOut(1f - t);
                case Ease.OutBounce:
                    return BounceOut(t);
                case Ease.InOutBounce:
                    if (t < 0.5f)
                    {
                        return 0.5f * (1f - BounceOut(1f - 2f * t));
                    }
                    return 0.5f * BounceOut(2f * t - 1f) + 0.5f;
                default:
                    // Unset falls back to the default curve, OutQuad.
                    return -t * (t - 2f);
            }
        }

        // Out-elastic at fraction t: a decaying sine around 1. Periods are given in seconds, so they are turned
        // into fractions of the duration.
        private static float Elastic(float t, float duration, float amplitude, float period)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            float p = (period == 0f ? duration * 0.3f : period) / duration;
            float a = amplitude;
            float s;
            if (a < 1f)
            {
                a = 1f;
                s = p / 4f;
            }
            else
            {
                s = p / TwoPi * (float)Math.Asin(1f / a);
            }
            return a * (float)Math.Pow(2.0, -10.0 * t) * (float)Math.Sin((t - s) * TwoPi / p) + 1f;
        }

        private static float BounceOut(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
