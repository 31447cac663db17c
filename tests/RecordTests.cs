/*
 * Covers how clear records are kept and used: which level QuickStart and Next pick, how the level
 * list and result popup show records, and the rules of PlayerInfo.AddScoreData and GameDB's choice
 * of the least played level. The Jobs tests play through the screens. The Rules tests call the
 * singletons directly with records built by Score.
 */
using System.Linq;
using Xunit;

public class RecordTests : GameTest
{
    static ScoreData Score(int nLevel, int nScore, float fClearTime, int nStars)
    {
        // Starts from an empty BoardData, then overwrites level, score, time and stars; every
        // other field keeps what the constructor sets.
        ScoreData scoreData = new ScoreData(new BoardData());
        scoreData.m_nLevelIndex = nLevel;
        scoreData.m_nScore = nScore;
        scoreData.m_fClearTime = fClearTime;
        scoreData.m_nStarCount = nStars;
        return scoreData;
    }

    void AssertPlaying(int nCategory, int nLevel)
    {
        Assert.Equal(nCategory, Board().boardData.m_nCategoryIndex);
        Assert.Equal(nLevel, Board().boardData.m_nLevelIndex);
    }

    #region Jobs
    [Fact]
    public void QuickStartPlaysTheFirstLevelWithNoRecord()
    {
        // Level 0 of category 0 already has a record, so QuickStart is expected to move on to
        // level 1.
        PlayerInfo.GetInstance().AddScoreData(0, Score(0, 50, 60f, 1));
        StartGame();
        AssertPlaying(0, 1);
    }

    [Fact]
    public void NextAfterLastLevelGoesToNextCategoryThenToTheLeastPlayed()
    {
        StartGame();
        ClearBoard();
        // As if the cleared level were the last of its category.
        GameDB.GetInstance().playingLevel = GameDB.GetInstance().GetLayoutCount(0) - 1;
        Run("wait 2", "click Next", "wait 6");
        // Clearing the last level leads to level 0 of the next category.
        AssertPlaying(1, 0);
        ClearBoard();
        // A second cleared level may bring the review popup, at random, over the result.
        Run("wait 2");
        // Later dismisses the popup so that Next can be clicked.
        if (TopForm() is ReviewPopup) Run("click Later", "wait 1");
        GameDB.GetInstance().playingLevel = GameDB.GetInstance().GetLayoutCount(1) - 1;
        Run("click Next", "wait 6");
        // Past the last level of category 1, the choice falls to the least played level: level 0
        // of category 0 has a clear and level 1 has none.
        AssertPlaying(0, 1);
    }

    [Fact]
    public void LevelListShowsRecords()
    {
        StartGame();
        ClearBoard();
        ScoreData record = PlayerInfo.GetInstance().GetScoreData(0, 0);
        Run("wait 2", "click MainMenu", "wait 4", "click SelectLevel", "wait 3");
        string strShow = Show();
        // One cleared level out of the category's layout count.
        Assert.Contains("Levels text \"1/" + GameDB.GetInstance().GetLayoutCount(0) + "\"", strShow);
        Assert.Contains("Stars text \"" + record.m_nStarCount + "/" + GameDB.GetInstance().GetLayoutStarCount(0) + "\"", strShow);
        Run("click StageItem 0", "wait 3");
        strShow = Show();
        Assert.Contains("BestTime text \"" + GameUtil.TimeToString((int)record.m_fClearTime) + "\"", strShow);
        // Exactly one level shows a real best time, and all others keep the __:__ placeholder.
        Assert.Single(strShow.Split('\n'), s => s.Contains("BestTime") && !s.Contains("__:__"));
        // Each earned star is drawn as one star_on sprite line.
        Assert.Equal(record.m_nStarCount, strShow.Split('\n').Count(s => s.Contains("sprite star_on")));
    }

    [Fact]
    public void ResultFlagsOnlyABeatenRecord()
    {
        StartGame();
        ClearBoard();
        string strShow = Show();
        Assert.StartsWith("forms GameForm ResultPopup", strShow);
        // The first clear beats no earlier record, so NewRecord is not shown.
        Assert.DoesNotContain("NewRecord", strShow);
        PlayerInfo.GetInstance().ResetCategory(0);
        // A weak record, 999 seconds with no score or stars, makes the next clear beat it.
        PlayerInfo.GetInstance().AddScoreData(0, Score(0, 0, 999f, 0));
        Run("wait 2", "click Restart", "wait 6");
        ClearBoard();
        Assert.Contains("NewRecord", Show());
    }
    #endregion

    #region Rules
    [Fact]
    public void AddScoreDataKeepsTheBestAndCountsClears()
    {
        PlayerInfo info = PlayerInfo.GetInstance();
        // Trace: 100 in 60s is new and kept; 50 loses on score though faster and with more stars;
        // 100 in 50s ties on score and wins on time; 100 in 70s is slower and loses despite 3
        // stars; 150 wins on score.
        Assert.True(info.AddScoreData(0, Score(2, 100, 60f, 2)));
        Assert.False(info.AddScoreData(0, Score(2, 50, 10f, 3)));
        Assert.True(info.AddScoreData(0, Score(2, 100, 50f, 2)));
        Assert.False(info.AddScoreData(0, Score(2, 100, 70f, 3)));
        Assert.True(info.AddScoreData(0, Score(2, 150, 90f, 1)));
        ScoreData best = info.GetScoreData(0, 2);
        Assert.Equal(150, best.m_nScore);
        // Every call counts a clear, kept or not, giving 5.
        Assert.Equal(5, best.m_nClearCount);
        Assert.Equal(1, info.GetClearLevelCount(0));
        // Stars come from the kept record, which has 1, not from the most stars seen.
        Assert.Equal(1, info.GetGainStarCount(0));
        // Only level 2 received records, so level 1 has none.
        Assert.Null(info.GetScoreData(0, 1));
    }

    [Fact]
    public void MinimumUnPlayedGameIsFirstUnplayedThenLeastCleared()
    {
        GameDB db = GameDB.GetInstance();
        PlayerInfo info = PlayerInfo.GetInstance();
        for (int nLevel = 0; nLevel < db.GetLayoutCount(0); nLevel++)
        {
            info.AddScoreData(0, Score(nLevel, 10, 5f, 1));
        }
        // Every level of category 0 has one clear, so the first unplayed level is level 0 of
        // category 1.
        db.SetPlayingLevelWithMinimumUnPlayedGame();
        Assert.Equal(1, db.playingCategory);
        Assert.Equal(0, db.playingLevel);

        // Every level played; cat 0 twice, cat 1 once except its first level: the first of the least cleared.
        for (int nLevel = 0; nLevel < db.GetLayoutCount(0); nLevel++)
        {
            info.AddScoreData(0, Score(nLevel, 10, 5f, 1));
        }
        for (int nLevel = 0; nLevel < db.GetLayoutCount(1); nLevel++)
        {
            info.AddScoreData(1, Score(nLevel, 10, 5f, 1));
        }
        // Level 0 of category 1 now has two clears, which leaves level 1 as the first with the
        // fewest.
        info.AddScoreData(1, Score(0, 10, 5f, 1));
        db.SetPlayingLevelWithMinimumUnPlayedGame();
        Assert.Equal(1, db.playingCategory);
        Assert.Equal(1, db.playingLevel);
    }
    #endregion
}
