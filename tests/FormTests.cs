/*
 * Drives the game through the command host and reads the `show` printout to check the form stack.
 * The printout's first line lists the open forms from bottom to top, and each later line describes
 * one object. Most tests go through `GameTest.Run`, which fails on any "error" reply. The exit
 * test runs the program as a separate process because exiting ends it. The last test pushes two
 * bare recording forms straight onto `FormManager` to check its pop and message rules without any
 * game forms.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The form stack: popups open over the game, close on back and hand their choice back.
/// </summary>
public class FormTests : GameTest
{
    /// <summary>
    /// The show line of the front form's object with this name ("" when it prints none).
    /// </summary>
    static string Line(string strShow, string strName)
    {
        // The space after the name keeps "Menu" from matching a line such as "MenuBar ...". Lines
        // are trimmed first, so indented child objects are found too.
        return strShow.Split('\n').Select(s => s.Trim()).FirstOrDefault(s => s.StartsWith(strName + " ")) ?? "";
    }

    static string Forms(string strShow)
    {
        // For example, "forms GameForm PausePopup" means the pause popup sits on top of the game
        // form.
        return strShow.Split('\n')[0];
    }

    void OpenPause()
    {
        // In the game the back key opens the pause popup, and the wait lets it finish coming in
        // before the stack is read.
        Run("key back", "wait 0.6");
        Assert.Equal("forms GameForm PausePopup", Forms(Show()));
    }

    [Fact]
    public void PausePopupHandsItsChoiceBack()
    {
        StartGame();
        OpenPause();
        Run("click Resume", "wait 1");
        string strShow = Show();
        Assert.Equal("forms GameForm", Forms(strShow));
        Assert.Equal("Menu sprite pocketMenu", Line(strShow, "Menu"));

        int nTiles = Board().m_lstTiles.Count;
        MatchPair();
        OpenPause();
        Run("click Restart", "wait 6");
        Assert.Equal(nTiles, Board().m_lstTiles.Count);
        // The trailing space makes this match a score of exactly 0, not 0 followed by more digits.
        // Restarting drops the score earned by the match above.
        Assert.Contains("score 0 ", Show());

        OpenPause();
        Run("click MainMenu", "wait 2");
        Assert.Equal("forms TitleForm", Forms(Show()));
    }

    [Fact]
    public void BackKeyClosesEachPopupAndOpensPauseInGame()
    {
        StartGame();
        OpenPause();
        Run("key back", "wait 0.6");
        Assert.Equal("forms GameForm", Forms(Show()));

        Run("click Menu", "wait 0.6", "click Help", "wait 0.6");
        Assert.Equal("forms GameForm HelpPopup", Forms(Show()));
        Run("key back", "wait 0.6");
        Assert.Equal("forms GameForm", Forms(Show()));

        Run("wait 0.5", "click Option", "wait 0.5");
        Assert.Equal("forms GameForm OptionPopup", Forms(Show()));
        Run("key back", "wait 0.5");
        Assert.Equal("forms GameForm", Forms(Show()));
    }

    [Fact]
    public void PauseStopsMusicAndResumeOpensPauseOnlyInGame()
    {
        // While paused, the printout should have no "sound" line, so no music is playing.
        Run("wait 2.5", "pause");
        Assert.DoesNotContain("sound ", Show());
        Run("resume");
        string strShow = Show();
        Assert.Equal("forms TitleForm", Forms(strShow));
        Assert.Contains("sound BackgroundMusic", strShow);

        Run("click QuickStart", "wait 6", "pause");
        Assert.DoesNotContain("sound ", Show());
        // Resuming on the title only restores the music, but resuming during a game also brings up
        // the pause popup.
        Run("resume", "wait 0.6");
        strShow = Show();
        Assert.Equal("forms GameForm PausePopup", Forms(strShow));
        Assert.Contains("sound GameMusic", strShow);
    }

    [Fact]
    public void ExitAndBackOnTitleEndTheProgram()
    {
        // After the exit, no "forms" line is printed, which shows the process ended before it
        // handled `show`.
        foreach (string strCommand in new[] { "click Exit", "key back" })
        {
            int nExitCode;
            string strOut = RunProgram("", out nExitCode, "wait 3", strCommand, "show");
            Assert.NotEqual(0, nExitCode);
            Assert.StartsWith("mahjong", strOut);
            Assert.DoesNotContain("forms", strOut);
        }
    }

    [Fact]
    public void PopupsAndTitleFadeAndSlideIn()
    {
        Run("wait 0.1");
        // At 0.1 seconds the title image prints no line yet.
        Assert.Equal("", Line(Show(), "Title"));
        Run("wait 2.4");
        Assert.Equal("Title sprite title", Line(Show(), "Title"));
        // Once the slide ends, the title's x must be within 1 of the prefab's local x.
        Assert.Equal(ResourceManager.GetInstance().m_titleForm.m_imgTitle.transform.localPosition.x,
            ((TitleForm)TopForm()).m_imgTitle.transform.localPosition.x, 1);

        Run("click QuickStart", "wait 6", "key back", "wait 0.02");
        // 0.02 seconds after the popup opens, the Resume button is still partly transparent.
        Assert.Contains(" alpha 0.", Line(Show(), "Resume"));
        Run("wait 0.6");
        Assert.Equal("Resume sprite button", Line(Show(), "Resume"));
    }

    /// <summary>
    /// Clears the board with the result popup's one-in-three draw set to offer the review (another
    /// level is cleared already); returns whether the review popup came up over the result.
    /// </summary>
    bool ClearOffersReview()
    {
        while (Board().m_lstTiles.Count > 0)
        {
            MatchPair();
        }
        // Seeding comes after this wait and before the result popup makes its draw during the next
        // wait.
        Run("wait 1.2");
        int nSeed = 0;
        // Tries seeds 1, 2, ... until the first `Range(0, 3)` returns 0. For example, if seed 1
        // drew 2 and seed 2 drew 0, the loop stops at 2. Re-seeding with that value makes the
        // popup's own draw return 0.
        do { UnityEngine.Random.InitState(++nSeed); } while (UnityEngine.Random.Range(0, 3) != 0);
        UnityEngine.Random.InitState(nSeed);
        Run("wait 5");
        return TopForm() is ReviewPopup;
    }

    [Fact]
    public void ReviewYesOpensTheReviewPageAndIsNotOfferedAgain()
    {
        // `StartGame` plays level 0, so a saved score for level 1 makes some other level already
        // cleared.
        PlayerInfo.GetInstance().AddScoreData(1, new ScoreData(new BoardData()));
        StartGame();
        Assert.True(ClearOffersReview());
        // The review covers the result: its Next can't be pressed.
        Assert.Equal("error: no active button or toggle Next", m_host.Execute("click Next"));
        Run("click Yes", "wait 0.6");
        Assert.Single(Application.openedURLs);
        Assert.Matches("\nopened \\S*review", Show());
        Run("click Restart", "wait 6");
        // The draw is forced to 0 again, so this shows that answering Yes stops later offers.
        Assert.False(ClearOffersReview());
    }

    [Fact]
    public void ReviewLaterAsksAgainButNoDoesNot()
    {
        PlayerInfo.GetInstance().AddScoreData(1, new ScoreData(new BoardData()));
        StartGame();
        Assert.True(ClearOffersReview());
        Run("click Later", "wait 0.6", "click Restart", "wait 6");
        // After Later, the same forced draw brings the review popup back.
        Assert.True(ClearOffersReview());
        Run("click No", "wait 0.6", "click Restart", "wait 6");
        // After No, it is not offered again, and no page is opened by either answer.
        Assert.False(ClearOffersReview());
        Assert.Empty(Application.openedURLs);
    }

    [Fact]
    public void OptionMoreGameOpensTheMoreGamesPage()
    {
        StartGame();
        Run("click Menu", "wait 0.6", "click Option", "wait 0.5", "click MoreGame");
        Assert.Single(Application.openedURLs);
        Assert.Matches("\nopened \\S*more", Show());
    }

    /// <summary>
    /// A bare form that records the messages it gets.
    /// </summary>
    class RecordForm : MonoBehaviour, IBaseForm
    {
        public List<MsgID> m_lstMsg = new List<MsgID>();
        public void HandleMessage(GameMsg msg) { m_lstMsg.Add(msg.m_id); }
        public void GameUpdate(float fDTime) { }
        public void ClearResources() { }
    }

    [Fact]
    public void PopBelowTopAndBlockedTopSendNothing()
    {
        FormManager fm = FormManager.GetInstance();
        RecordForm below = new GameObject("Below").AddComponent<RecordForm>();
        RecordForm top = new GameObject("Top").AddComponent<RecordForm>();
        fm.PushFormBack(below);
        fm.PushFormBack(top);
        // Removing the lower form leaves the top form in place. The message passed with that pop
        // never reaches the top form, because its log ends with only the last message.
        fm.PopFormByObject(below, MsgID.GameMsg_StartNewGame);
        Assert.Same(top, fm.GetTopForm());

        fm.SetFormMessageAcceptable(top, false);
        // While the top form refuses messages, this one is dropped rather than queued.
        fm.HandleMessage(GameMsg.Create(MsgID.GameMsg_ResumeGame));
        fm.SetFormMessageAcceptable(top, true);
        fm.HandleMessage(GameMsg.Create(MsgID.GameMsg_GotoMainMenu));
        Assert.Equal(new[] { MsgID.GameMsg_GotoMainMenu }, top.m_lstMsg);
    }
}
