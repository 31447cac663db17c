/*
 * Drives the level-select screens through scripted commands passed to Run and checks the text dump
 * that Show returns, along with a few components and singleton values. Records are put straight
 * into PlayerInfo before any screen opens, so the lists and filters read them when they are first
 * shown. The tests reach the level list from the title or from a running game's menu and pause
 * popup. Choosing a level is then checked on the board's category and level indexes.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LevelSelectTests : GameTest
{
    /// <summary>
    /// Tint expected on the category name and level minimap of the game in progress; every other
    /// item is expected to have a different color.
    /// </summary>
    static readonly Color Playing = new Color(173f / 255f, 1f, 40f / 255f);

    /// <summary>
    /// The level numbers of the level items on the screen, sorted.
    /// </summary>
    List<string> ShownLevels()
    {
        List<string> lst = new List<string>();
        // Only lines whose first non-space text is Level text followed by a quoted number count,
        // so BestTime or Levels lines never match; group 1 holds just the digits.
        foreach (Match m in Regex.Matches(Show(), "^ *Level text \"(\\d+)\"", RegexOptions.Multiline)) lst.Add(m.Groups[1].Value);
        // Sorted as strings, so a level 10 would come before 2; the lists checked here only hold
        // single digits.
        lst.Sort();
        return lst;
    }

    T[] Find<T>()
    {
        // Passing false leaves out inactive objects, so hidden list items are not returned.
        return FormManager.GetInstance().GetComponentsInChildren<T>(false);
    }

    /// <summary>
    /// Gives level 2 of the first category a record with a best time of 01:15.
    /// </summary>
    static void AddRecord()
    {
        // Level index 1 is shown as level 2 in the list, and 75 seconds is shown as 01:15.
        PlayerInfo.GetInstance().AddScoreData(0, new ScoreData(new BoardData { m_nLevelIndex = 1 }) { m_fClearTime = 75f });
    }

    void OpenFromTitle(int nCategory)
    {
        // The category number picks which StageItem is clicked.
        Run("wait 2.5", "click SelectLevel", "wait 2", "click StageItem " + nCategory, "wait 2");
    }

    [Fact]
    public void SelectLevelFromTitleStartsThatLevel()
    {
        Run("wait 2.5", "click SelectLevel", "wait 2");
        string strShow = Show();
        Assert.Contains("forms TitleForm StageListPopup", strShow);
        Assert.Equal(GameDB.GetInstance().categoryCount, Regex.Matches(strShow, "^ *StageItem ", RegexOptions.Multiline).Count);
        // No record exists yet, so no level counts as cleared.
        Assert.Contains("Levels text \"0/4\"", strShow);

        Run("click StageItem 1", "wait 2");
        strShow = Show();
        Assert.Contains("Minimap sprite ", strShow);
        Assert.Contains("BestTime text \"__:__\"", strShow);
        Assert.Equal(new[] { "1", "2", "3", "4" }, ShownLevels());

        // Level labels are one-based: clicking 2 starts level index 1 of category 1.
        Run("click 2", "wait 7");
        Assert.StartsWith("forms GameForm", Show());
        Assert.Equal(1, Board().boardData.m_nCategoryIndex);
        Assert.Equal(1, Board().boardData.m_nLevelIndex);
    }

    [Fact]
    public void LevelListFromGameMarksPlayingLevelAndRestartsOrReturns()
    {
        StartGame();
        Run("click Menu", "wait 1", "click Level", "wait 2");
        StageListItem[] stages = Find<StageListItem>();
        Assert.Equal(Playing, stages[0].m_imgCategoryName.color);
        Assert.NotEqual(Playing, stages[1].m_imgCategoryName.color);

        Run("click StageItem", "wait 2");
        foreach (LevelListItem item in Find<LevelListItem>())
        {
            // Items with empty text are skipped; only level 1, the one being played, should carry
            // the playing tint.
            if (item.m_txtLevel.text == "1") Assert.Equal(Playing, item.m_imgMinimap.color);
            else if (item.m_txtLevel.text != "") Assert.NotEqual(Playing, item.m_imgMinimap.color);
        }

        Run("click 3", "wait 6");
        Assert.IsType<GameForm>(TopForm());
        Assert.Equal(2, Board().boardData.m_nLevelIndex);

        // From the pause popup: browse another category, then back twice returns to the same game.
        Run("key back", "wait 1", "click Layout", "wait 2", "click StageItem 1", "wait 2", "key back", "wait 2", "key back", "wait 2");
        Assert.IsType<GameForm>(TopForm());
        // Browsing category 1 from the pause popup leaves the playing category unchanged.
        Assert.Equal(0, GameDB.GetInstance().playingCategory);
        Assert.Equal(2, Board().boardData.m_nLevelIndex);
        Assert.Contains("tile ", Show());
    }

    [Fact]
    public void FiltersShowPlayedUnPlayedAndAllLevels()
    {
        AddRecord();
        OpenFromTitle(0);
        Assert.Equal(new[] { "1", "2", "3", "4" }, ShownLevels());
        Run("click Played", "wait 2.5");
        // Only the level with a record, level 2, counts as played.
        Assert.Equal(new[] { "2" }, ShownLevels());
        Run("click UnPlayed", "wait 2.5");
        Assert.Equal(new[] { "1", "3", "4" }, ShownLevels());
        Run("click All", "wait 2.5");
        Assert.Equal(new[] { "1", "2", "3", "4" }, ShownLevels());
    }

    [Fact]
    public void ResetClearsCategoryOnlyWhenConfirmed()
    {
        AddRecord();
        // A record in category 1 shows whether a reset stays inside category 0.
        PlayerInfo.GetInstance().AddScoreData(1, new ScoreData(new BoardData()));
        OpenFromTitle(0);
        Assert.Contains("BestTime text \"01:15\"", Show());

        Run("click Reset", "wait 1");
        Assert.IsType<ResetAlertPopup>(TopForm());
        // Cancel keeps the record and returns to the list.
        Run("click Cancel", "wait 1");
        Assert.IsType<StageListPopup>(TopForm());
        Assert.NotNull(PlayerInfo.GetInstance().GetScoreData(0, 1));

        // The second Reset click is the confirm button on the alert.
        Run("click Reset", "wait 1", "click Reset", "wait 3");
        Assert.IsType<StageListPopup>(TopForm());
        Assert.Null(PlayerInfo.GetInstance().GetScoreData(0, 1));
        Assert.NotNull(PlayerInfo.GetInstance().GetScoreData(1, 0));
        string strShow = Show();
        Assert.DoesNotContain("01:15", strShow);
        // All four levels of category 0 fall back to the empty best time.
        Assert.Equal(4, Regex.Matches(strShow, "BestTime text \"__:__\"").Count);
    }
}
