/*
 * Battle behaviour for a MechAI. On entry it navigates toward the searcher's target, or to the
 * last known target position when none is visible. Each Execute chases the target and tries a
 * sideways dodge when inside the scaled aiming range or while the mech's projectile list is
 * non-empty. When the last known position is reached with no target, it hands control back through
 * ChangeStateByMoveType. A successful dodge replaces this state with MechBattleSideStepState.
 */
using UnityEngine;

public sealed class MechBattleState : FSMState<MechAI>
{
    /// <summary>
    /// Static, so it is shared by every instance and rewritten on each Enter; DoSideStep uses it
    /// for both the ground probe and the clearance cast.
    /// </summary>
    private static int mask = 0;

    private NavController nav;
    private AISearchTarget searcher;
    private BaseWeaponController weaponController;

    private bool isSetTarget;

    private enum BattleSubState
    {
        none,
        followTarget,
        followTargetLastPos,
    }

    private BattleSubState battleSubState;

    public MechBattleState()
    {

    }

    public override void Enter(MechAI m)
    {
        nav = m.nav;
        searcher = m.searcher;
        weaponController = m.weaponController;

        isSetTarget = false;

        mask = 1093140480;

        Transform t = searcher.GetTarget();

        if (t)
        {
            battleSubState = BattleSubState.followTarget;
            nav.SetDestination(t.position);
        }
        else
        {
            battleSubState = BattleSubState.followTargetLastPos;
            nav.SetDestination(searcher.lastTargetPos);
        }
    }

    /// <summary>
    /// Stops navigation, picks a point beside the mech perpendicular to its facing, probes straight
    /// down there for ground, then sphere-casts from the mech toward that ground point. A clear
    /// path switches to the side-step state and a blocked one resumes chasing; if no ground is
    /// found, the mech stays stopped in its current sub-state.
    /// </summary>
    private void DoSideStep(MechAI m)
    {
        nav.Stop();

        float distance = 0.0f;

        // Random.Range with int arguments excludes the upper bound and yields -1, 0 or 1, so
        // rejecting 0 picks left or right with equal odds.
        while (distance == 0.0f)
        {
            distance = Random.Range(-1, 2);
        }

        // Cross(up, facing) points to the mech's right, so a roll of -1 scaled by 10.0 puts the
        // point 10 units to its left.
        distance *= Random.Range(3.0f, 16.0f);

        Vector3 sidePos = Vector3.Cross(Vector3.up, m.motor.facingDirection);
        sidePos.Normalize();

        sidePos *= distance;
        sidePos += m.transform.position;

        Vector3 mechPos = m.transform.position;

        Vector3 endPos = sidePos;

        Vector3 originSideEndPos = endPos;
        Vector3 originSideEndPosDown = endPos;

        // The probe line runs from 5 units above to 10 units below the side point, so only ground
        // inside that band counts.
        originSideEndPos.y += 5.0f;
        originSideEndPosDown.y -= 10.0f;

        RaycastHit hitInfo;

        if (Physics.Linecast(originSideEndPos, originSideEndPosDown, out hitInfo, mask))
        {
            Vector3 fromPos = mechPos;
            Vector3 hitPos = hitInfo.point;

            //can i move ?
            float radius = 1.0f;
            float height = 3.0f;

            fromPos.y += height + radius;   //버티컬캡슐2개의 앞뒤 접하는 점으로 모양을 만듬
            hitPos.y += height + radius;

            Vector3 dir = hitPos - fromPos;
            dir.Normalize();

            RaycastHit hit2;

            // The cast uses height (3) as its sphere radius and travels the full side distance;
            // any hit on the mask counts as blocked.
            if (Physics.SphereCast(fromPos, height, dir, out hit2, Mathf.Abs(distance), mask))
            {
                //cannot move
                Transform t = searcher.GetTarget();

                if (t)
                {
                    battleSubState = BattleSubState.followTarget;
                    nav.SetDestination(t.position);
                }
            }
            else
            {
                float sideStepTime = 5.0f;
                // The destination passed on is the grounded hit point rather than sidePos, with 5
                // seconds for the step.
                m.ChangeState(new MechBattleSideStepState(hitInfo.point, sideStepTime));
            }
        }
    }

    public override void Execute(MechAI m)
    {
        switch (battleSubState)
        {
            case BattleSubState.followTarget:
                Transform t = searcher.GetTarget();
                if (t)
                {
                    float dis = Vector3.Distance(m.transform.position, t.position);
                    float aimingDis = searcher.aimingDistance * m.combatRangeRatio;

                    // For example, an aiming distance of 100 with combatRangeRatio 0.5 makes the
                    // mech dodge once it is nearer than 50 units.
                    if (dis < aimingDis)
                    {
                        DoSideStep(m);
                    }
                    else
                    {
                        MwEntityInfo entityInfo = m.GetComponent<MwEntityInfo>();

                        // Out of range, a non-empty projectileList still triggers a dodge instead
                        // of re-targeting.
                        if (entityInfo && entityInfo.projectileList.Count > 0)
                        {
                            DoSideStep(m);
                            break;
                        }

                        battleSubState = BattleSubState.followTarget;
                        // The destination is refreshed every frame so the path follows a moving
                        // target.
                        nav.SetDestination(t.position);
                    }
                }
                else
                {
                    battleSubState = BattleSubState.followTargetLastPos;
                    nav.SetDestination(searcher.lastTargetPos);
                }
                break;
            case BattleSubState.followTargetLastPos:
                Transform tt = searcher.GetTarget();

                if (tt)
                {
                    battleSubState = BattleSubState.followTarget;
                    nav.SetDestination(tt.position);
                }
                else
                {
                    // With no target in sight, the mech leaves battle only after arriving at the
                    // last known position.
                    if (nav.IsReached())
                    {
                        m.ChangeStateByMoveType();
                    }
                }
                break;
        }
    }

    public override void Exit(MechAI entity)
    {
    }
}
