/*
 * Gives an AI unit a current enemy target and turns its facing toward that target. About twice a
 * second, Update asks GetClosestPlayerWithinSight for the nearest enemy in MwEntityInfo.objList.
 * That enemy must be within sightDistance, inside the field of view and not blocked by a linecast,
 * and its position is then cached. Every frame, the motor's facing is slerped a tenth of the way
 * toward the target, or toward horizontal movement when there is no target. GetTarget hands the
 * cached target to other scripts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(BaseMotor))]
[RequireComponent(typeof(MwEntityInfo))]
public class AISearchTarget : BaseSearchTarget
{
    private Transform target;
    
    public bool useSightFalloff = true;
    public float sightFOV = 300.0f;
    public bool IsSetFacingDir = true;
    /// <summary>
    /// Constructed with 0.5; its Update result gates the search so it runs on that interval rather
    /// than every frame.
    /// </summary>
    private CRegulator regulator = new CRegulator(0.5f);
    
    //------------
	//AimingFireBot에서 타켓을 찾기 위해 추가된 변수들
    [HideInInspector]
    public bool enableSearch = false;
    private BaseMotor motor;
    private MwEntityInfo entityInfo;
    
    private float sqrSightDistance;
    [HideInInspector]
    public Vector3 lastTargetPos;
    //------------
    
    private static int mask = 0;
    
    void Awake()
    {
        motor = GetComponent<BaseMotor>();
        entityInfo = GetComponent<MwEntityInfo>();
        
        mask = 17301504;
        
        enableSearch = true;
    }
    
    public override Transform GetTarget()
    {
        return target;
    }
    
    void Start()
    {
    }

    void Update()
    {
        if (enableSearch && regulator.Update(Time.deltaTime)) {
            float distance;
            target = GetClosestPlayerWithinSight(out distance, false);
                
            // lastTargetPos keeps the last seen position after the target drops out of sight,
            // because it is only written when a target is found.
            if (target) {
                lastTargetPos = target.transform.position;
            }
        }
        
        if (IsSetFacingDir) {
            UpdateFacingDir();
        }
    }
    
    void UpdateFacingDir()
    {
        if (target) {
            Vector3 targetDir = target.position - transform.position;
            SetFacingDirBySlerping(targetDir);
        }
        else {
            // set facing dir by movement dir
            Vector3 xrzMoveDirOnly = motor.movementDirection;
            // Vertical motion is dropped so the unit only turns about the vertical axis; when
            // there is no horizontal movement, the facing is left unchanged.
            xrzMoveDirOnly.y = 0.0f;
            if (xrzMoveDirOnly != Vector3.zero) {
                SetFacingDirBySlerping(xrzMoveDirOnly);
            }
        }
    }
    
    void SetFacingDirBySlerping(Vector3 dir)
    {
        Quaternion targetRotation = Quaternion.LookRotation(dir);
                    
        Quaternion rot = Quaternion.LookRotation(motor.facingDirection);
        // Moving 10% of the remaining angle each frame gives an eased turn; for example, a
        // 90-degree gap becomes about 81 degrees after one frame.
        Quaternion slerpLook = Quaternion.Slerp(rot, targetRotation, 0.1f);
        Vector3 slerpDir = slerpLook * Vector3.forward;
        
        motor.SetFacingDir(slerpDir);
    }

    public Transform GetClosestPlayerWithinSight (out float squareDistance, bool includeSightFalloff)
    {
        // Loop through all targets and find closest target within sight
        
        List<MwEntityInfo> potentialTargets = MwEntityInfo.objList;
        // This local shadows the field of the same name; squaring sightDistance lets the
        // comparisons avoid square roots, so 150 becomes 22500.
        float sqrSightDistance = sightDistance * sightDistance;
        
        int closestIdx = -1;
        squareDistance = Mathf.Infinity;
        
        for (int i = 0; i < potentialTargets.Count; i++) {
            MwEntityInfo node = potentialTargets[i];
            
            Vector3 nodePos = node.transform.position;
            Vector3 thisPos = transform.position;
            
            Vector3 dir = nodePos - thisPos;
            float sqrDist = dir.sqrMagnitude;
            
            float angle = Vector3.Angle(dir, motor.facingDirection);
            
            if (entityInfo.team == node.team) {
                continue;
            }
            
            // Skips candidates farther than the best one so far; squareDistance starts at infinity
            // and only shrinks when a visible candidate wins.
            if ((closestIdx != -1) && (sqrDist > squareDistance)) {
                continue;
            }
            
            if (sqrDist < sqrSightDistance) {
                // With the default sightFOV of 300, the half-angle is 150, so only targets more
                // than 150 degrees off the facing are excluded.
                float halfFOV = sightFOV / 2.0f;
                
                if (angle < halfFOV) {
                
                    if (useSightFalloff && includeSightFalloff) {
                        // sight falloff 계산
                        float falloff = Mathf.InverseLerp(0.0f, halfFOV, angle);
                        
                        float rndm = UnityEngine.Random.value;
                        if (rndm < falloff) {
                            continue;
                        }
                    }
                    
                    // 센서가 OK하면 레이캐스팅으로 볼 수 있는지 확인.
                    RaycastHit hit;
                    Vector3 origin = this.collider.bounds.center;
                    Vector3 dest = node.collider.bounds.center;
                    // A hit on any layer in mask between the two collider centres means the view
                    // is blocked, so that candidate is not chosen.
                    if (!Physics.Linecast(origin, dest, out hit, mask)) {
                        squareDistance = sqrDist;
                        closestIdx = i;
                    }
                }
            }
        }
        
        if ( closestIdx == -1) {
            return null;
        }
        else {
            return potentialTargets[closestIdx].transform;
        }
    }
}
