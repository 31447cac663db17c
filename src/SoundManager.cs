/*
 * Plays sounds from a fixed array of AudioData entries indexed by SoundIndex. The manager is found
 * through the GameObject named "SoundManager" on the first GetInstance call. Effects rotate
 * through an entry's sources and are throttled by a per-entry minimum interval on an internal
 * clock. Background music loops on the entry's first source, and starting, stopping and tinting it
 * go through volume decorators that Update ticks and drops once they are no longer live. Focus
 * loss and application pause pause every playing source, and regaining them unpauses exactly those
 * sources.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour 
{
    #region Singleton
    /// <summary>
    /// Looks up the instance once and caches it in a static field.
    /// </summary>
    public static SoundManager GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = GameObject.Find("SoundManager").GetComponent<SoundManager>();
        }
        return m_instance;
    }
    #endregion // Singleton
    
    //------------------------------------------------------------------
    // Unity Functions 
    //------------------------------------------------------------------
    void Awake()
    {
        // Set AudioSource
        for (int i = 0; i < m_arrAudioData.Length; i++ )
        {
            // Each entry sets up its audio sources on this GameObject.
            m_arrAudioData[i].LoadAudioSource(this.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Clock used for effect throttling, advanced by Time.deltaTime.
        m_fElapsedTime += Time.deltaTime;
        // Update Volume
        for (int i = 0; i < m_lstVolumeDeco.Count; i++)
        {
            m_lstVolumeDeco[i].Update(Time.deltaTime);
            if (m_lstVolumeDeco[i].m_bLive == false)
            {
                // After removing an element, the index steps back so the element shifted into slot
                // i is not skipped.
                m_lstVolumeDeco.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Focus and pause events both route through OnPause and OnResume.
    /// </summary>
    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus == true)
        {
            OnResume();
        }
        else
        {
            OnPause();
        }
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause == true)
        {
            OnPause();
        }
        else
        {
            OnResume();
        }
    }

    void OnPause()
    {
        // The m_bPaused guard stops a second pause from running. Without it, losing focus and then
        // pausing would clear the saved list and find nothing playing, so nothing would resume.
        if (m_bPaused == false)
        {
            PauseAllSound();
            m_bPaused = true;
        }
    }

    void OnResume()
    {
        if (m_bPaused == true)
        {
            ResumeAllSound();
            m_bPaused = false;
        }
    }

    /// <summary>
    /// Records only sources that are playing at pause time, so resuming does not start sources that
    /// were already stopped.
    /// </summary>
    void PauseAllSound()
    {
        m_lstPausedAudioSource.Clear();
        for (int i = 0; i < m_arrAudioData.Length; i++)
        {
            List<AudioSource> sourceList = m_arrAudioData[i].GetSourceList();
            for (int j = 0; j < sourceList.Count; j++)
            {
                if (sourceList[j].isPlaying == true)
                {
                    m_lstPausedAudioSource.Add(sourceList[j]);
                    sourceList[j].Pause();
                }
            }
        }
    }

    void ResumeAllSound()
    {
        for (int i = 0; i < m_lstPausedAudioSource.Count; i++)
        {
            m_lstPausedAudioSource[i].UnPause(); 
        }
        m_lstPausedAudioSource.Clear();
    }

    /// <summary>
    /// Returns false for a null entry or when the entry's first source is not playing. Otherwise it
    /// hands the entry to a stop decorator that Update ticks.
    /// </summary>
    public bool StopBgmSound(AudioData playNode)
    {        
        if (playNode == null)
        {
            return false;
        }
        if (playNode.GetSourceList()[0].isPlaying == false)
        {
            return false;
        }
        m_lstVolumeDeco.Add(new BGMStopVolumeDeco(playNode));
        return true;
    }    

    /// <summary>
    /// Same checks as StopBgmSound, then queues a tint decorator with the given ratio.
    /// </summary>
    public bool SetBgmTintVolume(SoundIndex soundIndex, float fTintRatio)
    {
        AudioData playNode = m_arrAudioData[(int)soundIndex];
        if (playNode == null)
        {
            return false;
        }
        if (playNode.GetSourceList()[0].isPlaying == false)
        {
            return false;
        }        
        m_lstVolumeDeco.Add(new BGMTintVolumeDeco(playNode, fTintRatio));
        return true;
    }

    public void StopBgmSound(SoundIndex soundIndex)
    {
        StopBgmSound(m_arrAudioData[(int)soundIndex]);
    }

    /// <summary>
    /// Returns null when the entry has no sources, its music is already playing, or an effect's
    /// minimum interval has not passed. In the other cases it returns the entry.
    /// </summary>
    public AudioData PlaySound(SoundIndex soundIndex)
    {
        bool bLoop = false;
        float fVolume = 1.0f;
        AudioSource audioSource = null;
        AudioData playNode = m_arrAudioData[(int)soundIndex];
        if (playNode.sourceCount == 0)
        {
            return null;
        }

        // BGM
        if (playNode.m_bBGM == true)
        {
            // Already Playing!
            if (playNode.GetSourceList()[0].isPlaying == true)
            {   
                return null;
            }
            bLoop = true;
            // BGM Volume
            if (Util_Platform.IsMusicPlaying() == true)
            {
                fVolume = 0.0f;
            }
            else
            {
                // Volume is adjust ratio × background option ratio × tint. Example: 0.8 × 0.5 × 1
                // gives 0.4.
                fVolume = playNode.m_fAdjustVolumeRatio * GameOption.GetInstance().backgroundSoundRatio * playNode.tintVolume;
            }
            audioSource = playNode.GetSourceList()[0];
        }
        // Effect Sound
        else
        {
            // Example: with a 0.1 s interval and a last play at 5.00, a request at 5.05 is
            // skipped.
            if (m_fElapsedTime - playNode.prevPlayTime < playNode.m_fPlayInterval)
            {
                return null;
            }
            bLoop = false;
            fVolume = playNode.m_fAdjustVolumeRatio * GameOption.GetInstance().effectSoundRatio * playNode.tintVolume;
            // Round-robin over the entry's sources lets one effect overlap itself. With 3 sources,
            // listPlayPos goes 0, 1, 2, 0.
            audioSource = playNode.GetSourceList()[playNode.listPlayPos];
            playNode.listPlayPos++;
            if (playNode.listPlayPos >= playNode.GetSourceList().Count)
            {
                playNode.listPlayPos = 0;
            }
        }

        // Play Sound
        if (audioSource != null)
        {
            audioSource.volume = fVolume;
            audioSource.loop = bLoop;
            // The play time is stamped for music as well as effects.
            playNode.prevPlayTime = m_fElapsedTime;
            audioSource.Play();

            // Player BGM as Fade Volume Effect
            if (playNode.m_bBGM == true)
            {
                // A play decorator is added for music only, after Play has been called.
                m_lstVolumeDeco.Add(new BGMPlayVolumeDeco(playNode));
            }
        }
        return playNode;
    }

    /// <summary>
    /// Reapplies the same mute-or-product volume rule to every playing music source.
    /// </summary>
    public void BGMVolumeModified()
    {
        // Modify Volume Being Played BGM
        for (int i = 0; i < m_arrAudioData.Length; i++)
        {
            if (m_arrAudioData[i].m_bBGM == true)
            {
                List<AudioSource> sourceList = m_arrAudioData[i].GetSourceList();
                for (int j = 0; j < sourceList.Count; j++)
                {
                    if (sourceList[j].isPlaying == true)
                    {
                        if (Util_Platform.IsMusicPlaying() == true)
                        {
                            sourceList[j].volume = 0.0f;
                        }
                        else
                        {
                            sourceList[j].volume = m_arrAudioData[i].m_fAdjustVolumeRatio * GameOption.GetInstance().backgroundSoundRatio * m_arrAudioData[i].tintVolume;
                        }
                    }
                } // Repeat
            } // BGM                
        } // Repeat 
    }

    public void EFMVolumeModified()
    {
    }

    //==============================================================
    // Variables
    //==============================================================
    private static SoundManager m_instance;
    /// <summary>
    /// The default length of 6 is replaced by any serialized array. Entries are indexed by
    /// (int)SoundIndex without a bounds check.
    /// </summary>
    public AudioData[] m_arrAudioData = new AudioData[6];
    private List<AudioSource> m_lstPausedAudioSource = new List<AudioSource>();

    private List<BGMVolumeDeco> m_lstVolumeDeco = new List<BGMVolumeDeco>();
    private float m_fElapsedTime;
    private bool m_bPaused;
}
