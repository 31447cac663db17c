/*
 * Per-clip sound settings plus a pool of AudioSources that share the clip; LoadAudioSource builds
 * the pool once as children of a given object, and other code reaches the pool through
 * GetSourceList.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AudioData
{
	int							m_nListPlayPos;
    public int					listPlayPos
    {
        get { return m_nListPlayPos; }
        set { m_nListPlayPos = value; }
    }
	float						m_fPrevPlayTime;
    public float				prevPlayTime
    {
        get { return m_fPrevPlayTime; }
        set { m_fPrevPlayTime = value; }
    }
    public float				m_fAdjustVolumeRatio = 1f;
	public float 				m_fPlayInterval = 0.1f;
    public AudioClip			m_audioClip;
    public bool					m_bBGM;
	List<AudioSource>			m_lstSource = new List<AudioSource>();
    public int 					m_nAudioSourceCount = 1;
    public int 					sourceCount
    {
        get { return m_lstSource.Count; }
    }
    float						m_fTintVolume = 1f;
    public float				tintVolume
    {
        get{ return m_fTintVolume; }
        set{ m_fTintVolume = value; }
    }

    public void LoadAudioSource(GameObject parentObject)
    {
		// A filled pool makes later calls return at once, so the number of sources cannot change
		// after the first load.
		if(m_lstSource.Count > 0) return;

        for (int a = 0; a < m_nAudioSourceCount; a++)
        {
            // Each source gets its own object named after the clip and its index, e.g. a clip
            // called Click gives Click[0], Click[1].
            GameObject obj = new GameObject(m_audioClip.name + "[" + a + "]");
            AudioSource source = obj.AddComponent<AudioSource>();
            source.clip = m_audioClip;

            GameUtil.TransformSetParent(parentObject.transform, obj.transform);
            m_lstSource.Add(source);
        }
    }
    public List<AudioSource> GetSourceList() { return m_lstSource; }
}
