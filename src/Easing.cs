/*
 * Computes eased interpolation between two values for floats, vectors, rotations and colors. Each
 * Apply overload passes t and an easing type to Interpolation. Interpolation clamps t and decodes
 * the type's flag bits into one of three modes: plain ease-in, mirrored ease-out, or two-half
 * ease-in-out. It then evaluates one of the private base curves on the adjusted t. The base curves
 * are written once, and the flag handling reuses them for the other two modes by reflecting the
 * input and the output.
 */
using UnityEngine;
using System;

public class Easing
{
    /// <summary>
    /// Base curves use values 0–12 in the low four bits; bit 4 (16) marks ease-out and bit 5 (32)
    /// marks ease-in-out, so OutQuad is 16|3 = 19 and InOutQuad is 32|3 = 35.
    /// </summary>
    [Flags]
    public enum Type
    {
        // Base easing.
        Linear = 0,
        Swing,
        Spring,
        InQuad,
        InCubic,
        InQuart,
        InQuint,
        InSine,
        InExpo,
        InCirc,
        InBack,
        InBounce,
        InElastic,

        // Easing type with flag.
        OutQuad = (1 << 4) | InQuad,
        InOutQuad = (1 << 5) | InQuad,

        OutCubic = (1 << 4) | InCubic,
        InOutCubic = (1 << 5) | InCubic,

        OutQuart = (1 << 4) | InQuart,
        InOutQuart = (1 << 5) | InQuart,

        OutQuint = (1 << 4) | InQuint,
        InOutQuint = (1 << 5) | InQuint,

        OutSine = (1 << 4) | InSine,
        InOutSine = (1 << 5) | InSine,

        OutExpo = (1 << 4) | InExpo,
        InOutExpo = (1 << 5) | InExpo,

        OutCirc = (1 << 4) | InCirc,
        InOutCirc = (1 << 5) | InCirc,

        OutBack = (1 << 4) | InBack,
        InOutBack = (1 << 5) | InBack,

        OutBounce = (1 << 4) | InBounce,
        InOutBounce = (1 << 5) | InBounce,

        OutElastic = (1 << 4) | InElastic,
        InOutElastic = (1 << 5) | InElastic,
    }

    /// <summary>
    /// Easingを適用した値を返します.
    /// </summary>
    public static float Apply(float from, float to, float t, Type easing)
    {
        // Inputs outside (0, 1) snap to an endpoint without evaluating a curve; inside, the eased
        // factor is not clamped, so curves such as InBack can carry the result past from or to.
        if (t <= 0) return from;
        if (t >= 1) return to;

        return from + (to - from) * Interpolation(t, easing);
    }

    /// <summary>
    /// Easingを適用した値を返します.
    /// </summary>
    public static Vector2 Apply(Vector2 from, Vector2 to, float t, Type easing)
    {
        if (t <= 0) return from;
        if (t >= 1) return to;

        return from + (to - from) * Interpolation(t, easing);
    }

    /// <summary>
    /// Easingを適用した値を返します.
    /// </summary>
    public static Vector3 Apply(Vector3 from, Vector3 to, float t, Type easing)
    {
        if (t <= 0) return from;
        if (t >= 1) return to;

        return from + (to - from) * Interpolation(t, easing);
    }

    /// <summary>
    /// Easingを適用した値を返します.
    /// </summary>
    public static Quaternion Apply(Quaternion from, Quaternion to, float t, Type easing)
    {
        // Interpolates along the shortest arc between the two rotations.
        return Quaternion.SlerpUnclamped(from, to, Interpolation(t, easing));
    }

    /// <summary>
    /// Easingを適用した値を返します.
    /// </summary>
    public static Color Apply(Color from, Color to, float t, Type easing)
    {
        // Color arithmetic is per channel, so alpha is eased along with RGB.
        if (t <= 0) return from;
        if (t >= 1) return to;

        return from + (to - from) * Interpolation(t, easing);
    }

    /// <summary>
    /// Easingに対応した補間値(0〜1)を返します.
    /// </summary>
    public static float Interpolation(float t, Type easing)
    {
        t = Mathf.Clamp01(t);
        // Endpoints come back exactly, whatever the chosen curve would yield there.
        if (t == 0 || t == 1)return t;

        float from = 0;
        float to = 1;
        // Ease-out evaluates the curve on 1 - t and returns 1 - f(1 - t); OutQuad at t = 0.5 gives
        // 1 - 0.25 = 0.75. Because this branch is tested first, it wins if both flag bits are set.
        if (HasEaseOutFlag(easing))
        {
            from = 1;
            to = -1;
            t = 1 - t;
        }
        else if (HasEaseInOutFlag(easing))
        {
            // The first half runs the curve at double speed, scaled into 0..0.5; the second half
            // mirrors it into 0.5..1. InOutQuad therefore gives 0.125 at t = 0.25 and 1 - 0.5 ×
            // 0.25 = 0.875 at t = 0.75.
            if (t < 0.5f)
            {
                t *= 2f;
                from = 0;
                to = 0.5f;
            }
            else
            {
                t = (1 - t) * 2f;
                from = 1;
                to = -0.5f;
            }
        }

        switch (GetBaseEaseType(easing))
        {
            case Type.Linear: return from + to * Linear(t);
            case Type.Swing: return from + to * Swing(t);
            case Type.Spring: return from + to * Spring(t);
            case Type.InQuad: return from + to * EaseInQuad(t);
            case Type.InCubic: return from + to * EaseInCubic(t);
            case Type.InQuart: return from + to * EaseInQuart(t);
            case Type.InQuint: return from + to * EaseInQuint(t);
            case Type.InSine: return from + to * EaseInSine(t);
            case Type.InExpo: return from + to * EaseInExpo(t);
            case Type.InCirc: return from + to * EaseInCirc(t);
            case Type.InBack: return from + to * EaseInBack(t);
            case Type.InBounce: return from + to * EaseInBounce(t);
            case Type.InElastic: return from + to * EaseInElastic(t);
            default: return t;
        }
    }

    private static bool HasEaseOutFlag(Type easing)
    {
        return ((int)easing & (1 << 4)) != 0;
    }

    private static bool HasEaseInOutFlag(Type easing)
    {
        return ((int)easing & (1 << 5)) != 0;
    }

    private static Type GetBaseEaseType(Type easing)
    {
        // Swing | Spring | InCubic | InExpo is 1 | 2 | 4 | 8 = 15, so this keeps the low four
        // bits; InOutCubic (32 | 4 = 36) becomes InCubic (4).
        return easing & (Type.Swing | Type.Spring | Type.InCubic | Type.InExpo);
    }

    private static float Linear(float t)
    {
        return t;
    }

    private static float Swing(float t)
    {
        // Half a cosine wave, symmetric about t = 0.5, where it gives 0.5.
        return (0.5f - Mathf.Cos(t * Mathf.PI) / 2f);
    }

    private static float Spring(float t)
    {
        t = Mathf.Clamp01(t);
        // A damped sine added to t, scaled by a factor that falls from 2.2 to 1. At t = 1 both
        // extra terms vanish and it returns 1; at t = 0.5 it is about 1.05, above the target.
        return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + (1.2f * (1f - t)));
    }

    private static float EaseInQuad(float t)
    {
        return t * t;
    }

    private static float EaseInCubic(float t)
    {
        return t * t * t;
    }

    private static float EaseInQuart(float t)
    {
        return t * t * t * t;
    }

    private static float EaseInQuint(float t)
    {
        return t * t * t * t * t;
    }

    private static float EaseInSine(float t)
    {
        return 1 - Mathf.Cos(t * Mathf.PI / 2);
    }

    private static float EaseInExpo(float t)
    {
        // Without the guard, t = 0 would give 2^-10 instead of 0.
        return (t == 0f) ? 0 : Mathf.Pow(2, 10 * (t - 1));
    }

    private static float EaseInCirc(float t)
    {
        return 1 - Mathf.Sqrt(1 - t * t);
    }

    private static float EaseInBack(float t)
    {
        // With s = 1.70158 this is t²((s + 1)t - s), which dips below zero first: t = 0.5 gives
        // about -0.088.
        return t * t * ((2.70158f * t) - 1.70158f);
    }

    private static float EaseInBounce(float t)
    {
        // Reflects t and subtracts a four-piece bounce made of parabolas scaled by 121/16, which
        // join at 4/11, 8/11 and 10/11. Input 0 becomes 1 in the last piece and yields 1 -
        // (0.015625 + 0.984375) = 0.
        t = 1 - t;
        if (t < 4 / 11f)
            return (1 - (121 * t * t) / 16f);
        else if (t < 8 / 11f)
        {
            t -= 6 / 11f;
            return (1 - ((121 * t * t) / 16f + 3 / 4f));
        }
        else if (t < 10 / 11f)
        {
            t -= 9 / 11f;
            return (1 - ((121 * t * t) / 16f + 15 / 16f));
        }
        else
        {
            t -= 21 / 22f;
            return (1 - ((121 * t * t) / 16f + 63 / 64f));
        }
    }

    private static float EaseInElastic(float t)
    {
        // The shift keeps the 2^(10t) envelope tiny early on: input 0.5 gives an amplitude of
        // 1/32.
        t--;
        // With t shifted by -1, t=1 gives -sin(-0.075*2π/0.3) = 1.
        return -Mathf.Pow(2f, 10 * t) * Mathf.Sin((t - 75 / 1000f) * 2 * Mathf.PI / 0.3f);
    }
}
