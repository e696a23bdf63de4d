/*
 * Shoots down incoming non-beam projectiles that target the owner, or, with regionDefense, any
 * entity on the owner's team. Setup binds the owner's motor and entity info and reattaches this
 * part using the owner's DefenseModule child. LateUpdate falls back to the root's components if
 * Setup did not run, then runs one defense pass per frame. The pass picks projectiles in range and
 * within 50 degrees of the motor's facing. It turns the turret toward them, leads the shot by a
 * predicted intercept time and spawns a pooled defense bullet. Shots are rationed in clips: a
 * short cooldown between shots, and a longer one after clipNumber shots.
 */
using UnityEngine;

public class BeamDefenseUtil : BaseUtilPart
{
	public GameObject defenseBulletFlash;
	public GameObject defenseBullet;
	/// <summary>
	/// Cooldown between shots inside a clip, in seconds; limitTime takes this value after each shot
	/// that does not end the clip.
	/// </summary>
	public float defenseShootLimitTime = 1.0f;
	/// <summary>
	/// Cooldown after a full clip; it is also the idle time after which a partly used clip refills.
	/// </summary>
	public float clipChargeTime = 3.0f;
	public int clipNumber = 3;
	public float DefenseBulletSpeed = 100;
	public float defenseRange = 35f;
	[HideInInspector]
	public BaseMotor motor;
	
	[HideInInspector]
	public Transform defenseMuzzle;

	/// <summary>
	/// Time since the last shot; a shot is allowed only once this reaches limitTime.
	/// </summary>
	float defenseShootElapsedTime = 0;
	int curClipCount = 0;
	public bool regionDefense = false;

	float limitTime = 0f;
	/// <summary>
	/// Time since the last shot, used only for the idle clip refill.
	/// </summary>
	float sleepRechargeTime = 0f;
	/// <summary>
	/// Squared range, compared against sqrMagnitude so no square root is needed per projectile.
	/// </summary>
	float defenseRangeSQ = 0f;
	Quaternion tempQuat = new Quaternion();
	SpawnPool projectilePool;
	MwEntityInfo entityInfo;
	
	// Use this for initialization
	void Start ()
	{
		limitTime = defenseShootLimitTime;
		
		defenseShootElapsedTime = 0;
		curClipCount = 0;
		sleepRechargeTime = 0;
		
		// This one "Projectiles" pool is both the candidate list in region mode and the pool that
		// defense bullets are spawned into.
		projectilePool = PoolManager.Pools["Projectiles"];
		defenseMuzzle = MwUtil.FindChildRecursive( transform , "fire" );
		defenseRangeSQ = defenseRange * defenseRange;
	}

	public override void Setup(Transform tr)
	{
		motor = tr.GetComponent<BaseMotor>();
		entityInfo = tr.GetComponent<MwEntityInfo>();
		
		// 모드 재조정
		Transform defenseModule = MwUtil.FindChildRecursive(tr,"DefenseModule");
		MwUtil.AttachKeepLocal(defenseModule,transform);
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		// Fallback when Setup was never called: the owner is taken to be the root object.
		if( motor == null )
			motor = transform.root.GetComponent<BaseMotor>();
		if( entityInfo == null )
			entityInfo = transform.root.GetComponent<MwEntityInfo>();
		
		if( motor )
		{
			ProcessMissileDefense();
		}
	}
	
	/// <summary>
	/// Accepts a projectile only if it has a target, that target fits the defense mode, it is not
	/// already killed and it is not a BEAM. In region mode both the target and the owner need an
	/// MwEntityInfo with the same team.
	/// </summary>
	bool IsCorrectBullet(simpleProjectile bullet)
	{
		if( bullet == null )
			return false;
		
		if( bullet.target )
		{
			if( regionDefense ) {
                MwEntityInfo info = bullet.target.GetComponent<MwEntityInfo>();

                if( info == null )
                    return false;
				
				if( entityInfo == null )
					return false;

                if (info.team != entityInfo.team)
                    return false;
			} else {
				if( bullet.target != transform.root )
					return false;
			}
		}
		else
		{
			return false;
		}
		
		if( bullet.alreadyKilled )
			return false;
	
		if( bullet.projectileType == BaseProjectile.Type.BEAM )
			return false;
		
		return true;
	}
	
	// 미사일 방어
	void ProcessMissileDefense()
	{
		float proSpeed = DefenseBulletSpeed;
		Transform dummy = transform.parent;
		bool bStarted = false;
		
		// Region mode scans every pooled projectile; otherwise only the owner's projectileList is
		// scanned, so entityInfo must be set.
		int count = (regionDefense) ? projectilePool.Count : entityInfo.projectileList.Count;
		
		for( int i = 0; i < count; ++i)
		{
			Transform projectile = regionDefense ? projectilePool[i] : entityInfo.projectileList[i];
			if( projectile == null )
				continue;
			
			// After a shot the elapsed time is zero, so with a positive limitTime the rest of the
			// list is skipped and at most one shot is fired per frame.
			if( defenseShootElapsedTime < limitTime )
				continue;

			simpleProjectile bullet = projectile.GetComponent<simpleProjectile>();

			if( ! IsCorrectBullet(bullet)  )
				continue;

			Vector3 projectilePos = projectile.position;
			// Range and angle are measured from the turret pivot (this part's parent), not from
			// the muzzle.
			Vector3 dirToTarget = projectilePos - dummy.position;
			
			float distSQ = dirToTarget.sqrMagnitude;
				
			if( distSQ > defenseRangeSQ )
				continue;
			
			// 방어기의 적에게로 갈 벡터를 구한다. ( 미사일도 광선 계산에 이용함. )
			Vector3 vecDummyToTargetXZ = dirToTarget;
			
			// Only projectiles within 50 degrees of the motor's facing direction are engaged.
			float angle = Vector3.Angle( vecDummyToTargetXZ , motor.facingDirection );
			// 카메라 시야각
			if( angle > 50f)
				continue;
			
			bStarted = true;
			
			// 방어기는 적을 바라보도록 한다
			tempQuat.SetLookRotation( vecDummyToTargetXZ );
			// Low effect quality snaps the turret to the target; otherwise it moves only 1% of the
			// way per frame.
			if (MaterialImpactManager.Instance.currentQuality == EffQuality.Low)
			{
				dummy.rotation = tempQuat;
			}
			else
			{
				dummy.rotation = Quaternion.Slerp( dummy.rotation, tempQuat, 0.01f );
			}
			
			// 방어기 위치에서
			Vector3 vecDummyPosition = defenseMuzzle.position;
			// 적의 현재 위치로 벡터 구함.
			Vector3 vecDummyToTargetXZY = projectilePos - vecDummyPosition;
						
			// 적과 우리와의 거리를 구해서, 방어기 총알 속도로 나누어서, 시간을 구한다.
			double pridectionTime = (double)vecDummyToTargetXZY.magnitude / ( proSpeed + bullet.speed );
			
			// target 속도를 구해서 적이 이동할 곳으로 벡터를 구함.
			Vector3 targetVec = bullet.Forward * bullet.speed;
			// The intercept time is the muzzle distance over the summed speeds, which treats the
			// projectile as closing head-on. Example: 30 units, defense speed 100 and missile
			// speed 20 give 0.25 s, so the aim point is 5 units further along the missile's
			// Forward.
			Vector3 pridictTargetPos = projectilePos + targetVec * (float)pridectionTime;
			
			// 적이 이동할 방향으로 벡터를 구함.
			// 방어기의 총구에서부터 해당 값만큼 이동한 위치에 투사체가 지나가도록 총구의 각도를 구하면 된다.
			Vector3 pridictDir = pridictTargetPos - vecDummyPosition;
			
			// 방어기 발사
			ShootDefenseBullet( pridictDir , projectile , proSpeed , defenseRange+5f );

			// CoolTime 초기화
			defenseShootElapsedTime = 0;

			// Clip counting with the defaults: shots one and two set a 1 s cooldown, and shot
			// three resets the count and sets 3 s.
			++curClipCount;
			
			if( curClipCount >= clipNumber )
			{
				curClipCount = 0;
				// 한 사이클 다 쏘면 충전시간을 다시 설정
				limitTime = clipChargeTime;
			}
			else
			{
				limitTime = defenseShootLimitTime;
			}
			
			sleepRechargeTime = 0f;
		}
				
		// The timers advance after the loop, so a shot fired this frame leaves the elapsed time at
		// one frame's deltaTime.
		defenseShootElapsedTime += Time.deltaTime;
		sleepRechargeTime += Time.deltaTime;

		// Idle refill: if there has been no shot for longer than clipChargeTime, the clip count
		// starts over.
		if( sleepRechargeTime > clipChargeTime )
		{
			sleepRechargeTime = 0;
			curClipCount = 0;
		}
		
		// bStarted가 false가 되면, 자동으로 모드의 방향으로 맞춘다.
		if( ! bStarted )
		{
			// With no target this frame, the turret eases 10% per frame back toward the facing
			// direction; at low quality it keeps its last rotation.
			if (MaterialImpactManager.Instance.currentQuality != EffQuality.Low)
			{
				tempQuat.SetLookRotation( motor.facingDirection );
				dummy.rotation = Quaternion.Slerp( dummy.rotation , tempQuat, 0.1f);
			}
		}
	}

	/// <summary>
	/// Spawns the optional muzzle flash in the Effect pool and the bullet at the muzzle, rotated
	/// along dir. It tags the bullet with the owner root's instance id, speed, range and the
	/// incoming projectile as its target.
	/// </summary>
	void ShootDefenseBullet( Vector3 dir , Transform target , float speed , float range)
	{
		if( defenseBulletFlash != null )
		{
			PoolManager.Pools["Effect"].Spawn(defenseBulletFlash.transform, defenseMuzzle.position, defenseMuzzle.rotation);
		}
		
		tempQuat.SetLookRotation(dir);
		Transform bulletClone = projectilePool.Spawn(defenseBullet.transform, defenseMuzzle.position, tempQuat);
		
		BaseProjectile prj = bulletClone.GetComponent<BaseProjectile>();
		if ( prj ) {
			prj.shooterInstanceID = transform.root.GetInstanceID();
			prj.isControlPlayerProjectile = entityInfo.isControlPlayer;
			prj.speed = speed;
	 		prj.dist = range;

			// With these constants, power and force both come out as 10 × 3 / 1 = 30.
			float mass =  1f;
			float acceleration = 3.0f;
			prj.power = 10 * acceleration / mass; // 움직이는 미사일 방어권 공격
			prj.force = 10 * acceleration / mass; // 움직이는 미사일 방어권 공격						

			prj.target = target;
		}
	}	
}
