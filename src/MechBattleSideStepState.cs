/*
 * A timed battle sub-step: Enter sends nav toward the given point, and Execute hands back to a new
 * MechBattleState once the point is reached or the time runs out.
 */
using UnityEngine;

public sealed class MechBattleSideStepState : FSMState<MechAI>
{
    private NavController nav;

    private Vector3 sideStepPos;
    private float sideStepTime;
    private float endTime;

    public MechBattleSideStepState(Vector3 point, float time)
    {
        sideStepPos = point;
        sideStepTime = time;
    }

    public override void Enter(MechAI m)
    {
        nav = m.nav;

        // The deadline is fixed on entry; for example, entering at 12 s with time 1.5 returns to
        // battle by 13.5 s even if the point is never reached.
        endTime = Time.time + sideStepTime;

        nav.SetDestination(sideStepPos);
    }

    public override void Execute(MechAI m)
    {
        // Back to battle once the side step is done or its time is up.
        if (nav.IsReached() || Time.time >= endTime)
        {
            m.ChangeState(new MechBattleState());
        }
    }

    public override void Exit(MechAI m)
    {
    }
}
