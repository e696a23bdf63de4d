/*
 * Idle behaviour for a MechAI that waits until the searcher reports a target, then switches to
 * MechBattleState.
 */
using UnityEngine;

public sealed class MechIdleState : FSMState<MechAI>
{
    public MechIdleState()
    {

    }

    public override void Enter(MechAI m)
    {
    }

    public override void Execute(MechAI m)
    {
        Transform t = m.searcher.GetTarget();

        if (t)
        {
            m.ChangeState(new MechBattleState());
        }
    }

    public override void Exit(MechAI m)
    {
    }
}
