/*
 * Turns pointer input on a full-screen UI element into touch messages and passes them to a
 * GameMediator that owns the game board. The positions are first mapped into the board's local
 * space. Start sizes the rect to the screen, finds the camera named "MainCamera", builds the
 * mediator and pushes the open state. From then on, frame updates from GameUpdate and every
 * message go through the state machine. Only StateOpen passes updates and messages on to the
 * mediator; StateNormal and StateClose ignore the messages they get. The pointer handlers use the
 * camera and mediator, so they rely on Start having run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameForm : EventTrigger, IBaseForm, IMsgAble, IUpdateAble
{
    private GameMediator m_gameMediator;
    private Camera m_mainCamera;

    private Fsm<GameForm> m_fsm;

    private IFsmState<GameForm> m_stateOpen = new StateOpen();
    private IFsmState<GameForm> m_stateNormal = new StateNormal();
    private IFsmState<GameForm> m_stateClose = new StateClose();

    /// <summary>
    /// The machine is built with this form as its owner, which is how the nested states reach
    /// m_gameMediator.
    /// </summary>
    private GameForm()
    {
        m_fsm = new Fsm<GameForm>( this );
    }

    void Start()
    {
		transform.GetComponent<RectTransform>().sizeDelta = new Vector2( ScreenInfo.GetInstance().screenWidth, ScreenInfo.GetInstance().screenHeight );
        m_mainCamera = GameObject.Find( "MainCamera" ).GetComponent<Camera>();
        m_gameMediator = new GameMediator(this);
        // The state is pushed last because StateOpen forwards to m_gameMediator, which must
        // already exist.
        m_fsm.PushState(m_stateOpen);
    }

    public void GameUpdate(float fDTime)
    {
        m_fsm.Update(fDTime);
    }

	public void HandleMessage( GameMsg msg )
	{
        m_fsm.HandleMessage( msg );
    }

    public void ClearResources()
    {
        // Sent as a message rather than called directly, so the current state decides; in
        // StateOpen it reaches the mediator.
        m_fsm.HandleMessage( GameMsg.Create( MsgID.GameMsg_ClearResources ) );
    }

    public override void OnPointerDown(PointerEventData eventData)
	{
        base.OnPointerDown(eventData);

        // 화면 상의 클릭은 카메라에 종속적일 필요가 있는 부분이기 때문에 클래스 안에서 구현이 필요하다

        Vector3 worldPoint = m_mainCamera.ScreenToWorldPoint(eventData.position);
        // The world point is mapped into the board's local space; e.g. a board at world (2,0) with
        // unit scale turns world (3,1) into (1,1).
        Vector3 localPoint = m_gameMediator.gameBoard.transform.worldToLocalMatrix.MultiplyPoint(worldPoint);

        // The local x and y go out as the two float parameters; OnDrag and OnPointerUp repeat this
        // conversion with the move and up IDs.
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_TouchDown).SetFloatParam( localPoint.x, localPoint.y ) );
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        Vector3 worldPoint = m_mainCamera.ScreenToWorldPoint(eventData.position);
        Vector3 localPoint = m_gameMediator.gameBoard.transform.worldToLocalMatrix.MultiplyPoint(worldPoint);

        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_TouchMove).SetFloatParam( localPoint.x, localPoint.y ) );
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        Vector3 worldPoint = m_mainCamera.ScreenToWorldPoint(eventData.position);
        Vector3 localPoint = m_gameMediator.gameBoard.transform.worldToLocalMatrix.MultiplyPoint(worldPoint);

        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_TouchUp).SetFloatParam( localPoint.x, localPoint.y ) );
    }

    /////////////////////////////////////////

    public class StateOpen : IFsmState<GameForm>
    {
        public StateOpen()
        {

        }

        public override void Enter(GameMsg msg)
        {
        }

        public override void Update(float fDTime)
        {
            // While open, each frame's delta time reaches the mediator.
            m_owner.m_gameMediator.GameUpdate(fDTime);
        }

        public override void HandleMessage( GameMsg msg )
        {
            m_owner.m_gameMediator.HandleMessage( msg );
        }
    }

    public class StateNormal : IFsmState<GameForm>
    {
        public StateNormal()
        {

        }

        public override void Enter(GameMsg msg)
        {
        }

        public override void HandleMessage( GameMsg msg )
        {
        }
    }

	public class StateClose : IFsmState<GameForm>
	{
		public StateClose()
		{

		}

		public override void Enter( GameMsg msg )
		{
		}

		public override void HandleMessage( GameMsg msg )
		{
		}
	}
}
