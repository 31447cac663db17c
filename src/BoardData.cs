/*
 * Holds one level's scoring state: a float score, a combo gauge kept between 0 and 1, and counts
 * of undo, hint and shuffle use plus elapsed time. MatchTile turns the gauge into a combo
 * multiplier, adds points and raises the gauge. The undo, hint and shuffle methods lower the
 * gauge, and undo and some shuffles also lower the score. Update must run every frame to decay the
 * gauge, drain the score while the gauge is empty, and advance the clear time. Every score change
 * goes through AddCurrentScore.
 */
using System;
using UnityEngine;

/// <summary>
/// 棋盘上展示的数据类
/// </summary>
[Serializable]
public class BoardData
{
    public const int BaseMatchPoint = 20;
    public const int GageMaxMultiplyValue = 32;
    public const int GagePerfectMutiplyValue = 17;

    public const float GageTileMatchAddRatio = 0.2f;
    public const float GageUndoPenalty = 0.4f;
    public const float GageHintPenalty = 0.6f;
    public const float GageShufflePenalty = 0.8f;

    /// <summary>
    /// Combo gauge; IncreaseComboGage keeps it within 0 to 1 after every change.
    /// </summary>
    public float m_fComboRatio = 0;

    public int m_nCategoryIndex;            // 卡牌类型索引
    public int m_nLevelIndex;               // 本关卡编号
    public LayoutData m_layoutData;         // 关卡地图数据

    float m_fClearTime = 0;
    int m_nUndoCount = 0;
    int m_nShuffleCount = 0;
    int m_nHintCount = 0;

    public bool m_bTileHighlightOn = false;
    /// <summary>
    /// Score thresholds, one per star; starCount counts how many of them the current score reaches.
    /// </summary>
    public int[] m_nStarScore = new int[Constants.StarCount];
    public int m_nMaxScore = 100;
    public MahjongTile.TileData[] m_tileDataArray;        // 卡牌数据
    private float m_fCurrentScore = 0;

    public BoardData()
    {
        Reset();
    }

    public int undoCount
    {
        get { return m_nUndoCount; }
    }

    public int hintCount
    {
        get { return m_nHintCount; }
    }

    public int shuffleCount
    {
        get { return m_nShuffleCount; }
    }

    public float clearTime
    {
        get { return m_fClearTime; }
    }

    public int currentScore
    {
        get { return (int)m_fCurrentScore; }
    }

    /// <summary>
    /// Category, level index, layout data and m_bTileHighlightOn are not touched here and keep
    /// their values.
    /// </summary>
    public void Reset()
    {
        m_tileDataArray = null;

        m_fClearTime = 0;
        m_nUndoCount = 0;
        m_nShuffleCount = 0;
        m_nHintCount = 0;
        m_fCurrentScore = 0;
        m_nMaxScore = 100;
        // Indices 0 to 2 are written directly, so m_nStarScore must hold at least three entries.
        m_nStarScore[0] = 0;
        m_nStarScore[1] = 0;
        m_nStarScore[2] = 0;
        m_fComboRatio = 0;
    }

    public float gageRatio
    {
        get
        {
            // Fraction of m_nMaxScore reached, capped at 1; e.g. score 150 with max 100 gives 1.
            float fValue = m_fCurrentScore / m_nMaxScore;
            return Mathf.Min(fValue, 1.0f);
        }
    }

    public int starCount
    {
        get
        {
            int retVal = 0;

            for (int i = 0; i < Constants.StarCount; i++)
            {
                // With thresholds left at 0 after Reset, every star counts even at score 0.
                if (m_fCurrentScore >= m_nStarScore[i])
                {
                    retVal++;
                }
            }

            return retVal;
        }
    }

    public void Update(float fDTime)
    {
        if (m_fComboRatio <= 0)
        {
            // With no combo, the score drains by 0.3% of max per second, down to 0 at most.
            m_fCurrentScore = Mathf.Max(0, m_fCurrentScore - (m_nMaxScore * fDTime * 0.003f));
        }

        // Decay is proportional to the gauge, so a gauge of 0.5 loses 0.05 per second, and less as
        // it falls.
        var comboDecay = fDTime * m_fComboRatio * 0.1f;

        // 如果Tile高亮打开则连击破坏速度会变快
        if (m_bTileHighlightOn)
        {
            comboDecay *= 1.2f;
        }

        // This snap tests the gauge before this frame's decay; the decay computed above still
        // applies, and the clamp in IncreaseComboGage stops it at 0.
        if (m_fComboRatio < 0.01f)
        {
            m_fComboRatio = 0;
        }

        IncreaseComboGage(-comboDecay);

        m_fClearTime += fDTime;
    }

    public void AddUndoCount(int nPrevMatchPoint)
    {
        m_nUndoCount++;
        IncreaseComboGage(-GageUndoPenalty);                                // 如果使用Undo功能就削减连击计量值
        AddCurrentScore(-nPrevMatchPoint);
    }

    public void AddHintCount()
    {
        m_nHintCount++;

        IncreaseComboGage(-GageHintPenalty);										// 如果使用Hint功能就削减连击计量值
    }

    public void AddShuffleCount(bool bApplyGage)
    {
        m_nShuffleCount++;

        IncreaseComboGage(-GageShufflePenalty);										// 如果使用Shuffle功能就削减连击计量值

        if (bApplyGage)
        {
            // Integer division: with the default m_nMaxScore of 100 this is -5, which the rounding
            // in AddCurrentScore turns into 0; a max of 1000 gives -50.
            AddCurrentScore(-m_nMaxScore / BaseMatchPoint);
        }
    }

    private void AddCurrentScore(int nPoint, int nComboCount = 0)
    {
        // Integer division truncates toward zero, so 345 becomes 340 and -25 becomes -20.
        nPoint = (nPoint / 10) * 10;
        m_fCurrentScore += nPoint;

        if (StarGageControl.GetInstance() != null)
        {
            // Reports the rounded change before the score is clamped at 0.
            StarGageControl.GetInstance().SetScoreEffect(nPoint, nComboCount);
        }

        m_fCurrentScore = Mathf.Max(0, m_fCurrentScore);
    }

    private void IncreaseComboGage(float fRatio)
    {
        m_fComboRatio += fRatio;

        m_fComboRatio = Mathf.Max(m_fComboRatio, 0);
        m_fComboRatio = Mathf.Min(m_fComboRatio, 1);
    }

    /// <summary>
    /// 计算本次成功消除卡牌的得分并增加连击计量值
    /// </summary>
    /// <returns></returns>
    public int MatchTile()
    {
        // 计算得分
        var comboMultiplier = GetComboCount();
        // E.g. a gauge of 0.5 gives combo 16 and 20 + 320 = 340 points; an empty gauge gives 20.
        var matchPoint = BaseMatchPoint + BaseMatchPoint * comboMultiplier;

        // Points use the combo from before this match raises the gauge by 0.2.
        AddCurrentScore(matchPoint, comboMultiplier);
        IncreaseComboGage(GageTileMatchAddRatio);

        return matchPoint;
    }

    /// <summary>
    /// 取得计量表值转化成Combo值
    /// </summary>
    /// <returns>The combo count.</returns>
    public int GetComboCount()
    {
        // Truncates, so the multiplier runs from 0 to 32 and reaches 32 only when the gauge is
        // full.
        return (int)(GageMaxMultiplyValue * m_fComboRatio);
    }
}
