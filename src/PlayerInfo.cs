using System;
using System.Collections.Generic;

/// <summary>
/// The best record of every cleared level, by category and level, kept across runs in a file of
/// the save folder. Every change saves.
/// </summary>
[Serializable]
public class PlayerInfo
{
    const string SaveFileName = "playerinfo.dat";

    static PlayerInfo m_instance = null;

    /// <summary>
    /// Loaded on first use, and again when the save folder changes; without a file, no records.
    /// </summary>
    public static PlayerInfo GetInstance()
    {
        string strPath = GameUtil.GetSaveFileNameWithPath(SaveFileName);
        if (m_instance == null || m_instance.m_strLoadedPath != strPath)
        {
            m_instance = Load(strPath);
            m_instance.m_strLoadedPath = strPath;
        }
        return m_instance;
    }

    static PlayerInfo Load(string strPath)
    {
        return GameUtil.LoadFromFile<PlayerInfo>(strPath) ?? new PlayerInfo();
    }

    void Save()
    {
        GameUtil.SaveToFile(this, m_strLoadedPath);
    }

    [NonSerialized] string m_strLoadedPath;

    /// <summary>Per category: level index to its best record.</summary>
    Dictionary<int, ScoreData>[] m_arrScoreData;

    PlayerInfo()
    {
        m_arrScoreData = new Dictionary<int, ScoreData>[GameDB.m_layoutNames.Length];
        for (int i = 0; i < m_arrScoreData.Length; i++)
        {
            m_arrScoreData[i] = new Dictionary<int, ScoreData>();
        }
    }

    /// <summary>The best record of a level, null when never cleared.</summary>
    public ScoreData GetScoreData(int nCategory, int nLevel)
    {
        ScoreData scoreData;
        m_arrScoreData[nCategory].TryGetValue(nLevel, out scoreData);
        return scoreData;
    }

    /// <summary>
    /// Counts the clear and keeps the better record: the higher score, or on equal scores the
    /// shorter clear time. Returns true when the new record replaced the stored one (always on a
    /// first clear).
    /// </summary>
    public bool AddScoreData(int nCategory, ScoreData scoreData)
    {
        ScoreData oldData = GetScoreData(nCategory, scoreData.m_nLevelIndex);
        bool bNewRecord = oldData == null
            || scoreData.m_nScore > oldData.m_nScore
            || (scoreData.m_nScore == oldData.m_nScore && scoreData.m_fClearTime < oldData.m_fClearTime);

        if (bNewRecord)
        {
            scoreData.m_nClearCount = (oldData == null) ? 1 : oldData.m_nClearCount + 1;
            m_arrScoreData[nCategory][scoreData.m_nLevelIndex] = scoreData;
        }
        else
        {
            oldData.m_nClearCount++;
        }
        Save();
        return bNewRecord;
    }

    public int GetClearLevelCount(int nCategory)
    {
        return m_arrScoreData[nCategory].Count;
    }

    /// <summary>The sum of the best records' stars.</summary>
    public int GetGainStarCount(int nCategory)
    {
        int nStarCount = 0;
        foreach (ScoreData scoreData in m_arrScoreData[nCategory].Values)
        {
            nStarCount += scoreData.m_nStarCount;
        }
        return nStarCount;
    }

    public int GetTotalClearLevelCount()
    {
        int nCount = 0;
        for (int i = 0; i < m_arrScoreData.Length; i++)
        {
            nCount += m_arrScoreData[i].Count;
        }
        return nCount;
    }

    /// <summary>Forgets every record of a category.</summary>
    public void ResetCategory(int nCategory)
    {
        m_arrScoreData[nCategory].Clear();
        Save();
    }
}
