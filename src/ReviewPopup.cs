/*
 * Asks the player to leave a review. Start pushes the opening fade, whose completion comes back
 * through HandleMessage and switches to the idle state. In the idle state, yes, no, later or the
 * back key each switch to the closing fade. Yes opens the review page and no records the refusal
 * with SocialManager; both happen at the moment of choice, before the fade-out. Unlike the other
 * popups, this one shows no bar ad, keeps no return message and pops itself with MsgID.None.
 */
using UnityEngine;

public class ReviewPopup : MonoBehaviour, IBaseForm, IMsgAble, IUpdateAble
{
    Fsm<ReviewPopup> m_fsm;

    IFsmState<ReviewPopup> m_stateOpen = new StateOpen();
    IFsmState<ReviewPopup> m_stateNormal = new StateNormal();
    IFsmState<ReviewPopup> m_stateClose = new StateClose();

    ReviewPopup()
    {
        m_fsm = new Fsm<ReviewPopup>(this);
    }

    // Use this for initialization
    void Start()
    {
        // Move children up
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Vector3 pos = this.transform.GetChild(i).transform.localPosition;
            pos.y += 34f;
            // Each direct child moves 34 units up in local space, once, before the fade-in.
            this.transform.GetChild(i).transform.localPosition = pos;
        }

        // The Enter of the opening state starts the fade-in; buttons are ignored until it
        // completes.
        m_fsm.PushState(m_stateOpen);
    }

    public void GameUpdate(float fDTime)
    {
        m_fsm.Update(fDTime);
    }

    public void HandleMessage(GameMsg msg)
    {
        m_fsm.HandleMessage(msg);
    }

    /// <summary>
    /// Nothing to release, since Start shows no bar ad here.
    /// </summary>
    public void ClearResources()
    {

    }

    public void OnClickYes()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);

        // Routed through the Fsm, so this click acts only while the idle state is current.
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_ReviewYes));
    }

    public void OnClickNo()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);

        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_ReviewNo));
    }

    public void OnClickLater()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);

        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_ReviewLater));
    }

    #region STATE_OPEN
    public class StateOpen : IFsmState<ReviewPopup>
    {
        public StateOpen()
        {

        }

        /// <summary>
        /// Fades in from transparent over 0.5 s. iTween then sends HandleMessage with
        /// SceneAnimationCompleted to this game object, which forwards it to the Fsm.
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
                        // Only the completion message leaves the opening state.
                        m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
                    }
                    break;
            }
        }
    }
    #endregion

    #region STATE_NORMAL
    public class StateNormal : IFsmState<ReviewPopup>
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
                case MsgID.GameMsg_ReviewYes:
                    {
                        // Call Review Page
                        SocialManager.GetInstance().OpenReviewPage();

                        // The review page is requested first, and then the closing fade starts.
                        m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                    }
                    break;
                case MsgID.GameMsg_ReviewNo:
                    {
                        // Never popup again
                        SocialManager.GetInstance().UserIgnoreReview();

                        // The refusal is recorded before the fade-out. Later and back record
                        // nothing.
                        m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                    }
                    break;
                case MsgID.GameMsg_ReviewLater:
                // Later and the back key close without calling SocialManager.
                case MsgID.System_OnKeyBack:
                    {
                        // otherwise
                        m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                    }
                    break;
            }
        }
    }
    #endregion

    #region STATE_CLOSE
    public class StateClose : IFsmState<ReviewPopup>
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
                        // Pops with None for every choice, because each choice was already acted
                        // on in the idle state.
                        FormManager.GetInstance().PopFormByObject(m_owner, MsgID.None);
                    }
                    break;
            }
        }
    }
    #endregion
}
