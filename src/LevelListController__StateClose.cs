/*
 * Closing state that completes at once. On Enter it replaces itself with the ready state and tells
 * FormManager the controller's animation has completed. Messages and updates are ignored.
 */
using UnityEngine;
 
public partial class LevelListController : MonoBehaviour, IUpdateAble, IMsgAble
{
    public class StateClose : IFsmState<LevelListController>
    {        
        public override void Enter(GameMsg msg)
        {
            m_owner.m_fsm.PopAndPushState(m_owner.m_stateReady);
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
