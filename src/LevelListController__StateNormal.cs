/*
 * Interactive state. It forwards stage and show-type button messages to FormManager, and a
 * start-close message swaps it for the close state. Any other message is dropped.
 */
using UnityEngine;

public partial class LevelListController : MonoBehaviour, IUpdateAble, IMsgAble
{
    public class StateNormal : IFsmState<LevelListController>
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
            case MsgID.GameMsg_LevelListShowStageClicked:
            case MsgID.GameMsg_LevelListShowAllClicked:
            case MsgID.GameMsg_LevelListShowPlayedClicked:
            case MsgID.GameMsg_LevelListShowUnPlayedClicked:
                FormManager.GetInstance().HandleMessage(msg);
                break;
            // Replaces this state, so messages are no longer forwarded until the controller
            // returns to normal through ready and open.
            case MsgID.GameMsg_StartCloseAnimation:
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                break;
            }
        }
    }    
}
