// Stand-in for iTween, a third-party tween package: fade, move and scale tweens driven by the frame
// loop, with completion messages. Written from this game's callers only (the keys and ease names they pass).
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// A running tween; the static methods add one to the target object.
public class iTween : MonoBehaviour
{
    enum Kind { Fade, Move, Scale }

    Kind m_kind;
    Hashtable m_args;
    bool m_bFrom, m_bLocal, m_bStarted, m_bStopped;
    float m_fTime, m_fDelay, m_fElapsed;
    string m_strEase;
    Graphic[] m_graphics;
    SpriteRenderer[] m_sprites;
    float[] m_fFromA, m_fToA;
    Vector3 m_vFrom, m_vTo;

    #region Public API
    /// Key/value pairs into a Hashtable.
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    /// Fades every Graphic and SpriteRenderer under target to "alpha" (or "a").
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade, false); }
    /// Sets "alpha" (or "a") at once and fades each renderer back to its own alpha.
    public static void FadeFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade, true); }
    /// Tweens localScale to "scale".
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
    /// Sets localScale to "scale" at once and tweens it back.
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true); }
    /// Tweens the given axes ("x", "y") of position (localPosition when "islocal").
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
    /// Sets the given axes at once and tweens them back.
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
    #endregion

    #region Tween
    static void Launch(GameObject target, Hashtable args, Kind kind, bool bFrom)
    {
        // A new tween replaces the running one of the same kind.
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old.m_kind == kind && !old.m_bStopped)
            {
                old.m_bStopped = true;
                Destroy(old);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.m_kind = kind;
        tween.m_args = args;
        tween.m_bFrom = bFrom;
        tween.m_fTime = GetFloat(args, "time", 1f);
        tween.m_fDelay = GetFloat(args, "delay", 0f);
        tween.m_strEase = args["easeType"] as string;
        tween.m_bLocal = args["islocal"] is bool bLocal && bLocal;
        // A From tween shows its start value at once, even while delayed.
        if (bFrom)
            tween.Begin();
    }

    /// Captures the start and end values and applies the start.
    void Begin()
    {
        m_bStarted = true;
        if (m_kind == Kind.Fade)
        {
            m_graphics = GetComponentsInChildren<Graphic>(true);
            m_sprites = GetComponentsInChildren<SpriteRenderer>(true);
            int n = m_graphics.Length + m_sprites.Length;
            m_fFromA = new float[n];
            m_fToA = new float[n];
            float fAlpha = GetFloat(m_args, m_args.ContainsKey("alpha") ? "alpha" : "a", 0f);
            for (int i = 0; i < n; i++)
            {
                float fCur = GetAlpha(i);
                m_fFromA[i] = m_bFrom ? fAlpha : fCur;
                m_fToA[i] = m_bFrom ? fCur : fAlpha;
            }
        }
        else
        {
            Vector3 vCur = m_kind == Kind.Scale ? transform.localScale : m_bLocal ? transform.localPosition : transform.position;
            Vector3 vGiven = vCur;
            if (m_kind == Kind.Scale)
                vGiven = (Vector3)m_args["scale"];
            else
            {
                vGiven.x = GetFloat(m_args, "x", vCur.x);
                vGiven.y = GetFloat(m_args, "y", vCur.y);
            }
            m_vFrom = m_bFrom ? vGiven : vCur;
            m_vTo = m_bFrom ? vCur : vGiven;
        }
        Apply(0f);
    }

    void Update()
    {
        if (m_bStopped)
            return;
        m_fElapsed += Time.deltaTime;
        if (m_fElapsed < m_fDelay)
            return;
        if (!m_bStarted)
            Begin();
        float fT = m_fElapsed - m_fDelay;
        if (fT < m_fTime)
        {
            Apply(Ease(m_strEase, fT / m_fTime));
            return;
        }
        Apply(1f);
        m_bStopped = true;
        if (m_args["oncomplete"] is string strMsg)
        {
            GameObject target = m_args["oncompletetarget"] as GameObject ?? gameObject;
            target.SendMessage(strMsg, m_args["oncompleteparams"]);
        }
        Destroy(this);
    }

    /// Sets the values at eased progress e (exactly the end values at 1).
    void Apply(float e)
    {
        if (m_kind == Kind.Fade)
        {
            for (int i = 0; i < m_fToA.Length; i++)
                SetAlpha(i, Lerp(m_fFromA[i], m_fToA[i], e));
            return;
        }
        Vector3 v = new Vector3(Lerp(m_vFrom.x, m_vTo.x, e), Lerp(m_vFrom.y, m_vTo.y, e), Lerp(m_vFrom.z, m_vTo.z, e));
        if (m_kind == Kind.Scale)
            transform.localScale = v;
        else if (m_bLocal)
            transform.localPosition = v;
        else
            transform.position = v;
    }

    float GetAlpha(int i)
    {
        return i < m_graphics.Length ? m_graphics[i].color.a : m_sprites[i - m_graphics.Length].color.a;
    }

    void SetAlpha(int i, float fAlpha)
    {
        if (i < m_graphics.Length)
        {
            Graphic g = m_graphics[i];
            if (g == null) return;
            Color c = g.color; c.a = fAlpha; g.color = c;
        }
        else
        {
            SpriteRenderer s = m_sprites[i - m_graphics.Length];
            if (s == null) return;
            Color c = s.color; c.a = fAlpha; s.color = c;
        }
    }
    #endregion

    #region Helpers
    static float GetFloat(Hashtable args, string strKey, float fDefault)
    {
        return args.ContainsKey(strKey) ? Convert.ToSingle(args[strKey]) : fDefault;
    }

    static float Lerp(float a, float b, float e)
    {
        return e == 1f ? b : a + (b - a) * e;
    }

    /// The ease curves the game names; anything else (or none) is linear.
    static float Ease(string strEase, float t)
    {
        float u = 1f - t;
        switch (strEase)
        {
            case "easeInQuad": return t * t;
            case "easeOutQuad": return 1f - u * u;
            case "easeInOutQuad": return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
            case "easeInQuint": return t * t * t * t * t;
            case "easeOutQuint": return 1f - u * u * u * u * u;
            case "easeInBack": return t * t * (2.70158f * t - 1.70158f);
            case "easeOutBack": return 1f - u * u * (2.70158f * u - 1.70158f);
            case "easeOutBounce":
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
            default: return t;
        }
    }
    #endregion
}
