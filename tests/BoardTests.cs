using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>
/// The board's jobs: the deal, picks and matches, the control menu, no moves left, the clear, the save
/// and the background art; then the free-tile rule and the clearable deal.
/// </summary>
public class BoardTests : GameTest
{
    #region Helpers
    /// <summary>
    /// From the game into a level of the first category through the level popup.
    /// </summary>
    void ChooseLevel(int nLevel)
    {
        Run("click Menu", "wait 1", "click Level", "wait 3", "click StageItem", "wait 3", "click " + (nLevel + 1), "wait 7");
    }

    List<MahjongTile> OpenTiles()
    {
        return Board().m_lstTiles.FindAll(t => t.isOpen);
    }

    MahjongTile At(int x, int y, int h)
    {
        return Board().m_lstTiles.Find(t => t.boardPos.x == x && t.boardPos.y == y && t.boardPos.h == h);
    }

    static string Place(MahjongTile tile)
    {
        return tile.boardPos.x + "," + tile.boardPos.y + "," + tile.boardPos.h;
    }

    static bool AtRest(MahjongTile tile)
    {
        return Vector3.Distance(tile.currentPosition, tile.basePosition) < 0.5f;
    }

    static Color ColorOf(MahjongTile tile)
    {
        return tile.compSpriteRenderer.color;
    }

    /// <summary>
    /// A touch at a board-local point.
    /// </summary>
    void TapAt(Vector3 vLocal)
    {
        Vector3 p = GameObject.Find("MainCamera").GetComponent<Camera>().WorldToScreenPoint(Board().transform.localToWorldMatrix.MultiplyPoint(vLocal));
        Run("tap " + p.x + " " + p.y);
    }

    /// <summary>
    /// Writes a saved game of these places ("x,y,h"; tiles 2k and 2k+1 are a pair) and resumes it from the title.
    /// </summary>
    void ResumeLayout(params string[] places)
    {
        BoardData data = new BoardData();
        data.m_layoutData = new LayoutData();
        data.m_tileDataArray = new MahjongTile.TileData[places.Length];
        for (int i = 0; i < places.Length; i++)
        {
            string[] a = places[i].Split(',');
            data.m_tileDataArray[i] = new MahjongTile.TileData(int.Parse(a[0]), int.Parse(a[1]), int.Parse(a[2]), i / 2, false);
            data.m_layoutData.m_lstBoardPos.Add(data.m_tileDataArray[i].m_boardPos);
        }
        using (FileStream file = File.Create(GameUtil.GetSaveFileNameWithPath("instantsavefile.dat")))
        {
            new BinaryFormatter().Serialize(file, data);
        }

        Run("wait 2.5", "click Continue", "wait 6");
    }

    /// <summary>
    /// Gives every tile a type of its own but two open ones, then matches those two: no free pair is left.
    /// </summary>
    void MatchIntoNoMove()
    {
        List<MahjongTile> open = OpenTiles();
        int nType = 0;
        foreach (MahjongTile tile in Board().m_lstTiles)
        {
            tile.tileType = nType++;
        }
        open[1].tileType = open[0].tileType;
        Tap(open[0]);
        Tap(open[1]);
        Run("wait 1.5");
    }

    #endregion

    #region Jobs
    [Fact]
    public void DealDropsTilesIntoPlaceThenMenusWork()
    {
        Run("wait 2.5", "click QuickStart");
        bool bMidDeal = false;
        for (int i = 0; i < 50 && !bMidDeal; i++)
        {
            Run("wait 0.1");
            GameBoard[] boards = FormManager.GetInstance().GetComponentsInChildren<GameBoard>(false);
            bMidDeal = boards.Length > 0 && boards[0].m_lstTiles.Exists(t => !AtRest(t));
        }
        Assert.True(bMidDeal);
        Assert.Contains("Highlight sprite highlight off disabled", Show());
        // Ignored mid-deal: had it opened the menu, the click below would close it again.
        Run("click Control", "wait 4");
        Assert.True(Board().m_lstTiles.TrueForAll(AtRest));
        Assert.Contains("Highlight sprite highlight off\n", Show() + "\n");
        Run("click Control", "wait 1", "click Hint");
    }

    [Fact]
    public void TapPicksAFreeTileAndTapAgainCancels()
    {
        StartGame();
        MahjongTile tile = OpenTiles()[0];
        Tap(tile);
        Run("wait 0.5");
        Assert.Equal(tile.m_statePicked, tile.m_fsm.topState);
        Assert.Contains(tile, MahjongTile.m_lstPickedTile);
        Assert.True(ColorOf(tile).r < 0.8f);
        Tap(tile);
        Run("wait 1");
        Assert.Equal(tile.m_stateNormal, tile.m_fsm.topState);
        Assert.Empty(MahjongTile.m_lstPickedTile);
        Assert.Equal(1f, ColorOf(tile).r, 2);
    }

    [Fact]
    public void MatchingAPairRemovesItAndRaisesScoreComboAndStars()
    {
        StartGame();
        List<MahjongTile> pair = FreePair();
        Tap(pair[0]);
        Tap(pair[1]);
        Run("wait 0.8");
        Assert.Contains("sound TileMatch", Show());
        Run("wait 0.7");
        Assert.Equal(4, Board().m_lstTiles.Count);
        Assert.True(pair[0].isDead && pair[1].isDead);
        BoardData data = Board().boardData;
        Assert.True(data.currentScore > 0 && data.GetComboCount() > 0);
        Assert.Equal(0, data.starCount);
        MatchPair();
        MatchPair();
        Assert.True(data.starCount > 0);
    }

    [Fact]
    public void WrongPairShakesRedAndBlockedTileShakes()
    {
        StartGame();
        ChooseLevel(1);
        List<MahjongTile> open = OpenTiles();
        // Deals are random: make sure the second tile is of another type.
        MahjongTile other = open[1];
        other.tileType = open[0].tileType + 1;
        Tap(open[0]);
        Tap(other);
        Assert.Equal(other.m_stateUnMatching, other.m_fsm.topState);
        Assert.Contains("sound TileUnMatch", Show());
        Run("wait 0.3");
        Assert.True(ColorOf(other).r > ColorOf(other).g + 0.2f);
        // The covered tile's top edge shows above the tile lying on it.
        MahjongTile covered = At(4, 0, 0);
        TapAt(covered.basePosition + new Vector3(0, 40, 0));
        Assert.Equal(covered.m_stateSideUnMatching, covered.m_fsm.topState);
        Run("wait 0.6");
        Assert.Equal(covered.m_stateNormal, covered.m_fsm.topState);
        Assert.Equal(other.m_stateNormal, other.m_fsm.topState);
    }

    [Fact]
    public void HintUndoAndRestartFromTheControlMenu()
    {
        StartGame();
        Run("click Control", "wait 1", "click Hint", "wait 0.2");
        List<MahjongTile> hint = new List<MahjongTile>(MahjongTile.m_lstHintingTile);
        Assert.Equal(2, hint.Count);
        Assert.Equal(hint[0].tileType, hint[1].tileType);
        Assert.True(hint[0].isOpen && hint[1].isOpen);
        Assert.True(hint[0].currentPosition.y > hint[0].basePosition.y);
        Assert.Equal(1, Board().boardData.hintCount);

        List<MahjongTile> pair = FreePair();
        MatchPair();
        Run("click Undo", "wait 2");
        Assert.Equal(6, Board().m_lstTiles.Count);
        Assert.True(pair.TrueForAll(t => Board().m_lstTiles.Contains(t) && !t.isDead && AtRest(t)));
        // The undo took the score back to 0, and with no combo left the drain stops there.
        Assert.Equal(0f, Board().boardData.gageRatio);
        Assert.Equal(1, Board().boardData.undoCount);

        List<MahjongTile> old = new List<MahjongTile>(Board().m_lstTiles);
        Run("click Restart", "wait 6");
        Assert.Equal(6, Board().m_lstTiles.Count);
        Assert.True(Board().m_lstTiles.TrueForAll(t => !old.Contains(t) && AtRest(t)));
        Assert.Equal(0, Board().boardData.undoCount);
    }

    [Fact]
    public void ShuffleMovesTilesAndTheBoardStaysClearable()
    {
        StartGame();
        ChooseLevel(3);
        Dictionary<MahjongTile, string> places = new Dictionary<MahjongTile, string>();
        Board().m_lstTiles.ForEach(t => places[t] = Place(t));
        Run("click Control", "wait 1", "click Shuffle", "wait 4");
        Assert.Equal(1, Board().boardData.shuffleCount);
        Assert.Contains(Board().m_lstTiles, t => places[t] != Place(t));
        Assert.True(Board().m_lstTiles.TrueForAll(AtRest));
        ClearBoard();
    }

    [Fact]
    public void HighlightDimsBlockedTiles()
    {
        StartGame();
        MahjongTile blocked = Board().m_lstTiles.Find(t => !t.isOpen);
        MahjongTile free = OpenTiles()[0];
        Assert.Equal(ColorOf(free).r, ColorOf(blocked).r, 2);
        Run("click Highlight", "wait 1");
        Assert.True(Board().tileHighlightOn);
        Assert.True(ColorOf(blocked).r < ColorOf(free).r - 0.3f);
    }

    [Fact]
    public void NoMoveShowsTheNoticeThenReshuffles()
    {
        StartGame();
        MatchIntoNoMove();
        Assert.Contains("text \"No More Move!\"", Show());
        Assert.Equal(0, Board().boardData.shuffleCount);
        Run("wait 3");
        Assert.Equal(1, Board().boardData.shuffleCount);
    }

    [Fact]
    public void NoMovePopupShufflesRestartsAndGoesToMenu()
    {
        GameOption.GetInstance().useAutoReshuffle = false;
        StartGame();
        MatchIntoNoMove();
        Assert.StartsWith("forms GameForm NoMoreMovePopup", Show());
        Run("wait 1", "click Shuffle", "wait 3");
        Assert.StartsWith("forms GameForm\n", Show());
        Assert.Equal(1, Board().boardData.shuffleCount);

        MatchIntoNoMove();
        List<MahjongTile> old = new List<MahjongTile>(Board().m_lstTiles);
        Run("wait 1", "click Restart", "wait 6");
        Assert.Equal(6, Board().m_lstTiles.Count);
        Assert.DoesNotContain(old[0], Board().m_lstTiles);

        MatchIntoNoMove();
        Run("wait 1", "click GotoMenu", "wait 4");
        Assert.StartsWith("forms TitleForm", Show());
    }

    [Fact]
    public void ResultPopupNextRestartAndMainMenu()
    {
        StartGame();
        ClearBoard();
        Assert.StartsWith("forms GameForm ResultPopup", Show());
        Run("click Next", "wait 5");
        Assert.Equal(1, GameDB.GetInstance().playingLevel);
        Assert.Equal(12, Board().m_lstTiles.Count);

        ChooseLevel(0);
        ClearBoard();
        Run("click Restart", "wait 5");
        Assert.Equal(0, GameDB.GetInstance().playingLevel);
        Assert.Equal(6, Board().m_lstTiles.Count);

        ClearBoard();
        Run("click MainMenu", "wait 4");
        Assert.StartsWith("forms TitleForm", Show());
    }

    [Fact]
    public void GameIsSavedAfterAMatchAndContinueResumesIt()
    {
        StartGame();
        MatchPair();
        List<string> tiles = new List<string>();
        Board().m_lstTiles.ForEach(t => tiles.Add(t.tileType + "@" + Place(t)));
        int nScore = Board().boardData.currentScore;
        Run("click Menu", "wait 1", "click Home", "wait 4");
        Assert.StartsWith("forms TitleForm", Show());
        Run("click Continue", "wait 6");
        List<string> resumed = new List<string>();
        Board().m_lstTiles.ForEach(t => resumed.Add(t.tileType + "@" + Place(t)));
        tiles.Sort();
        resumed.Sort();
        Assert.Equal(tiles, resumed);
        Assert.Equal(nScore, Board().boardData.currentScore);
        // The pair matched before the save can still be undone.
        Run("click Control", "wait 1", "click Undo", "wait 1.5");
        Assert.Equal(tiles.Count + 2, Board().m_lstTiles.Count);
    }

    [Fact]
    public void BackgroundOptionChangesTheGameBackground()
    {
        StartGame();
        Run("click Menu", "wait 1", "click Option", "wait 1", "click Background1", "wait 0.5", "click Back", "wait 1");
        Assert.Contains("Background sprite Background1", Show());
    }
    #endregion

    #region Rules
    /// <summary>
    /// A saved board of a hand-made layout, resumed through Continue: a tile is free with nothing on it
    /// (half a tile over counts) and one long side open (half a tile up or down still blocks; a full
    /// tile does not).
    /// </summary>
    [Fact]
    public void FreeTileRuleOnABoardFromALayout()
    {
        ResumeLayout("0,0,0", "2,0,0", "4,0,0", "1,0,1", "6,1,0", "8,2,0", "0,2,0", "2,2,0");
        List<string> free = new List<string>();
        OpenTiles().ForEach(t => free.Add(Place(t)));
        free.Sort();
        Assert.Equal(new[] { "0,2,0", "1,0,1", "2,2,0", "8,2,0" }, free);
    }

    /// <summary>
    /// With one open tile left after a match, the game matches it with its partner lying under it.
    /// </summary>
    [Fact]
    public void LoneOpenTileIsMatchedWithItsPartner()
    {
        ResumeLayout("0,0,1", "0,0,0", "6,0,0", "8,0,0");
        Tap(At(6, 0, 0));
        Tap(At(8, 0, 0));
        Run("wait 3");
        Assert.Empty(Board().m_lstTiles);
    }

    /// <summary>
    /// The last two pairs matched one right after the other: both reports are scored before the clear.
    /// </summary>
    [Fact]
    public void LastTwoPairsMatchedTogetherAreBothScored()
    {
        ResumeLayout("0,0,0", "4,0,0", "0,4,0", "4,4,0");
        List<MahjongTile> tiles = new List<MahjongTile>(Board().m_lstTiles);
        tiles.ForEach(Tap);
        Run("wait 3");
        Assert.IsType<ResultPopup>(TopForm());
        Assert.Equal(2, tiles.FindAll(t => t.tileData.m_nMatchScore > 0).Count);
    }

    /// <summary>
    /// The same, with the buried partner still shaking from a touch when the match ends.
    /// </summary>
    [Fact]
    public void LoneOpenTileIsMatchedEvenWhileItsPartnerShakes()
    {
        ResumeLayout("0,0,1", "0,0,0", "6,0,0", "8,0,0");
        MahjongTile buried = At(0, 0, 0);
        Tap(At(6, 0, 0));
        Tap(At(8, 0, 0));
        Run("wait 0.9");
        TapAt(buried.basePosition + new Vector3(-40, -50, 0));
        Assert.Equal(buried.m_stateSideUnMatching, buried.m_fsm.topState);
        Run("wait 3");
        Assert.Empty(Board().m_lstTiles);
    }

    /// <summary>
    /// Whether the tiles left can be cleared, trying each free pair of one type in turn (through the
    /// board's own free rule); sets of tiles found stuck are not tried again.
    /// </summary>
    static bool Clearable(GameBoard board, List<MahjongTile> all, HashSet<ulong> stuck)
    {
        ulong nKey = 0;
        board.m_lstTiles.ForEach(t => nKey |= 1UL << all.IndexOf(t));
        if (nKey == 0) return true;
        if (stuck.Contains(nKey)) return false;
        List<MahjongTile> free = new List<MahjongTile>();
        board.GatherMatchingTiles(free);
        foreach (MahjongTile a in free)
        {
            foreach (MahjongTile b in free.FindAll(t => all.IndexOf(t) > all.IndexOf(a) && t.tileType == a.tileType))
            {
                List<MahjongTile> left = new List<MahjongTile>(board.m_lstTiles);
                board.m_lstTiles.Remove(a);
                board.m_lstTiles.Remove(b);
                bool bCleared = Clearable(board, all, stuck);
                board.m_lstTiles.Clear();
                board.m_lstTiles.AddRange(left);
                if (bCleared) return true;
            }
        }
        stuck.Add(nKey);
        return false;
    }

    /// <summary>
    /// Every layout, dealt a few times, can be cleared; yet each kind comes as four tiles, so matching
    /// free pairs in random order through PickTile runs out of moves on some deals.
    /// </summary>
    [Fact]
    public void EveryDealClearsButRandomPlayCanRunOutOfMoves()
    {
        GameBoard board = (GameBoard)Object.Instantiate(ResourceManager.GetInstance().m_gameBoard);
        int nStuck = 0;
        for (int nCategory = 0; nCategory < GameDB.GetInstance().categoryCount; nCategory++)
        {
            for (int nLevel = 0; nLevel < GameDB.GetInstance().GetLayoutCount(nCategory); nLevel++)
            {
                for (int nDeal = 0; nDeal < 5; nDeal++)
                {
                    GameDB.GetInstance().playingCategory = nCategory;
                    GameDB.GetInstance().playingLevel = nLevel;
                    board.CreateNewBoard();
                    Run("wait 0.02");
                    Assert.True(Clearable(board, new List<MahjongTile>(board.m_lstTiles), new HashSet<ulong>()));
                    List<MahjongTile> lst = new List<MahjongTile>();
                    for (board.GatherMatchingTiles(lst); lst.Count > 0; board.GatherMatchingTiles(lst))
                    {
                        MahjongTile tile = lst[Random.Range(0, lst.Count)];
                        MahjongTile partner = lst.Find(t => t != tile && t.tileType == tile.tileType);
                        board.PickTile(tile.basePosition.x, tile.basePosition.y);
                        board.PickTile(partner.basePosition.x, partner.basePosition.y);
                        lst.Clear();
                    }
                    if (board.m_lstTiles.Count > 0) nStuck++;
                }
            }
        }
        Assert.True(nStuck > 0);
    }
    #endregion
}
