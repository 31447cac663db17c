/*
 * Shows a notification text that grows and fades in, holds, then shrinks and fades out and
 * destroys its own GameObject. One state, StateAnimation, runs the sequence. iTween completion
 * callbacks call HandleMessage on this object with a SceneAnimationCompleted message, and its int
 * parameter says which phase finished (0 for in, 1 for out).
 */
using UnityEngine;
using UnityEngine.UI;

public class NotifyText : MonoBehaviour, IMsgAble
{
	private Fsm<NotifyText> m_fsm;
	public Text m_txtNotify;

	private IFsmState<NotifyText> m_stateAnimation = new StateAnimation();

	private NotifyText()
	{
		m_fsm = new Fsm<NotifyText>( this );
	}

	void Start()
	{
	}

	void Update()
	{
		m_fsm.Update( Time.deltaTime );
	}

	public void HandleMessage( GameMsg msg )
	{
		m_fsm.HandleMessage( msg );
	}

	public void Init( string notifyText )
	{
		// Init only acts while no state is pushed, so later calls neither change the text nor
		// restart the animation.
		if (m_fsm.topState == null) {
			m_txtNotify.text = notifyText;
			m_fsm.PushState( m_stateAnimation );
		}
	}

	public class StateAnimation : IFsmState<NotifyText>
	{
		float m_fBaseAnimationTime = 0f;
		int m_nStep = 0;
		float m_fDelayTime = 0f;

		public StateAnimation()
		{

		}

		public override void Enter( GameMsg msg )
		{
			// The steps are: 0 while the intro plays, 1 while holding, and 2 once the exit has
			// started.
			m_nStep = 0;
			m_fBaseAnimationTime = 0.3f;
			m_fDelayTime = 0f;
			iTween.FadeFrom( m_owner.gameObject, iTween.Hash( "alpha", 0, "time", m_fBaseAnimationTime ) );
            // On completion iTween calls the owner's HandleMessage with parameter 0, which moves
            // the state to step 1.
            iTween.ScaleFrom(m_owner.gameObject, iTween.Hash("scale", new Vector3(0.6f, 0.6f, 0.6f), "easeType", "easeOutBack", "time", m_fBaseAnimationTime, "islocal", true, "oncompletetarget", m_owner.gameObject, "oncomplete", "HandleMessage", "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted).SetIntParam(0) ));
		}

		public override void Update( float fDTime )
		{
			if (m_nStep == 1) {
				m_fDelayTime += fDTime;
				// After 1.2 s of holding, the exit tween starts; incrementing to step 2 makes sure
				// it starts only once.
				if (m_fDelayTime > 1.2f) {
					iTween.FadeTo( m_owner.gameObject, iTween.Hash( "alpha", 0, "time", m_fBaseAnimationTime ) );
                    iTween.ScaleTo(m_owner.gameObject, iTween.Hash("scale", new Vector3(0.6f, 0.6f, 0.6f), "easeType", "easeInBack", "time", m_fBaseAnimationTime, "islocal", true, "oncompletetarget", m_owner.gameObject, "oncomplete", "HandleMessage", "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted).SetIntParam(1) ));
					m_nStep++;
				}
			}
		}

		public override void HandleMessage( GameMsg msg )
		{
			switch (msg.m_id) {
				case MsgID.GameMsg_SceneAnimationCompleted:
					if (msg.m_nParam[0] == 0) {
						m_nStep = 1;
					} else if (msg.m_nParam[0] == 1) {
						// Parameter 1 marks the end of the exit tween, so the notification removes
						// itself.
						GameObject.Destroy( m_owner.gameObject );
                    }
					break;
			}
		}
	}
}
