/*
 * Drives a mech's missile defense and floating shields. Start caches the motor, the projectile
 * pool group and the DefenseModule with its fire muzzle, so Update needs Start to have run. Each
 * frame the defense scans pooled projectiles, turns the module toward a missile aimed at this mech
 * and in front of it, and fires lead-aimed bullets at the ones in range. Pressing "e" throws six
 * shields.
 */
using UnityEngine;

public class UtilPartManager : MonoBehaviour
{
	public GameObject floatingShield;
	public GameObject defenseBulletFlash;
	public GameObject defenseBullet;
	[HideInInspector]
	public Transform   defenseModule;
	[HideInInspector]
	public Transform   defenseMuzzle;
	[HideInInspector]
	public BaseMotor  motor;
	[HideInInspector]
	public Transform poolTr;

	/// <summary>
	/// Seconds since the last defense shot; shots need at least defenseShootLimitTime (0.1 s)
	/// between them.
	/// </summary>
	private float defenseShootElapsedTime;
	private float defenseShootLimitTime;

	// Use this for initialization
	void Start ()
	{
		motor = GetComponent<BaseMotor>();
		poolTr = PoolManager.Pools["Projectiles"].group;
		defenseModule = MwUtil.FindChildRecursive(transform, "DefenseModule");
		defenseMuzzle = MwUtil.FindChildRecursive(defenseModule, "fire");

		defenseShootElapsedTime = 0;
		defenseShootLimitTime = 0.1f;
	}

	void ProcessMissileDefense()
	{
		float defenseBulletSpeed = 100;
		float defenseBulletRange = 25;
		float sqrDefenseBulletRange = defenseBulletRange * defenseBulletRange;

		bool hasMyTargetToDefend = false;
		foreach(Transform projTr in poolTr)
		{
			MissileProjectile projComp = projTr.GetComponent<MissileProjectile>();

			// missile targeting me.
			if (projComp && projComp.target == transform && !projComp.alreadyKilled)
			{
				// handling
				#region

				// check front
				Vector3 targetedMissileDir = projTr.position - transform.position;
				// Only missiles within 50 degrees of the facing direction are engaged; the angle
				// is measured from the mech, not from the module.
				float angle = Vector3.Angle(targetedMissileDir, motor.facingDirection);
				if (angle > 50)
				{
					continue;
				}

				hasMyTargetToDefend = true;

				// direction
				Vector3 dirToMissile = projTr.position - defenseModule.transform.position;
				dirToMissile.Normalize();
				
				// intercept rotation
				Quaternion toMissileRotation;
				toMissileRotation       = new Quaternion();
				toMissileRotation.SetLookRotation(dirToMissile);
				// Turns 10% of the way per frame, so the module lags behind a fast missile.
				defenseModule.transform.rotation = Quaternion.Slerp(defenseModule.transform.rotation, toMissileRotation, 0.1f);

				// calc intercept point.

				Vector3 targetPos = projTr.position;
				Vector3 defenseMuzzlePos = defenseMuzzle.position;
				Vector3 parryMuzzleDist = targetPos - defenseMuzzlePos;

				float sqrDist = parryMuzzleDist.sqrMagnitude;
				// The timer resets right after a shot and only grows after the loop, so a frame
				// fires at most one bullet however many missiles qualify.
				if (sqrDist < sqrDefenseBulletRange && defenseShootElapsedTime >= defenseShootLimitTime)
				{
					Vector3 sqPointVector = targetPos - defenseMuzzlePos;
					float dist = sqPointVector.magnitude;

					// Time to meet is estimated from the closing speed of a head-on approach: 20
					// units with a missile speed of 30 gives 20/130, about 0.15 s, so the aim
					// leads the missile by about 4.6 units along its forward.
					float time = dist / (defenseBulletSpeed + projComp.speed);
					Vector3 targetVel = projTr.forward * projComp.speed;
					Vector3 interceptPoint = targetPos + targetVel * time;
					Vector3 interceptionDir = interceptPoint - defenseMuzzlePos;
					// The bullet gets 5 units of range beyond the 25 used to trigger it.
					ShootDefenseBullet(interceptionDir, projTr, defenseBulletSpeed, defenseBulletRange + 5);
					defenseShootElapsedTime = 0;
				}
				// handling
				#endregion
			}
		}

		defenseShootElapsedTime += Time.deltaTime;

		if (!hasMyTargetToDefend)
		{
			Quaternion defaultDefenseModuleRot;
			defaultDefenseModuleRot = new Quaternion();
			defaultDefenseModuleRot.SetLookRotation(motor.facingDirection);
			// With nothing to defend, the module eases back toward the motor's facing direction.
			defenseModule.transform.rotation = Quaternion.Slerp(defenseModule.transform.rotation, defaultDefenseModuleRot, 0.1f);
		}
	}

	void ShootDefenseBullet(Vector3 dir, Transform target, float speed, float range)
	{
		Quaternion bulletRotation;
		bulletRotation = new Quaternion();
		bulletRotation.SetLookRotation(dir);

		if (defenseBulletFlash)
			PoolManager.Pools["Effect"].Spawn(defenseBulletFlash.transform, defenseMuzzle.position, defenseMuzzle.rotation);

		Transform spawnedBulletTr = PoolManager.Pools["Projectiles"].Spawn(defenseBullet.transform, defenseMuzzle.position, bulletRotation);
		GameObject projectileGo = spawnedBulletTr.gameObject;
		BaseProjectile script = projectileGo.GetComponent<BaseProjectile>();
		// The shooter is identified by the root object, so a hit from the bullet can be traced
		// back to the whole mech.
		script.shooterInstanceID = transform.root.GetInstanceID();
		script.speed = speed;
		script.dist = range;

		float totalSeconds = 1.0f;
		float difficultyMultiplier = 3f;
		// Both values come to 30 (10 * 3 / 1).
		script.power = 10 * difficultyMultiplier / totalSeconds;
		script.force = 10 * difficultyMultiplier / totalSeconds;
		script.target = target;
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown("e"))
		{
			float delay = 0;
			for(int i=0; i<6; i++)
			{
				// Schedules six shields 0.08 s apart, at 0 through 0.4 s.
				Invoke("MakeFloatingShield", delay);
				delay += 0.08f;
			}
		}

		ProcessMissileDefense();
	}

	void MakeFloatingShield()
	{
		Quaternion forwardRot;
		forwardRot = new Quaternion();
		Vector3 planarFacingDir = motor.facingDirection;
		planarFacingDir.y = 0;
		// Facing is flattened to the ground plane, so the shield's base direction ignores the
		// mech's pitch.
		forwardRot.SetLookRotation(planarFacingDir);

		GameObject shieldInst = Instantiate(floatingShield, MwUtil.MechCenterPos(transform), forwardRot) as GameObject;

		Vector3 force = planarFacingDir;
		float angle = 10;
		float upAngle = 13;
		// A random pitch within 13 and yaw within 10 degrees is built around local forward, then
		// rotated into the facing frame.
		Quaternion randRot = Quaternion.Euler(-Random.Range(-upAngle, upAngle), Random.Range(-angle, angle), 0);
		force = randRot * Vector3.forward;
		force = forwardRot * force;
		// A small upward lift is added before normalizing, so the 600 impulse keeps its magnitude.
		force.y += 0.1f;
		force.Normalize();

		shieldInst.rigidbody.AddForce(force * 600f, ForceMode.Impulse);
	}
}
