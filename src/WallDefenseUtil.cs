/*
 * Gives an entity a point defense that shoots down incoming beams. Each frame it scans the
 * Projectiles pool for live BEAM projectiles aimed at its root, or, with regionDefense, at any
 * entity of the same team, that lie within 50 degrees of the facing direction. When such a beam is
 * within defenseRange and the shot timer allows, it spawns a defense bullet and sends EmitWall to
 * the root. Shots come in clips of clipNumber spaced by defenseShootLimitTime, followed by a wait
 * of clipChargeTime. Setup caches the motor, entity info and muzzle, and Start caches the pool.
 */
using UnityEngine;

// 빔을 방어하는 유틸
public class WallDefenseUtil : BaseUtilPart
{
    public GameObject defenseBulletFlash;
    public GameObject defenseBullet;
    public float defenseShootLimitTime = 1.0f;
	public float clipChargeTime = 3;
    public int clipNumber = 3;
    
    [HideInInspector]
    public float DefenseBulletSpeed = 100f;
    
    [HideInInspector]
    public Transform defenseModule;
    [HideInInspector]
    public Transform defenseMuzzle;
    
    [HideInInspector]
    public BaseMotor motor;
    
    float defenseShootElapsedTime = 0;
    /// <summary>
    /// Shots fired in the current clip; reset when it reaches clipNumber or after clipChargeTime
    /// seconds with no shot.
    /// </summary>
    int curClipCount = 0;
    public bool regionDefense = false;
    /// <summary>
    /// Gap required before the next shot: defenseShootLimitTime inside a clip, clipChargeTime after
    /// a clip empties.
    /// </summary>
    float limitTime;
    /// <summary>
    /// Seconds since the last shot; exceeding clipChargeTime refills the clip even if it was not
    /// emptied.
    /// </summary>
    float sleepRechargeTime = 0;
    float defenseRangeSQ;

	public float defenseRange = 35f;


    SpawnPool pool;
    
    MwEntityInfo entityInfo;
    
    void Start()
    {
        limitTime = defenseShootLimitTime;
        defenseShootElapsedTime = 0;
        curClipCount = 0;
        sleepRechargeTime = 0;
        pool = PoolManager.Pools["Projectiles"];
        defenseRangeSQ = defenseRange * defenseRange;
    }    
    
    public override void Setup(Transform tr)
    {
        motor = tr.GetComponent<BaseMotor>();
        entityInfo = tr.GetComponent<MwEntityInfo>();
        
        defenseModule = MwUtil.FindChildRecursive(tr, "WallDefenseModule");    
        defenseMuzzle = MwUtil.FindChildRecursive(this.transform, "fire");
        
        MwUtil.AttachKeepLocal(defenseModule, this.transform);

    }
    
    void ProcessWallDefense()
    {
        float bulletSpeed = DefenseBulletSpeed;
		bool target = false;
		// A shot resets defenseShootElapsedTime to zero, so with positive limits at most one
		// defense bullet fires per frame, even when several beams qualify.
		for (int i=0; i < pool.Count; i++)
		{
            Transform t = pool[i];
            
            if (t == null)
            {
                continue;
            }
            
            simpleProjectile sp = t.GetComponent<simpleProjectile>();
            
            if (sp == null)
            {
                continue;
            }
            
            if (sp.alreadyKilled)
            {
                continue;
            }
                        
            if (sp.projectileType != BaseProjectile.Type.BEAM)
            {
                continue;
            }

            // Beams without a target are skipped. With regionDefense, a target on the same team
            // counts and a missing MwEntityInfo on either side skips the beam; otherwise only
            // beams aimed at this entity's own root count.
            if (sp.target)
            {
                if (regionDefense)
                {
                    MwEntityInfo info = sp.target.GetComponent<MwEntityInfo>();
                    
                    if (info==null)
                    {
                        continue;
                    }
                    
                    if (entityInfo == null)
                    {
                        continue;                        
                    }
                    
                    if (info.team != entityInfo.team)
                    {
                        continue;
                    }
                    
                }
                else
                {
                    if (sp.target != this.transform.root)
                    {
                        continue;
                    }
                }
            }
            else
            {
                continue;
            }
            
            Vector3 dir = t.position - this.transform.root.position;
            
            Vector3 fd;
            
            if (motor)
            {
                fd = motor.facingDirection;
            }
            else
            {
                fd = transform.root.forward;
                fd.Normalize();
            }
                       
            // Vector3.Angle returns 0 to 180 degrees, so the defended cone is 100 degrees wide
            // around the facing direction.
            float angle = Vector3.Angle(dir, fd);
            
            
            if (angle > 50)
            {
                continue;
            }
            
            target = true;
                        
            
            
            Vector3 tPos = t.position;
            Vector3 sPos;
            
            if (defenseMuzzle)
            {
                sPos = defenseMuzzle.position;
            }
            else
            {
                sPos = transform.position;
            }
            
            Vector3 distF = tPos - sPos;
            float dist = distF.sqrMagnitude;
            
            if (dist < defenseRangeSQ)
            {
                if (defenseShootElapsedTime >= limitTime)
                {
                    Vector3 dirF = tPos - sPos;
                    // Lead estimate that treats the beam and bullet as closing head-on: 30 units
                    // apart with bullet speed 100 and beam speed 50 gives 0.2 s, so the aim point
                    // is 10 units ahead along the beam's forward.
                    float travelTime = dirF.magnitude / (bulletSpeed + sp.speed);
                    Vector3 changeF = t.forward * sp.speed;
                    Vector3 savePosition = tPos + changeF * travelTime;

                    Vector3 shootDir = savePosition - sPos;
                    
                    ShootDefenseBullet(shootDir, t, bulletSpeed, defenseRange + 5);
                    this.transform.root.gameObject.SendMessage("EmitWall", SendMessageOptions.DontRequireReceiver);

                    defenseShootElapsedTime = 0;
                    ++curClipCount;
                    
                    // With clipNumber 3, shots 1 and 2 set the short gap; shot 3 resets the count
                    // and makes the next shot wait clipChargeTime.
                    if (curClipCount >= clipNumber)
                    {
                        curClipCount = 0;
                        limitTime = clipChargeTime;
                    }
                    else
                    {
                        limitTime = defenseShootLimitTime;
                    }
                    
                    sleepRechargeTime = 0;
                }                
            }
            
        }
        
        defenseShootElapsedTime += Time.deltaTime;
        sleepRechargeTime += Time.deltaTime;
        
        // Refills the clip after clipChargeTime seconds without a shot, e.g. 3 quiet seconds after
        // a single shot restore all 3 shots.
        if (sleepRechargeTime > clipChargeTime)
        {
            sleepRechargeTime = 0;
            curClipCount = 0;
        }
        
        
    }
    
    /// <summary>
    /// Places the bullet on the beam's forward line at 70 percent of the distance from the beam to
    /// this entity's center, facing back toward the beam; with that distance at 20 units, the
    /// bullet lands 14 units ahead of the beam.
    /// </summary>
    void ShootDefenseBullet(Vector3 dir, Transform target, float speed, float range)
    {
        Vector3 pos = target.transform.position;
        Vector3 toTargetCenterDir = target.transform.forward;
        toTargetCenterDir.Normalize();
        
        float distance = (MwUtil.MechCenterPos(this.transform.root) - pos).magnitude;
        Vector3 centerPos = pos + toTargetCenterDir * distance;
        
        Vector3 toHitDir = pos - centerPos;
        float t = toHitDir.magnitude;
        
        Vector3 toHitNormDir = toHitDir;
        toHitNormDir.Normalize();
        
        Vector3 hitPos = centerPos + toHitNormDir * t * 0.3f;
        
        Quaternion rot = new Quaternion();
        rot.SetLookRotation(toHitNormDir);
        
        if (defenseBulletFlash && defenseMuzzle)
        {
            PoolManager.Pools["Effect"].Spawn(defenseBulletFlash.transform, defenseMuzzle.position, defenseMuzzle.rotation);
        }      
        
        Transform projectileTr = PoolManager.Pools["Projectiles"].Spawn(defenseBullet.transform, hitPos, rot);
        GameObject projectile = projectileTr.gameObject;
        
        // Tagging the shield with this root's ID lets this entity's own beams pass through the
        // bullet in simpleProjectile.Update.
        BeamShield beamShield = projectile.GetComponent<BeamShield>();
        
        if (beamShield)
        {
            beamShield.shooterInstanceID = this.transform.root.GetInstanceID();
        }
        
        BaseProjectile b = projectile.GetComponent<BaseProjectile>();
        
        if (b)
        {
            b.shooterInstanceID = this.transform.root.GetInstanceID();
            b.isControlPlayerProjectile = entityInfo.isControlPlayer;
            
            b.speed = speed;
            b.dist = range;
            
            // power and force both come out as 10 × 3 / 1 = 30.
            float timeRatio = 1f;
            float dpsRatio = 3f;
            
            b.power = 10 * dpsRatio / timeRatio;
            b.force = 10 * dpsRatio / timeRatio;
            b.target = target;
           
        }        
        
    }
    
    // Update is called once per frame
    void Update()
    {
        ProcessWallDefense();
    }
}
