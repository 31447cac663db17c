/*
 * Confirmation dialog for resetting a category, run by a three-state machine. Start pushes the
 * opening fade, whose completion comes back through HandleMessage and switches to the idle state.
 * In the idle state, reset, cancel or the back key each switch to the closing fade. When that fade
 * ends, the closing state pops the form through FormManager with m_retMsg. The bar ad is shown in
 * Start and hidden in ClearResources.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetAlertPopup : MonoBehaviour, IBaseForm, IMsgAble, IUpdateAble
{
    Fsm<ResetAlertPopup> m_fsm;

    /// <summary>
    /// Set to GameMsg_ResetCategory only when the player confirms; cancel and back leave the None
    /// assigned in Start.
    /// </summary>
    MsgID m_retMsg;

    IFsmState<ResetAlertPopup> m_stateOpen = new StateOpen();
    IFsmState<ResetAlertPopup> m_stateNormal = new StateNormal();
    IFsmState<ResetAlertPopup> m_stateClose = new StateClose();

    ResetAlertPopup()
    {
        m_fsm = new Fsm<ResetAlertPopup>(this);
    }

    // Use this for initialization
    void Start()
    {
        // Move children up
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Vector3 pos = this.transform.GetChild(i).transform.localPosition;
            // Shifts each direct child 34 units up in local space, once, before the fade-in.
            pos.y += 34f;
            this.transform.GetChild(i).transform.localPosition = pos;
        }

        m_retMsg = MsgID.None;
        // The Enter of the opening state starts the fade-in. Buttons have no effect until it
        // completes.
        m_fsm.PushState(m_stateOpen);

        AdManager.GetInstance().ShowBarAD();
    }

    public void GameUpdate(float fDTime)
    {
        m_fsm.Update(fDTime);
    }

    public void HandleMessage(GameMsg msg)
    {
        m_fsm.HandleMessage(msg);
    }

    public void ClearResources()
    {
        AdManager.GetInstance().HideBarAD();
    }

    public void OnClickReset()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        // Goes through the Fsm, so this click only acts while the idle state is current.
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_ResetCategory));
    }

    public void OnClickCancel()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_BtnMsgBack));
    }

    public class StateOpen : IFsmState<ResetAlertPopup>
    {
        public StateOpen()
        {

        }

        /// <summary>
        /// Fades in from transparent over 0.5 s. iTween then sends HandleMessage with
        /// SceneAnimationCompleted to this game object, which passes it to the Fsm.
        /// </summary>
        public override void Enter(GameMsg msg)
        {
            // Play Animation
            iTween.FadeFrom(
                m_owner.gameObject,
                iTween.Hash(
                    "alpha", 0f,
                    "time", 0.5f,
                    "easeType", "easeOutQuad",
                    "oncompletetarget", m_owner.gameObject,
                    "oncomplete", "HandleMessage",
                    "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted)
                )
            );
        }

        public override void HandleMessage(GameMsg msg)
        {
            switch (msg.m_id)
            {
                case MsgID.GameMsg_SceneAnimationCompleted:
                    {
                        // Only the completion message leaves the opening state; all others are
                        // dropped.
                        m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
                    }
                    break;
            }
        }
    }

    public class StateNormal : IFsmState<ResetAlertPopup>
    {
        public StateNormal()
        {

        }

        public override void Enter(GameMsg msg)
        {
            // Nothing Yet
        }

        public override void HandleMessage(GameMsg msg)
        {
            switch (msg.m_id)
            {
                case MsgID.GameMsg_ResetCategory:
                    {
                        // The confirmation is recorded so FormManager receives it after the
                        // fade-out.
                        m_owner.m_retMsg = msg.m_id;

                        m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                    }
                    break;
                case MsgID.System_OnKeyBack:
                case MsgID.GameMsg_BtnMsgBack:
                    {
                        // Cancel and the back key close without recording anything, so the form is
                        // popped with None.
                        m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                    }
                    break;
            }
        }
    }

    public class StateClose : IFsmState<ResetAlertPopup>
    {
        public StateClose()
        {

        }

        public override void Enter(GameMsg msg)
        {
            // Play Animation
            iTween.FadeTo(
                m_owner.gameObject,
                iTween.Hash(
                    "alpha", 0f,
                    "time", 0.5f,
                    "easeType", "easeOutQuad",
                    "oncompletetarget", m_owner.gameObject,
                    "oncomplete", "HandleMessage",
                    "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted)
                )
            );
        }

        public override void HandleMessage(GameMsg msg)
        {
            switch (msg.m_id)
            {
                case MsgID.GameMsg_SceneAnimationCompleted:
                    {
                        // Pops the popup only after the fade-out completes, returning
                        // ResetCategory or None.
                        FormManager.GetInstance().PopFormByObject(m_owner, m_owner.m_retMsg);
                    }
                    break;
            }
        }
    }
}
