/*
 * Holds the concrete weapons and the player's aiming controller. BaseWeapon.ProcessFire calls Fire
 * at most once per fireDelay on each weapon. MachineGunWeapon spawns one spread projectile from
 * the "Projectiles" pool per call, while MwNormalWeapon spawns several shells per call and spins a
 * barrel node between OnStartFire and OnEndFire. Each spawned projectile is given the shooter's
 * root id, the player flag, speed, range, per-shot damage and the searcher's target. Every frame,
 * playerWeaponController leads a searched target, or else aims at whatever a ray from the screen
 * centre hits.
 */
using System;
using UnityEngine;
public class DoNotDesoroyBulletImmediatly : MonoBehaviour
{
	public DoNotDesoroyBulletImmediatly()
	{
	}
	
	private void Start()
	{
	}

	private void Update()
	{
	}
}
public class MachineGunWeapon : BaseWeapon
{
	public MachineGunWeapon()
	{
	}

	private void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	public override void Fire()
	{
		// Each shot gets random pitch and yaw, each in [-coneAngle, coneAngle]. The spread is
		// applied after spawnPoint.rotation, so it deviates around the muzzle's own axes. For
		// example, coneAngle 10 allows up to 10 degrees on both axes.
		Quaternion localRotation = Quaternion.Euler(UnityEngine.Random.Range(-this.coneAngle, this.coneAngle), UnityEngine.Random.Range(-this.coneAngle, this.coneAngle), 0f);
		// Pooled objects are reused, so every field the projectile needs is reassigned on each
		// shot.
		Transform bullet = PoolManager.Pools["Projectiles"].Spawn(this.bulletPrefab.transform, this.spawnPoint.position, this.spawnPoint.rotation * localRotation);
		BaseProjectile baseProjectile = bullet.gameObject.GetComponent(typeof(BaseProjectile)) as BaseProjectile;
		// The root instance id is used, so every part of the same mech shares one shooter id.
		baseProjectile.shooterInstanceID = base.transform.root.GetInstanceID();
		baseProjectile.isControlPlayerProjectile = this.entityInfo.isControlPlayer;
		baseProjectile.speed = this.speed;
		baseProjectile.dist = this.range;
		// Damage per bullet is damagePerSecond times fireDelay. For example, 20 * 0.1 gives 2 per
		// bullet, which at ten shots a second delivers 20 per second.
		baseProjectile.power = this.damagePerSecond * this.fireDelay;
		baseProjectile.force = this.forcePerSecond * this.fireDelay;
		BaseSearchTarget searcher = base.transform.root.GetComponent<BaseSearchTarget>();
		if (searcher)
		{
			Transform target = searcher.GetTarget();
			if (target)
			{
				baseProjectile.target = target;
			}
		}
	}
}
public class MwNormalWeapon : BaseWeapon
{
	public int shellCountPerShot = 1;
	
	/// <summary>
	/// Spin rate, in degrees per second, that the barrel node jumps to when firing starts.
	/// </summary>
	public float rotSpeed = 1000f;
	
	/// <summary>
	/// Deceleration of the spin, in degrees per second per second, once firing ends.
	/// </summary>
	public float decRotSpeed = 200f;
	
	public Transform rotationNode;
	
	/// <summary>
	/// Current spin rate, which Update applies to rotationNode every frame.
	/// </summary>
	private float tempRot;
	
	/// <summary>
	/// Starts at 0; set to 1 while firing holds a constant spin, and to 2 after firing ends so the
	/// spin decays.
	/// </summary>
	private int rotState;
	
	private bool isRotate;
	
	/// <summary>
	/// Set only when a BaseProjectile sits on this same object. In that case, shells copy the
	/// shooter id, player flag and target from it instead of taking them from the mech root.
	/// </summary>
	private BaseProjectile baseProjectile;
	
	private BaseSearchTarget searcher;
	
	private SpawnPool spawnPool;
	
	private float power;
	
	private float force;
	
	public MwNormalWeapon()
	{
	}
	
	private void Start()
	{
		base.Start();
		this.baseProjectile = base.GetComponent<BaseProjectile>();
		// A fire cycle's damage is split across all shells and fire groups. For example, 20 * 0.1
		// / 4 shells / 1 group gives 0.5 per shell, so one cycle still totals 2. Force is split
		// the same way.
		this.power = this.damagePerSecond * this.fireDelay / this.shellCountPerShot / this.fireGroupCount;
		this.force = this.forcePerSecond * this.fireDelay / this.shellCountPerShot / this.fireGroupCount;
		try
		{
			// If the pool is absent, spawnPool stays null.
			this.spawnPool = PoolManager.Pools["Projectiles"];
		}
		catch (System.Collections.Generic.KeyNotFoundException)
		{
		}
	}

	public override void Fire()
	{
		this.isRotate = true;
		if (this.searcher == null)
		{
			// The root's searcher is looked up on the first Fire and then reused.
			this.searcher = base.transform.root.GetComponent<BaseSearchTarget>();
		}
		int i = 0;
		while (i < this.shellCountPerShot)
		{
			this.FireShell();
			i++;
		}
	}
	
	private void FireShell()
	{
		Quaternion localRotation = Quaternion.Euler(UnityEngine.Random.Range(-this.coneAngle, this.coneAngle), UnityEngine.Random.Range(-this.coneAngle, this.coneAngle), 0f);
		Transform shell = this.spawnPool.Spawn(this.bulletPrefab.transform, this.spawnPoint.position, this.spawnPoint.rotation * localRotation);
		simpleProjectile projectile = shell.GetComponent<simpleProjectile>();
		int instanceID;
		if (this.baseProjectile == null)
		{
			instanceID = base.transform.root.GetInstanceID();
		}
		else
		{
			instanceID = this.baseProjectile.shooterInstanceID;
		}
		projectile.shooterInstanceID = instanceID;
		bool isControlPlayer;
		if (this.baseProjectile == null)
		{
			isControlPlayer = this.entityInfo.isControlPlayer;
		}
		else
		{
			isControlPlayer = this.baseProjectile.isControlPlayerProjectile;
		}
		projectile.isControlPlayerProjectile = isControlPlayer;
		projectile.speed = this.speed;
		projectile.dist = this.range;
		projectile.power = this.power;
		projectile.force = this.force;
		// Each shell that gets a target is also added to that target's
		// MwEntityInfo.projectileList. The target is copied from the owning projectile when there
		// is one, otherwise it is asked from the searcher on each shell.
		if (this.baseProjectile)
		{
			projectile.target = this.baseProjectile.target;
			if (this.baseProjectile.target)
			{
				MwEntityInfo targetInfo = this.baseProjectile.target.GetComponent<MwEntityInfo>();
				if (targetInfo)
				{
					targetInfo.projectileList.Add(projectile.transform);
				}
			}
		}
		else
		{
			if (this.searcher)
			{
				Transform searched = this.searcher.GetTarget();
				if (searched)
				{
					projectile.target = searched;
					MwEntityInfo searchedInfo = searched.GetComponent<MwEntityInfo>();
					if (searchedInfo)
					{
						searchedInfo.projectileList.Add(projectile.transform);
					}
				}
			}
		}
	}

	public override void Update()
	{
		base.Update();
		if (this.rotationNode)
		{
			// Rotates the node about its own local Y axis by tempRot degrees per second. This runs
			// every frame, and after firing ends tempRot shrinks to 0, so the spin stops.
			this.rotationNode.rotation *= Quaternion.Euler(0f, this.tempRot * Time.deltaTime, 0f);
			if (this.rotState == 2)
			{
				// For example, rotSpeed 1000 with decRotSpeed 200 slows to rest in 5 seconds. The
				// Max call keeps the rate from going negative.
				this.tempRot -= this.decRotSpeed * Time.deltaTime;
				this.tempRot = Mathf.Max(0f, this.tempRot);
			}
		}
	}

	public override void OnStartFire(BaseWeaponController wc)
	{
		base.OnStartFire(wc);
		// Restarting fire snaps the spin straight back to full speed, with no ramp-up.
		this.tempRot = this.rotSpeed;
		this.rotState = 1;
	}

	public override void OnEndFire()
	{
		base.OnEndFire();
		this.rotState = 2;
	}
}
public class playerWeaponController : BaseWeaponController
{
	private bool oldFire;
	
	private PlayerSearchTarget searcher;
	
	private int ecLayer;
	
	private int mask1;
	
	private int mask2;
	
	public playerWeaponController()
	{
	}

	private void Awake()
	{
		base.Awake();
		int val = LayerMask.NameToLayer("Default");
		int val2 = LayerMask.NameToLayer("bg static");
		int val3 = LayerMask.NameToLayer("bg dynamic");
		this.ecLayer = LayerMask.NameToLayer("entityCollision");
		// The aim ray's mask covers the default, bg static, bg dynamic, entityCollision and T4MObj
		// layers.
		this.mask1 = 1 << this.ecLayer;
		this.mask2 = 1 << val;
		this.mask2 |= 1 << val2;
		this.mask2 |= 1 << val3;
		this.mask2 |= 1 << this.ecLayer;
		this.mask2 |= 1 << LayerMask.NameToLayer("T4MObj");
		// AimingWeapon calls GetTarget on this whenever a main camera exists, so a
		// PlayerSearchTarget must be on the same object.
		this.searcher = base.gameObject.GetComponent<PlayerSearchTarget>();
	}

	private void FireButtonIsPressed()
	{
		// Starts fire on the whole weapon set; the call does nothing while enableInput is false.
		base.StartFire();
	}

	private void FireButtonIsReleased()
	{
		base.EndFire();
	}

	private void Update()
	{
		// The shared weapon energy is recharged before the weapons are aimed.
		base.Update();
		bool flag = false;
		this.AimingWeapon();
		if (flag && !this.oldFire)
		{
			this.StartFire();
		}
		if (!flag && this.oldFire)
		{
			this.EndFire();
		}
		this.oldFire = flag;
	}

	private void LateUpdate()
	{
	}
	
	/// <summary>
	/// Aiming goes by priority. A searched target gets predictive lead. Otherwise a 400-unit ray
	/// from the screen centre is cast: a hit aims at the hit point, and a miss eases the weapons
	/// back to forward. A hit on the player's own mech leaves the selected weapons' rotation
	/// unchanged that frame.
	/// </summary>
	private void AimingWeapon()
	{
		if (Camera.main != null)
		{
			Transform target = this.searcher.GetTarget();
			if (target)
			{
				base.WeaponPredictAiming(target);
			}
			else
			{
				if (Camera.main)
				{
					// Takes the centre pixel of the screen; for example, a 1280x720 screen gives
					// (640, 360).
					Vector3 screenCentre = new Vector3(Camera.main.pixelWidth / 2f, Camera.main.pixelHeight / 2f, 0f);
					Ray ray = Camera.mainCamera.ScreenPointToRay(screenCentre);
					RaycastHit raycastHit;
					int hitRootID = 0;
					if (Physics.Raycast(ray, out raycastHit, 400f, this.mask2))
					{
						hitRootID = raycastHit.transform.root.GetInstanceID();
						if (hitRootID != base.transform.root.GetInstanceID())
						{
							base.WeaponAiming(raycastHit.point);
						}
					}
					else
					{
						base.WeaponAmingDefault();
					}
				}
			}
			// Put-away weapons are eased back to forward on every frame, whichever branch ran
			// above.
			base.UnselectedWeaponAmingDefault();
		}
	}
}
