/*
 * Keeps a MechAI near its boss. It drops to MechIdleState when there is no boss and to
 * MechBattleState as soon as the searcher has a target. Otherwise it sets the boss position as its
 * destination once, then stops when within followDistance or on arrival. When the boss is beyond
 * followDistance and navigation reports zero desired velocity, it clears isSetTarget so that the
 * next frame re-paths.
 */
using UnityEngine;

public sealed class MechFollowState : FSMState<MechAI>
{
    private bool isSetTarget;

    private NavController nav;
    private AISearchTarget searcher;

    public MechFollowState()
    {

    }

    public override void Enter(MechAI m)
    {
        isSetTarget = false;

        nav = m.nav;
        searcher = m.searcher;
    }

    public override void Execute(MechAI m)
    {
        if (m.boss == null)
        {
            m.ChangeState(new MechIdleState());
            return;
        }

        if (searcher.GetTarget())
        {
            m.ChangeState(new MechBattleState());
            return;
        }

        if (!isSetTarget)
        {
            if (m.boss)
            {
                Debug.DrawLine(m.transform.position, m.boss.position, Color.white, 5.0f);

                nav.SetDestination(m.boss.position);
                isSetTarget = true;
            }
        }
        else
        {
            GameObject me = m.gameObject;
            
            if (me)
            {
                float dis = Vector3.Distance(me.transform.position, m.boss.position);

                if (dis < m.followDistance || nav.IsReached())
                {
                    nav.Stop();
                }

                if (dis >= m.followDistance && nav.GetDesiredVelocity() == Vector3.zero)
                {
                    isSetTarget = false;
                }
            }
        }
    }

    public override void Exit(MechAI m)
    {
    }
}
