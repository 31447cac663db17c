/*
 * Drives one mahjong tile through a per-tile state machine whose states are the nested classes:
 * normal, picked, matching, failed-match shakes, hinting, undo and dead. Outside code sends
 * GameMsg objects to HandleMessage, which handles sprite changes itself and hands every other
 * message to the fsm, so each state decides which messages move the tile on. GameUpdate advances
 * the active state, and UpdateTileColor eases the rendered color toward each state's target color
 * and hides or shows the object as alpha crosses zero. Static lists, shared by all tiles, record
 * which tiles are in each state because every state's Enter adds its owner and its Exit removes
 * it. Create or CreateFromFile must run before Unity calls Start, which reads the tile data to
 * pick the first state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 타일
/// </summary>
public class MahjongTile : MonoBehaviour, IUpdateAble, IMsgAble
{
	#region TileState
	/// <summary>
	/// 기본 상태
	/// </summary>
	public class StateNormal : IFsmState<MahjongTile>
	{
		/// <summary>
		/// Joins the shared normal list and returns the target color to plain white, clearing any
		/// tint a previous state set.
		/// </summary>
		public override void Enter(GameMsg msg)
		{
			m_lstNormalTile.Add(m_owner);

			m_owner.SetTargetColor(1.0f, 1.0f, 1.0f, 1.0f);
		}

		public override void Update(float fDTime)
		{
		}

		/// <summary>
		/// A normal tile can be picked, matched, refused or hinted; message ids not listed here are
		/// ignored while in this state.
		/// </summary>
		public override void HandleMessage(GameMsg msg)
		{
			switch (msg.m_id)
			{
				case MsgID.GameMsg_TilePick:
					m_owner.m_fsm.PopAndPushState(m_owner.m_statePicked);
					break;
				case MsgID.GameMsg_TileMatch:
					SoundManager.GetInstance().PlaySound(SoundIndex.TilePick);
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateMatching, msg);
					break;
				case MsgID.GameMsg_InvalidTilePick:
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateUnMatching);
					break;
				case MsgID.GameMsg_InvalidSideTilePick:
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateSideUnMatching);
					break;
				case MsgID.GameMsg_Hinting:
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateHinting);
					break;
			}
		}

		public override void Exit()
		{
			// Leaving by any transition removes the tile from the normal list, keeping the list
			// equal to the tiles currently in this state.
			m_lstNormalTile.Remove(m_owner);
		}
	}

	/// <summary>
	/// 선택 상태
	/// </summary>
	public class StatePicked : IFsmState<MahjongTile>
	{
		/// <summary>
		/// Looping highlight effect that lives only while the tile stays picked; null when no
		/// effect is alive.
		/// </summary>
		private ParticleSystem		m_pickParticleLoop = null;

		/// <summary>
		/// Gives the tile a cyan tint, spawns a one-shot burst and a looping effect, and plays the
		/// pick sound.
		/// </summary>
		public override void Enter(GameMsg msg)
		{
			m_lstPickedTile.Add(m_owner);

			m_owner.SetTargetColor(0.5f, 1.0f, 0.9f, 1.0f);

			// The burst is parented to the board, not the tile, so it stays where the tile was
			// picked even if the tile moves away.
			ParticleSystem pickParticle = UnityEngine.Object.Instantiate(ResourceManager.GetInstance().m_ptcTilePickOneShot);
			GameUtil.TransformSetParent(m_owner.m_gameBoard.transform, pickParticle.transform);
			pickParticle.transform.localPosition = m_owner.transform.localPosition;
			pickParticle.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

			// The loop is parented to the tile and sorted one above the tile's current order so it
			// draws on top of that tile.
			m_pickParticleLoop = UnityEngine.Object.Instantiate(ResourceManager.GetInstance().m_ptcTilePickLoop);
			GameUtil.TransformSetParent(m_owner.transform, m_pickParticleLoop.transform);
			m_pickParticleLoop.GetComponent<ParticleSystemRenderer>().sortingOrder = m_owner.spriteOrder + 1;

			// Simulating in board space keeps emitted particles moving with the board rather than
			// with the tile.
			ParticleSystem.MainModule pickParticleLoopMain = m_pickParticleLoop.main;
			pickParticleLoopMain.customSimulationSpace = m_owner.m_gameBoard.transform;

			SoundManager.GetInstance().PlaySound(SoundIndex.TilePick);
		}

		public override void Update(float fDTime)
		{
		}

		public override void HandleMessage(GameMsg msg)
		{
			switch (msg.m_id)
			{
				case MsgID.GameMsg_CancelPick:
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
					break;
				case MsgID.GameMsg_TileMatch:
					// The loop is destroyed and cleared before the switch, so the null check in
					// Exit finds nothing left to stop.
					UnityEngine.Object.Destroy(m_pickParticleLoop.gameObject);
					m_pickParticleLoop = null;
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateMatching, msg);
					break;
				case MsgID.GameMsg_Hinting:
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateHinting);
					break;
			}
		}

		public override void Exit()
		{
			m_lstPickedTile.Remove(m_owner);

			// Covers every other way out, such as cancel or hint, stopping the loop and destroying
			// its object.
			if (m_pickParticleLoop != null)
			{
				m_pickParticleLoop.Stop();
				UnityEngine.Object.Destroy(m_pickParticleLoop.gameObject);
				m_pickParticleLoop = null;
			}
		}
	}
	
	/// <summary>
	/// 매칭 상태
	/// </summary>
	public class StateMatching : IFsmState<MahjongTile>
	{
		private const float			AnimationTime = 0.7f;

		/// <summary>
		/// Set from the first bool parameter of the match message; only when true does this tile
		/// play the match sound and report completion.
		/// </summary>
		private bool				m_bMsgRequested = false;
		private MahjongTile			m_otherTile = null;
		private bool				m_bLeftTile = false;
		private float				m_fAnimationTime = 0.0f;
		/// <summary>
		/// Step 0 flies the tile along the curve; step 1 grows and fades it until alpha reaches
		/// zero.
		/// </summary>
		private int					m_nStep = 0;
		private ParticleSystem		m_ptcTail = null;

		private Vector2				m_vMatchPosition = new Vector2();
		/// <summary>
		/// The first two entries are the start and end points of the flight; the last two are
		/// horizontal vectors passed with them to GameUtil.HermiteSpline to shape the curve.
		/// </summary>
		private Vector2[]			m_vSplinePosition = new Vector2[4];

		public StateMatching()
		{
			for (int i = 0; i < 4; i++)
			{
				m_vSplinePosition[i] = new Vector3();
			}
		}

		/// <summary>
		/// Expects the match message to carry the partner tile as its object and the report flag as
		/// its first bool parameter.
		/// </summary>
		public override void Enter(GameMsg msg)
		{
			m_nStep = 0;
			m_lstMatchingTile.Add(m_owner);

			m_owner.SetTargetColor(1.0f, 1.0f, 1.0f, 1.0f);

			// Each tile of a pair gets its own message, so the flag decides which one speaks for
			// the pair.
			m_bMsgRequested = msg.m_bParam[0];
			m_otherTile = (MahjongTile)msg.m_object;
			// Adding 1000 lifts the renderer's order into the range the spriteOrder setter will
			// not overwrite, so the matching tile draws above the others. For example, order 35
			// becomes 1035. The renderer is written directly so the target order stays for undo.
			m_owner.m_compSpriteRenderer.sortingOrder += m_nDeadTileStartSpriteOrder;

			// Both tiles aim at the midpoint between them, shifted half a tile apart so they end
			// side by side.
			m_vMatchPosition = (m_owner.currentPosition + m_otherTile.currentPosition) / 2.0f;
			m_bLeftTile = false;
			// The tile with the smaller x counts as left; on equal x the higher tile counts as
			// left. For example, tiles at x 100 and 200 meet around 150, the left one at 150 minus
			// HalfTileWidth.
			if (m_owner.currentPosition.x < m_otherTile.currentPosition.x ||
				(m_owner.currentPosition.x == m_otherTile.currentPosition.x && m_owner.currentPosition.y > m_otherTile.currentPosition.y))
			{
				m_bLeftTile = true;
				m_vMatchPosition.x -= GameBoard.HalfTileWidth;
				m_vSplinePosition[0] = m_owner.currentPosition;
				m_vSplinePosition[1] = m_vMatchPosition;
				Vector2 vLength = m_vSplinePosition[0] - m_vSplinePosition[1];
				float fLength = vLength.magnitude;
				// The third vector's length equals the flight distance, and the fourth points the
				// opposite way with a fixed size of 1000, pointing the left tile's curve
				// differently from the right one's.
				m_vSplinePosition[2].Set(-fLength, 0);
				m_vSplinePosition[3].Set(1000.0f, 0.0f);
			}
			else
			{
				m_bLeftTile = false;
				m_vMatchPosition.x += GameBoard.HalfTileWidth;
				m_vSplinePosition[0] = m_owner.currentPosition;
				m_vSplinePosition[1] = m_vMatchPosition;
				Vector2 vLength = m_vSplinePosition[0] - m_vSplinePosition[1];
				float fLength = vLength.magnitude;
				m_vSplinePosition[2].Set(fLength, 0.0f);
				m_vSplinePosition[3].Set(-1000.0f, 0.0f);
			}

			m_fAnimationTime = 0.0f;

			m_ptcTail = UnityEngine.Object.Instantiate(ResourceManager.GetInstance().m_ptcTileTail);
			GameUtil.TransformSetParent(m_owner.m_gameBoard.transform, m_ptcTail.transform);
			// Order 999 puts the tail under any tile lifted by the 1000 offset but above tiles
			// drawn below 999.
			m_ptcTail.GetComponent<ParticleSystemRenderer>().sortingOrder = 999;
			m_ptcTail.transform.localPosition = m_owner.transform.localPosition;
			m_ptcTail.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		}

		/// <summary>
		/// Time only advances while still under the limit; the frame that crosses it snaps to the
		/// end point, and the next frame starts step 1.
		/// </summary>
		public override void Update(float fDTime)
		{
			if (m_nStep == 0)
			{
				// Entering step 1 sets target alpha to zero, spawns the burst and match effects at
				// the meeting point and stops the tail.
				if (m_fAnimationTime >= AnimationTime)
				{
					m_nStep++;
					m_owner.SetTargetColor(0.0f, 1.0f, 1.0f, 0.0f);

					ParticleSystem particle = UnityEngine.Object.Instantiate(ResourceManager.GetInstance().m_ptcTilePickOneShot);
					GameUtil.TransformSetParent(m_owner.m_gameBoard.transform, particle.transform);
					particle.transform.localPosition = m_owner.transform.localPosition;
					particle.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

					particle = UnityEngine.Object.Instantiate(ResourceManager.GetInstance().m_ptcMatch);
					GameUtil.TransformSetParent(m_owner.m_gameBoard.transform, particle.transform);
					particle.transform.localPosition = m_owner.transform.localPosition;

					DestroyTailParticle();

					if (m_bMsgRequested == true)
					{
						SoundManager.GetInstance().PlaySound(SoundIndex.TileMatch);
					}
				}
				else
				{
					m_fAnimationTime += fDTime;
					if (m_fAnimationTime >= AnimationTime)
					{
						// Snapping avoids overshoot when a large frame delta jumps past the end of
						// the curve.
						m_owner.currentPosition = m_vSplinePosition[1];
					}
					else
					{
						// Example: after 0.35 s the ratio is 0.5, so the tile is halfway along the
						// curve under the linear tween.
						float fPosRatio = m_fAnimationTime / AnimationTime;
						fPosRatio = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.LinearTween, fPosRatio, 0.0f, 1.0f, 1.0f);
						m_owner.currentPosition = GameUtil.HermiteSpline(m_vSplinePosition, fPosRatio);
					}

					// The tail is moved each frame to follow the tile, since it is parented to the
					// board.
					m_ptcTail.transform.localPosition = m_owner.transform.localPosition;
				}
			}
			else
			{
				// Waits until UpdateTileColor has faded the rendered alpha to zero; that method
				// snaps the last hundredth, so the comparison is reached.
				if (Mathf.Abs(m_owner.m_vFinalColor[3]) < Mathf.Epsilon)
				{
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateDead);

					if (m_bMsgRequested == true)
					{
						// Sent after the switch to dead, so listeners see the tile already in the
						// dead list.
						FormManager.GetInstance().HandleMessage(GameMsg.Create(MsgID.GameMsg_TileMatchCompleted).SetObject(m_owner));
					}
				}
				else
				{
					// Scale grows by frame time times 0.7 on each axis, so at 60 frames a second
					// the tile gains about 0.0117 scale per frame while it fades.
					m_owner.transform.localScale += new Vector3(fDTime * StateMatching.AnimationTime, fDTime * StateMatching.AnimationTime, fDTime * StateMatching.AnimationTime);
				}
			}
		}

		public override void HandleMessage(GameMsg msg)
		{
			switch (msg.m_id)
			{
				case MsgID.GameMsg_GameRestarted:
					break;
			}
		}

		public override void Exit()
		{
			m_lstMatchingTile.Remove(m_owner);

			m_otherTile = null;
			DestroyTailParticle();
		}

		/// <summary>
		/// The object is destroyed three seconds later so particles already emitted can finish
		/// instead of vanishing.
		/// </summary>
		private void DestroyTailParticle()
		{
			if (m_ptcTail != null)
			{
				m_ptcTail.Stop();
				UnityEngine.Object.Destroy(m_ptcTail.gameObject, 3.0f);
				m_ptcTail = null;
			}
		}
	}

	/// <summary>
	/// 매칭 실패(다른 타일이 선택되어있는 상태에서 타일을 선택함) 대기 상태
	/// </summary>
	public class StateUnMatching : IFsmState<MahjongTile>
	{
		private const float			AnimationTime = 0.5f;

		private float				m_fAnimationTime = 0.0f;
		private Vector2				m_vAddedPos = new Vector2();
		private float				m_fAngle = 0.0f;
		private float				m_fAniModifyTime = 0.0f;

		public override void Enter(GameMsg msg)
		{
			m_lstUnMatchingTile.Add(m_owner);

			// Reddish tint marks the refused pick, together with the fail sound.
			m_owner.SetTargetColor(1.0f, 0.6f, 0.6f, 1.0f);
			m_fAnimationTime = 0.0f;
			m_vAddedPos.Set(0.0f, 0.0f);
			m_fAngle = 0.0f;
			m_fAniModifyTime = 0.0f;

			SoundManager.GetInstance().PlaySound(SoundIndex.TileUnMatch);
		}

		/// <summary>
		/// Shakes the tile for half a second, then restores rotation and returns to normal.
		/// </summary>
		public override void Update(float fDTime)
		{
			m_fAnimationTime += fDTime;
			if (m_fAnimationTime >= StateUnMatching.AnimationTime)
			{
				m_owner.transform.localRotation = Quaternion.identity;
				m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
			}
			else
			{
				// Every 0.03 s a new random tilt within five degrees either way is chosen, giving
				// about sixteen jolts over the half second.
				m_fAniModifyTime -= fDTime;
				if (m_fAniModifyTime <= 0.0f)
				{
					m_fAniModifyTime = 0.03f;
					m_vAddedPos.x = UnityEngine.Random.Range(-2.0f, 2.0f);
					m_fAngle = UnityEngine.Random.Range(-5.0f, 5.0f);
				}

				m_owner.transform.localRotation = Quaternion.AngleAxis(m_fAngle, new Vector3(0, 0, 1));
			}
		}

		public override void HandleMessage(GameMsg msg)
		{
		}

		public override void Exit()
		{
			m_lstUnMatchingTile.Remove(m_owner);
		}
	}

	/// <summary>
	/// 좌우/상단 타일이 매칭되어있는 상태에서의 매칭 실패 대기 상태
	/// </summary>
	public class StateSideUnMatching : IFsmState<MahjongTile>
	{
		private const float			AnimationTime = 0.5f;

		private float				m_fAnimationTime = 0.0f;
		private Vector2				m_vAddedPos = new Vector2();
		private float				m_fAngle = 0.0f;
		private float				m_fAniModifyTime = 0.0f;

		public override void Enter(GameMsg msg)
		{
			m_lstSideUnMatchingTile.Add(m_owner);

			// The side variant keeps white, plays no sound and shakes more gently than the plain
			// refusal.
			m_owner.SetTargetColor(1.0f, 1.0f, 1.0f, 1.0f);
			m_fAnimationTime = 0.0f;
			m_vAddedPos.Set(0.0f, 0.0f);
			m_fAngle = 0.0f;
			m_fAniModifyTime = 0.0f;
		}

		public override void Update(float fDTime)
		{
			m_fAnimationTime += fDTime;
			if (m_fAnimationTime >= StateSideUnMatching.AnimationTime)
			{
				m_owner.transform.localRotation = Quaternion.identity;
				m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
			}
			else
			{
				m_fAniModifyTime -= fDTime;
				if (m_fAniModifyTime <= 0.0f)
				{
					// New tilt every 0.05 s within two degrees either way, about ten jolts in all.
					m_fAniModifyTime = 0.05f;
					m_vAddedPos.x = UnityEngine.Random.Range(-0.5f, 0.5f);
					m_fAngle = UnityEngine.Random.Range(-2.0f, 2.0f);
				}

				m_owner.transform.localRotation = Quaternion.AngleAxis(m_fAngle, new Vector3(0, 0, 1));
			}
		}

		public override void HandleMessage(GameMsg msg)
		{
		}

		public override void Exit()
		{
			m_lstSideUnMatchingTile.Remove(m_owner);
		}
	}

	/// <summary>
	/// 힌트 대기 상태
	/// </summary>
	public class StateHinting : IFsmState<MahjongTile>
	{
		/// <summary>
		/// The tile rises 20 units during the first 40 percent of the one-second bounce, then falls
		/// back.
		/// </summary>
		private const float			UpDistance = 20.0f;
		private const float			UpTimeRatio = 0.4f;
		private const float			AnimationTime = 1.0f;

		private float               m_fAnimationTime = 0.0f;
		private SpriteRenderer      m_sprHintTile = null;

		private Vector3				m_vPrevPosition = new Vector3();

		/// <summary>
		/// Remembers the resting position so the bounce and Exit can return the tile exactly there.
		/// </summary>
		public override void Enter(GameMsg msg)
		{
			m_lstHintingTile.Add(m_owner);

			m_owner.SetTargetColor(1.0f, 1.0f, 1.0f, 1.0f);
			m_fAnimationTime = 0.0f;

			m_vPrevPosition = m_owner.transform.localPosition;

			m_sprHintTile = UnityEngine.Object.Instantiate(ResourceManager.GetInstance().m_sprHintTile);
			GameUtil.TransformSetParent(m_owner.transform, m_sprHintTile.transform);
			m_sprHintTile.transform.localPosition = new Vector3(23.0f, -10.0f);
			// Drawn one order above the tile so the hint badge shows on top of it.
			m_sprHintTile.sortingOrder = m_owner.GetComponent<SpriteRenderer>().sortingOrder + 1;
		}

		/// <summary>
		/// The bounce plays once; after one second the tile rests but stays hinted until a message
		/// moves it on.
		/// </summary>
		public override void Update(float fDTime)
		{
			if (m_fAnimationTime < StateHinting.AnimationTime)
			{
				m_fAnimationTime += fDTime;
				m_fAnimationTime = Mathf.Min(m_fAnimationTime, StateHinting.AnimationTime);
				// Clamping with Mathf.Min makes this equality exact on the final frame, which puts
				// the tile back at rest.
				if (m_fAnimationTime == StateHinting.AnimationTime)
				{
					m_owner.transform.localPosition = m_vPrevPosition;
				}
				else
				{
					float posRatio = m_fAnimationTime / StateHinting.AnimationTime;
					// The rise uses its own 0 to 1 ratio. Example: at 0.2 s the ratio is 0.2
					// divided by 0.4, so 0.5 of the rise is eased.
					if (posRatio < StateHinting.UpTimeRatio)
					{
						posRatio /= UpTimeRatio;
						posRatio = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseOutQuad, posRatio, 0.0f, 1.0f, 1.0f);
						m_owner.transform.localPosition = new Vector3(m_vPrevPosition.x, m_vPrevPosition.y + UpDistance * posRatio, m_vPrevPosition.z);
					}
					else
					{
						// The fall is rescaled the same way. Example: at 0.7 s, (0.7 minus 0.4)
						// divided by 0.6 gives 0.5.
						posRatio = (posRatio - UpTimeRatio) / (1.0f - UpTimeRatio);
						posRatio = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseOutBounce, posRatio, 0.0f, 1.0f, 1.0f);
						m_owner.transform.localPosition = new Vector3(m_vPrevPosition.x, m_vPrevPosition.y + UpDistance - UpDistance * posRatio, m_vPrevPosition.z);
					}
				}
			}
		}

		public override void HandleMessage(GameMsg msg)
		{
			switch (msg.m_id)
			{
				case MsgID.GameMsg_TilePick:
					m_owner.m_fsm.PopAndPushState(m_owner.m_statePicked);
					break;
				// Passing the message on lets the matching state read the partner tile and the
				// report flag.
				case MsgID.GameMsg_TileMatch:
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateMatching, msg);
					SoundManager.GetInstance().PlaySound(SoundIndex.TilePick);
					break;
				// Another pair got matched, so the hint on this tile is dropped.
				case MsgID.GameMsg_OtherTileMatch:
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
					break;
			}
		}

		/// <summary>
		/// Restores position and rotation on any exit, so a pick or match during the bounce starts
		/// from the resting spot.
		/// </summary>
		public override void Exit()
		{
			m_lstHintingTile.Remove(m_owner);

			m_owner.transform.localPosition = m_vPrevPosition;
			m_owner.transform.localRotation = Quaternion.identity;

			if (m_sprHintTile != null)
			{
				UnityEngine.Object.Destroy(m_sprHintTile.gameObject);
				m_sprHintTile = null;
			}
		}
	}

	/// <summary>
	/// 타일 회복 상태
	/// </summary>
	public class StateUndo : IFsmState<MahjongTile>
	{
		private const float			AnimationTime = 0.7f;

		private float				m_fAnimationTime = 0.0f;
		private bool				m_bMsgRequested = false;
		
		public override void Enter(GameMsg msg)
		{
			// 회복되는 타일이 기존의 타일보다 상위에 그려져야한다 
			// This writes the renderer directly and bypasses spriteOrder, so the target order set
			// earlier is kept for the end of the undo.
			m_owner.m_compSpriteRenderer.sortingOrder += MahjongTile.m_nDeadTileStartSpriteOrder;

			// The visible world area is the screen size divided by the camera scale.
			float fScaleX = m_owner.m_gameBoard.m_game.gameCamera.cameraScale.x;
			float fScaleY = m_owner.m_gameBoard.m_game.gameCamera.cameraScale.y;
			Vector3 vCameraCenter = m_owner.m_gameBoard.m_game.gameCamera.cameraCenter;
			float fViewWidth = ScreenInfo.GetInstance().screenWidth / fScaleX;
			float fViewHeight = ScreenInfo.GetInstance().screenHeight / fScaleY;

			m_fAnimationTime = 0.0f;

			m_lstUndoTile.Add(m_owner);

			// Only when this flag is set does the tile report that its undo has finished.
			m_bMsgRequested = msg.m_bParam[0];

			// The flight ends at the tile's board position and starts off-screen on the side
			// nearer to it.
			m_owner.endPosition = m_owner.basePosition;
			// Example: camera center x 0, view width 1000, scale 1, base x minus 50 gives start x
			// of minus 752. The start y is random within three quarters of the view height above
			// or below center.
			m_owner.startPosition = new Vector3(vCameraCenter.x + (fViewWidth / 2.0f + 252.0f * fScaleX) * (m_owner.basePosition.x < vCameraCenter.x ? -1 : 1),
				UnityEngine.Random.Range(vCameraCenter.y + fViewHeight * 3.0f / 4.0f, vCameraCenter.y - fViewHeight * 3.0f / 4.0f),
				m_owner.endPosition.z);
			// The object is reactivated here because the dead state hid it and UpdateTileColor
			// leaves undo tiles alone.
			m_owner.gameObject.SetActive(true);
			m_owner.isDead = false;
			m_owner.SetTargetColor(1.0f, 1.0f, 1.0f, 1.0f);
		}

		public override void Update(float fDTime)
		{
			// Time is clamped to 0.7 s; the frame after it reaches the limit finishes the undo.
			if (m_fAnimationTime < AnimationTime)
			{
				m_fAnimationTime += fDTime;
				m_fAnimationTime = Mathf.Min(m_fAnimationTime, AnimationTime);
				float fPosRatio = m_fAnimationTime / AnimationTime;
				// Scale is 3 minus twice the eased value, so it runs from 3 at the start down to 1
				// when the eased value reaches 1.
				float fScaleRatio = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseOutBack, fPosRatio, 0.0f, 1.0f, 1.0f, 0.005f);
				float fPosInterpolateRatio = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseOutQuad, fPosRatio, 0.0f, 1.0f, 1.0f);

				// Position moves straight from start to end, eased separately from the scale.
				m_owner.currentPosition = m_owner.startPosition + (m_owner.endPosition - m_owner.startPosition) * fPosInterpolateRatio;
				float scale = 3.0f + -2.0f * fScaleRatio;
				m_owner.transform.localScale = new Vector3(scale, scale, scale);
			}
			else
			{
				// Drops the 1000 lift by restoring the order last requested through spriteOrder.
				m_owner.m_compSpriteRenderer.sortingOrder = m_owner.m_nTargetSpriteOrder;
				m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);

				if (m_bMsgRequested == true)
				{
					FormManager.GetInstance().HandleMessage(GameMsg.Create(MsgID.GameMsg_TileUndoCompleted));
				}
			}
		}

		public override void HandleMessage(GameMsg msg)
		{
		}

		public override void Exit()
		{
			m_lstUndoTile.Remove(m_owner);
		}
	}

	/// <summary>
	/// 비활성화 상태
	/// </summary>
	public class StateDead : IFsmState<MahjongTile>
	{
		/// <summary>
		/// Hides the object and marks the tile data dead so saved data and isDead agree.
		/// </summary>
		public override void Enter(GameMsg msg)
		{
			m_owner.gameObject.SetActive(false);
			m_lstDeadTile.Add(m_owner);
			m_owner.isDead = true;
		}

		public override void Update(float fDTime)
		{
		}

		public override void HandleMessage(GameMsg msg)
		{
			// Only an undo revives a dead tile; the message is passed on so the undo state can
			// read its flag.
			switch (msg.m_id)
			{
				case MsgID.GameMsg_UndoTile:
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateUndo, msg);
					break;
			}
		}

		public override void Exit()
		{
			m_lstDeadTile.Remove(m_owner);
		}
	}
	#endregion

	#region StaticVariable
	/// <summary>
	/// Orders at or above this value mark a lifted tile, which spriteOrder will not overwrite.
	/// </summary>
	public const int m_nDeadTileStartSpriteOrder = 1000;

	/// <summary>
	/// Shared by all tiles; each list holds the tiles whose state has been entered and not yet
	/// exited.
	/// </summary>
	public static List<MahjongTile> m_lstNormalTile = new List<MahjongTile>();
	public static List<MahjongTile> m_lstPickedTile = new List<MahjongTile>();
	public static List<MahjongTile> m_lstMatchingTile = new List<MahjongTile>();
	public static List<MahjongTile> m_lstUnMatchingTile = new List<MahjongTile>();
	public static List<MahjongTile> m_lstSideUnMatchingTile = new List<MahjongTile>();
	public static List<MahjongTile> m_lstHintingTile = new List<MahjongTile>();
	public static List<MahjongTile> m_lstUndoTile = new List<MahjongTile>();
	public static List<MahjongTile> m_lstDeadTile = new List<MahjongTile>();

	/// <summary>
	/// Next sub type given to new season and flower tiles by Create, cycling 0 to 3.
	/// </summary>
	public static int m_nSeasonTileSeq = 0;
	public static int m_nFlowerTileSeq = 0;

	/// <summary>
	/// Must run before building a new board so lists from the old board are emptied and the sub
	/// type cycles start at 0.
	/// </summary>
	public static void ResetStaticVariable()
	{
		m_lstNormalTile.Clear();
		m_lstPickedTile.Clear();
		m_lstMatchingTile.Clear();
		m_lstUnMatchingTile.Clear();
		m_lstSideUnMatchingTile.Clear();
		m_lstHintingTile.Clear();
		m_lstUndoTile.Clear();
		m_lstDeadTile.Clear();
		m_nSeasonTileSeq = 0;
		m_nFlowerTileSeq = 0;
	}
	#endregion

	#region TileData
	/// <summary>
	/// 타일 정보
	/// </summary>
	[Serializable]
	public class TileData
	{
		public int				m_nTileType;		// 타일 종류
		public int				m_nSubTileType;		// 하위 타일 종류(봄, 여름...등)
		public bool				m_bDead;			// 타일 제거 여부
		public int				m_nMatchScore;		// 매칭 시 얻는 점수

		public BoardPos			m_boardPos = new BoardPos();			// 보드상에서 위치

		public TileData()
		{
			// 초기화
			m_nTileType = 0;
			m_nSubTileType = 0;
			m_bDead = false;
			m_nMatchScore = 0;
		}

		/// <summary>
		/// Builds a tile at the given board position; sub type starts at 0 and the match score
		/// keeps its default of 0.
		/// </summary>
		public TileData(int posX, int posY, int posH, int nTileType, bool bDead)
		{
			m_boardPos.Set(posX, posY, posH);
			m_nTileType = nTileType;
			m_nSubTileType = 0;
			m_bDead = bDead;
		}
	}
	#endregion

	#region Variable

	private GameBoard			m_gameBoard = null;						// 타일들이 놓여진 보드(코드 상으로의 부모)
	private TileData			m_tileData = null;						// 타일 정보
	private SpriteRenderer		m_compSpriteRenderer = null;			// 타일 출력 컴포넌트
	private Vector3				m_vBasePosition;						// 이 보드상에서 놓여진 기본 출력 위치(아래서 부터 쌓임에따라 살짝 오른쪽 위로 위치가 이동됨)
	private BoardPos			m_nextBoardPos = new BoardPos();		// 다음 보드상에서 위치(순간이동을 위한 임시변수)
	private bool				m_bOpen = false;						// 열림 여부
	private Vector4				m_vTargetColor = new Vector4();			// 목표 색
	private Vector4				m_vLerpColor = new Vector4();			// 보간 상태에서의 색
	private Vector4				m_vFinalColor = new Vector4();			// 최종 출력색
	private int					m_nTargetSpriteOrder = 0;				// 타겟 spriteRenderer의 sortingOrder

	private bool				m_bTestOpen = false;					// 힌트생성을 위한 일시적 obj 열림 여부(실제 열림 여부는 타일 반대쪽에 다른 타일이 없으면 열려있는걸로 판단)

	// animation에 필요한 변수
	private float				m_fDelayTime = 0.0f;
	private float				m_fElapsedTime = 0.0f;
	private float				m_fAnimationTime = 0.0f;
	private bool				m_bAnimationCompleted = false;

	// 움직임에 필요한 변수
	private Vector3				m_vStartPosition = new Vector3();
	private Vector3				m_vEndPosition = new Vector3();
	private Vector3				m_vDirection = new Vector3();
	private float				m_fVelocity = 0.0f;

	/// <summary>
	/// Created in the constructor; the state objects below are instance fields, so each tile has
	/// its own copy and per-state fields never mix between tiles.
	/// </summary>
	public Fsm<MahjongTile>		m_fsm = null;

	public IFsmState<MahjongTile>	m_stateNormal = new StateNormal();
	public IFsmState<MahjongTile>	m_statePicked = new StatePicked();
	public IFsmState<MahjongTile>	m_stateMatching = new StateMatching();
	public IFsmState<MahjongTile>	m_stateUnMatching = new StateUnMatching();
	public IFsmState<MahjongTile>	m_stateSideUnMatching = new StateSideUnMatching();
	public IFsmState<MahjongTile>	m_stateHinting = new StateHinting();
	public IFsmState<MahjongTile>	m_stateUndo = new StateUndo();
	public IFsmState<MahjongTile>	m_stateDead = new StateDead();

	#endregion

	#region LifeCycle
	/// <summary>
	/// 생성자
	/// </summary>
	private MahjongTile()
	{
		// The fsm is bound to this tile before any state is pushed in Start.
		m_fsm = new Fsm<MahjongTile>(this);
	}

	/// <summary>
	/// Checks only the top state of the fsm.
	/// </summary>
	public bool isMatchingTile
	{
		get
		{
			return (m_fsm.topState == m_stateMatching);
		}
	}

	public bool isNormalTile
	{
		get
		{
			return (m_fsm.topState == m_stateNormal);
		}
	}

	/// <summary>
	/// 시작
	/// </summary>
	private void Start()
	{
		// Needs tile data from Create or CreateFromFile, since both the sprite and the first state
		// read it.
		m_compSpriteRenderer = GetComponent<SpriteRenderer>();

		SetTileSprite();

		if (tileData.m_bDead == true)
		{
			m_fsm.PushState(m_stateDead);
		}
		else
		{
			m_fsm.PushState(m_stateNormal);
		}
	}
	#endregion

	#region BaseFunction
	/// <summary>
	/// 오브젝트 생성
	/// </summary>
	/// <param name="gameBoard">오브젝트가 놓여질 보드</param>
	/// <param name="tileData">타일 정보</param>
	public void Create(GameBoard gameBoard, TileData tileData)
	{
		// Resets colors and open flag, stores board and data, assigns season and flower sub types,
		// then places the tile at its base position.
		InitMember();

		m_gameBoard = gameBoard;
		m_tileData = tileData;

		// Season and flower tiles take sub types in creation order. Example: the fifth season tile
		// created gets 0 again after 0, 1, 2, 3.
		if (m_tileData.m_nTileType == (int)InBoardTile.TileType.tile_season)
		{
			m_tileData.m_nSubTileType = m_nSeasonTileSeq;
			m_nSeasonTileSeq++;
			if (m_nSeasonTileSeq > 3)
			{
				m_nSeasonTileSeq = 0;
			}
		}
		else if (m_tileData.m_nTileType == (int)InBoardTile.TileType.tile_flower)
		{
			m_tileData.m_nSubTileType = m_nFlowerTileSeq;
			m_nFlowerTileSeq++;
			if (m_nFlowerTileSeq > 3)
			{
				m_nFlowerTileSeq = 0;
			}
		}

		// The base position is computed from this tile, so board and data must be stored first.
		m_vBasePosition = GameBoard.GetTileBasePosition(this);

		transform.localPosition = m_vBasePosition;
	}

	/// <summary>
	/// Same setup as Create but keeps the sub type already in the data and does not advance the
	/// shared counters.
	/// </summary>
	public void CreateFromFile(GameBoard gameBoard, TileData tileData)
	{
		InitMember();
		m_gameBoard = gameBoard;
		m_tileData = tileData;
		m_vBasePosition = GameBoard.GetTileBasePosition(this);
		transform.localPosition = m_vBasePosition;
	}

	/// <summary>
	/// Colors start fully white and opaque so a new tile appears without fading in.
	/// </summary>
	private void InitMember()
	{
		m_bOpen = false;
		m_vTargetColor.Set(1.0f, 1.0f, 1.0f, 1.0f);
		m_vLerpColor.Set(1.0f, 1.0f, 1.0f, 1.0f);
		m_vFinalColor.Set(1.0f, 1.0f, 1.0f, 1.0f);
	}

	/// <summary>
	/// 오브젝트 갱신
	/// </summary>
	/// <param name="fDTime">경과된 시간</param>
	public void GameUpdate(float fDTime)
	{
		// Runs the active state's Update only; color is updated separately through
		// UpdateTileColor.
		m_fsm.Update(fDTime);
	}

	/// <summary>
	/// 타일의 스프라이트를 바꾼다
	/// </summary>
	private void SetTileSprite()
	{
		// The sprite is chosen by type and sub type, so it is refreshed when art changes.
		m_compSpriteRenderer.sprite = ResourceManager.GetInstance().GetTileSprite(tileType, subTileType);
	}
	#endregion

	#region ImplementInterface

	/// <summary>
	/// 메세지 처리
	/// </summary>
	/// <param name="msg">메세지</param>
	public void HandleMessage(GameMsg msg)
	{
		// Art changes are handled the same way in every state and are not passed to the fsm.
		switch (msg.m_id)
		{
			case MsgID.GameMsg_TileArtChanged:
				{
					SetTileSprite();
				}
				return;
		}

		m_fsm.HandleMessage(msg);
	}
	#endregion

	/// <summary>
	/// 타일의 목표 색을 설정한다
	/// </summary>
	/// <param name="r">목표 색의 red 값</param>
	/// <param name="g">목표 색의 green 값</param>
	/// <param name="b">목표 색의 blue 값</param>
	/// <param name="a">목표 색의 alpha 값</param>
	public void SetTargetColor(float r, float g, float b, float a)
	{
		// Only the target changes here; UpdateTileColor moves the shown color toward it over later
		// frames.
		m_vTargetColor.Set(r, g, b, a);
	}

	/// <summary>
	/// 타일의 색을 갱신한다
	/// </summary>
	/// <param name="fDTime">경과된 시간</param>
	public void UpdateTileColor(float fDTime)
	{
		// Each channel closes a share of its gap equal to frame time times 10 and snaps once
		// within 0.01. Example: lerp 1, target 0, delta 0.02 moves lerp to 0.8.
		for (int i = 0; i < 4; i++)
		{
			float fSpeed = m_vTargetColor[i] - m_vLerpColor[i];
			if (Mathf.Abs(fSpeed) < 0.01f)
			{
				m_vLerpColor[i] = m_vTargetColor[i];
			}
			else
			{
				fSpeed = fSpeed * fDTime * 10.0f;
				m_vLerpColor[i] += fSpeed;
			}
		}

		// A matching tile follows the lerp color directly, without highlight or shadow scaling, so
		// its fade reaches zero.
		if (m_fsm.topState == m_stateMatching)
		{
			// 선택후 매칭시 타일 색은 바로 바로 바뀌어야한다
			for (int i = 0; i < 4; i++)
			{
				float fSpeed = m_vLerpColor[i] - m_vFinalColor[i];
				if (Mathf.Abs(fSpeed) < 0.01f)
				{
					m_vFinalColor[i] = m_vLerpColor[i];
				}
				else
				{
					fSpeed = fSpeed * fDTime * 10.0f;
					m_vFinalColor[i] += fSpeed;
				}
			}
		}
		else
		{
			// With highlight on, closed tiles are pulled toward half brightness and open tiles
			// toward full lerp color.
			if (m_gameBoard.tileHighlightOn == true)
			{
				float fClosedHighlightRatio = 0.5f;

				for (int i = 0; i < 3; i++)
				{
					if (m_bOpen == false)
					{
						float fSpeed = m_vLerpColor[i] * fClosedHighlightRatio - m_vFinalColor[i];
						if (Mathf.Abs(fSpeed) < 0.01f)
						{
							m_vFinalColor[i] = m_vLerpColor[i] * fClosedHighlightRatio;
						}
						else
						{
							fSpeed = fSpeed * fDTime * 10.0f;
							m_vFinalColor[i] += fSpeed;
						}
					}
					else
					{
						float fSpeed = m_vLerpColor[i] - m_vFinalColor[i];
						if (Mathf.Abs(fSpeed) < 0.01f)
						{
							m_vFinalColor[i] = m_vLerpColor[i];
						}
						else
						{
							fSpeed = fSpeed * fDTime * 10.0f;
							m_vFinalColor[i] += fSpeed;
						}
					}
				}
			}
			else
			{
				// Brightness grows with layer height. Example: tileShadowRatio 0.5 gives base 0.6;
				// layer 0 of a 5-high layout gives 0.6 plus 0.4 times 0.2, or 0.68, and the top
				// layer gives 1.0.
				float fBaseRatio = 0.4f, fMaxAddRatio = 0.8f;
				fBaseRatio += (fMaxAddRatio - fBaseRatio) * GameOption.GetInstance().tileShadowRatio;

				for (int i = 0; i < 3; i++)
				{
					float fInterpolate = (fBaseRatio + (1 - fBaseRatio) * ((float)(boardPos.h + 1) / (float)m_gameBoard.layoutHeight)) * m_vLerpColor[i];

					float fSpeed = fInterpolate - m_vFinalColor[i];
					if (Mathf.Abs(fSpeed) < 0.01f)
					{
						m_vFinalColor[i] = fInterpolate;
					}
					else
					{
						fSpeed = fSpeed * fDTime * 10.0f;
						m_vFinalColor[i] += fSpeed;
					}
				}
			}

			// Alpha is eased the same way in both branches, unaffected by highlight or shadow.
			float fTempSpeed = m_vLerpColor[3] - m_vFinalColor[3];
			if (Mathf.Abs(fTempSpeed) < 0.01f)
			{
				m_vFinalColor[3] = m_vLerpColor[3];
			}
			else
			{
				fTempSpeed = fTempSpeed * fDTime * 10.0f;
				m_vFinalColor[3] += fTempSpeed;
			}
		}

		// The board tint multiplies every channel, including alpha.
		compSpriteRenderer.color = new Vector4(m_vFinalColor[0] * m_gameBoard.m_vTintColor[0],
			m_vFinalColor[1] * m_gameBoard.m_vTintColor[1],
			m_vFinalColor[2] * m_gameBoard.m_vTintColor[2],
			m_vFinalColor[3] * m_gameBoard.m_vTintColor[3]);

		Color currentMatColor = compSpriteRenderer.color;
		// Fading to zero alpha hides the object and any alpha above zero shows it again, except in
		// dead and undo, whose states control activity themselves.
		if (currentMatColor.a <= 0.0f && gameObject.activeSelf == true)
		{
			if (m_fsm.topState != m_stateDead && m_fsm.topState != m_stateUndo)
			{
				gameObject.SetActive(false);
			}
		}
		else if (currentMatColor.a > 0.0f && gameObject.activeSelf == false)
		{
			if (m_fsm.topState != m_stateDead && m_fsm.topState != m_stateUndo)
			{
				gameObject.SetActive(true);
			}
		}
	}

	#region Property

	/// <summary>
	/// tileData 정보 프로퍼티
	/// </summary>
	public TileData tileData
	{
		get
		{
			return m_tileData;
		}
	}

	/// <summary>
	/// 3차원상의 오브젝트의 위치 정보 프로퍼티
	/// </summary>
	public BoardPos boardPos
	{
		set
		{
			// Changes the data position and recomputes the base position, but does not move the
			// transform.
			m_tileData.m_boardPos.Set(value);
			m_vBasePosition = GameBoard.GetTileBasePosition(this);
		}

		get
		{
			return m_tileData.m_boardPos;
		}
	}

	/// <summary>
	/// 타일의 다음 3차원상의 오브젝트의 위치 정보 프로퍼티
	/// </summary>
	public BoardPos nextBoardPos
	{
		set
		{
			m_nextBoardPos.Set(value);
		}

		get
		{
			return m_nextBoardPos;
		}
	}

	/// <summary>
	/// 3차원상의 오브젝트의 기본(정교한 이동전의) 위치 프로퍼티
	/// </summary>
	public Vector3 basePosition
	{
		get
		{
			return m_vBasePosition;
		}
	}

	/// <summary>
	/// 2차원상의 오브젝트의 현재 위치 프로퍼티
	/// </summary>
	public Vector3 currentPosition
	{
		set
		{
			gameObject.transform.localPosition = value;
		}
		get
		{
			return gameObject.transform.localPosition;
		}
	}

	/// <summary>
	/// 타일 종류 프로퍼티
	/// </summary>
	public int tileType
	{
		set
		{
			m_tileData.m_nTileType = value;
		}
		get
		{
			return m_tileData.m_nTileType;
		}
	}

	/// <summary>
	/// 하위 타일 종류 프로퍼티
	/// </summary>
	public int subTileType
	{
		set
		{
			m_tileData.m_nSubTileType = value;
		}
		get
		{
			return m_tileData.m_nSubTileType;
		}
	}

	/// <summary>
	/// 타일 열림 여부 프로퍼티
	/// </summary>
	public bool isOpen
	{
		set
		{
			m_bOpen = value;
		}
		get
		{
			return m_bOpen;
		}
	}

	/// <summary>
	/// 타일 선택 가능 여부 프로퍼티
	/// </summary>
	public bool isPickEnable
	{
		get
		{
			// Only matching, failed-match, undo and dead tiles refuse picks; normal, picked and
			// hinting tiles, or any other state, are pickable.
			if (m_fsm.topState == m_stateMatching)
			{
				return false;
			}

			if (m_fsm.topState == m_stateUnMatching)
			{
				return false;
			}

			if (m_fsm.topState == m_stateSideUnMatching)
			{
				return false;
			}

			if (m_fsm.topState == m_stateUndo)
			{
				return false;
			}

			if (m_fsm.topState == m_stateDead)
			{
				return false;
			}

			return true;
		}
	}

	/// <summary>
	/// 타일 제거 여부 프로퍼티
	/// </summary>
	public bool isDead
	{
		set
		{
			m_tileData.m_bDead = value;
		}
		get
		{
			return m_tileData.m_bDead;
		}
	}

	/// <summary>
	/// spriteRenderer 컴포넌트 프로퍼티
	/// </summary>
	public SpriteRenderer compSpriteRenderer
	{
		get
		{
			// Fetched lazily, so color updates work even if Start has not run yet.
			if (m_compSpriteRenderer == null)
			{
				m_compSpriteRenderer = GetComponent<SpriteRenderer>();
			}
			return m_compSpriteRenderer;
		}
	}

	/// <summary>
	/// 출력 순서 프로퍼티
	/// </summary>
	public int spriteOrder
	{
		set
		{
			// The requested order is always stored, but the renderer is only changed when it is
			// below 1000. Example: a renderer at 1035 set to 40 stays at 1035, and 40 is applied
			// when the undo ends.
			m_nTargetSpriteOrder = value;

			if (m_compSpriteRenderer.sortingOrder < m_nDeadTileStartSpriteOrder)
			{
				m_compSpriteRenderer.sortingOrder = value;
			}
		}
		get
		{
			return m_compSpriteRenderer.sortingOrder;
		}
	}

	/// <summary>
	/// 테스트 힌트용 자원여부 프로퍼티
	/// </summary>
	public bool testOpen
	{
		set
		{
			m_bTestOpen = value;
		}
		get
		{
			return m_bTestOpen;
		}
	}

	/// <summary>
	/// 딜레이 시간 프로퍼티
	/// </summary>
	public float delayTime
	{
		set
		{
			m_fDelayTime = value;
		}
		get
		{
			return m_fDelayTime;
		}
	}

	/// <summary>
	/// 경과 시간 프로퍼티
	/// </summary>
	public float elapsedTime
	{
		set
		{
			m_fElapsedTime = value;
		}
		get
		{
			return m_fElapsedTime;
		}
	}

	/// <summary>
	/// 타일 애니메이션 실행 시간 프로퍼티
	/// </summary>
	public float animationTime
	{
		set
		{
			m_fAnimationTime = value;
		}
		get
		{
			return m_fAnimationTime;
		}
	}

	/// <summary>
	/// 애니메이션 종료 여부 프로퍼티
	/// </summary>
	public bool animationCompleted
	{
		set
		{
			m_bAnimationCompleted = value;
		}
		get
		{
			return m_bAnimationCompleted;
		}
	}

	/// <summary>
	/// 이동 시작 위치 프로퍼티
	/// </summary>
	public Vector3 startPosition
	{
		set
		{
			m_vStartPosition.Set(value.x, value.y, value.z);
		}
		get
		{
			return m_vStartPosition;
		}
	}

	/// <summary>
	/// 이동 끝 위치 프로퍼티
	/// </summary>
	public Vector3 endPosition
	{
		set
		{
			m_vEndPosition.Set(value.x, value.y, value.z);
		}
		get
		{
			return m_vEndPosition;
		}
	}

	/// <summary>
	/// 이동 방향 프로퍼티
	/// </summary>
	public Vector3 direction
	{
		set
		{
			m_vDirection.Set(value.x, value.y, value.z);
		}
		get
		{
			return m_vDirection;
		}
	}

	/// <summary>
	/// 이동 속력 프로퍼티
	/// </summary>
	public float velocity
	{
		set
		{
			m_fVelocity = value;
		}
		get
		{
			return m_fVelocity;
		}
	}

	#endregion
}
