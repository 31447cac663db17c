/*
 * Interactive state of the list. Level clicks go to FormManager. A start-close message or a
 * show-type change pushes the close state or the change-show-type state on top of this one. When
 * that state pops, Resume either hands the stack back to ready or reports the show-type change to
 * FormManager.
 */
using UnityEngine;

public partial class LevelList : MonoBehaviour, IMsgAble, IUpdateAble
{
    public class StateNormal : IFsmState<LevelList>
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
            // 아래의 메시지는 스택에서 주인을 POP 시키면서 포커스를 이양하기 위하여 FormManager에 전달한다.
            case MsgID.GameMsg_LevelListItemClicked:
                FormManager.GetInstance().HandleMessage(msg);
                break;
            case MsgID.GameMsg_StartCloseAnimation:
                m_owner.m_fsm.PushState(m_owner.m_stateClose);
                break;
            case MsgID.GameMsg_ChangeLevelListShowType:
                // The show type is read from the first int param before the push, so the MakeList
                // run by the open state uses the new filter.
                m_owner.m_levelShowType = (LevelShowType)msg.m_nParam[0];
                m_owner.m_fsm.PushState(m_owner.m_stateChangeShowType);
                break;
            default:
                break;
            }
        }

        public override void Resume(IFsmState<LevelList> topState)
        {
            if (topState == m_owner.m_stateClose)
            {
                // After the close animation, ready replaces normal, and FormManager is told the
                // list animation is done. Only a new start-open message reopens the list.
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateReady);
                FormManager.GetInstance().HandleMessage(GameMsg.Create(MsgID.GameMsg_ScrollListAnimationCompleted));
            }
            else if (topState == m_owner.m_stateChangeShowType)
            {
                // Reached once change-show-type has run both close and open and popped itself.
                FormManager.GetInstance().HandleMessage(GameMsg.Create(MsgID.GameMsg_LevelListShowTypeChanged));
            }
        }
    }
}
