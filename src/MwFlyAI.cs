/*
 * Steers a flying unit toward the searcher's target, aiming 3 units above its center point, or
 * back to 3 units above its spawn point when there is no target. SetMoveDir blends the normalized
 * current velocity with a small pull toward the goal, so the heading turns gradually. Within 30
 * units it leaves the previous direction unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(BaseController))]
[RequireComponent(typeof(BaseSearchTarget))]
public class MwFlyAI : MonoBehaviour
{
    private Vector3 spawnPos;

    private BaseSearchTarget searcher;
    private BaseController controller;

	void Start ()
    {
        spawnPos = transform.position;

        searcher = GetComponent<BaseSearchTarget>();

        controller = GetComponent<BaseController>();
	}
	
	void Update ()
    {
        //target search
        Transform target = searcher.GetTarget();

        if (target)
        {
            Vector3 pos = MwUtil.MechCenterPos(target);

            pos.y += 3.0f;

            SetMoveDir(pos);
        }
        else
        {
            Vector3 pos = spawnPos;

            pos.y += 3.0f;

            SetMoveDir(pos);
        }
	}

    private void SetMoveDir(Vector3 targetPos)
    {
        Vector3 dir = targetPos - transform.position;

        float dis = dir.magnitude;

        if (dis < 30.0f)
        {
            return;
        }

        dir.Normalize();

        Vector3 curDir = rigidbody.velocity;
        curDir.Normalize();

        // At 60 fps the pull weighs about 0.067 against the unit velocity direction, so a full
        // turn takes many frames.
        Vector3 finalDir = curDir + (dir * Time.deltaTime * 4.0f);

        finalDir.Normalize();

        controller.MotorMovementDirection = finalDir;
    }
}
