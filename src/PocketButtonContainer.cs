/*
 * A pop-out button group: the last child is the main button and the others are child buttons that
 * fan out from it. A state machine cycles Close, Spread, Open, Shrink and back to Close, driven by
 * clicks sent in as messages and by per-frame updates that animate position and alpha over half a
 * second. An optional couple container is told when this one spreads, so an open couple shrinks.
 * Child clicks while open go on to FormManager with the child index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PocketButtonContainer : MonoBehaviour {

	/// <summary>
	/// Resting state: only the main button responds, and the child buttons are transparent and not
	/// interactable.
	/// </summary>
	public class StateClose : IFsmState<PocketButtonContainer> {

		public override void 		Enter( GameMsg msg )
		{
			m_owner.EnableMainButton(true);
			m_owner.EnableChildButton(false);
			m_owner.ShowChildButton(false);
		}

		public override void		Update( float fDTime )
		{
		}
		
		public override void 		HandleMessage( GameMsg msg )
		{
			switch(msg.m_id)
			{
			case MsgID.GameMsg_MainButtonClicked:
			{
				// A click is dropped while the couple is mid-animation; otherwise the couple is
				// told first, and a couple in StateOpen answers that message by moving to
				// StateShrink.
				if(m_owner.coupleControl == null || (m_owner.coupleControl != null && m_owner.coupleControl.IsInAnimationState() == false))
				{
					if(m_owner.coupleControl != null)
					{
						m_owner.coupleControl.OnCoupleControlSpreading();
					}
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateSpread);
				}
			}
			break;
			}
		}
	}

	public class StateSpread : IFsmState<PocketButtonContainer> {

		const float	AnimationTime = 0.5f;
		float		m_fAnimationTime;

		public override void 		Enter( GameMsg msg )
		{
			m_fAnimationTime = 0f;
			m_owner.EnableMainButton(false);
			m_owner.EnableChildButton(false);
			m_owner.ShowChildButton(true);
			m_owner.SetChildButtonAlpha(0f);

			if(m_owner.coupleControl != null)
			{
				m_owner.coupleControl.OnCoupleControlSpreading();
			}
		}
		
		public override void		Update( float fDTime )
		{
			if(m_fAnimationTime < AnimationTime)
			{
				m_fAnimationTime += fDTime;
				// Clamping makes the last animated frame land exactly on ratio 1, e.g. with 0.1 s
				// frames the fifth frame reaches 0.5 s; the move to StateOpen waits for the
				// following Update.
				m_fAnimationTime = Mathf.Min(m_fAnimationTime, AnimationTime);

				float fAnimationRatio = m_fAnimationTime / StateSpread.AnimationTime;

				float fEaseRatioPos = fAnimationRatio;
				float fEaseRatioAlpha = fAnimationRatio;
				fEaseRatioPos = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseInOutCubic, fAnimationRatio, 0f, 1f, 1f, 0.5f, 0.5f);
				fEaseRatioAlpha = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseOutQuint, fEaseRatioAlpha, 0f, 1f, 1f, 0.5f, 0.5f);

				// Count - 1 skips the main button, which is last and stays in place; each child's
				// position is its spread offset scaled by the eased ratio, so it starts at the
				// main button.
				for(int a=0; a<m_owner.m_lstGameObject.Count - 1; a++)
				{
					m_owner.m_lstGameObject[a].transform.localPosition = m_owner.m_lstChildButtonSpreadPos[a] * fEaseRatioPos;
				}
				m_owner.SetChildButtonAlpha(fEaseRatioPos);
			}
			else
			{
				// Labels come back only once the buttons have fully arrived.
				m_owner.ShowChildButtonText(true);
				m_owner.m_fsm.PopAndPushState(m_owner.m_stateOpen);
			}
		}
		
		public override void 		HandleMessage( GameMsg msg )
		{
			switch(msg.m_id)
			{
			}
		}
	}

	public class StateOpen : IFsmState<PocketButtonContainer> {

		public override void 		Enter( GameMsg msg )
		{
			m_owner.EnableMainButton(true);
			m_owner.EnableChildButton(true);
		}
		
		public override void 		HandleMessage( GameMsg msg )
		{
			switch(msg.m_id)
			{
			case MsgID.GameMsg_MainButtonClicked:
			// A couple spreading is handled like a main click, so this group closes, under the
			// same animation guard.
			case MsgID.GameMsg_CoupleControlSpreading:
			{
				if(m_owner.coupleControl == null || (m_owner.coupleControl != null && m_owner.coupleControl.IsInAnimationState() == false))
				{
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateShrink);
				}
			}
			break;

			case MsgID.GameMsg_ChildButtonChicked:
				{
					// The child's index goes in the first int parameter and this container's
					// object is attached, so the receiver can tell which group and which button
					// were pressed.
					FormManager.GetInstance().HandleMessage(GameMsg.Create(MsgID.GameMsg_PocketButtonClicked)
                        .SetIntParam(msg.m_nParam[0], 0, 0)
                        .SetObject(this.m_owner.gameObject));
				}
			break;
			}
		}
	}

	public class StateShrink : IFsmState<PocketButtonContainer> {

		const float	AnimationTime = 0.5f;
		float		m_fAnimationTime;

		public override void 		Enter( GameMsg msg )
		{
			m_fAnimationTime = 0f;
			m_owner.EnableMainButton(false);
			m_owner.EnableChildButton(false);
			// Labels are blanked before the buttons start moving back.
			m_owner.ShowChildButtonText(false);
		}
		
		public override void		Update( float fDTime )
		{
			if(m_fAnimationTime < AnimationTime)
			{
				m_fAnimationTime += fDTime;
				m_fAnimationTime = Mathf.Min(m_fAnimationTime, AnimationTime);

				float fAnimationRatio = m_fAnimationTime / StateShrink.AnimationTime;

				float fEaseRatioPos = fAnimationRatio;
				float fEaseRatioAlpha = fAnimationRatio;
				fEaseRatioPos = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseInOutCubic, fAnimationRatio, 0f, 1f, 1f, 0.5f, 0.5f);
				fEaseRatioAlpha = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseInQuint, fEaseRatioAlpha, 0f, 1f, 1f, 0.5f, 0.5f);

				for(int a=0; a<m_owner.m_lstGameObject.Count - 1; a++)
				{
					// Mirror of the spread: the offset times one minus the eased ratio runs from
					// the full spread position back to zero, while alpha falls from 1 to 0 on the
					// same ratio.
					m_owner.m_lstGameObject[a].transform.localPosition = m_owner.m_lstChildButtonSpreadPos[a] - (m_owner.m_lstChildButtonSpreadPos[a] * fEaseRatioPos);
				}
				m_owner.SetChildButtonAlpha(1- fEaseRatioPos);
			}
			else
			{
				m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
			}
		}
		
		public override void 		HandleMessage( GameMsg msg )
		{
			switch(msg.m_id)
			{
			}
		}
	}
	
	/// <summary>
	/// 0 spreads right, 1 left, 2 down, any other value up; it is read only when offsets are built
	/// in Start.
	/// </summary>
	public int m_nSpreadDirection;

	public PocketButtonContainer coupleControl
	{
		get { return m_coupleControl; }
		set { m_coupleControl = value; } 
	}

	/// <summary>
	/// Gap between buttons as a fraction of the button width.
	/// </summary>
	public 	float	m_fItemMarginRatio = 0.3f;

	public 	bool	m_bInteractable = true;

	void 		Start()
	{
		// Each child needs a Button, an Image and a Text on its own first child; colors and texts
		// are saved so alpha changes keep RGB and blanked labels can be restored.
		for(int a=0; a<transform.childCount; a++)
		{
			m_lstGameObject.Add(transform.GetChild(a).gameObject);
			m_lstButton.Add(transform.GetChild(a).GetComponent<Button>());
			m_lstButtonImage.Add(transform.GetChild(a).GetComponent<Image>());
			m_lstButtonText.Add(transform.GetChild(a).GetChild(0).GetComponent<Text>());
			m_lstButtonColor.Add(m_lstButtonImage[a] .color);
			m_lstText.Add(m_lstButtonText[a].text);

			// Copying the index gives each listener its own value instead of the shared loop
			// variable.
			int nIndex = a;
			m_lstButton[a].onClick.AddListener(() =>
			{
				OnButtonClick(nIndex);
			});
		}

		// Spacing uses the main button's width, taken from the last child.
		m_fItemSize = m_lstButtonImage [m_lstButtonImage.Count - 1].rectTransform.rect.width;

		for(int a=0; a<transform.childCount - 1; a++)
		{
			// Offsets are computed once, so later changes to direction, margin or size have no
			// effect.
			m_lstChildButtonSpreadPos.Add(GetChildSpreadPos(a));
		}
		ShowChildButtonText(false);

		m_fsm = new Fsm<PocketButtonContainer>(this);
		m_fsm.PushState(m_stateClose);
	}

	void 		Update()
	{
		m_fsm.Update(Time.deltaTime);
	}
	
	
	public void 	OnButtonClick(int nIndex)
	{
        if(m_bInteractable)
        {
            if (nIndex == m_lstButton.Count - 1) // 메인 버튼이면
            {
                SoundManager.GetInstance().PlaySound(SoundIndex.Button);
                m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_MainButtonClicked));
            }
            else
            {
                SoundManager.GetInstance().PlaySound(SoundIndex.Button);
                m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_ChildButtonChicked).SetIntParam(nIndex, 0, 0));
            }
        }
	}

	public void 		OnCoupleControlSpreading()
	{
		m_fsm.HandleMessage (GameMsg.Create (MsgID.GameMsg_CoupleControlSpreading));
	}

	public bool 		IsInAnimationState()
	{
		// Spreading or shrinking counts as animating; the couple checks this to refuse clicks
		// mid-animation.
		return (m_fsm.topState == m_stateSpread || m_fsm.topState == m_stateShrink);
	}

	void 		EnableMainButton( bool enable )
	{
		m_lstButton [m_lstButton.Count - 1].interactable = enable;
	}

	void 		EnableChildButton( bool enable )
	{
		for(int a=0; a<m_lstButton.Count - 1; a++)
		{
			m_lstButton[a].interactable = enable;
		}
	}
	
	void 		ShowChildButton( bool bShow )
	{
		SetChildButtonAlpha (bShow ? 1f : 0f);
	}
	
	void 		ShowChildButtonText( bool bShow )
	{
		for(int a=0; a<m_lstButtonText.Count - 1; a++)
		{
			m_lstButtonText[a].text = bShow ? m_lstText[a] : string.Empty;
		}
	}
	
	void 		SetChildButtonAlpha( float fAlpha )
	{
		for (int a=0; a<m_lstButtonImage.Count - 1; a++) 
		{
			m_lstButtonImage[a].color = new Vector4(m_lstButtonColor[a][0], m_lstButtonColor[a][1], m_lstButtonColor[a][2], fAlpha);
		}
	}

	Vector3		GetChildSpreadPos( int nIndex )
	{
		Vector3 vSpreadPos = new Vector3( 0f, 0f, 0f );

		if( m_nSpreadDirection == 0 )
		{
            // The step is size plus margin, times index plus one, e.g. size 100 and margin 0.3 put
            // child 0 at 130 and child 1 at 260 along the chosen axis.
            vSpreadPos[0] = (m_fItemSize + (m_fItemSize * m_fItemMarginRatio)) * (nIndex + 1);
		}
		else if( m_nSpreadDirection == 1 )
		{
            vSpreadPos[0] = -(m_fItemSize + (m_fItemSize * m_fItemMarginRatio)) * (nIndex + 1);
		}
		else if( m_nSpreadDirection == 2 )
		{
            vSpreadPos[1] = -(m_fItemSize + (m_fItemSize * m_fItemMarginRatio)) * (nIndex + 1);
		}
		else
		{
            vSpreadPos[1] = (m_fItemSize + (m_fItemSize * m_fItemMarginRatio)) * (nIndex + 1);
		}

		return vSpreadPos;
	}
		
	/// <summary>
	/// One instance per state for the component's life; IsInAnimationState compares against these
	/// by reference.
	/// </summary>
	IFsmState<PocketButtonContainer>	m_stateClose = new StateClose();
	IFsmState<PocketButtonContainer>	m_stateSpread = new StateSpread();
	IFsmState<PocketButtonContainer>	m_stateOpen = new StateOpen();
	IFsmState<PocketButtonContainer>	m_stateShrink = new StateShrink();

	PocketButtonContainer		m_coupleControl;
	
	/// <summary>
	/// Parallel lists in child order with the main button last; the spread-position list holds one
	/// entry fewer.
	/// </summary>
	List<GameObject>			m_lstGameObject = new List<GameObject>();
	List<Button>				m_lstButton = new List<Button>();
	List<Image>					m_lstButtonImage = new List<Image>();
	List<Text>					m_lstButtonText = new List<Text>();
	List<Vector4>				m_lstButtonColor = new List<Vector4>();
	List<Vector3>				m_lstChildButtonSpreadPos = new List<Vector3>();
	List<string>				m_lstText = new List<string>();
	
	Fsm<PocketButtonContainer>	m_fsm;

	float						m_fItemSize;
}
