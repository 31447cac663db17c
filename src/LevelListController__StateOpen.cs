/*
 * Opening state that completes at once. It swaps itself for the normal state and reports to
 * FormManager that the controller's animation has completed.
 */
using UnityEngine;

public partial class LevelListController : MonoBehaviour, IUpdateAble, IMsgAble
{
    public class StateOpen : IFsmState<LevelListController>
    {
        public override void Enter(GameMsg msg)
        {
            m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
            FormManager.GetInstance().HandleMessage(GameMsg.Create(MsgID.GameMsg_LevelListControllerAnimationCompleted));
        }

        public override void Update(float fDTime)
        {
        }

        public override void HandleMessage(GameMsg msg)
        {
        }
    }    
}
