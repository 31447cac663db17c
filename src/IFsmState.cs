/// <summary>
/// One state of an Fsm. States override only what they need; the owner is set by the Fsm when the
/// state is pushed.
/// </summary>
public abstract class IFsmState<T>
{
    public T m_owner;

    public virtual void Enter(GameMsg msg)
    {
    }

    public virtual void Update(float fDTime)
    {
    }

    public virtual void HandleMessage(GameMsg msg)
    {
    }

    public virtual void Exit()
    {
    }

    /// <summary>
    /// Called when the state above this one has been popped.
    /// </summary>
    public virtual void Resume(IFsmState<T> topState)
    {
    }
}
