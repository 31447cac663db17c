/*
 * Refreshes the list for a new show type by stacking two animations above itself. Enter pushes the
 * close state. When close pops, Resume pushes the open state, which rebuilds the list through
 * MakeList. When open pops, this state pops itself, handing control back to the normal state.
 */
using UnityEngine;

public partial class LevelList : MonoBehaviour, IMsgAble, IUpdateAble
{
    public class StateChangeShowType : IFsmState<LevelList>
    {
        public override void Enter(GameMsg msg)
        {
            m_owner.m_fsm.PushState(m_owner.m_stateClose);
            m_owner.m_scrollRect.StopMovement();
        }        

        public override void Update(float fDTime)
        {
        }

        public override void HandleMessage(GameMsg msg)
        {
        }

        public override void Resume(IFsmState<LevelList> topState)
        {
            if (topState == m_owner.m_stateClose)
            {                
                m_owner.m_fsm.PushState(m_owner.m_stateOpen);
            }
            else if (topState == m_owner.m_stateOpen)
            {
                m_owner.m_fsm.PopState();
            }

        }
    }
}
