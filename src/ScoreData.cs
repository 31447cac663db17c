using System;

/// <summary>
/// The record of one cleared level, kept by PlayerInfo.
/// </summary>
[Serializable]
public class ScoreData
{
    public const int StarCount = 3;

    public int m_nLevelIndex;
    public int m_nScore;
    public float m_fClearTime;
    public int m_nStarCount;
    /// <summary>How many times the level was cleared; PlayerInfo counts it.</summary>
    public int m_nClearCount = 1;

    public ScoreData(BoardData boardData)
    {
        m_nLevelIndex = boardData.m_nLevelIndex;
        m_nScore = boardData.currentScore;
        m_fClearTime = boardData.clearTime;
        m_nStarCount = boardData.starCount;
    }
}
