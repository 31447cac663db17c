using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Frames the board on the screen by placing and scaling the board under its form, which sits at the
/// screen centre.
/// </summary>
public class GameCamera : IUpdateAble
{
	#region Constant
	private const float MarginX = 100.0f;		// screen pixels kept free left and right for the menus
	private const float MarginY = 40.0f;		// and at the top and bottom
	private const float MaxScale = 1.5f;
	private const float MoveSpeed = 5.0f;		// part of the gap closed per second
	#endregion

	#region Variable
	private GameBoard	m_gameBoard;
	private Vector3		m_vCenter = new Vector3();
	private Vector3		m_vScale = new Vector3(1.0f, 1.0f, 1.0f);
	private Vector3		m_vTargetCenter = new Vector3();
	private Vector3		m_vTargetScale = new Vector3(1.0f, 1.0f, 1.0f);
	#endregion

	public GameCamera(GameBoard gameBoard)
	{
		m_gameBoard = gameBoard;
	}

	#region Property
	/// <summary>
	/// The board-local point shown at the screen centre.
	/// </summary>
	public Vector3 cameraCenter
	{
		get { return m_vCenter; }
	}

	/// <summary>
	/// Screen pixels per board unit, in x and y.
	/// </summary>
	public Vector3 cameraScale
	{
		get { return m_vScale; }
	}
	#endregion

	/// <summary>
	/// Aims at the tile faces of the whole layout, or with auto zoom-in (and bWholeLayout false) at the
	/// tiles left. Without bSmooth the board is placed there at once.
	/// </summary>
	public void SetTargetTransform(bool bSmooth, bool bWholeLayout)
	{
		List<Vector3> lstPositions = new List<Vector3>();
		if (bWholeLayout == false && GameOption.GetInstance().useAutoZoomIn && m_gameBoard.m_lstTiles.Count > 0)
		{
			for (int i = 0; i < m_gameBoard.m_lstTiles.Count; i++)
			{
				lstPositions.Add(m_gameBoard.m_lstTiles[i].basePosition);
			}
		}
		else
		{
			List<BoardPos> lstPlaces = m_gameBoard.boardData.m_layoutData.m_lstBoardPos;
			for (int i = 0; i < lstPlaces.Count; i++)
			{
				lstPositions.Add(GameBoard.GetBasePosition(lstPlaces[i]));
			}
		}

		Vector2 vMin = new Vector2(float.MaxValue, float.MaxValue);
		Vector2 vMax = new Vector2(float.MinValue, float.MinValue);
		for (int i = 0; i < lstPositions.Count; i++)
		{
			vMin.x = Mathf.Min(vMin.x, lstPositions[i].x - GameBoard.HalfTileWidth);
			vMin.y = Mathf.Min(vMin.y, lstPositions[i].y - GameBoard.HalfTileHeight);
			vMax.x = Mathf.Max(vMax.x, lstPositions[i].x + GameBoard.HalfTileWidth);
			vMax.y = Mathf.Max(vMax.y, lstPositions[i].y + GameBoard.HalfTileHeight);
		}

		float fScale = MaxScale;
		if (lstPositions.Count > 0)
		{
			fScale = Mathf.Min(fScale, (ScreenInfo.GetInstance().screenWidth - MarginX * 2.0f) / (vMax.x - vMin.x));
			fScale = Mathf.Min(fScale, (ScreenInfo.GetInstance().screenHeight - MarginY * 2.0f) / (vMax.y - vMin.y));
			m_vTargetCenter = new Vector3((vMin.x + vMax.x) / 2.0f, (vMin.y + vMax.y) / 2.0f, 0.0f);
		}
		m_vTargetScale = new Vector3(fScale, fScale, 1.0f);

		if (bSmooth == false)
		{
			m_vCenter = m_vTargetCenter;
			m_vScale = m_vTargetScale;
			PlaceBoard();
		}
	}

	/// <summary>
	/// Eases toward the target, closing a part of the gap each frame, and places the board.
	/// </summary>
	public void GameUpdate(float fDTime)
	{
		float fRatio = Mathf.Min(1.0f, fDTime * MoveSpeed);
		m_vCenter += (m_vTargetCenter - m_vCenter) * fRatio;
		m_vScale += (m_vTargetScale - m_vScale) * fRatio;
		PlaceBoard();
	}

	/// <summary>
	/// The board's parent is at the screen centre, so the centre point lands there.
	/// </summary>
	private void PlaceBoard()
	{
		m_gameBoard.transform.localScale = m_vScale;
		m_gameBoard.transform.localPosition = new Vector3(-m_vCenter.x * m_vScale.x, -m_vCenter.y * m_vScale.y, 0.0f);
	}
}
