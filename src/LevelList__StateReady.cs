/*
 * Bottom state of the list's stack. A start-open message stores the show type from the first int
 * param and pushes the open state. When open pops, Resume swaps ready for normal and tells
 * FormManager the list animation has completed.
 */
using UnityEngine;

public partial class LevelList : MonoBehaviour, IMsgAble, IUpdateAble
{
    public class StateReady : IFsmState<LevelList>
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
                m_owner.m_levelShowType = (LevelShowType)msg.m_nParam[0];
                m_owner.m_fsm.PushState(m_owner.m_stateOpen);
                break;
            }
        }

        public override void Resume(IFsmState<LevelList> topState)
        {
            if (topState == m_owner.m_stateOpen)
            {
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
                FormManager.GetInstance().HandleMessage(GameMsg.Create(MsgID.GameMsg_ScrollListAnimationCompleted));
            }
        }
    }    
}
