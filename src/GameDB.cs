using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The layouts of every category and the level being played.
/// Data file Resources/Data/&lt;name&gt;.txt: one layout a line, its tiles separated by spaces,
/// each tile "x,y,h" (BoardPos units); a line's order is the level order.
/// </summary>
public class GameDB
{
    /// <summary>One name per category: also names its data file and its minimap sheet.</summary>
    public static string[] m_layoutNames = { "Easy", "Classic" };

    static GameDB m_instance = null;

    public static GameDB GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new GameDB();
        }
        return m_instance;
    }

    /// <summary>Per category, per level: the tile places.</summary>
    List<List<BoardPos>>[] m_arrLayouts = new List<List<BoardPos>>[m_layoutNames.Length];

    int m_nPlayingCategory = 0;
    int m_nPlayingLevel = 0;

    GameDB()
    {
        for (int nCategory = 0; nCategory < m_layoutNames.Length; nCategory++)
        {
            m_arrLayouts[nCategory] = new List<List<BoardPos>>();
            string strText = Resources.Load<TextAsset>("Data/" + m_layoutNames[nCategory]).text;
            foreach (string strLine in strText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                List<BoardPos> lstPos = new List<BoardPos>();
                foreach (string strTile in strLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] arrValue = strTile.Split(',');
                    BoardPos pos = new BoardPos();
                    pos.Set(int.Parse(arrValue[0]), int.Parse(arrValue[1]), int.Parse(arrValue[2]));
                    lstPos.Add(pos);
                }
                m_arrLayouts[nCategory].Add(lstPos);
            }
        }
    }

    public int categoryCount
    {
        get { return m_layoutNames.Length; }
    }

    public int GetLayoutCount(int nCategory)
    {
        return m_arrLayouts[nCategory].Count;
    }

    public int GetLayoutStarCount(int nCategory)
    {
        return GetLayoutCount(nCategory) * ScoreData.StarCount;
    }

    public int playingCategory
    {
        get { return m_nPlayingCategory; }
        set { m_nPlayingCategory = value; }
    }

    public int playingLevel
    {
        get { return m_nPlayingLevel; }
        set { m_nPlayingLevel = value; }
    }

    public int playingCategoryLevelCount
    {
        get { return GetPlayingLayoutCount(); }
    }

    public int GetPlayingLayoutCount()
    {
        return GetLayoutCount(m_nPlayingCategory);
    }

    /// <summary>
    /// Plays the first level, categories in order, that has no record; when every level has one,
    /// the first of those cleared the fewest times.
    /// </summary>
    public void SetPlayingLevelWithMinimumUnPlayedGame()
    {
        int nMinClearCount = int.MaxValue;
        for (int nCategory = 0; nCategory < categoryCount; nCategory++)
        {
            for (int nLevel = 0; nLevel < GetLayoutCount(nCategory); nLevel++)
            {
                ScoreData scoreData = PlayerInfo.GetInstance().GetScoreData(nCategory, nLevel);
                int nClearCount = (scoreData == null) ? 0 : scoreData.m_nClearCount;
                if (nClearCount < nMinClearCount)
                {
                    nMinClearCount = nClearCount;
                    m_nPlayingCategory = nCategory;
                    m_nPlayingLevel = nLevel;
                    if (nClearCount == 0)
                    {
                        return;
                    }
                }
            }
        }
    }

    /// <summary>A new copy of a level's layout, for the board to deal on.</summary>
    public LayoutData GetLayoutData(int nCategory, int nLevel)
    {
        LayoutData layoutData = new LayoutData();
        foreach (BoardPos pos in m_arrLayouts[nCategory][nLevel])
        {
            BoardPos newPos = new BoardPos();
            newPos.Set(pos);
            layoutData.m_lstBoardPos.Add(newPos);
        }
        return layoutData;
    }
}
