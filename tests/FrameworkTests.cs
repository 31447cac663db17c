/*
 * Checks the order in which `Fsm<T>` calls `Enter`, `Exit` and `Resume` on its stacked states,
 * using states that log into their owner.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The state machine and message rules every form rests on.
/// </summary>
public class FsmTests
{
    class Owner
    {
        public List<string> m_lstLog = new List<string>();
    }

    class LogState : IFsmState<Owner>
    {
        string m_strName;
        public LogState(string strName) { m_strName = strName; }
        /// <summary>
        /// The logged flag comes from the message's first boolean parameter. Pushes made without a
        /// message log False.
        /// </summary>
        public override void Enter(GameMsg msg) { m_owner.m_lstLog.Add("enter " + m_strName + " " + msg.m_bParam[0]); }
        public override void Exit() { m_owner.m_lstLog.Add("exit " + m_strName); }
        public override void Resume(IFsmState<Owner> topState) { m_owner.m_lstLog.Add("resume " + m_strName + " from " + ((LogState)topState).m_strName); }
    }

    [Fact]
    public void PopResumesTheStateBeneathButPopAndPushDoesNot()
    {
        Owner owner = new Owner();
        Fsm<Owner> fsm = new Fsm<Owner>(owner);
        LogState a = new LogState("a"), b = new LogState("b"), c = new LogState("c");
        fsm.PushState(a);
        fsm.PushState(b, GameMsg.Create(MsgID.None).SetBooleanParam(true));
        fsm.PopAndPushState(c);
        fsm.PopState();
        fsm.PopState();
        fsm.PopState();

        // `PopAndPushState` exits b and enters c without resuming a. Only the plain pop of c
        // resumes a, passing c as the state that left.
        Assert.Equal(new[] { "enter a False", "enter b True", "exit b", "enter c False", "exit c", "resume a from c", "exit a" }, owner.m_lstLog);
        Assert.Null(fsm.topState);
    }

    [Fact]
    public void StateIsOnTheStackWhenItsEnterRuns()
    {
        Fsm<Owner> fsm = new Fsm<Owner>(new Owner());
        IFsmState<Owner> seen = null;
        // The probe reads `topState` from inside its own `Enter`.
        ProbeState probe = new ProbeState(() => seen = fsm.topState);
        fsm.PushState(probe);
        Assert.Same(probe, seen);
    }

    class ProbeState : IFsmState<Owner>
    {
        System.Action m_action;
        public ProbeState(System.Action action) { m_action = action; }
        public override void Enter(GameMsg msg) { m_action(); }
    }
}
