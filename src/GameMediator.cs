/*
 * Runs one tile-matching game screen. The constructor places the background, board, two button
 * menus, star gage and highlight toggle under the game form, then starts a state machine in the
 * open state. Each frame, GameUpdate fades the board tint and runs the current state only while
 * the game form is on top. HandleMessage deals with display and focus messages itself and passes
 * the rest to the current state, and each state hands over to the next with PopAndPushState.
 * Progress is written to a binary save after new boards and after matches that leave a move, and
 * is removed on restart or clear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The nine state objects are created once, together with the mediator, and reused on every
/// transition, so per-visit fields such as animators and timers are reset in Enter or Exit rather
/// than in constructors.
/// </summary>
public class GameMediator : IMsgAble, IUpdateAble
{
	private GameForm m_gameForm;
	
	private GameBoard m_gameBoard;
	
	private BackgroundManager m_backgroundManager;
	
	private GameCamera m_gameCamera;
	
	private PocketButtonContainer m_gameMenu;
	
	private PocketButtonContainer m_controlMenu;
	
	private StarGageControl m_starGageControl;
	
	private Toggle m_btnToggleHighlight;
	
	/// <summary>
	/// The states reach this mediator's private members through m_owner, and HandleMessage compares
	/// topState with m_stateClose to tell whether closing has begun.
	/// </summary>
	private Fsm<GameMediator> m_fsm;
	private IFsmState<GameMediator> m_stateOpen = new GameMediator.StateOpen();
	private IFsmState<GameMediator> m_stateBoardIn = new GameMediator.StateBoardIn();
	private IFsmState<GameMediator> m_stateNormal = new GameMediator.StateNormal();
	private IFsmState<GameMediator> m_stateShuffle = new GameMediator.StateShuffle();
	private IFsmState<GameMediator> m_stateUndo = new GameMediator.StateUndo();
	private IFsmState<GameMediator> m_stateNoMove = new GameMediator.StateNoMove();
	private IFsmState<GameMediator> m_stateRestart = new GameMediator.StateRestart();
	private IFsmState<GameMediator> m_stateClear = new GameMediator.StateClear();
	private IFsmState<GameMediator> m_stateClose = new GameMediator.StateClose();
	
	/// <summary>
	/// Cleared by the first CreateGame. Every later build also refreshes the background and reloads
	/// tile sprites, while the first build uses the sprites loaded by the constructor.
	/// </summary>
	private bool m_bFirstGame = true;
	
	/// <summary>
	/// SaveToFile writes the tmp name first and only deletes and replaces this file after the write
	/// has finished, so an exception while writing leaves the previous save untouched.
	/// </summary>
	private const string SaveFileName = "instantsavefile.dat";
	
	private const string SaveFileNameTmp = "instantsavefiletmp.dat";
	
	public GameBoard gameBoard
	{
		get { return m_gameBoard; }
	}
	
	public GameCamera gameCamera
	{
		get { return m_gameCamera; }
	}
	
	public GameMediator(GameForm gameForm)
	{
		m_gameForm = gameForm;
		
		m_fsm = new Fsm<GameMediator> (this);
		
		// Load tile sprites
		ResourceManager.GetInstance().LoadTileSprites();
		
		// Instantiate BackgroundManager
		m_backgroundManager = UnityEngine.Object.Instantiate (ResourceManager.GetInstance().m_backgroundManager);
		GameUtil.TransformSetParent (m_gameForm.gameObject.transform, m_backgroundManager.gameObject.transform);
		
		// Instantiate GameBoard
		m_gameBoard = UnityEngine.Object.Instantiate (ResourceManager.GetInstance().m_gameBoard);
		GameUtil.TransformSetParent (m_gameForm.gameObject.transform, m_gameBoard.gameObject.transform);
		m_gameBoard.m_game = this;
		
		// Inset from the screen corners for both menu groups; with a half width of 480 and a half
		// height of 320, the game menu sits at (430, 270) and the control menu at (430, -270).
		float fMenuSpace = 50f;
		
		// Instantiate GameMenu
		m_gameMenu = UnityEngine.Object.Instantiate (ResourceManager.GetInstance().m_gameMenuButtonGroup);
		GameUtil.TransformSetParent (m_gameForm.transform, m_gameMenu.transform);
		m_gameMenu.transform.localPosition = new Vector3(ScreenInfo.GetInstance().screenHalfWidth - fMenuSpace, ScreenInfo.GetInstance().screenHalfHeight - fMenuSpace, m_gameMenu.transform.localPosition.z);
		
		// Instantiate ControlMenu
		m_controlMenu = UnityEngine.Object.Instantiate (ResourceManager.GetInstance().m_controlMenuButtonGroup);
		GameUtil.TransformSetParent (m_gameForm.transform, m_controlMenu.transform);
		m_controlMenu.transform.localPosition = new Vector3(ScreenInfo.GetInstance().screenHalfWidth - fMenuSpace, -ScreenInfo.GetInstance().screenHalfHeight + fMenuSpace);
		
		// Each menu is given the other as its partner. Both start non-interactive and stay that
		// way outside StateNormal, whose Enter enables them and whose Exit disables them again.
		m_gameMenu.coupleControl = m_controlMenu;
		m_controlMenu.coupleControl = m_gameMenu;
		m_gameMenu.m_bInteractable = false;
		m_controlMenu.m_bInteractable = false;
		
		// Instantiate StarGage
		m_starGageControl = UnityEngine.Object.Instantiate (ResourceManager.GetInstance().m_starGageControl);
		GameUtil.TransformSetParent (m_gameForm.transform, m_starGageControl.transform);
		m_starGageControl.transform.localPosition = new Vector3(-ScreenInfo.GetInstance().screenHalfWidth + 48, 0, 0);
		m_starGageControl.transform.localScale = new Vector3(0.66025907f, 0.66025907f, 0.66025907f);
		
		// Instantiate ToggleHighlight
		m_btnToggleHighlight = UnityEngine.Object.Instantiate(ResourceManager.GetInstance().m_btnToggleHighlight);
		GameUtil.TransformSetParent (m_gameForm.transform, m_btnToggleHighlight.transform);
		m_btnToggleHighlight.transform.localPosition = new Vector3(-ScreenInfo.GetInstance().screenHalfWidth + 36, -ScreenInfo.GetInstance().screenHalfHeight + 40, 0);
		m_btnToggleHighlight.transform.localScale = new Vector3(0.63860548f, 0.63860548f, 0.63860548f);
		// The listener ignores the passed value, reads isOn from the toggle itself and routes it
		// through the state machine, so only a state that handles TileHighlightChanged reacts.
		m_btnToggleHighlight.onValueChanged.AddListener((isOn) => { OnToggleHighlight(m_btnToggleHighlight); });
		m_btnToggleHighlight.interactable = false;
		
		// Instantiate GameCamera		
		m_gameCamera = new GameCamera(m_gameBoard);
		
		// The gage's visibility follows the showGage option now and again whenever a
		// ShowGageChanged message arrives.
		ShowStarGage();
		
		// StateOpen fades the form in and builds the game only after that fade completes.
		m_fsm.PushState (m_stateOpen);
		
		Input.multiTouchEnabled = true;
	}
	
	public void OnToggleHighlight(Toggle control)
	{
		m_fsm.HandleMessage (GameMsg.Create(MsgID.GameMsg_TileHighlightChanged).SetBooleanParam(control.isOn));
	}
	
	private void ShowStarGage()
	{
		m_starGageControl.gameObject.SetActive(GameOption.GetInstance().showGage);
	}
	
	/// <summary>
	/// The tint alpha moves 2.5 per second toward 0 while another form is on top, or toward 1 while
	/// the game is on top, clamped to 0..1, so a full fade takes 0.4 s; at 60 fps each frame moves
	/// it by about 0.042. State updates pause while a popup covers the game, but tile colour and
	/// background keep animating.
	/// </summary>
	public void GameUpdate(float fDTime)
	{
		if(FormManager.GetInstance().GetTopForm() != m_gameForm)
		{
			// Fade out color
			if(m_gameBoard.m_vTintColor.w > 0.0f)
			{
				m_gameBoard.m_vTintColor.w -= fDTime * 2.5f;
				m_gameBoard.m_vTintColor.w = Mathf.Max(0.0f, m_gameBoard.m_vTintColor.w);
			}
		}
		else
		{
			// Fade in color
			if(m_gameBoard.m_vTintColor.w < 1.0f)
			{
				m_gameBoard.m_vTintColor.w += fDTime * 2.5f;
				m_gameBoard.m_vTintColor.w = Mathf.Min(1.0f, m_gameBoard.m_vTintColor.w);
			}
		}
		
		if(FormManager.GetInstance().GetTopForm() == m_gameForm)
		{
			m_fsm.Update (fDTime);
		}
		
		m_gameBoard.UpdateTileColor (fDTime);		
		m_backgroundManager.GameUpdate (fDTime);
	}
	
	/// <summary>
	/// Per-frame work shared by the play states. StateBoardIn and StateRestart run only their
	/// animator, so board, camera and gage do not update during those transitions.
	/// </summary>
	private void GameUpdateCommon(float fDTime)
	{
		m_gameBoard.GameUpdate (fDTime);
		m_gameCamera.GameUpdate (fDTime);
		m_starGageControl.GameUpdate (fDTime);
	}
	
	/// <summary>
	/// Settings and focus messages are handled here whatever the current state is; every other
	/// message, including TileMatchCompleted after its camera step, goes to the current state.
	/// </summary>
	public void HandleMessage (GameMsg msg)
	{
		switch (msg.m_id)
		{
		// Consumed here, so it never reaches any state.
		case MsgID.GameMsg_ClearResources:
			break;
		case MsgID.GameMsg_BackgroundArtChanged:
			m_backgroundManager.HandleMessage (msg);
			break;
		case MsgID.GameMsg_TileArtChanged:
			// With tile index 0, the set drawn for this board is loaded.
			ResourceManager.GetInstance().LoadTileSprites();
			m_gameBoard.BroadcastMessageToAllTiles (msg);
			break;
		case MsgID.GameMsg_ShowGageChanged:
			ShowStarGage();
			break;			
		case MsgID.GameMsg_FormEnterBackground:
			HideControlMenus();
			Input.multiTouchEnabled = false;
			break;
		case MsgID.GameMsg_FormEnterForeground:
			// Once the close fade has begun, coming back to the foreground must not bring the
			// menus back or re-enable multitouch.
			if(m_fsm.topState != m_stateClose)
			{
				ShowControlMenus();
				Input.multiTouchEnabled = true;
			}
			break;
		case MsgID.GameMsg_TileMatchCompleted:
			// When no pair is still matching, the camera is retargeted before the state handles
			// the same message and runs its clear and no-move checks.
			if(MahjongTile.m_lstMatchingTile.Count == 0)
			{
				m_gameCamera.SetTargetTransform (true, false);
			}
			m_fsm.HandleMessage (msg);
			break;
		default:
			m_fsm.HandleMessage (msg);
			break;
		}
	}
	
	private void HideControlMenus()
	{
		iTween.FadeTo (m_controlMenu.gameObject, iTween.Hash("alpha", 0.0f, "time", 0.5f));
		iTween.FadeTo (m_gameMenu.gameObject, iTween.Hash("alpha", 0.0f, "time", 0.5f));		
		iTween.FadeTo (m_starGageControl.gameObject, iTween.Hash("alpha", 0.0f, "time", 0.5f));
		iTween.FadeTo (m_btnToggleHighlight.gameObject, iTween.Hash("alpha", 0.0f, "time", 0.5f));
		
		m_starGageControl.DetachAllStarTwinkleParticle();
	}
	
	private void ShowControlMenus()
	{
		// Nothing fades in while a popup covers the game form, so the menus stay hidden until a
		// later foreground message finds the game on top.
		if(FormManager.GetInstance().GetTopForm() == m_gameForm)
		{
			iTween.FadeTo (m_controlMenu.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));
			iTween.FadeTo (m_gameMenu.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));			
			iTween.FadeTo (m_starGageControl.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));
			iTween.FadeTo (m_btnToggleHighlight.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));
		}
	}
	
	/// <summary>
	/// Loads the save if one exists, otherwise creates and saves a new board. The board is kept
	/// hidden until StateBoardIn.Enter shows it for the entry animation. The open and restart
	/// states move on to StateBoardIn when GameBuildCompleted arrives.
	/// </summary>
	private void CreateGame()
	{
		if (CreateGameFromSaveFile() == false)
		{
			CreateNewGame();
		}
		m_gameBoard.gameObject.SetActive(false);
		m_gameCamera.SetTargetTransform (false, true);
		FormManager.GetInstance().HandleMessage (GameMsg.Create(MsgID.GameMsg_GameBuildCompleted));
		
		// Restores the saved highlight setting. If this changes the toggle, its listener fires,
		// but the open or restart state is current at that point and ignores the message, so no
		// sound plays and board data is not rewritten.
		m_btnToggleHighlight.isOn = m_gameBoard.boardData.m_bTileHighlightOn;
		m_starGageControl.Init (m_gameBoard);
		 
		
		if(m_bFirstGame)
		{
			m_bFirstGame = false;
		}
		else
		{
			m_backgroundManager.HandleMessage (GameMsg.Create (MsgID.GameMsg_GameBuildCompleted));
			ResourceManager.GetInstance().LoadTileSprites();
		}
		
		// Requested on every build, including the first one and every restart or next level.
		AdManager.GetInstance().ShowInterstitialAD();
	}
	
	/// <summary>
	/// The board is saved as soon as it is created, so SaveFileExist is true for every later
	/// CreateGame until a restart or clear removes it.
	/// </summary>
	private void CreateNewGame()
	{
		GameUtil.RandomInit();
		m_gameBoard.CreateNewBoard();
		SaveToFile();
	}
	
	/// <summary>
	/// Returns false without touching the board when there is no save. The finally block closes the
	/// stream even if the board loader throws; that exception then leaves CreateGame before
	/// anything is built.
	/// </summary>
	private bool CreateGameFromSaveFile()
	{
		if (GameMediator.SaveFileExist() == false)
		{
			return false;
		}
		
		GameUtil.RandomInit();
		
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Open (GameUtil.GetSaveFileNameWithPath(SaveFileName), FileMode.Open);
		
		try
		{
			m_gameBoard.CreateBoardFromSaveFile (bf, file);
		}
		finally
		{
			file.Close();
		}
		
		return true;
	}
	
	/// <summary>
	/// The stream is closed before the rename so the tmp file is complete. The old save is deleted
	/// first because File.Move throws when the destination already exists.
	/// </summary>
	private void SaveToFile()
	{
		string strFileName = GameUtil.GetSaveFileNameWithPath(SaveFileNameTmp);
		
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create (strFileName);
		
		m_gameBoard.SaveToFile (bf, file);
		
		file.Close();
		
		RemoveSaveFile();
		
		File.Move(strFileName, GameUtil.GetSaveFileNameWithPath(SaveFileName));
	}
	
	public static bool SaveFileExist()
	{
		return File.Exists (GameUtil.GetSaveFileNameWithPath(SaveFileName));
	}
	
	/// <summary>
	/// File.Delete does not throw when the file is missing, so restart and clear can call this
	/// without checking SaveFileExist.
	/// </summary>
	public static void RemoveSaveFile()
	{
		File.Delete (GameUtil.GetSaveFileNameWithPath(SaveFileName));
	}
	
	/// <summary>
	/// The board stays hidden while the whole form fades in from alpha 0 over one second. iTween
	/// then calls HandleMessage on the form object with SceneAnimationCompleted, which triggers
	/// CreateGame, and the GameBuildCompleted that follows moves the machine to StateBoardIn.
	/// </summary>
	public class StateOpen : IFsmState<GameMediator>
	{
		public override void Enter(GameMsg msg)
		{
			m_owner.m_gameBoard.gameObject.SetActive(false);
			GameObject obj = m_owner.m_gameForm.gameObject;
			iTween.FadeFrom (obj, iTween.Hash("alpha", 0, "time", 1, "oncompletetarget", obj, "oncomplete", "HandleMessage", "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted)));
		}
		
		public override void HandleMessage (GameMsg msg)
		{
			switch (msg.m_id)
			{
			case MsgID.GameMsg_SceneAnimationCompleted:
				m_owner.CreateGame();
				break;
			case MsgID.GameMsg_GameBuildCompleted:
				m_owner.m_fsm.PopAndPushState(m_owner.m_stateBoardIn);
				break;
			}
		}
		
	}
	
	/// <summary>
	/// Shows the board and builds a new BoardInAnimator on each entry, dropping it on exit. Only
	/// the animator and background update here, and normal play begins when BoardAnimationCompleted
	/// arrives.
	/// </summary>
	public class StateBoardIn : IFsmState<GameMediator>
	{
		private BoardInAnimator m_animator;
		
		public override void Enter(GameMsg msg)
		{
			m_owner.m_gameBoard.gameObject.SetActive(true);
			m_animator = new BoardInAnimator (m_owner.m_gameBoard, m_owner.m_gameCamera);
		}
		
		public override void Update (float fDTime)
		{
			m_animator.GameUpdate (fDTime);
			m_owner.m_backgroundManager.GameUpdate (fDTime);
		}
		
		public override void HandleMessage (GameMsg msg)
		{
			switch (msg.m_id)
			{
			case MsgID.GameMsg_BoardAnimationCompleted:
				m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
				break;
			}
		}
		
		public override void Exit ()
		{
			m_animator = null;
		}
	}
	
	/// <summary>
	/// The only state that takes touches, menu buttons and the highlight toggle. Enter enables
	/// these controls and Exit locks them, so every transition out of normal play disables input.
	/// </summary>
	public class StateNormal : IFsmState<GameMediator>
	{
		public override void Enter(GameMsg msg)
		{
			m_owner.m_btnToggleHighlight.interactable = true;
			m_owner.m_gameMenu.m_bInteractable = true;
			m_owner.m_controlMenu.m_bInteractable = true;
		}
		
		public override void Update (float fDTime)
		{
			m_owner.GameUpdateCommon (fDTime);
			
			// The score only ticks once a dead tile exists or an undo has been made, and only
			// while no popup covers the game form.
			if ((MahjongTile.m_lstDeadTile.Count > 0) || (m_owner.gameBoard.boardData.undoCount > 0))
			{
				if(FormManager.GetInstance().GetTopForm() == m_owner.m_gameForm)
				{
					m_owner.m_gameBoard.ScoreUpdate(fDTime);
				}
			}
		}
		
		/// <summary>
		/// Opens the stage list on the category and level currently being played.
		/// </summary>
		private void ShowStageListPopup()
		{
			StageListPopup popup = UnityEngine.Object.Instantiate (ResourceManager.GetInstance().m_stageListPopup);
			popup.SetPlayingCategory (GameDB.GetInstance().playingCategory, GameDB.GetInstance().playingLevel);
			FormManager.GetInstance().PushFormBack (popup);
		}
		
		public override void HandleMessage (GameMsg msg)
		{
			switch(msg.m_id)
			{
			case MsgID.GameMsg_TouchDown:
                // fParam[0] and fParam[1] carry the touch position passed to the board's pick.
                m_owner.m_gameBoard.PickTile(msg.m_fParam[0], msg.m_fParam[1]);
				break;
			case MsgID.GameMsg_TileMatchCompleted:
				MahjongTile tile = (MahjongTile)msg.m_object;
				// The score returned by the board data's MatchTile is stored on the tile that
				// finished the match.
				tile.tileData.m_nMatchScore = m_owner.m_gameBoard.boardData.MatchTile();
				
				// An empty tile list, with no pair still matching, means the level is cleared. The
				// save is removed later in StateClear rather than written here.
				if(m_owner.m_gameBoard.m_lstTiles.Count == 0 && MahjongTile.m_lstMatchingTile.Count == 0)
				{
					m_owner.m_fsm.PopAndPushState (m_owner.m_stateClear);
				}
				else
				{
					// Check NoMoreMove
					if(MahjongTile.m_lstMatchingTile.Count == 0)
					{
						// When exactly one tile is opened, the board's MatchingRemainTiles handles
						// the rest instead of a pair search.
						if(m_owner.m_gameBoard.GetOpenedTileCount() == 1)
						{
							m_owner.m_gameBoard.MatchingRemainTiles();
						}
						else
						{
							List<MahjongTile> lstMatchingTiles = new List<MahjongTile>();
							m_owner.m_gameBoard.GatherMatchingTiles(lstMatchingTiles);
							// If no matching pair remains, the state moves to StateNoMove and
							// nothing is saved. Otherwise progress is saved, so a board left with
							// no move is not written here.
							if(lstMatchingTiles.Count == 0)
							{
								m_owner.m_fsm.PopAndPushState (m_owner.m_stateNoMove);
							}
							else
							{
								m_owner.SaveToFile();
							}
						}
					}
				}
				break;
			case MsgID.GameMsg_StartNewGame:
				m_owner.m_fsm.PopAndPushState (m_owner.m_stateRestart);
				break;
			case MsgID.GameMsg_ShowLevelPopup:
				ShowStageListPopup();
				break;
			case MsgID.GameMsg_GotoMainMenu:
				m_owner.m_fsm.PopAndPushState (m_owner.m_stateClose);
				break;
			case MsgID.GameMsg_TileHighlightChanged:
				SoundManager.GetInstance ().PlaySound (SoundIndex.Button);
				m_owner.m_gameBoard.boardData.m_bTileHighlightOn = msg.m_bParam[0];
				break;
			// The back key and returning to the app both open the pause popup, unless a pair is
			// still matching.
			case MsgID.System_OnKeyBack:
			case MsgID.System_ResumeApplication:
				if(MahjongTile.m_lstMatchingTile.Count == 0)
				{
					PausePopup popup = UnityEngine.Object.Instantiate (ResourceManager.GetInstance().m_pausePopup);
					FormManager.GetInstance().PushFormBack (popup);
				}
				break;
			case MsgID.GameMsg_PocketButtonClicked:
				// The clicked object's container tells which menu was used, and nParam[0] gives
				// the button index. Every click is ignored while a pair is matching.
				PocketButtonContainer container = ((GameObject)msg.m_object).GetComponent<PocketButtonContainer>();
				
				if(container == m_owner.m_gameMenu)
				{
					if(MahjongTile.m_lstMatchingTile.Count == 0)
					{
						// Game menu buttons: 0 opens the stage list, 1 options, 2 help, and 3
						// leaves to the title through StateClose.
						switch(msg.m_nParam[0])
						{
						case 0:
							ShowStageListPopup();
							break;
						case 1:
							OptionPopup popup = UnityEngine.Object.Instantiate (ResourceManager.GetInstance().m_optionPopup);
							FormManager.GetInstance().PushFormBack (popup);
							break;
						case 2:
							HelpPopup helpPopup = UnityEngine.Object.Instantiate (ResourceManager.GetInstance().m_helpPopup);
							FormManager.GetInstance().PushFormBack (helpPopup);
							break;
						case 3:
							m_owner.m_fsm.PopAndPushState (m_owner.m_stateClose);
							break;
						}
					}
				}
				else if(container == m_owner.m_controlMenu)
				{
					if(MahjongTile.m_lstMatchingTile.Count == 0)
					{
						// Control menu buttons: 0 shows a hint, 1 shuffles if the board allows it,
						// 2 undoes when UndoTile succeeds, and 3 restarts the level.
						switch(msg.m_nParam[0])
						{
						case 0:
							m_owner.m_gameBoard.HintTile();
							break;
						case 1:
							if(m_owner.m_gameBoard.IsShuffleEnable())
    						{
    							// The true flag reaches StateShuffle.Enter as bParam[0] and is
    							// passed on to IncreaseShuffleCount.
    							m_owner.m_fsm.PopAndPushState (m_owner.m_stateShuffle, GameMsg.Create(MsgID.None).SetBooleanParam(true));
    						}
							break;
						case 2:
							if(m_owner.m_gameBoard.UndoTile())
    						{
    							m_owner.m_fsm.PopAndPushState (m_owner.m_stateUndo);
    						}
							break;
						case 3:
							m_owner.m_fsm.PopAndPushState (m_owner.m_stateRestart);
							break;
						}
					}
				}
				break;
			}
		}

		public override void Exit ()
		{
			m_owner.m_btnToggleHighlight.interactable = false;
			m_owner.m_gameMenu.m_bInteractable = false;
			m_owner.m_controlMenu.m_bInteractable = false;
		}
		
	}
	
	
	/// <summary>
	/// If ShuffleTiles succeeds, the open flags are recomputed, any picked tile is dropped and the
	/// dead-tile list is emptied before the animator plays; otherwise play returns straight to
	/// StateNormal. Either way, normal play resumes on BoardAnimationCompleted or at once.
	/// </summary>
	public class StateShuffle : IFsmState<GameMediator>
	{
		private BoardShuffleAnimator m_animator;
		
		public override void Enter(GameMsg msg)
		{
			if(m_owner.m_gameBoard.ShuffleTiles())
			{
				m_owner.m_gameBoard.ModifyTileOpenFlag();
				m_animator = new BoardShuffleAnimator (m_owner.m_gameBoard, m_owner.m_gameCamera);
				m_owner.m_gameBoard.CancelTilePick();
				MahjongTile.m_lstDeadTile.Clear();
				m_owner.m_gameBoard.IncreaseShuffleCount(msg.m_bParam[0]);
			}
			else
			{
				m_owner.m_fsm.PopAndPushState (m_owner.m_stateNormal);
			}
		}
		
		public override void Update (float fDTime)
		{
			m_owner.GameUpdateCommon (fDTime);
			m_animator.GameUpdate (fDTime);
		}
		
		public override void HandleMessage (GameMsg msg)
		{
			switch (msg.m_id)
			{
			case MsgID.GameMsg_BoardAnimationCompleted:
				m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
				break;
			}
		}

		public override void Exit ()
		{
			m_animator = null;
		}
		
	}
	
	/// <summary>
	/// UndoTile has already run in StateNormal before this state is entered. Here the camera
	/// retargets and play continues until TileUndoCompleted returns to StateNormal.
	/// </summary>
	public class StateUndo : IFsmState<GameMediator>
	{
		public override void Enter(GameMsg msg)
		{
			m_owner.m_gameCamera.SetTargetTransform (true, true);
		}
		
		public override void Update (float fDTime)
		{
			m_owner.GameUpdateCommon (fDTime);
		}
		
		public override void HandleMessage (GameMsg msg)
		{
			switch (msg.m_id)
			{
			case MsgID.GameMsg_TileUndoCompleted:
				m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
				break;
			}
		}
	}
	
	/// <summary>
	/// With auto reshuffle, a notice is shown and the board reshuffles by itself. Without it, a
	/// popup is pushed and this state waits for a new game, shuffle or main menu message.
	/// </summary>
	public class StateNoMove : IFsmState<GameMediator>
	{
		private float m_fDelayTime;
		
		private NotifyText notifyText;
		
		private bool m_bInitNotifyText;
		
		public override void Enter(GameMsg msg)
		{
			m_fDelayTime = 0;
			this.notifyText = null;
			m_bInitNotifyText = false;
			if(GameOption.GetInstance().useAutoReshuffle)
			{
				notifyText = UnityEngine.Object.Instantiate (ResourceManager.GetInstance().m_txtNoMoreMove);
				GameUtil.TransformSetParent(m_owner.m_gameForm.transform, notifyText.transform);
			}
			else
			{
				NoMoreMovePopup popup = UnityEngine.Object.Instantiate (ResourceManager.GetInstance().m_noMoreMovePopup);
				FormManager.GetInstance().PushFormBack (popup);
			}
		}
		
		public override void Update (float fDTime)
		{
			m_owner.GameUpdateCommon (fDTime);
			
			if(GameOption.GetInstance().useAutoReshuffle)
			{
				// The notice text is set only once, on the first Update after Enter.
				if(m_bInitNotifyText == false)
				{
					notifyText.SendMessage("Init", "No More Move!");
					m_bInitNotifyText = true;
				}
				
				m_fDelayTime += fDTime;
				// Time only adds up while the game form is on top; at 60 fps the shuffle starts on
				// about the 61st frame, the first one past 1.0 s.
				if(m_fDelayTime > 1.0f)
				{
					m_owner.m_fsm.PopAndPushState (m_owner.m_stateShuffle);
				}
			}
		}
		
		public override void HandleMessage (GameMsg msg)
		{
			switch (msg.m_id)
			{
			case MsgID.GameMsg_StartNewGame:
				m_owner.m_fsm.PopAndPushState (m_owner.m_stateRestart);
				break;
			case MsgID.GameMsg_ShuffleBoard:
				m_owner.m_fsm.PopAndPushState (m_owner.m_stateShuffle);
				break;
			case MsgID.GameMsg_GotoMainMenu:
				m_owner.m_fsm.PopAndPushState (m_owner.m_stateClose);
				break;
			}
		}
		
		public override void Exit ()
		{
			if(notifyText != null)
			{
				notifyText = null;
			}
		}
	}
	
	/// <summary>
	/// Clears the gage and the save, then builds at once if the board is already empty, as after a
	/// clear. Otherwise the current tiles animate out and the build starts on
	/// BoardAnimationCompleted. GameBuildCompleted then moves to StateBoardIn.
	/// </summary>
	public class StateRestart : IFsmState<GameMediator>
	{
		private BoardOutAnimator m_animator;
		
		public override void Enter(GameMsg msg)
		{
			m_owner.m_starGageControl.Reset();
			GameMediator.RemoveSaveFile();
			if(m_owner.m_gameBoard.m_lstTiles.Count == 0)
			{
				m_owner.CreateGame();
			}
			else
			{
				m_owner.m_gameBoard.CancelTilePick();
				m_animator = new BoardOutAnimator (m_owner.m_gameBoard, m_owner.m_gameCamera);
			}
			
			m_owner.m_gameMenu.OnCoupleControlSpreading();
			m_owner.m_controlMenu.OnCoupleControlSpreading();
		}
		
		public override void Update (float fDTime)
		{
			m_animator.GameUpdate (fDTime);
		}
		
		public override void HandleMessage (GameMsg msg)
		{
			switch (msg.m_id)
			{
			case MsgID.GameMsg_BoardAnimationCompleted:
				m_owner.CreateGame();
				break;
			case MsgID.GameMsg_GameBuildCompleted:
				m_owner.m_fsm.PopAndPushState(m_owner.m_stateBoardIn);
				break;
			}
		}

		public override void Exit ()
		{
			m_animator = null;
		}
		
	}
	
	/// <summary>
	/// After 1 s of play updates, step 0 becomes step 1: the save is removed and the result popup
	/// is shown with the board data. The step counter keeps this from happening more than once per
	/// visit.
	/// </summary>
	public class StateClear : IFsmState<GameMediator>
	{
		private int m_nStep;
		
		private float m_fRemainDelayTime;
		
		public override void Enter(GameMsg msg)
		{
			m_nStep = 0;
			m_fRemainDelayTime = 1.0f;
		}
		
		public override void Update (float fDTime)
		{
			m_owner.GameUpdateCommon (fDTime);
			if(m_nStep == 0)
			{
				m_fRemainDelayTime -= fDTime;
				if(m_fRemainDelayTime <= 0.0f)
				{
					++m_nStep;
					GameMediator.RemoveSaveFile();
					
					ResultPopup resultPopup = UnityEngine.Object.Instantiate (ResourceManager.GetInstance().m_resultPopup);
					FormManager.GetInstance().PushFormBack (resultPopup);
					resultPopup.SendMessage("SetResultData", m_owner.m_gameBoard.boardData);
				}
			}
		}
		
		public override void HandleMessage (GameMsg msg)
		{
			switch (msg.m_id)
			{
			case MsgID.GameMsg_RestartGame:
				m_owner.m_fsm.PopAndPushState (m_owner.m_stateRestart);
				break;
			case MsgID.GameMsg_NextGame:
				// With 5 layouts, levels 0 to 3 advance by one, and level 4 moves to level 0 of
				// the next category. At the last level of the last category, GameDB picks the
				// level to play. Every path restarts, and StateRestart builds at once because the
				// board is empty.
				if(GameDB.GetInstance().playingLevel < GameDB.GetInstance().GetPlayingLayoutCount() - 1)
				{
					// Move next
					GameDB.GetInstance().playingLevel++;
					m_owner.m_fsm.PopAndPushState (m_owner.m_stateRestart);
				}
				else if(GameDB.GetInstance().playingCategory < GameDB.GetInstance().categoryCount - 1)
				{
					// Move next category
					GameDB.GetInstance().playingCategory++;
					GameDB.GetInstance().playingLevel = 0;
					m_owner.m_fsm.PopAndPushState (m_owner.m_stateRestart);
				}
				else
				{
					// If no more stage, go to the stage having minimum played
					GameDB.GetInstance().SetPlayingLevelWithMinimumUnPlayedGame();
					m_owner.m_fsm.PopAndPushState (m_owner.m_stateRestart);
				}
				break;
			case MsgID.GameMsg_GotoMainMenu:
				m_owner.m_fsm.PopAndPushState (m_owner.m_stateClose);
				break;
			}
		}
	}
	
	/// <summary>
	/// Pushes the title form, stops the game form from receiving messages and fades it out over one
	/// second. The iTween callback then delivers SceneAnimationCompleted to finish the close.
	/// </summary>
	public class StateClose : IFsmState<GameMediator>
	{
		public override void Enter(GameMsg msg)
		{
			TitleForm titleForm = UnityEngine.Object.Instantiate (ResourceManager.GetInstance().m_titleForm);
			FormManager.GetInstance().PushFormBack (titleForm);
			FormManager.GetInstance().SetFormMessageAcceptable (m_owner.m_gameForm, false);
			
			m_owner.m_gameBoard.gameObject.SetActive(false);
			GameObject obj = m_owner.m_gameForm.gameObject;
			iTween.FadeTo (obj, iTween.Hash("alpha", 0, "time", 1, "oncompletetarget", obj, "oncomplete", "HandleMessage", "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted)));
		}
		
		public override void HandleMessage (GameMsg msg)
		{
			switch (msg.m_id)
			{
			case MsgID.GameMsg_SceneAnimationCompleted:
				// The MahjongTile lists this class checks are static, so they are reset before the
				// game form is popped.
				MahjongTile.ResetStaticVariable();
				FormManager.GetInstance().PopFormByObject(m_owner.m_gameForm, MsgID.None);
				break;
			}
		}
	}
}
