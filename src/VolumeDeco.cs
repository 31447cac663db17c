/*
 * Timed volume effects on the first AudioSource of an AudioData, each advanced by Update with the
 * frame time until it clears m_bLive. Play fades in from silence to the volume the source had,
 * Tint moves the volume toward a dimmed level and records the tint, and Stop fades to silence and
 * then stops the source. All three need the source pool already loaded and read the starting
 * volume in their constructors.
 */
using UnityEngine;

public abstract class BGMVolumeDeco
{
    protected AudioData     m_audioData;
    /// <summary>
    /// Set false once the effect has applied its final step.
    /// </summary>
    public bool             m_bLive;

    public abstract void    Update(float fDTime);
    public BGMVolumeDeco(AudioData audioData)
    {
        m_audioData = audioData;
        m_bLive = true;
    }
}

public class BGMPlayVolumeDeco : BGMVolumeDeco
{
    float                   m_fRemainFadeTime;
    float                   m_fBaseFadeTime;
    float                   m_fTargetVolume;

    public BGMPlayVolumeDeco(AudioData audioData, float fFadeTime = 1f) : base(audioData)
    {
        m_fBaseFadeTime = m_fRemainFadeTime = fFadeTime;
        m_fTargetVolume = m_audioData.GetSourceList()[0].volume;
        // The volume at creation becomes the target, and playback restarts from silence.
        m_audioData.GetSourceList()[0].volume = 0f;
    }

    public override void Update(float fDTime)
    {
        if (m_fRemainFadeTime > 0)
        {
            m_fRemainFadeTime -= fDTime;
            // Fraction of the fade elapsed, e.g. a 1 s fade after 0.25 s gives 0.25, so a 0.8
            // target plays at 0.2.
            float fCurRatio = 1f - (m_fRemainFadeTime / m_fBaseFadeTime);
            fCurRatio = Mathf.Min(1, fCurRatio);           // 1이상으로 넘어가는 것을 대비해서
            m_audioData.GetSourceList()[0].volume = m_fTargetVolume * fCurRatio;
        }
        else
        {
            // Ends one frame after the ramp with the full target, also when there was no ramp.
            m_audioData.GetSourceList()[0].volume = m_fTargetVolume;
            m_bLive = false;
        }
    }
}

public class BGMTintVolumeDeco : BGMVolumeDeco
{
    float                   m_fRemainFadeTime;
    float                   m_fBaseFadeTime;
    float                   m_fCurrentVolume;
    float                   m_fTargetVolume;
    float                   m_fTintRatio;

    public BGMTintVolumeDeco(AudioData audioData, float fTintRatio, float fFadeTime = 1f) : base(audioData)
    {
        m_fBaseFadeTime = m_fRemainFadeTime = fFadeTime;
        m_fCurrentVolume = m_audioData.GetSourceList()[0].volume;
        // The undimmed level is the one PlaySound sets: adjust 0.8 × option 1.0 gives 0.8, so a
        // ratio of 0.25 gives a target of 0.2.
        m_fTargetVolume = audioData.m_fAdjustVolumeRatio * GameOption.GetInstance().backgroundSoundRatio * fTintRatio;
        m_fTintRatio = fTintRatio;
    }
    
    public override void Update(float fDTime)
    {
        if (m_fRemainFadeTime > 0)
        {
            m_fRemainFadeTime -= fDTime;
            float fCurRatio = 1f - (m_fRemainFadeTime / m_fBaseFadeTime);
            fCurRatio = Mathf.Min(1, fCurRatio);           // 1이상으로 넘어가는 것을 대비해서
            // Linear blend from the starting volume to the target, e.g. 0.8 toward 0.2 halfway
            // through gives 0.5.
            m_audioData.GetSourceList()[0].volume = m_fCurrentVolume + (m_fTargetVolume - m_fCurrentVolume) * fCurRatio;
        }
        else
        {
            // The tint is stored only at the end, with the volume it gives, also when there was
            // no fade.
            m_audioData.GetSourceList()[0].volume = m_fTargetVolume;
            m_audioData.tintVolume = m_fTintRatio;
            m_bLive = false;
        }
    }
}

public class BGMStopVolumeDeco : BGMVolumeDeco
{
    float                   m_fRemainFadeTime;
    float                   m_fBaseFadeTime;
    float                   m_fCurrentVolume;

    public BGMStopVolumeDeco(AudioData audioData, float fFadeTime = 1f) : base(audioData)
    {
        m_fBaseFadeTime = m_fRemainFadeTime = fFadeTime;
        m_fCurrentVolume = m_audioData.GetSourceList()[0].volume;
    }

    public override void Update(float fDTime)
    {
        if (m_fRemainFadeTime > 0)
        {
            m_fRemainFadeTime -= fDTime;
            // Fraction of the fade remaining, e.g. 0.25 s left of a 1 s fade keeps a quarter of
            // the starting volume.
            float fCurRatio = m_fRemainFadeTime / m_fBaseFadeTime;
            fCurRatio = Mathf.Max(0, fCurRatio);           // 0이하로 넘어가는 것을 대비해서
            m_audioData.GetSourceList()[0].volume = m_fCurrentVolume * fCurRatio;
        }
        else
        {
            // The stop comes one Update after the volume reaches zero, or on the first Update when
            // the fade time is zero or less.
            m_audioData.GetSourceList()[0].Stop();
            m_bLive = false;
        }
    }
}
