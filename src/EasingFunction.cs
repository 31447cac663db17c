using UnityEngine;

/// <summary>
/// Easing curves in the t/b/c/d form: time t of duration d moves from b by the change c. The
/// Back curves take their overshoot as s.
/// </summary>
public class EasingFunction
{
    public enum FunctionType
    {
        LinearTween,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutCubic,
        EaseInQuint,
        EaseOutQuint,
        EaseInBack,
        EaseOutBack,
        EaseOutBounce,
    }

    static EasingFunction m_instance = null;

    public static EasingFunction GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new EasingFunction();
        }
        return m_instance;
    }

    public float GetPosition(FunctionType type, float t, float b, float c, float d, float s = 1.70158f, float p = 0f)
    {
        switch (type)
        {
            case FunctionType.EaseInQuad:
                t /= d;
                return c * t * t + b;
            case FunctionType.EaseOutQuad:
                t /= d;
                return -c * t * (t - 2f) + b;
            case FunctionType.EaseInOutQuad:
                t /= d / 2f;
                if (t < 1f) return c / 2f * t * t + b;
                t--;
                return -c / 2f * (t * (t - 2f) - 1f) + b;
            case FunctionType.EaseInCubic:
                t /= d;
                return c * t * t * t + b;
            case FunctionType.EaseOutCubic:
                t = t / d - 1f;
                return c * (t * t * t + 1f) + b;
            case FunctionType.EaseInOutCubic:
                t /= d / 2f;
                if (t < 1f) return c / 2f * t * t * t + b;
                t -= 2f;
                return c / 2f * (t * t * t + 2f) + b;
            case FunctionType.EaseInQuint:
                t /= d;
                return c * t * t * t * t * t + b;
            case FunctionType.EaseOutQuint:
                t = t / d - 1f;
                return c * (t * t * t * t * t + 1f) + b;
            case FunctionType.EaseInBack:
                t /= d;
                return c * t * t * ((s + 1f) * t - s) + b;
            case FunctionType.EaseOutBack:
                t = t / d - 1f;
                return c * (t * t * ((s + 1f) * t + s) + 1f) + b;
            case FunctionType.EaseOutBounce:
                t /= d;
                if (t < 1f / 2.75f) return c * (7.5625f * t * t) + b;
                if (t < 2f / 2.75f)
                {
                    t -= 1.5f / 2.75f;
                    return c * (7.5625f * t * t + 0.75f) + b;
                }
                if (t < 2.5f / 2.75f)
                {
                    t -= 2.25f / 2.75f;
                    return c * (7.5625f * t * t + 0.9375f) + b;
                }
                t -= 2.625f / 2.75f;
                return c * (7.5625f * t * t + 0.984375f) + b;
            default:
                return c * t / d + b;
        }
    }
}
