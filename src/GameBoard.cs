using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// The board: the tiles of one layout, their deal, picks, matches, hints, shuffles and undos.
/// </summary>
public class GameBoard : MonoBehaviour, IUpdateAble
{
	#region Constant
	// A tile face is two half tiles wide (84) and high (104). Layout y grows downward, board y upward.
	public const float HalfTileWidth = 42.0f;
	public const float HalfTileHeight = 52.0f;
	// Each layer sits a little right, up and nearer the camera.
	public const float LayerShiftX = 6.0f;
	public const float LayerShiftY = 8.0f;
	public const float LayerShiftZ = -1.0f;

	private const int MaxDealTry = 100;
	#endregion

	#region Variable
	public GameMediator			m_game;
	public Vector4				m_vTintColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
	public List<MahjongTile>	m_lstTiles = new List<MahjongTile>();			// tiles still on the board

	private List<MahjongTile>	m_lstAllTiles = new List<MahjongTile>();		// every tile object, dead ones too
	private BoardData			m_boardData = null;
	private int					m_nLayoutHeight = 1;
	private bool				m_bSpriteOrderDirty = false;
	private bool				m_bRemainMatchPending = false;					// MatchingRemainTiles waits for a shaking tile
	#endregion

	#region Property
	public BoardData boardData
	{
		get { return m_boardData; }
	}

	public bool tileHighlightOn
	{
		get { return m_boardData.m_bTileHighlightOn; }
	}

	/// <summary>
	/// Number of layers of the layout, at least 1.
	/// </summary>
	public int layoutHeight
	{
		get { return m_nLayoutHeight; }
	}
	#endregion

	#region Position
	public static Vector3 GetTileBasePosition(MahjongTile tile)
	{
		return GetBasePosition(tile.boardPos);
	}

	/// <summary>
	/// Face centre of a tile covering x..x+1, y..y+1 of the half-tile grid on layer h.
	/// </summary>
	public static Vector3 GetBasePosition(BoardPos pos)
	{
		return new Vector3((pos.x + 1) * HalfTileWidth + pos.h * LayerShiftX,
			-(pos.y + 1) * HalfTileHeight + pos.h * LayerShiftY,
			pos.h * LayerShiftZ);
	}
	#endregion

	#region Create
	/// <summary>
	/// A new board of GameDB's playing level, dealt so that it can be cleared.
	/// </summary>
	public void CreateNewBoard()
	{
		ClearBoard();

		int nCategory = GameDB.GetInstance().playingCategory;
		int nLevel = GameDB.GetInstance().playingLevel;
		m_boardData = new BoardData();
		m_boardData.m_nCategoryIndex = nCategory;
		m_boardData.m_nLevelIndex = nLevel;
		m_boardData.m_layoutData = GameDB.GetInstance().GetLayoutData(nCategory, nLevel);
		m_boardData.m_bTileHighlightOn = GameOption.GetInstance().useDefaultHighlight;
		SetLayoutHeight();

		// Each new board draws the set used while the tile option is random.
		GameOption.GetInstance().randomTileIndex = UnityEngine.Random.Range(1, GameOption.TileSetCount + 1);
		ResourceManager.GetInstance().LoadTileSprites();

		// Pairs take the kinds (plain 0..34, flower, season) two at a time from a random order, so each kind
		// comes as four tiles, as in a mahjong set; flowers and seasons get their sub types in Create.
		List<BoardPos> lstPlaces = m_boardData.m_layoutData.m_lstBoardPos;
		int nPairCount = lstPlaces.Count / 2;
		List<int> lstKinds = new List<int>();
		for (int i = 0; i <= (int)InBoardTile.TileType.tile_season; i++)
		{
			lstKinds.Add(i);
		}
		Shuffle(lstKinds);

		List<int> lstTypes = new List<int>();
		for (int i = 0; i < nPairCount; i++)
		{
			lstTypes.Add(lstKinds[(i / 2) % lstKinds.Count]);
			lstTypes.Add(lstKinds[(i / 2) % lstKinds.Count]);
		}
		Shuffle(lstTypes);

		for (int i = 0; i < lstPlaces.Count; i++)
		{
			MahjongTile tile = AddTile();
			tile.Create(this, new MahjongTile.TileData(lstPlaces[i].x, lstPlaces[i].y, lstPlaces[i].h, lstTypes[i], false));
			m_lstTiles.Add(tile);
		}

		// A layout that cannot be dealt clearable keeps the random order.
		DealTiles();

		// The full gauge is a perfect play's score: 20·17 a pair (BaseMatchPoint · GagePerfectMutiplyValue).
		// Stars come at 1/4, 2/4 and 3/4 of it.
		m_boardData.m_nMaxScore = nPairCount * BoardData.BaseMatchPoint * BoardData.GagePerfectMutiplyValue;
		for (int i = 0; i < m_boardData.m_nStarScore.Length; i++)
		{
			m_boardData.m_nStarScore[i] = m_boardData.m_nMaxScore * (i + 1) / 4;
		}

		ModifyTileOpenFlag();
	}

	/// <summary>
	/// The board saved by SaveToFile; it also becomes GameDB's playing level. Dead tiles stay off the board.
	/// </summary>
	public void CreateBoardFromSaveFile(BinaryFormatter bf, FileStream file)
	{
		ClearBoard();

		m_boardData = (BoardData)bf.Deserialize(file);
		GameDB.GetInstance().playingCategory = m_boardData.m_nCategoryIndex;
		GameDB.GetInstance().playingLevel = m_boardData.m_nLevelIndex;
		SetLayoutHeight();

		for (int i = 0; i < m_boardData.m_tileDataArray.Length; i++)
		{
			MahjongTile tile = AddTile();
			tile.CreateFromFile(this, m_boardData.m_tileDataArray[i]);
			if (m_boardData.m_tileDataArray[i].m_bDead == false)
			{
				m_lstTiles.Add(tile);
			}
		}

		ModifyTileOpenFlag();
	}

	/// <summary>
	/// Saves the board data with every tile's data, the dead tiles last in the order they died, so a
	/// loaded board can still undo them.
	/// </summary>
	public void SaveToFile(BinaryFormatter bf, FileStream file)
	{
		List<MahjongTile> lstSaved = m_lstAllTiles.FindAll(t => MahjongTile.m_lstDeadTile.Contains(t) == false);
		lstSaved.AddRange(MahjongTile.m_lstDeadTile);
		m_boardData.m_tileDataArray = new MahjongTile.TileData[lstSaved.Count];
		for (int i = 0; i < lstSaved.Count; i++)
		{
			m_boardData.m_tileDataArray[i] = lstSaved[i].tileData;
		}

		bf.Serialize(file, m_boardData);
	}

	private void ClearBoard()
	{
		// The tile lists are static and outlive the old tiles.
		MahjongTile.ResetStaticVariable();

		for (int i = 0; i < m_lstAllTiles.Count; i++)
		{
			GameUtil.DestroyObject(m_lstAllTiles[i].gameObject);
		}
		m_lstAllTiles.Clear();
		m_lstTiles.Clear();
		m_bRemainMatchPending = false;
	}

	private MahjongTile AddTile()
	{
		MahjongTile tile = UnityEngine.Object.Instantiate(ResourceManager.GetInstance().m_mahjongTile);
		GameUtil.TransformSetParent(transform, tile.transform);
		m_lstAllTiles.Add(tile);
		return tile;
	}

	private void SetLayoutHeight()
	{
		m_nLayoutHeight = 1;
		List<BoardPos> lstPlaces = m_boardData.m_layoutData.m_lstBoardPos;
		for (int i = 0; i < lstPlaces.Count; i++)
		{
			m_nLayoutHeight = Mathf.Max(m_nLayoutHeight, lstPlaces[i].h + 1);
		}
	}

	/// <summary>
	/// Moves the tiles on the board over their own places so the board can be cleared. Places are taken
	/// two free ones at a time, as a player would remove them, and each two get the next pair of one type;
	/// testOpen marks the places not dealt yet. A dead end starts over. New places go through nextBoardPos.
	/// </summary>
	private bool DealTiles()
	{
		List<MahjongTile> lstPairs = new List<MahjongTile>(m_lstTiles);
		lstPairs.Sort((a, b) => a.tileType.CompareTo(b.tileType));
		List<int> lstPairOrder = new List<int>();
		for (int i = 0; i < lstPairs.Count / 2; i++)
		{
			lstPairOrder.Add(i);
		}

		for (int nTry = 0; nTry < MaxDealTry; nTry++)
		{
			Shuffle(lstPairOrder);
			for (int i = 0; i < m_lstTiles.Count; i++)
			{
				m_lstTiles[i].testOpen = true;
			}

			int nPair = 0;
			for (; nPair < lstPairOrder.Count; nPair++)
			{
				List<MahjongTile> lstFree = m_lstTiles.FindAll(t => t.testOpen && IsFree(t, true));
				if (lstFree.Count < 2)
				{
					break;
				}

				MahjongTile placeA = lstFree[UnityEngine.Random.Range(0, lstFree.Count)];
				lstFree.Remove(placeA);
				MahjongTile placeB = lstFree[UnityEngine.Random.Range(0, lstFree.Count)];
				placeA.testOpen = false;
				placeB.testOpen = false;
				lstPairs[lstPairOrder[nPair] * 2].nextBoardPos = placeA.boardPos;
				lstPairs[lstPairOrder[nPair] * 2 + 1].nextBoardPos = placeB.boardPos;
			}

			if (nPair == lstPairOrder.Count)
			{
				for (int i = 0; i < m_lstTiles.Count; i++)
				{
					m_lstTiles[i].boardPos = m_lstTiles[i].nextBoardPos;
				}
				return true;
			}
		}
		return false;
	}

	private static void Shuffle<T>(List<T> lst)
	{
		for (int i = lst.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T tmp = lst[i];
			lst[i] = lst[j];
			lst[j] = tmp;
		}
	}
	#endregion

	#region Update
	/// <summary>
	/// Updates every tile, also those matching or coming back.
	/// </summary>
	public void GameUpdate(float fDTime)
	{
		for (int i = 0; i < m_lstAllTiles.Count; i++)
		{
			m_lstAllTiles[i].GameUpdate(fDTime);
		}
		ApplySpriteOrder();

		// Asked again once the shake is over, if one open tile is still all that is left.
		if (m_bRemainMatchPending)
		{
			m_bRemainMatchPending = false;
			if (GetOpenedTileCount() == 1)
			{
				MatchingRemainTiles();
			}
		}
	}

	public void UpdateTileColor(float fDTime)
	{
		for (int i = 0; i < m_lstAllTiles.Count; i++)
		{
			m_lstAllTiles[i].UpdateTileColor(fDTime);
		}
	}

	public void ScoreUpdate(float fDTime)
	{
		m_boardData.Update(fDTime);
	}

	/// <summary>
	/// Sets isOpen on every tile on the board and asks for a new draw order.
	/// </summary>
	public void ModifyTileOpenFlag()
	{
		for (int i = 0; i < m_lstTiles.Count; i++)
		{
			m_lstTiles[i].isOpen = IsFree(m_lstTiles[i], false);
		}
		m_bSpriteOrderDirty = true;
		ApplySpriteOrder();
	}

	/// <summary>
	/// Higher layers draw above lower ones, then lower rows and right columns above (a face's side lies
	/// right and below it). Orders go two apart so a tile's hint mark or pick particle (+1) stays under the
	/// next tile. spriteOrder needs the tile's Start, so this waits until every tile has started.
	/// </summary>
	private void ApplySpriteOrder()
	{
		if (m_bSpriteOrderDirty == false)
		{
			return;
		}

		for (int i = 0; i < m_lstTiles.Count; i++)
		{
			if (m_lstTiles[i].m_fsm.topState == null)
			{
				return;
			}
		}

		List<MahjongTile> lstSorted = new List<MahjongTile>(m_lstTiles);
		lstSorted.Sort((a, b) =>
		{
			if (a.boardPos.h != b.boardPos.h) return a.boardPos.h.CompareTo(b.boardPos.h);
			if (a.boardPos.y != b.boardPos.y) return a.boardPos.y.CompareTo(b.boardPos.y);
			return a.boardPos.x.CompareTo(b.boardPos.x);
		});
		for (int i = 0; i < lstSorted.Count; i++)
		{
			lstSorted[i].spriteOrder = i * 2;
		}
		m_bSpriteOrderDirty = false;
	}
	#endregion

	#region Play
	/// <summary>
	/// A tile is free with nothing on it and its left or right side open. With bTestOnly only tiles
	/// still marked testOpen count.
	/// </summary>
	private bool IsFree(MahjongTile tile, bool bTestOnly)
	{
		BoardPos pos = tile.boardPos;
		bool bLeftBlocked = false;
		bool bRightBlocked = false;

		for (int i = 0; i < m_lstTiles.Count; i++)
		{
			MahjongTile other = m_lstTiles[i];
			if (other == tile || (bTestOnly && other.testOpen == false))
			{
				continue;
			}

			BoardPos otherPos = other.boardPos;
			if (Mathf.Abs(otherPos.y - pos.y) >= 2)
			{
				continue;
			}

			int dx = otherPos.x - pos.x;
			if (otherPos.h > pos.h && Mathf.Abs(dx) < 2)
			{
				return false;
			}
			if (otherPos.h == pos.h)
			{
				if (dx == -2) bLeftBlocked = true;
				if (dx == 2) bRightBlocked = true;
			}
		}

		return (bLeftBlocked && bRightBlocked) == false;
	}

	/// <summary>
	/// A touch at a board-local point: the uppermost tile whose face holds it is picked, matched with the
	/// picked one, cancelled when it is the picked one, or shaken when blocked or of another type.
	/// </summary>
	public void PickTile(float x, float y)
	{
		MahjongTile tile = null;
		for (int i = 0; i < m_lstTiles.Count; i++)
		{
			Vector3 vPos = m_lstTiles[i].basePosition;
			if (Mathf.Abs(x - vPos.x) <= HalfTileWidth && Mathf.Abs(y - vPos.y) <= HalfTileHeight)
			{
				if (tile == null || m_lstTiles[i].boardPos.h > tile.boardPos.h)
				{
					tile = m_lstTiles[i];
				}
			}
		}

		if (tile == null || tile.isPickEnable == false)
		{
			return;
		}

		if (IsFree(tile, false) == false)
		{
			tile.HandleMessage(GameMsg.Create(MsgID.GameMsg_InvalidSideTilePick));
			return;
		}

		MahjongTile pickedTile = (MahjongTile.m_lstPickedTile.Count > 0) ? MahjongTile.m_lstPickedTile[0] : null;
		if (pickedTile == null)
		{
			tile.HandleMessage(GameMsg.Create(MsgID.GameMsg_TilePick));
		}
		else if (pickedTile == tile)
		{
			tile.HandleMessage(GameMsg.Create(MsgID.GameMsg_CancelPick));
		}
		else if (pickedTile.tileType == tile.tileType)
		{
			MatchPair(pickedTile, tile);
		}
		else
		{
			tile.HandleMessage(GameMsg.Create(MsgID.GameMsg_InvalidTilePick));
		}
	}

	/// <summary>
	/// The pair leaves the board; its tiles die into MahjongTile.m_lstDeadTile, the undo history. The flag
	/// (report the match) goes to the tile updated later, so both are dead when GameMediator checks
	/// m_lstMatchingTile on the report.
	/// </summary>
	private void MatchPair(MahjongTile tileA, MahjongTile tileB)
	{
		if (m_lstAllTiles.IndexOf(tileA) < m_lstAllTiles.IndexOf(tileB))
		{
			GameUtil.Swap(ref tileA, ref tileB);
		}

		m_lstTiles.Remove(tileA);
		m_lstTiles.Remove(tileB);

		tileA.HandleMessage(GameMsg.Create(MsgID.GameMsg_TileMatch).SetBooleanParam(true).SetObject(tileB));
		tileB.HandleMessage(GameMsg.Create(MsgID.GameMsg_TileMatch).SetBooleanParam(false).SetObject(tileA));

		SendToListedTiles(MahjongTile.m_lstHintingTile, MsgID.GameMsg_OtherTileMatch);
		ModifyTileOpenFlag();
	}

	private void SendToListedTiles(List<MahjongTile> lstTiles, MsgID msgID)
	{
		// A copy, since the tiles leave the list as they change state.
		List<MahjongTile> lstCopy = new List<MahjongTile>(lstTiles);
		for (int i = 0; i < lstCopy.Count; i++)
		{
			lstCopy[i].HandleMessage(GameMsg.Create(msgID));
		}
	}

	public void CancelTilePick()
	{
		SendToListedTiles(MahjongTile.m_lstPickedTile, MsgID.GameMsg_CancelPick);
	}

	/// <summary>
	/// Free tiles that have a free partner of their type. testOpen holds each tile's free state meanwhile.
	/// </summary>
	public void GatherMatchingTiles(List<MahjongTile> lstMatchingTiles)
	{
		for (int i = 0; i < m_lstTiles.Count; i++)
		{
			m_lstTiles[i].testOpen = IsFree(m_lstTiles[i], false);
		}

		for (int i = 0; i < m_lstTiles.Count; i++)
		{
			MahjongTile tile = m_lstTiles[i];
			if (tile.testOpen && m_lstTiles.Exists(t => t != tile && t.testOpen && t.tileType == tile.tileType))
			{
				lstMatchingTiles.Add(tile);
			}
		}
	}

	public int GetOpenedTileCount()
	{
		return m_lstTiles.FindAll(t => IsFree(t, false)).Count;
	}

	/// <summary>
	/// With one open tile left, it is matched with the uppermost other tile of its type; GameMediator asks
	/// again after each pair.
	/// </summary>
	public void MatchingRemainTiles()
	{
		MahjongTile openTile = m_lstTiles.Find(t => IsFree(t, false));
		MahjongTile partner = null;
		for (int i = 0; i < m_lstTiles.Count; i++)
		{
			MahjongTile tile = m_lstTiles[i];
			if (tile != openTile && tile.tileType == openTile.tileType && (partner == null || tile.boardPos.h > partner.boardPos.h))
			{
				partner = tile;
			}
		}

		// A tile still shaking from a pick cannot take the match message; GameUpdate asks again.
		if (openTile.isPickEnable == false || partner.isPickEnable == false)
		{
			m_bRemainMatchPending = true;
			return;
		}

		CancelTilePick();
		MatchPair(openTile, partner);
	}

	/// <summary>
	/// Shows a free matching pair, one hint at a time.
	/// </summary>
	public void HintTile()
	{
		if (MahjongTile.m_lstHintingTile.Count > 0)
		{
			return;
		}

		List<MahjongTile> lstMatchingTiles = new List<MahjongTile>();
		GatherMatchingTiles(lstMatchingTiles);
		if (lstMatchingTiles.Count == 0)
		{
			return;
		}

		MahjongTile tileA = lstMatchingTiles[UnityEngine.Random.Range(0, lstMatchingTiles.Count)];
		MahjongTile tileB = lstMatchingTiles.Find(t => t != tileA && t.tileType == tileA.tileType);
		tileA.HandleMessage(GameMsg.Create(MsgID.GameMsg_Hinting));
		tileB.HandleMessage(GameMsg.Create(MsgID.GameMsg_Hinting));
		m_boardData.AddHintCount();
	}

	/// <summary>
	/// Two tiles are one pair, so a shuffle needs more.
	/// </summary>
	public bool IsShuffleEnable()
	{
		return m_lstTiles.Count > 2;
	}

	/// <summary>
	/// Deals the tiles on the board again over their own places; basePosition becomes the new place, which
	/// the shuffle animation moves to. False when no clearable deal is found.
	/// </summary>
	public bool ShuffleTiles()
	{
		// Hints end first, so a hinting tile is back at rest before it moves.
		SendToListedTiles(MahjongTile.m_lstHintingTile, MsgID.GameMsg_OtherTileMatch);
		m_bRemainMatchPending = false;
		return DealTiles();
	}

	public void IncreaseShuffleCount(bool bApplyGage)
	{
		m_boardData.AddShuffleCount(bApplyGage);
	}

	/// <summary>
	/// The last matched pair, the last two dead tiles, comes back and its match score is taken off. False
	/// when no tile has died since the deal or the last shuffle.
	/// </summary>
	public bool UndoTile()
	{
		List<MahjongTile> lstDead = MahjongTile.m_lstDeadTile;
		if (lstDead.Count < 2)
		{
			return false;
		}

		// GameMediator keeps the pair's score on the tile that reported the match.
		MahjongTile tileA = lstDead[lstDead.Count - 1];
		MahjongTile tileB = lstDead[lstDead.Count - 2];
		int nMatchScore = tileA.tileData.m_nMatchScore + tileB.tileData.m_nMatchScore;
		tileA.tileData.m_nMatchScore = 0;
		tileB.tileData.m_nMatchScore = 0;

		CancelTilePick();
		SendToListedTiles(MahjongTile.m_lstHintingTile, MsgID.GameMsg_OtherTileMatch);

		m_lstTiles.Add(tileA);
		m_lstTiles.Add(tileB);
		tileA.HandleMessage(GameMsg.Create(MsgID.GameMsg_UndoTile).SetBooleanParam(true));
		tileB.HandleMessage(GameMsg.Create(MsgID.GameMsg_UndoTile).SetBooleanParam(false));

		m_boardData.AddUndoCount(nMatchScore);
		ModifyTileOpenFlag();
		return true;
	}

	public void BroadcastMessageToAllTiles(GameMsg msg)
	{
		for (int i = 0; i < m_lstAllTiles.Count; i++)
		{
			m_lstAllTiles[i].HandleMessage(msg);
		}
	}
	#endregion
}
