using System.Collections.Generic;

/// <summary>
/// A stack of states. Only the top state is updated and gets messages.
/// </summary>
public class Fsm<T>
{
    T m_owner;
    List<IFsmState<T>> m_lstState = new List<IFsmState<T>>();

    public Fsm(T owner)
    {
        m_owner = owner;
    }

    public IFsmState<T> topState
    {
        get { return (m_lstState.Count > 0) ? m_lstState[m_lstState.Count - 1] : null; }
    }

    /// <summary>
    /// The state is on the stack before its Enter runs, so Enter may change state again.
    /// </summary>
    public void PushState(IFsmState<T> state, GameMsg msg = null)
    {
        state.m_owner = m_owner;
        m_lstState.Add(state);
        state.Enter(msg ?? GameMsg.None);
    }

    /// <summary>
    /// The popped state exits, then the state beneath it resumes.
    /// </summary>
    public void PopState()
    {
        IFsmState<T> state = Pop();
        if (state != null && topState != null)
        {
            topState.Resume(state);
        }
    }

    /// <summary>
    /// Replaces the top state; the state beneath is not resumed.
    /// </summary>
    public void PopAndPushState(IFsmState<T> state, GameMsg msg = null)
    {
        Pop();
        PushState(state, msg);
    }

    IFsmState<T> Pop()
    {
        IFsmState<T> state = topState;
        if (state != null)
        {
            m_lstState.RemoveAt(m_lstState.Count - 1);
            state.Exit();
        }
        return state;
    }

    public void Update(float fDTime)
    {
        if (topState != null)
        {
            topState.Update(fDTime);
        }
    }

    public void HandleMessage(GameMsg msg)
    {
        if (topState != null)
        {
            topState.HandleMessage(msg);
        }
    }
}
