/*
 * Shows a popup offering a restart, a board shuffle or a return to the main menu, and hands the
 * chosen action back when it closes. The popup fades in and then waits in the normal state for a
 * choice. It records that choice in m_retMsg, fades out, and passes m_retMsg to
 * FormManager.PopFormByObject. Each fade completion returns through iTween calling HandleMessage
 * on this object, which forwards it to the state machine. A banner ad is shown in Start and hidden
 * in ClearResources.
 */
using UnityEngine;

public class NoMoreMovePopup : MonoBehaviour, IBaseForm {

    // =============================================
    // MEMBER VARIABLES
    // =============================================
    private Fsm<NoMoreMovePopup>  m_fsm;
    /// <summary>
    /// Result handed to the form manager on close. It is reset in Start and overwritten by the
    /// choice taken in the normal state.
    /// </summary>
    private MsgID m_retMsg;

    #region STATE CLASS

    #region STATE - Open
    public class StateOpen : IFsmState<NoMoreMovePopup> {

        // ========================================
        public override void Enter( GameMsg msg )
        {
            // Fades in from alpha 0 over 0.5 s. The completion message moves the machine to the
            // normal state.
            iTween.FadeFrom (m_owner.gameObject, iTween.Hash("alpha", 0f
                                                     , "time", 0.5f, "easeType", "easeOutQuad"
                                                     , "oncompletetarget", m_owner.gameObject
                                                     , "oncomplete",  "HandleMessage"
                                                     , "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted)));
        }

        // ========================================
        public override void HandleMessage( GameMsg msg )
        {
            switch( msg.m_id )
            {
            case MsgID.GameMsg_SceneAnimationCompleted:
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
                break;
            }
        }
    }
    #endregion

    #region STATE - Normal
    public class StateNormal : IFsmState<NoMoreMovePopup> {
        // ========================================
        public override void Enter( GameMsg msg )
        {
        }

        // ========================================
        public override void HandleMessage( GameMsg msg )
        {
            switch( msg.m_id )
            {
            case MsgID.System_OnKeyBack:
                // The back key does not close without a result: it counts as choosing a shuffle.
                m_owner.m_retMsg = MsgID.GameMsg_ShuffleBoard;
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                break;
            case MsgID.GameMsg_StartNewGame:
            case MsgID.GameMsg_ShuffleBoard:
            case MsgID.GameMsg_GotoMainMenu:
                // The chosen message ID itself becomes the result; for example, pressing restart
                // yields GameMsg_StartNewGame.
                m_owner.m_retMsg = msg.m_id;
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                break;
            }
        }
    }
    #endregion

    #region STATE - Close
    public class StateClose : IFsmState<NoMoreMovePopup> {
        public override void Enter( GameMsg msg )
        {
            iTween.FadeTo (m_owner.gameObject, iTween.Hash("alpha", 0f
                                                  , "time", 0.5f, "easeType", "easeOutQuad"
                                                  , "oncompletetarget", m_owner.gameObject
                                                  , "oncomplete", "HandleMessage"
                                                  , "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted)));
        }

        // ========================================
        public override void HandleMessage( GameMsg msg )
        {
            switch( msg.m_id )
            {
            case MsgID.GameMsg_SceneAnimationCompleted:
                // m_retMsg was set in the normal state before this state was entered, so the form
                // behind receives the player's choice.
                FormManager.GetInstance().PopFormByObject(m_owner, m_owner.m_retMsg);
                break;
            }
        }
    }
    #endregion
    #endregion

    #region STATE INSTANCE
    // 상태 생성
    IFsmState<NoMoreMovePopup> m_stateOpen         = new StateOpen();
    IFsmState<NoMoreMovePopup> m_stateNormal       = new StateNormal();
    IFsmState<NoMoreMovePopup> m_stateClose        = new StateClose();
    #endregion

    #region CONSTRUCTOR & DESTRUCTOR
    private NoMoreMovePopup() {
        m_fsm = new Fsm<NoMoreMovePopup>( this );
    }
    #endregion
    #region MONO BEHAVIOUR

    // ========================================
    void Start()
    {
        // ========================================
        // INITIALIZE
        // ========================================
        for (int i = 0; i < transform.childCount; ++i)
        {
            // Every direct child is moved up by 34 local units before the fade-in starts; for
            // example, a child at y = -100 ends at y = -66.
            Vector3 pos = transform.GetChild(i).transform.localPosition;
            pos.y += 34f;
            transform.GetChild(i).transform.localPosition = pos;
        }

        // Reset before the machine starts, so no choice from an earlier use carries over.
        m_retMsg = MsgID.None;
        m_fsm.PushState(m_stateOpen);


        // The bar ad shown here is hidden again in ClearResources when the form is cleared.
        AdManager.GetInstance().ShowBarAD();
    }
    #endregion
    #region METHODS

    // ========================================
    public void GameUpdate( float fDTime )
    {
        m_fsm.Update(fDTime);
        return;
    }

    // ========================================
    public void HandleMessage(GameMsg msg)
    {
        m_fsm.HandleMessage(msg);
    }

    // ========================================
    public void ClearResources()
    {
        AdManager.GetInstance().HideBarAD();
    }

    // ========================================
    public void OnClickRestart()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        // Button handlers only inject the matching message. The normal state decides whether it is
        // acted on, so clicks during either fade are ignored.
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_StartNewGame));
    }
    public void OnClickShuffle()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_ShuffleBoard));
    }
    public void OnClickGotoMenu()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_GotoMainMenu));
    }
    #endregion
}
