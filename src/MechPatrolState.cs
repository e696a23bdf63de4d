/*
 * Walks a MechAI through the children of its patrolRoute. curPatrolIndex and shuttleModeIncrease
 * are stored on the MechAI, so progress survives leaving and re-entering this state. Each time the
 * NavController reports arrival, the mech heads for the next waypoint. A visible target switches
 * to MechBattleState, provided the weapon controller allows input.
 */
using UnityEngine;

[RequireComponent(typeof(NavController))]
public sealed class MechPatrolState : FSMState<MechAI>
{
    private AISearchTarget searcher;

    public MechPatrolState()
    {

    }

    public override void Enter(MechAI m)
    {
        searcher = m.searcher;

        NavController nav = m.GetComponent<NavController>();

        Transform child = GetNextTransform(m);

        nav.SetDestination(child.position);
    }

    /// <summary>
    /// Returns the child at the current index and then advances the index for the next call.
    /// Circular wraps from the last child to 0. Shuttle repeats the end point while reversing, so a
    /// three-point route visits 0,1,2,2,1,0,0,1. Other move types keep returning the same child.
    /// </summary>
    public Transform GetNextTransform(MechAI m)
    {
        Transform t = m.patrolRoute;

        Transform child = t.GetChild(m.curPatrolIndex);

        if (m.moveType == MechAI.MoveAction.PatrolCircular)
        {
            ++m.curPatrolIndex;

            if (m.curPatrolIndex >= t.GetChildCount())
            {
                m.curPatrolIndex = 0;
            }
        }
        else if (m.moveType == MechAI.MoveAction.PatrolShuttle)
        {
            if (m.shuttleModeIncrease)
            {
                if (m.curPatrolIndex + 1 == t.GetChildCount())
                {
                    m.shuttleModeIncrease = false;
                }
                else
                {
                    ++m.curPatrolIndex;
                }
            }
            else
            {
                if (m.curPatrolIndex - 1 < 0)
                {
                    m.shuttleModeIncrease = true;
                }
                else
                {
                    --m.curPatrolIndex;
                }
            }
        }

        return child;
    }

    public override void Execute(MechAI m)
    {
        bool enableInput = true;

        // Without a BaseWeaponController, input counts as enabled.
        BaseWeaponController bwc = m.GetComponent<BaseWeaponController>();

        if (bwc)
        {
            enableInput = bwc.enableInput;
        }

        if (searcher.GetTarget() && enableInput)
        {
            m.ChangeState(new MechBattleState());
        }
        else
        {
            NavController nav = m.GetComponent<NavController>();

            if (nav.IsReached())
            {
                Transform child = GetNextTransform(m);

                nav.SetDestination(child.position);
            }
        }
    }

    public override void Exit(MechAI m)
    {
    }
}
