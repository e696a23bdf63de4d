/*
 * Flying AI that, within range of the target, aims at a point range ahead of the target's facing
 * plus a 10-unit random offset. Beyond range it aims at the target's center, and with no target it
 * aims 3 units above spawn. Before steering, it raises the goal by flyHeight whenever terrain on
 * the T4MObj layer lies within flyHeight directly below the unit.
 */
using UnityEngine;

[RequireComponent(typeof(BaseSearchTarget))]
[RequireComponent(typeof(BaseController))]
public class MwFlyAI3 : MonoBehaviour
{
    public float range = 70.0f;

    public float flyHeight = 25.0f;

    private Vector3 spawnPos;

    private BaseSearchTarget searcher;
    private BaseController controller;

    private int cmask;

    void Awake()
    {
        int layer = LayerMask.NameToLayer("T4MObj");

        // A mask with only that one layer bit set, so the downward ray ignores every other layer.
        cmask = 1 << layer;
    }

    void Start()
    {
        spawnPos = transform.position;

        searcher = GetComponent<BaseSearchTarget>();

        controller = GetComponent<BaseController>();
    }

    void Update()
    {
        Vector3 pos;

        //target search
        Transform target = searcher.GetTarget();

        if (target)
        {
            Vector3 centerPos = MwUtil.MechCenterPos(target);

            Vector3 dir = centerPos - transform.position;

            float dis = dir.magnitude;

            if (dis < range)
            {
                Vector3 random = Random.onUnitSphere * 10.0f;

                Vector3 dir2 = target.transform.forward;
                dir2.Normalize();

                Vector3 newPos = target.transform.position + (dir2 * range) + random;

                
                Debug.DrawRay(newPos, Vector3.up * 10.0f, Color.yellow, 5.0f);

                pos = newPos;
            }
            else
            {
                pos = centerPos;
            }
        }
        else
        {
            Vector3 newPos = spawnPos;

            newPos.y += 3.0f;

            pos = newPos;
        }

        RaycastHit hitInfo;

        // The ray tests the unit's own altitude, but the lift is added to the goal; for example,
        // with flyHeight 25 and ground 10 units below, a goal at y 5 becomes y 30.
        if (Physics.Raycast(transform.position, Vector3.down, out hitInfo, flyHeight, cmask))
        {
            pos.y += flyHeight;
        }

        SetMoveDir(pos);
    }

    private void SetMoveDir(Vector3 targetPos)
    {
        Vector3 dir = targetPos - transform.position;

        float dis = dir.magnitude;

        dir.Normalize();

        Vector3 curDir = rigidbody.velocity;
        curDir.Normalize();

        // The same gradual blend as the other fly AIs: current heading plus a pull of 4 times the
        // frame time toward the goal, normalized.
        Vector3 finalDir = curDir + (dir * Time.deltaTime * 4.0f);

        finalDir.Normalize();

        controller.MotorMovementDirection = finalDir;
    }
}
