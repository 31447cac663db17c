using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level selection: a category list, then the chosen category's levels with a filter bar. It fades
/// in, opens and closes its lists one at a time, and closes with GameMsg_StartNewGame when a level
/// is picked or with None on back from the categories.
/// </summary>
public class StageListPopup : MonoBehaviour, IBaseForm, IMsgAble, IUpdateAble
{
    public StageList m_stageList;
    public LevelList m_levelList;
    public LevelListController m_levelListController;
    public Button m_btnReset;

    #region Singleton
    static StageListPopup m_instance = null;

    /// <summary>
    /// The open popup; the list items read the playing category and level from it.
    /// </summary>
    public static StageListPopup GetInstance()
    {
        return m_instance;
    }
    #endregion // Singleton

    Fsm<StageListPopup> m_fsm;

    /// <summary>
    /// Set by SetPlayingCategory after Instantiate, before Start, so they are initialised here
    /// only. -1 when opened from the title.
    /// </summary>
    int m_nPlayingCategoryIndex = -1;
    int m_nPlayingLevelIndex = -1;

    LevelShowType m_levelShowType = LevelShowType.Show_All;

    /// <summary>
    /// Reported when the popup closes; stays None unless a level is picked.
    /// </summary>
    MsgID m_retMsg = MsgID.None;

    /// <summary>
    /// Whether the list now closing is followed by the popup's fade-out rather than the other list.
    /// </summary>
    bool m_bCloseForm = false;

    IFsmState<StageListPopup> m_stateOpen = new StateOpen();
    IFsmState<StageListPopup> m_stateStageOpen = new StateStageOpen();
    IFsmState<StageListPopup> m_stateStageNormal = new StateStageNormal();
    IFsmState<StageListPopup> m_stateStageClose = new StateStageClose();
    IFsmState<StageListPopup> m_stateLevelOpen = new StateLevelOpen();
    IFsmState<StageListPopup> m_stateLevelNormal = new StateLevelNormal();
    IFsmState<StageListPopup> m_stateLevelChangeShowType = new StateLevelChangeShowType();
    IFsmState<StageListPopup> m_stateLevelClose = new StateLevelClose();
    IFsmState<StageListPopup> m_stateClose = new StateClose();

    public int playingCategoryIndex
    {
        get { return m_nPlayingCategoryIndex; }
    }

    public int playingLevelIndex
    {
        get { return m_nPlayingLevelIndex; }
    }

    StageListPopup()
    {
        m_fsm = new Fsm<StageListPopup>(this);
    }

    void Awake()
    {
        m_instance = this;
    }

    void Start()
    {
        // The categories come first; the level view is turned on when a category is chosen.
        m_levelList.gameObject.SetActive(false);
        m_levelListController.gameObject.SetActive(false);
        m_btnReset.gameObject.SetActive(false);

        m_fsm.PushState(m_stateOpen);

        AdManager.GetInstance().ShowBarAD();
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    /// <summary>
    /// Called when opened from a game: that category is tinted and, in its levels, that level is
    /// highlighted.
    /// </summary>
    public void SetPlayingCategory(int nCategory, int nLevel)
    {
        m_nPlayingCategoryIndex = nCategory;
        m_nPlayingLevelIndex = nLevel;
    }

    public void GameUpdate(float fDTime)
    {
        m_fsm.Update(fDTime);

        if (m_stageList.gameObject.activeSelf)
        {
            m_stageList.GameUpdate(fDTime);
        }
        if (m_levelList.gameObject.activeSelf)
        {
            m_levelList.GameUpdate(fDTime);
        }
        if (m_levelListController.gameObject.activeSelf)
        {
            m_levelListController.GameUpdate(fDTime);
        }
    }

    public void HandleMessage(GameMsg msg)
    {
        m_fsm.HandleMessage(msg);
    }

    public void ClearResources()
    {
        AdManager.GetInstance().HideBarAD();
    }

    #region UI Event
    public void OnClickBack()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_BtnMsgBack));
    }

    /// <summary>
    /// Asks before resetting the shown category; its answer comes back as GameMsg_ResetCategory.
    /// Only the steady level view, with no other form on top, asks.
    /// </summary>
    public void OnClickReset()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        if (m_fsm.topState == m_stateLevelNormal && FormManager.GetInstance().GetTopForm() == (IBaseForm)this)
        {
            FormManager.GetInstance().PushFormBack(Instantiate(ResourceManager.GetInstance().m_resetAlertPopup));
        }
    }
    #endregion // UI Event

    /// <summary>
    /// Fades the popup and calls HandleMessage with GameMsg_SceneAnimationCompleted at the end.
    /// </summary>
    void Fade(bool bIn)
    {
        System.Collections.Hashtable args = iTween.Hash(
            "alpha", 0f,
            "time", 0.5f,
            "easeType", "easeOutQuad",
            "oncompletetarget", gameObject,
            "oncomplete", "HandleMessage",
            "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted));
        if (bIn)
        {
            iTween.FadeFrom(gameObject, args);
        }
        else
        {
            iTween.FadeTo(gameObject, args);
        }
    }

    #region States
    /// <summary>
    /// Fades in; the lists have started by then, so the category list opens after it.
    /// </summary>
    public class StateOpen : IFsmState<StageListPopup>
    {
        public override void Enter(GameMsg msg)
        {
            m_owner.Fade(true);
        }

        public override void HandleMessage(GameMsg msg)
        {
            if (msg.m_id == MsgID.GameMsg_SceneAnimationCompleted)
            {
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateStageOpen);
            }
        }
    }

    public class StateStageOpen : IFsmState<StageListPopup>
    {
        public override void Enter(GameMsg msg)
        {
            m_owner.m_btnReset.gameObject.SetActive(false);
            m_owner.m_stageList.gameObject.SetActive(true);
            m_owner.m_stageList.HandleMessage(GameMsg.Create(MsgID.GameMsg_StartOpenAnimation));
        }

        public override void HandleMessage(GameMsg msg)
        {
            if (msg.m_id == MsgID.GameMsg_ScrollListAnimationCompleted)
            {
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateStageNormal);
            }
        }
    }

    /// <summary>
    /// The categories are shown: a click opens that category's levels, back closes the popup.
    /// </summary>
    public class StateStageNormal : IFsmState<StageListPopup>
    {
        public override void HandleMessage(GameMsg msg)
        {
            switch (msg.m_id)
            {
                case MsgID.GameMsg_StageListItemClicked:
                    // The level list shows GameDB's playing category.
                    GameDB.GetInstance().playingCategory = msg.m_nParam[0];
                    m_owner.m_bCloseForm = false;
                    m_owner.m_fsm.PopAndPushState(m_owner.m_stateStageClose);
                    break;
                case MsgID.System_OnKeyBack:
                case MsgID.GameMsg_BtnMsgBack:
                    m_owner.m_bCloseForm = true;
                    m_owner.m_fsm.PopAndPushState(m_owner.m_stateStageClose);
                    break;
            }
        }
    }

    public class StateStageClose : IFsmState<StageListPopup>
    {
        public override void Enter(GameMsg msg)
        {
            m_owner.m_stageList.HandleMessage(GameMsg.Create(MsgID.GameMsg_InActiveGameObjectOutOfScreen));
            m_owner.m_stageList.HandleMessage(GameMsg.Create(MsgID.GameMsg_StartCloseAnimation));
        }

        public override void HandleMessage(GameMsg msg)
        {
            if (msg.m_id == MsgID.GameMsg_ScrollListAnimationCompleted)
            {
                m_owner.m_stageList.gameObject.SetActive(false);
                m_owner.m_fsm.PopAndPushState(m_owner.m_bCloseForm ? m_owner.m_stateClose : m_owner.m_stateLevelOpen);
            }
        }
    }

    /// <summary>
    /// Opens the level list and its filter bar; waits for both to report.
    /// </summary>
    public class StateLevelOpen : IFsmState<StageListPopup>
    {
        int m_nWaitCount;

        public override void Enter(GameMsg msg)
        {
            m_nWaitCount = 2;
            m_owner.m_btnReset.gameObject.SetActive(true);
            m_owner.m_levelList.gameObject.SetActive(true);
            m_owner.m_levelListController.gameObject.SetActive(true);
            m_owner.m_levelList.HandleMessage(GameMsg.Create(MsgID.GameMsg_StartOpenAnimation).SetIntParam((int)m_owner.m_levelShowType));
            // The controller reports at once, from inside this call.
            m_owner.m_levelListController.HandleMessage(GameMsg.Create(MsgID.GameMsg_StartOpenAnimation));
        }

        public override void HandleMessage(GameMsg msg)
        {
            switch (msg.m_id)
            {
                case MsgID.GameMsg_ScrollListAnimationCompleted:
                case MsgID.GameMsg_LevelListControllerAnimationCompleted:
                    if (--m_nWaitCount == 0)
                    {
                        m_owner.m_fsm.PopAndPushState(m_owner.m_stateLevelNormal);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The levels are shown: a click starts that level, the filters refilter, stage and back
    /// return to the categories, and a confirmed reset clears the category's records.
    /// </summary>
    public class StateLevelNormal : IFsmState<StageListPopup>
    {
        public override void HandleMessage(GameMsg msg)
        {
            switch (msg.m_id)
            {
                case MsgID.GameMsg_LevelListItemClicked:
                    GameDB.GetInstance().playingLevel = msg.m_nParam[0];
                    m_owner.m_retMsg = MsgID.GameMsg_StartNewGame;
                    m_owner.m_bCloseForm = true;
                    m_owner.m_fsm.PopAndPushState(m_owner.m_stateLevelClose);
                    break;
                case MsgID.GameMsg_LevelListShowStageClicked:
                case MsgID.System_OnKeyBack:
                case MsgID.GameMsg_BtnMsgBack:
                    m_owner.m_bCloseForm = false;
                    m_owner.m_fsm.PopAndPushState(m_owner.m_stateLevelClose);
                    break;
                case MsgID.GameMsg_LevelListShowAllClicked:
                    ChangeShowType(LevelShowType.Show_All);
                    break;
                case MsgID.GameMsg_LevelListShowPlayedClicked:
                    ChangeShowType(LevelShowType.Show_Played);
                    break;
                case MsgID.GameMsg_LevelListShowUnPlayedClicked:
                    ChangeShowType(LevelShowType.Show_UnPlayed);
                    break;
                case MsgID.GameMsg_ResetCategory:
                    // Returned by the reset alert; rebuilding with the same filter shows the reset.
                    PlayerInfo.GetInstance().ResetCategory(GameDB.GetInstance().playingCategory);
                    ChangeShowType(m_owner.m_levelShowType);
                    break;
            }
        }

        void ChangeShowType(LevelShowType showType)
        {
            m_owner.m_levelShowType = showType;
            m_owner.m_levelList.HandleMessage(GameMsg.Create(MsgID.GameMsg_ChangeLevelListShowType).SetIntParam((int)showType));
            m_owner.m_fsm.PopAndPushState(m_owner.m_stateLevelChangeShowType);
        }
    }

    /// <summary>
    /// The level list closes and reopens with the new filter; clicks wait until it reports.
    /// </summary>
    public class StateLevelChangeShowType : IFsmState<StageListPopup>
    {
        public override void HandleMessage(GameMsg msg)
        {
            if (msg.m_id == MsgID.GameMsg_LevelListShowTypeChanged)
            {
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateLevelNormal);
            }
        }
    }

    public class StateLevelClose : IFsmState<StageListPopup>
    {
        int m_nWaitCount;

        public override void Enter(GameMsg msg)
        {
            m_nWaitCount = 2;
            m_owner.m_levelList.HandleMessage(GameMsg.Create(MsgID.GameMsg_InActiveGameObjectOutOfScreen));
            m_owner.m_levelList.HandleMessage(GameMsg.Create(MsgID.GameMsg_StartCloseAnimation));
            m_owner.m_levelListController.HandleMessage(GameMsg.Create(MsgID.GameMsg_StartCloseAnimation));
        }

        public override void HandleMessage(GameMsg msg)
        {
            switch (msg.m_id)
            {
                case MsgID.GameMsg_ScrollListAnimationCompleted:
                case MsgID.GameMsg_LevelListControllerAnimationCompleted:
                    if (--m_nWaitCount == 0)
                    {
                        m_owner.m_levelList.gameObject.SetActive(false);
                        m_owner.m_levelListController.gameObject.SetActive(false);
                        m_owner.m_fsm.PopAndPushState(m_owner.m_bCloseForm ? m_owner.m_stateClose : m_owner.m_stateStageOpen);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Fades out, then pops the popup with the stored choice.
    /// </summary>
    public class StateClose : IFsmState<StageListPopup>
    {
        public override void Enter(GameMsg msg)
        {
            m_owner.Fade(false);
        }

        public override void HandleMessage(GameMsg msg)
        {
            if (msg.m_id == MsgID.GameMsg_SceneAnimationCompleted)
            {
                // Browsing changed GameDB's category; a game returned to without a new level keeps
                // its own.
                if (m_owner.m_retMsg == MsgID.None && m_owner.m_nPlayingCategoryIndex >= 0)
                {
                    GameDB.GetInstance().playingCategory = m_owner.m_nPlayingCategoryIndex;
                }
                FormManager.GetInstance().PopFormByObject(m_owner, m_owner.m_retMsg);
            }
        }
    }
    #endregion // States
}
