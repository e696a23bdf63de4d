/*
 * Flying AI that closes on the searcher's target from afar. Once within combatRange, it heads
 * instead for a jittered point combatRange ahead of the target along its forward axis. With no
 * target, it returns to 3 units above its spawn. SetMoveDir has no stop distance, so steering
 * always continues.
 */
using UnityEngine;

[RequireComponent(typeof(BaseController))]
[RequireComponent(typeof(BaseSearchTarget))]
public class MwFlyAI2 : MonoBehaviour
{
    public float combatRange = 60.0f;

    private float combatRangeSQ = 0.0f;

    private Vector3 spawnPos;

    private BaseSearchTarget searcher;
    private BaseController controller;

    void Start()
    {
        spawnPos = transform.position;

        searcher = GetComponent<BaseSearchTarget>();

        controller = GetComponent<BaseController>();

        // Squared once so Update can compare sqrMagnitude without a square root; changing
        // combatRange after Start leaves this value stale.
        combatRangeSQ = combatRange * combatRange;
    }

    void Update()
    {
        //target search
        Transform target = searcher.GetTarget();

        if (target)
        {
            Vector3 pos = MwUtil.MechCenterPos(target);

            if ((pos - transform.position).sqrMagnitude < combatRangeSQ)
            {
                // onUnitSphere times 10 moves the goal by exactly 10 units in a new random
                // direction each frame.
                Vector3 random = Random.onUnitSphere * 10.0f;

                Vector3 dir = target.forward;
                dir.Normalize();

                Vector3 newPos = target.position + (dir * combatRange) + random;

                SetMoveDir(newPos);
            }
            else
            {
                SetMoveDir(pos);
            }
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

        dir.Normalize();

        Vector3 curDir = rigidbody.velocity;
        curDir.Normalize();

        Vector3 finalDir = curDir + (dir * Time.deltaTime * 4.0f);

        finalDir.Normalize();

        controller.MotorMovementDirection = finalDir;
    }
}
