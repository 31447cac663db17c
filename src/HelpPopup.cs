/*
 * Runs a help popup through three states: it fades in, waits for a back request, then fades out
 * and asks the form manager to remove it. Each fade is an iTween tween. When the tween completes,
 * it calls HandleMessage on the popup's own game object with a SceneAnimationCompleted message.
 * The form passes that message to its state machine, so the current state decides the next step.
 * The back button and the system back key both lead to the close state. Start must push the open
 * state before the machine does anything.
 */
using UnityEngine;

public class HelpPopup : MonoBehaviour, IBaseForm {

    // =============================================
    // MEMBER VARIABLES
    // =============================================
    private Fsm<HelpPopup>  m_fsm;

    #region STATE CLASS

    #region STATE - Open
    public class StateOpen : IFsmState<HelpPopup> {

        // ========================================
        public override void Enter( GameMsg msg )
        {
            // Fades the popup in from alpha 0 over 0.5 s. On completion iTween calls HandleMessage
            // on this same object, which routes the message back to this state.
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
                // Interaction is accepted only once the fade-in has finished. Every other message
                // is ignored while opening.
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
                break;
            }
        }
    }
    #endregion

    #region STATE - Normal
    public class StateNormal : IFsmState<HelpPopup> {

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
            case MsgID.GameMsg_BtnMsgBack:
                // Both the hardware back key and the on-screen back button close the popup. Any
                // other message is dropped.
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                break;
            }
        }
    }
    #endregion

    #region STATE - Close
    public class StateClose : IFsmState<HelpPopup> {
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
                // The help popup hands back no result, so MsgID.None goes to the form that gets
                // focus next.
                FormManager.GetInstance().PopFormByObject(m_owner, MsgID.None);
                break;
            }
        }
    }
    #endregion
    #endregion

    #region STATE INSTANCE
    // 상태 생성
    IFsmState<HelpPopup> m_stateOpen         = new StateOpen();
    IFsmState<HelpPopup> m_stateNormal       = new StateNormal();
    IFsmState<HelpPopup> m_stateClose        = new StateClose();
    #endregion

    #region CONSTRUCTOR & DESTRUCTOR
    private HelpPopup() {
        // The machine is built in the constructor so it exists before Start pushes the first
        // state. The nested states reach the popup through m_owner.
        m_fsm = new Fsm<HelpPopup>( this );
    }
    #endregion
    #region MONO BEHAVIOUR

    // ========================================
    void Start()
    {
        // ========================================
        // INITIALIZE
        // ========================================
        m_fsm.PushState(m_stateOpen);
    }

    // ========================================
    void Update()
    {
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
        // intentionally left empty
    }

    // ========================================
    public void OnClickBack()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        // The click goes through the state machine instead of closing directly, so it has an
        // effect only in the normal state.
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_BtnMsgBack));
    }
    #endregion
}
