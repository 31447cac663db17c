/*
 * A horizontal scrolling list with one StageListItem per category. A state machine drives it from
 * Ready to Open to Normal to Close and back to Ready. In Ready, StartOpenAnimation rebuilds the
 * list and slides the visible items in. When the longest tween ends, the list enters Normal and
 * tells FormManager with ScrollListAnimationCompleted. In Normal, item clicks go on to
 * FormManager, and StartCloseAnimation slides the visible items out. It then returns to Ready,
 * which destroys the items and sends the same completion message. The timers only advance when an
 * outside caller invokes GameUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageList : MonoBehaviour, IMsgAble, IUpdateAble
{
    public RectTransform m_contents;
    public Scrollbar m_scrollBar;
    public ScrollRect m_scrollRect;

	Fsm<StageList> m_fsm;

	private IFsmState<StageList> m_stateReady = new StateReady();
	private IFsmState<StageList> m_stateOpen = new StateOpen();
	private IFsmState<StageList> m_stateNormal = new StateNormal();
	private IFsmState<StageList> m_stateClose = new StateClose();

	private StageList()
	{
		m_fsm = new Fsm<StageList>( this );
	}

	void Start()
	{
        m_fsm.PushState( m_stateReady );
        // A fixed content size is set here; MakeList later reads the height from it and replaces
        // the width.
        m_contents.GetComponent<RectTransform>().sizeDelta = new Vector2(3250f, 490f);
	}

    public void GameUpdate( float fDTime )
    {
        m_fsm.Update( fDTime );
    }

	public void HandleMessage( GameMsg msg )
	{
		switch (msg.m_id)
		{
            case MsgID.GameMsg_InActiveGameObjectOutOfScreen:
                {
                    // Handled directly, whatever the state. Items more than 128 units beyond
                    // either screen edge are deactivated; e.g. with the content at -500, an item
                    // at 300 sits at -200 and is hidden. Nothing here turns them back on.
                    if (gameObject.activeSelf)
                    {
                        float screenWidth = ScreenInfo.GetInstance().screenWidth;
                        for (int i = 0; i < m_contents.childCount; i++)
                        {
                            GameObject listItem = m_contents.GetChild(i).gameObject;
                            float xPosition = listItem.transform.localPosition.x + m_contents.transform.localPosition.x;
                            if (xPosition < -128f || xPosition > screenWidth + 128f)
                            {
                                listItem.SetActive(false);
                            }
                        }
                    }
                    break;
                }
            default:
				{
					// Every other message goes to the current state.
					m_fsm.HandleMessage( msg );
				}
                break;
		}
	}

	public void OnStageListItemClick( int nIndex )
	{
		SoundManager.GetInstance().PlaySound( SoundIndex.Button );
		m_fsm.HandleMessage( GameMsg.Create( MsgID.GameMsg_StageListItemClicked ).SetIntParam( nIndex ) );
	}

	void MakeList()
	{
		// 배치 : 왼쪽에서 오른쪽으로 레이아웃을 배치한다. 
		const float padding = 16f;
		const float itemSpacing = 16f;

		// 카테고리 단위로 처리한다
		float left = padding;
		float right = padding;

		float height = m_contents.GetComponent<RectTransform>().sizeDelta.y;

		// The old children are cleared first, so reopening does not duplicate items.
		GameUtil.DestroyAllChildren( m_contents.gameObject );

        for( int i=0; i < GameDB.GetInstance().categoryCount; i++ )
		{
			StageListItem stageListItem = GameObject.Instantiate( ResourceManager.GetInstance().m_stageListItem );
            GameUtil.TransformSetParent(m_contents.transform, stageListItem.transform);

            // Layout trace with width 200: item 0 is centred at 116 and ends at 216, so the next
            // starts at 232. Item 1 is then centred at 332 and ends at 432.
            float width = stageListItem.GetComponent<RectTransform>().rect.width;

			// 레이아웃 아이템 초기화 
			stageListItem.SendMessage( "Init", i );

			// 레이아웃 아이템 배치 
			stageListItem.transform.localPosition = new Vector3( left + width / 2f, -height / 2f, stageListItem.transform.localPosition.z );

			// 다음 레이아웃 아이템의 배치 위치
			right = left + width;
			left = right + itemSpacing;

			// The loop variable is copied because a C# for loop shares one i, so capturing i
			// directly would give every listener the final count.
			int param = i;
			stageListItem.GetComponent<Button>().onClick.AddListener(()=>{ OnStageListItemClick( param ); });
		}
		// The content width is the last item's right edge plus padding, e.g. 432 + 16 = 448. With
		// no categories it is 16 + 16 = 32.
		m_contents.GetComponent<RectTransform>().sizeDelta = new Vector2( right + padding, height );
    }

    ///////////////////////////////////////////

    public class StateReady : IFsmState<StageList>
    {
        public StateReady()
        {

        }

        public override void Enter(GameMsg msg)
        {
            // Ready holds no items; entering it destroys whatever the list contained.
            GameUtil.DestroyAllChildren( m_owner.m_contents.gameObject );
        }

        public override void Update(float fDTime)
        {
        }

        public override void HandleMessage(GameMsg msg)
        {
            switch (msg.m_id)
            {
                case MsgID.GameMsg_StartOpenAnimation:
                    {
                        m_owner.m_fsm.PopAndPushState( m_owner.m_stateOpen );
                        break;
                    }
            }
        }
    }

	public class StateOpen : IFsmState<StageList>
    {
        const float AnimationTime = 0.5f;

		float m_fRemainAnimationTime = 0f;

		public StateOpen()
		{

		}

		public override void Enter( GameMsg msg )
		{
			// If no item is visible, the timer stays 0 and Update never moves on to Normal.
			m_fRemainAnimationTime = 0f;

			m_owner.MakeList();

			// The extra 32 on the content height makes the items start fully outside the content.
			float height = m_owner.m_contents.GetComponent<RectTransform>().rect.height + 32f;
			float screenWidth = ScreenInfo.GetInstance().screenWidth;
			for (int i = 0; i < m_owner.m_contents.childCount; i++) {
				// 보여지는 영역의 리스트만 애니메이션 한다.
				GameObject listItem = m_owner.m_contents.GetChild( i ).gameObject;
				float xPosition = listItem.transform.localPosition.x + m_owner.m_contents.transform.localPosition.x;
				if (xPosition < -128f || xPosition > screenWidth + 128f) {
					continue;
				}

				float fDelayTime = Random.Range( 0.2f, 0.4f );
				// Even-indexed items come in from above and odd ones from below; MoveFrom animates
				// from that offset y back to the laid-out y.
				iTween.MoveFrom( listItem, iTween.Hash( "y", (listItem.transform.localPosition.y + ((i % 2 == 0) ? height : -height)), "easeType", "easeOutQuad", "islocal", true, "time", StateOpen.AnimationTime, "delay", fDelayTime ) );
				
                // The wait becomes the longest delay plus tween time, at most 0.5 + 0.4 = 0.9 s.
                m_fRemainAnimationTime = Mathf.Max(m_fRemainAnimationTime, StateOpen.AnimationTime + fDelayTime);
			}
		}

		public override void Update( float fDTime )
		{
            if( m_fRemainAnimationTime > 0f )
            {
                m_fRemainAnimationTime -= fDTime;
                if( m_fRemainAnimationTime <= 0f )
                {
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
					// The state is switched before the notice is sent, so the list is already in
					// Normal if FormManager reacts to it.
					FormManager.GetInstance().HandleMessage( GameMsg.Create( MsgID.GameMsg_ScrollListAnimationCompleted ) );
                }
            }
		}

		public override void HandleMessage( GameMsg msg )
		{

		}
	}

	public class StateNormal : IFsmState<StageList>
	{
		public StateNormal()
		{

		}

		public override void Enter( GameMsg msg )
		{
		}

		public override void Update( float fDTime )
		{
		}

		public override void HandleMessage( GameMsg msg )
		{
			switch (msg.m_id) {
				case MsgID.GameMsg_StageListItemClicked:
					{
						// The click message, carrying the item index, is passed up unchanged.
						FormManager.GetInstance().HandleMessage( msg );
						break;
					}
                case MsgID.GameMsg_StartCloseAnimation:
					{
						m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
						break;
					}
			}
		}
	}

	public class StateClose : IFsmState<StageList>
	{
		const float AnimationTime = 0.3f;

		float m_fRemainAnimationTime = 0f;

		public StateClose()
		{

		}

		public override void Enter( GameMsg msg )
		{
			m_fRemainAnimationTime = 0f;
			float height = m_owner.m_contents.GetComponent<RectTransform>().rect.height + 32f;
			float screenWidth = ScreenInfo.GetInstance().screenWidth;
			for (int i = 0; i < m_owner.m_contents.childCount; i++) {
				// 보여지는 영역의 리스트만 애니메이션 한다.
				GameObject listItem = m_owner.m_contents.GetChild( i ).gameObject;
				float xPosition = listItem.transform.localPosition.x + m_owner.m_contents.transform.localPosition.x;
				if (xPosition < -128f || xPosition > screenWidth + 128f) {
					continue;
				}

				float fDelayTime = Random.Range( 0.2f, 0.4f );

				// The visible items leave in the same alternating directions, over 0.3 s plus a
				// random delay, so the wait is at most 0.7 s.
				iTween.MoveTo( listItem, iTween.Hash( "y", (listItem.transform.localPosition.y + ((i % 2 == 0) ? height : -height)), "easeType", "easeInQuad", "islocal", true, "time", StateClose.AnimationTime, "delay", fDelayTime ) );

                m_fRemainAnimationTime = Mathf.Max(m_fRemainAnimationTime, AnimationTime + fDelayTime);
            }
		}

		public override void Update( float fDTime )
		{
            if( m_fRemainAnimationTime > 0f )
            {
                m_fRemainAnimationTime -= fDTime;
                if( m_fRemainAnimationTime <= 0f )
                {
                    // Going back to Ready destroys the items once they are off screen.
                    m_owner.m_fsm.PopAndPushState( m_owner.m_stateReady );
					FormManager.GetInstance().HandleMessage( GameMsg.Create( MsgID.GameMsg_ScrollListAnimationCompleted ) );
                }
            }
		}

		public override void HandleMessage( GameMsg msg )
		{

		}
	}
}
