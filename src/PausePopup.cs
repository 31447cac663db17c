/*
 * Pause dialog run by a three-state machine. Start pushes the opening state, and its fade-in
 * reports completion back through HandleMessage, which moves the machine to the idle state. The
 * idle state reacts to the buttons and the back key, and any of those switches to the closing
 * state. When the fade-out finishes, the closing state hands the recorded choice to
 * FormManager.PopFormByObject. Clicks and outside messages both go through the same Fsm, so what a
 * click does depends on the current state. Start shows the bar ad and ClearResources hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePopup : MonoBehaviour, IBaseForm, IMsgAble, IUpdateAble
{
    Fsm<PausePopup> m_fsm;

    /// <summary>
    /// Message handed back to FormManager on close. Start sets it to None, and only the restart,
    /// level and main menu choices overwrite it, so resume and back close with None.
    /// </summary>
    MsgID m_retMsg;

    IFsmState<PausePopup> m_stateOpen = new StateOpen();
    IFsmState<PausePopup> m_stateNormal = new StateNormal();
    IFsmState<PausePopup> m_stateClose = new StateClose();

    PausePopup()
    {
        // The Fsm is created in the constructor, so it already exists when Start pushes the first
        // state.
        m_fsm = new Fsm<PausePopup>(this);
    }

    // Use this for initialization
    void Start()
    {
        // Move children up
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Vector3 pos = this.transform.GetChild(i).transform.localPosition;
            // Each direct child moves 34 units up in local space, once per Start, before the
            // fade-in starts.
            pos.y += 34f;
            this.transform.GetChild(i).transform.localPosition = pos;
        }

        m_retMsg = MsgID.None;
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

    public void OnClickResume()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);

        // Clicks go straight into the Fsm. The opening and closing states ignore these messages,
        // so clicks during either fade do nothing.
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_ResumeGame));
    }

    public void OnClickRestart()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);

        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_StartNewGame));
    }

    public void OnClickLayout()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);

        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_ShowLevelPopup));
    }

    public void OnClickMainMenu()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_GotoMainMenu));
    }

    public class StateOpen : IFsmState<PausePopup>
    {
        public StateOpen()
        {

        }

        /// <summary>
        /// FadeFrom with alpha 0 animates from transparent to the current alpha over 0.5 s. When it
        /// ends, iTween sends HandleMessage to the popup's own game object with a
        /// SceneAnimationCompleted message, and the popup forwards it to the Fsm.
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
                        // Only the completion message moves on; any other message falls through
                        // the switch and is lost.
                        m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
                    }
                    break;
            }
        }
    }

    public class StateNormal : IFsmState<PausePopup>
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
                case MsgID.GameMsg_ResumeGame:
                case MsgID.System_OnKeyBack:
                    {
                        // Resume and back leave m_retMsg untouched, so the form is popped with
                        // None.
                        m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                    }
                    break;
                case MsgID.GameMsg_ShowLevelPopup:
                case MsgID.GameMsg_StartNewGame:
                case MsgID.GameMsg_GotoMainMenu:
                    {
                        // The choice is stored so the closing state can return it once the
                        // fade-out ends.
                        m_owner.m_retMsg = msg.m_id;

                        m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                    }
                    break;

            }
        }
    }

    public class StateClose : IFsmState<PausePopup>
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
                        // The form is removed only after the fade-out has finished, together with
                        // the stored choice.
                        FormManager.GetInstance().PopFormByObject(m_owner, m_owner.m_retMsg);
                    }
                    break;
            }
        }
    }
}
