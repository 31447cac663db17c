/*
 * Resting state. Only a start-open message moves it, by swapping to the open state; every other
 * message, including button clicks, is ignored here.
 */
using UnityEngine;

public partial class LevelListController : MonoBehaviour, IMsgAble, IUpdateAble
{
    public class StateReady : IFsmState<LevelListController>
    {
        public override void Enter(GameMsg msg)
        {
        }

        public override void Update(float fDTime)
        {
        }

        public override void HandleMessage(GameMsg msg)
        {
            switch (msg.m_id)
            {
            case MsgID.GameMsg_StartOpenAnimation:
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateOpen);
                break;
            }
        }        
    }    
}
