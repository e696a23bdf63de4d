/*
 * Models each weapon's stats, selection state, fire timing and effects, and gives the weapon set
 * one shared energy pool and one aiming controller. BaseWeaponController.StartFire calls
 * OnStartFire on every weapon, which sets firing. After that, each weapon's LateUpdate runs
 * ProcessFire, which checks that the weapon is firing, selected, has ammo and is allowed by the
 * controller. When all hold, it calls FireGroupCount at most once per fireDelay. That runs
 * FireGroup, possibly staggered with Invoke, which plays the effects, calls the subclass Fire and
 * draws energy through UseWeaponEnergy. Emptying the energy starts a recharge lockout, during
 * which IsEnableFire is false. ReverseSelectWeapon toggles selection, and ignoreState blocks
 * firing, aiming and further toggles until the select or deselect animations finish.
 */
using System;
using UnityEngine;
public class BaseWeapon : MonoBehaviour
{
	[Serializable]
	public enum EWeaponType
	{
		AMMO_TYPE,
		
		BEAM_TYPE,
		
		MISSILE_TYPE
	}
	
	[Serializable]
	public enum ETrembleType
	{
		NONE,
		
		WEAK,
		
		MEDIUM,
		
		STRONG
	}
	
	public string weaponName;
	
	public GameObject bulletPrefab;
	
	public GameObject bulletPrefab_low;
	
	public GameObject muzzleFlashPrefab;
	
	public GameObject muzzleFlashPrefab_low;
	
	public GameObject shell;
	
	public Transform spawnPoint;
	
	public Transform shellPoint;
	
	/// <summary>
	/// True while a select or deselect transition runs. It blocks firing, aiming and further calls
	/// to ReverseSelectWeapon.
	/// </summary>
	public bool ignoreState;
	
	public bool useAccuracyVirtual;
	
	/// <summary>
	/// When true, one persistent flash instance is switched on and off. When false, a flash is
	/// spawned from the "Effect" pool for each fire group.
	/// </summary>
	public bool isMuzzleFlashLoop = true;
	
	/// <summary>
	/// Applies to the controlled player's weapons only: true plays a Tremble recoil offset, false
	/// plays the "fire" animation.
	/// </summary>
	public bool autoWeaponRecoil = true;
	
	public BaseWeapon.EWeaponType weaponType;
	
	public float fireDelay = 0.1f;
	
	public float coneAngle = 10f;
	
	[HideInInspector]
	public float maxConeAngle = 10f;
	
	public float damagePerSecond = 20f;
	
	public float useOfEnergyPerSecond = 20f;
	
	public float forcePerSecond = 20f;
	
	public float speed = 50f;
	
	public float range = 100f;
	
	public int ammoCount = 30;
	
	public float reloadTime = 8f;
	
	public int accuracyVirtual = 80;
	
	public BaseWeapon.ETrembleType trembleType;
	
	[HideInInspector]
	public bool firing;
	
	/// <summary>
	/// Becomes true only through WeaponSelectOn, once the activation animations have finished.
	/// </summary>
	private bool isSelected;
	
	/// <summary>
	/// Starting at -1 lets the first shot pass the delay check right away when fireDelay is under
	/// one second.
	/// </summary>
	private float lastFireTime = -1f;
	
	private Tremble tremble = new Tremble();
	
	private static Quaternion localRot = Quaternion.Euler(90f, 0f, 0f);
	
	/// <summary>
	/// Counts down in Update, and curAmmoCount is refilled when it reaches zero.
	/// </summary>
	private float curReloadTime;
	
	[HideInInspector]
	public int curAmmoCount;
	
	private GameObject flash;
	
	private BaseWeaponController weaponController;
	
	private Light muzzleLight;
	
	[HideInInspector]
	public GameObject joint;
	
	public int fireGroupCount = 1;
	
	public float fireBetweenTime;
	
	private PoolableReference<AudioObject> audioPoolObj;
	
	protected MwEntityInfo entityInfo;
	
	private bool isControlPlayer;
	
	/// <summary>
	/// Energy drawn per FireGroup call, derived in Awake.
	/// </summary>
	private float useEnerge;
	
	public bool IsSelected
	{
		
		get
		{
			return this.isSelected;
		}
	}
	
	public float Accuracy
	{
		
		get
		{
			float result;
			if (this.useAccuracyVirtual)
			{
				result = this.accuracyVirtual;
			}
			else
			{
				// For example, with maxConeAngle 10, a coneAngle of 10 gives 0, 5 gives 50 and 0
				// gives 100.
				result = (this.maxConeAngle - this.coneAngle) / this.maxConeAngle * 100f;
			}
			return result;
		}
	}
	
	private void Awake()
	{
		this.curReloadTime = 0f;
		this.curAmmoCount = this.ammoCount;
		// For example, 20 * 0.1 / 1 group gives 2 per group. Dividing by the group count keeps one
		// fire cycle's total at useOfEnergyPerSecond * fireDelay.
		this.useEnerge = this.useOfEnergyPerSecond * this.fireDelay / this.fireGroupCount;
	}

	public void Start()
	{
		if (this.spawnPoint == null)
		{
			// Without a spawn point, the weapon's own transform is used and no muzzle light is
			// looked for.
			this.spawnPoint = base.transform;
		}
		else
		{
			this.muzzleLight = this.spawnPoint.GetComponent<Light>();
			if (this.muzzleLight)
			{
				this.muzzleLight.enabled = false;
			}
		}
		// At low quality, the muzzle light is dropped and no persistent loop flash is created.
		if (MaterialImpactManager.Instance && MaterialImpactManager.Instance.currentQuality == EffQuality.Low)
		{
			this.muzzleLight = null;
		}
		else
		{
			if (this.muzzleFlashPrefab && this.isMuzzleFlashLoop)
			{
				this.flash = UnityEngine.Object.Instantiate(this.muzzleFlashPrefab, this.spawnPoint.position, Quaternion.identity) as GameObject;
				// The flash is parented to the muzzle and snapped to its position, and it stays
				// inactive until PlayLoopFX runs.
				MwUtil.AttachKeepLocal(this.spawnPoint, this.flash.transform);
				this.flash.transform.position = this.spawnPoint.position;
				this.flash.active = false;
				this.flash.SetActiveRecursively(false);
			}
		}
		if (this.weaponType == BaseWeapon.EWeaponType.BEAM_TYPE)
		{
			this.ammoCount = 100;
		}
		// At quality 200 or below, the low prefabs are swapped in. muzzleFlashPrefab is replaced
		// even when the low one is null, which switches off non-loop flashes.
		if (MaterialImpactManager.Instance != null && (int)MaterialImpactManager.Instance.currentQuality <= 200)
		{
			if (this.bulletPrefab_low != null)
			{
				this.bulletPrefab = this.bulletPrefab_low;
			}
			this.muzzleFlashPrefab = this.muzzleFlashPrefab_low;
			this.muzzleLight = null;
		}
		this.isSelected = false;
		// Puts the weapon straight into its put-away pose: the deactivate clip is set to the
		// activate clip's length and sampled.
		if (base.animation != null)
		{
			base.animation.CrossFade("deactivate");
			float length = base.animation["activate"].length;
			base.animation["deactivate"].time = length;
			base.animation["deactivate"].enabled = true;
			base.animation.Sample();
		}
	}
	
	public void FirstWeaponActivate()
	{
		// entityInfo is found only here. PlayLoopFX at low quality and MwNormalWeapon read it, so
		// this must run before either of them.
		if (this.entityInfo == null)
		{
			this.entityInfo = base.transform.root.GetComponent<MwEntityInfo>();
			if (this.entityInfo)
			{
				this.isControlPlayer = this.entityInfo.isControlPlayer;
			}
		}
		// The toggle is skipped, with no other effect, while a transition holds ignoreState.
		if (!this.isSelected)
		{
			this.ReverseSelectWeapon();
		}
	}
	
	public void FirstWeaponDeactivate()
	{
		if (this.isSelected)
		{
			this.ReverseSelectWeapon();
		}
	}
	
	public virtual void Update()
	{
		Vector3 offset = this.tremble.Update(Time.deltaTime);
		if (this.isSelected)
		{
			Quaternion localRotation = base.transform.localRotation;
			// While the weapon is selected, its local position is overwritten every frame with the
			// tremble offset, rotated into its local orientation.
			base.transform.localPosition = localRotation * offset;
		}
		if (this.curReloadTime > 0f)
		{
			this.curReloadTime -= Time.deltaTime;
			if (this.curReloadTime <= 0f)
			{
				this.curReloadTime = 0f;
				this.curAmmoCount = this.ammoCount;
			}
		}
	}
	
	private void LateUpdate()
	{
		// Firing runs in LateUpdate, so it happens after every controller's Update has aimed the
		// weapons that frame.
		this.ProcessFire();
	}

	public float CurDelayRatio()
	{
		// For example, a shot 0.05 s ago with fireDelay 0.1 gives 0.5; the result is capped at 1.
		float ratio = (Time.time - this.lastFireTime) / this.fireDelay;
		ratio = Mathf.Min(1f, ratio);
		return ratio;
	}
	
	public void MakeMuzzleFlashNonLoop()
	{
		if (this.muzzleFlashPrefab)
		{
			PoolManager.Pools["Effect"].Spawn(this.muzzleFlashPrefab.transform, this.spawnPoint.position, this.spawnPoint.rotation);
		}
	}

	public void FireGroup()
	{
		if (this.muzzleFlashPrefab && !this.isMuzzleFlashLoop)
		{
			this.MakeMuzzleFlashNonLoop();
		}
		// At low quality, only the player's weapons play one-shot sounds, and there is no camera
		// shake or recoil.
		if (MaterialImpactManager.Instance.currentQuality == EffQuality.Low)
		{
			if (base.audio && !base.audio.loop && this.isControlPlayer)
			{
				AudioController.Play(base.audio.clip.name, this.spawnPoint.position);
			}
		}
		else
		{
			if (base.audio && !base.audio.loop)
			{
				AudioController.Play(base.audio.clip.name, this.spawnPoint.position);
			}
			if (this.isControlPlayer)
			{
				if (this.trembleType == BaseWeapon.ETrembleType.WEAK)
				{
					TrembleManager.instance.AddWeaponFireTest(base.transform.position, 2f, 10f, 0.5f);
				}
				if (this.trembleType == BaseWeapon.ETrembleType.MEDIUM)
				{
					TrembleManager.instance.AddExplosion(base.transform.position, 0.5f, 10f, 0.5f);
				}
				if (this.trembleType == BaseWeapon.ETrembleType.STRONG)
				{
					TrembleManager.instance.AddExplosion(base.transform.position, 1.5f, 10f, 0.5f);
				}
				if (this.autoWeaponRecoil)
				{
					this.tremble.StartTremble(Vector3.up, 30f, 0.3f, 1, 200f, 0.3f);
				}
				else
				{
					base.animation.CrossFade("fire");
				}
			}
		}
		if (this.muzzleLight)
		{
			this.muzzleLight.enabled = true;
		}
		// The subclass spawns its projectiles after the effects have played. Energy is then drawn
		// from the controller stored by OnStartFire.
		this.Fire();
		if (this.weaponController)
		{
			this.weaponController.UseWeaponEnergy(this.useEnerge);
		}
	}

	public void ProcessFire()
	{
		// Fires only when the weapon is firing, selected, has ammo above zero and the controller
		// allows it. During the energy lockout it instead stops the loop effects, and while a
		// transition holds ignoreState it does nothing.
		if (this.firing)
		{
			if (this.isSelected)
			{
				if (this.curAmmoCount > 0)
				{
					if (!this.weaponController.IsEnableFire())
					{
						this.StopLoopFX();
					}
					else
					{
						if (!this.ignoreState)
						{
							if (this.isMuzzleFlashLoop && this.flash && !this.flash.activeSelf)
							{
								this.PlayLoopFX();
							}
							// The comparison is strict and there is at most one check per frame,
							// so frame rate caps the fire rate. For example, fireDelay 0.01 at 60
							// fps fires 60 times a second.
							if (Time.time > this.lastFireTime + this.fireDelay)
							{
								this.FireGroupCount();
								this.lastFireTime = Time.time;
							}
							else
							{
								if (this.muzzleLight)
								{
									// Turning the light off on frames between shots makes the
									// muzzle light flicker once per shot.
									this.muzzleLight.enabled = false;
								}
							}
						}
					}
				}
			}
		}
	}
	
	public void FireGroupCount()
	{
		if (this.fireGroupCount == 1)
		{
			this.FireGroup();
		}
		else
		{
			// Groups are spread out over time. For example, 3 groups with fireBetweenTime 0.05
			// fire at 0, 0.05 and 0.1 s. Invoked groups still run after OnEndFire, because nothing
			// cancels them.
			float delay = 0f;
			for (int i = 0; i < this.fireGroupCount; i++)
			{
				base.Invoke("FireGroup", delay);
				delay += this.fireBetweenTime;
			}
		}
	}
	
	/// <summary>
	/// Returns false while a transition is running. Otherwise it sets ignoreState, and OnSelect or
	/// OnDeSelect schedule IgnoreStateOff for when their animations end.
	/// </summary>
	public bool ReverseSelectWeapon()
	{
		bool result;
		if (this.ignoreState)
		{
			result = false;
		}
		else
		{
			this.ignoreState = true;
			if (!this.isSelected)
			{
				this.OnSelect();
			}
			else
			{
				this.OnDeSelect();
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// The joint animates first and the weapon follows. For example, a weapon clip of 0.5 s and a
	/// joint clip of 0.8 s start the weapon animation at 0.8 s and finish selection at 1.3 s.
	/// </summary>
	public virtual void OnSelect()
	{
		AudioController.Play("weaponEnable", base.transform.position);
		float delay = 0f;
		if (base.animation != null)
		{
			delay = base.animation["activate"].length;
		}
		else
		{
			delay = 0f;
		}
		if (this.joint && this.joint.animation != null)
		{
			this.joint.animation.CrossFade("activate");
			float length = this.joint.animation["activate"].length;
			base.Invoke("WeaponActivateAnimation", length);
			delay += length;
		}
		else
		{
			this.WeaponActivateAnimation();
		}
		// The weapon becomes usable and selected at the same moment, so it cannot aim or fire
		// until it is fully out.
		base.Invoke("IgnoreStateOff", delay);
		base.Invoke("WeaponSelectOn", delay);
	}

	/// <summary>
	/// This runs in the reverse order of OnSelect: the weapon animates first, and the joint starts
	/// after the weapon clip's length. isSelected is cleared at once, so firing stops immediately.
	/// </summary>
	public virtual void OnDeSelect()
	{
		this.StopLoopFX();
		AudioController.Play("weaponEnable", base.transform.position);
		float delay = 0f;
		if (base.animation != null)
		{
			delay = base.animation["deactivate"].length;
		}
		else
		{
			delay = 0f;
		}
		this.WeaponDeactivateAnimation();
		if (this.joint)
		{
			if (this.joint.animation != null)
			{
				float length = this.joint.animation["deactivate"].length;
				base.Invoke("JointDeactivateAnimation", delay);
				delay += length;
			}
		}
		this.isSelected = false;
		base.Invoke("IgnoreStateOff", delay);
	}
	
	public void JointDeactivateAnimation()
	{
		this.joint.animation.CrossFade("deactivate");
	}
	
	public void WeaponActivateAnimation()
	{
		if (base.animation != null)
		{
			base.animation.CrossFade("activate");
		}
	}
	
	public void WeaponDeactivateAnimation()
	{
		if (base.animation != null)
		{
			base.animation.CrossFade("deactivate");
		}
	}
	
	public void WeaponSelectOn()
	{
		this.isSelected = true;
	}
	
	public void IgnoreStateOn()
	{
		this.ignoreState = true;
	}
	
	public void IgnoreStateOff()
	{
		this.ignoreState = false;
	}
	
	public virtual void Fire()
	{
	}

	/// <summary>
	/// The controller is stored for use by ProcessFire and FireGroup. firing is set even when the
	/// weapon is unselected, so a weapon still coming out starts firing as soon as WeaponSelectOn
	/// runs, if fire is held.
	/// </summary>
	public virtual void OnStartFire(BaseWeaponController wc)
	{
		this.weaponController = wc;
		this.firing = true;
		if (!this.isSelected)
		{
			Debug.Log("Not yet select weapon!!!");
		}
		else
		{
			if (this.curAmmoCount != 0)
			{
				if (this.weaponController.IsEnableFire())
				{
					this.PlayLoopFX();
				}
			}
		}
	}

	public virtual void OnEndFire()
	{
		this.firing = false;
		this.StopLoopFX();
	}
	
	private void PlayLoopFX()
	{
		if (this.flash)
		{
			this.flash.SetActiveRecursively(true);
		}
		if (MaterialImpactManager.Instance.currentQuality == EffQuality.Low)
		{
			// The null check on audioPoolObj keeps looping sounds from stacking. At low quality,
			// only the player's weapons loop a sound.
			if (base.audio && base.audio.loop && this.audioPoolObj == null && this.entityInfo.isControlPlayer)
			{
				this.audioPoolObj = new PoolableReference<AudioObject>(AudioController.Play(base.audio.clip.name, base.transform));
			}
		}
		else
		{
			if (base.audio && base.audio.loop && this.audioPoolObj == null)
			{
				this.audioPoolObj = new PoolableReference<AudioObject>(AudioController.Play(base.audio.clip.name, base.transform));
			}
		}
	}
	
	private void StopLoopFX()
	{
		if (this.flash)
		{
			this.flash.active = false;
			this.flash.SetActiveRecursively(false);
		}
		if (base.audio && base.audio.loop && this.audioPoolObj != null)
		{
			// The loop fades out over 0.3 s. Clearing the reference lets the next PlayLoopFX start
			// a new loop.
			AudioObject audioObject = this.audioPoolObj.Get();
			if (audioObject != null)
			{
				audioObject.Stop(0.3f);
			}
			this.audioPoolObj = null;
		}
		if (this.muzzleLight)
		{
			this.muzzleLight.enabled = false;
		}
	}
}
public class BaseWeaponController : MonoBehaviour
{
	public BaseWeapon[] weaponSet;
	
	public float maxWeaponEnergy = 100f;
	
	/// <summary>
	/// Serves both as the lockout length after the energy empties and as the time a full refill
	/// from zero takes.
	/// </summary>
	public float weaponEnergyRechargeTime = 5f;
	
	[HideInInspector]
	public float curWeaponEnergy;
	
	/// <summary>
	/// Any value above zero means the weapons are locked out from firing.
	/// </summary>
	public float curRechargeTime;
	
	public bool enableInput = true;
	
	private Quaternion tempQuat = default(Quaternion);
	
	private static Quaternion weaponRotQuat = Quaternion.Euler(270f, 0f, 0f);
	
	protected void Awake()
	{
		this.curWeaponEnergy = this.maxWeaponEnergy;
	}
	
	private void Start()
	{
	}

	protected void Update()
	{
		// During lockout, the countdown ends in an instant refill to full. Otherwise energy
		// regenerates at max / rechargeTime per second; for example, 100 / 5 gives 20 per second.
		if (this.curRechargeTime > 0f)
		{
			this.curRechargeTime -= Time.deltaTime;
			if (this.curRechargeTime <= 0f)
			{
				this.curRechargeTime = 0f;
				this.curWeaponEnergy = this.maxWeaponEnergy;
			}
		}
		else
		{
			this.curWeaponEnergy += Time.deltaTime * (this.maxWeaponEnergy / this.weaponEnergyRechargeTime);
			this.curWeaponEnergy = Mathf.Min(this.maxWeaponEnergy, this.curWeaponEnergy);
		}
	}
	
	public bool IsEnableFire()
	{
		bool result;
		// An exact comparison works because Update and UseWeaponEnergy only ever store exactly 0f
		// here.
		if (this.curRechargeTime == 0f)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// With default values, firing drains 20 per second and regeneration adds 20, so the pool holds
	/// steady. With useOfEnergyPerSecond 40, the net loss is 20 per second, so the pool empties in
	/// 5 s and then locks for 5 s.
	/// </summary>
	public void UseWeaponEnergy(float energy)
	{
		this.curWeaponEnergy -= energy;
		if (this.curWeaponEnergy <= 0f)
		{
			this.curRechargeTime = this.weaponEnergyRechargeTime;
			this.curWeaponEnergy = 0f;
		}
	}
	
	public void StartFire()
	{
		if (this.enableInput)
		{
			// Unlike the activation loops, this does not skip null entries, so every weaponSet
			// slot must be filled.
			for (int i = 0; i < this.weaponSet.Length; i++)
			{
				this.weaponSet[i].OnStartFire(this);
			}
		}
	}
	
	public void EndFire()
	{
		if (this.enableInput)
		{
			for (int i = 0; i < this.weaponSet.Length; i++)
			{
				this.weaponSet[i].OnEndFire();
			}
		}
	}
	
	public void OnFirstWeaponActivate(float time)
	{
		// The calls are delayed with Invoke by method name, so the private methods below must keep
		// these names.
		base.Invoke("FirstWeaponActivate", time);
	}
	
	public void OnFirstWeaponDeactivate(float time)
	{
		base.Invoke("FirstWeaponDeactivate", time);
	}
	
	private void FirstWeaponActivate()
	{
		BaseWeapon[] weapons = this.weaponSet;
		for (int i = 0; i < weapons.Length; i++)
		{
			BaseWeapon baseWeapon = weapons[i];
			if (baseWeapon)
			{
				baseWeapon.FirstWeaponActivate();
			}
		}
	}
	
	private void FirstWeaponDeactivate()
	{
		BaseWeapon[] weapons = this.weaponSet;
		for (int i = 0; i < weapons.Length; i++)
		{
			BaseWeapon baseWeapon = weapons[i];
			if (baseWeapon)
			{
				baseWeapon.FirstWeaponDeactivate();
			}
		}
	}

	public virtual float GetAverageWeaponDistance()
	{
		float rangeSum = 0f;
		int selectedCount = 0;
		BaseWeapon[] weapons = this.weaponSet;
		for (int i = 0; i < weapons.Length; i++)
		{
			BaseWeapon baseWeapon = weapons[i];
			if (baseWeapon.IsSelected)
			{
				rangeSum += baseWeapon.range;
				selectedCount++;
			}
		}
		return rangeSum / Mathf.Max(1, selectedCount);
	}
	
	/// <summary>
	/// Each call rotates a weapon 20% of the remaining way toward its target rotation, so the
	/// per-second turn speed depends on frame rate. weaponRotQuat turns the look rotation onto the
	/// weapon model's firing axis.
	/// </summary>
	public void WeaponAiming(Vector3 pos)
	{
		BaseWeapon[] weapons = this.weaponSet;
		for (int i = 0; i < weapons.Length; i++)
		{
			BaseWeapon baseWeapon = weapons[i];
			if (baseWeapon.IsSelected)
			{
				if (!baseWeapon.ignoreState)
				{
					Vector3 toTarget = pos - baseWeapon.transform.position;
					this.tempQuat.SetLookRotation(toTarget);
					this.tempQuat = this.tempQuat * BaseWeaponController.weaponRotQuat;
					baseWeapon.transform.rotation = Quaternion.Slerp(baseWeapon.transform.rotation, this.tempQuat, 0.2f);
				}
			}
		}
	}
	
	private Vector3 GetTargetVelocity(Transform target)
	{
		// Velocity is taken from a CharacterController first, then a Rigidbody; with neither, the
		// target is treated as still.
		CharacterController controller = target.GetComponent<CharacterController>();
		Vector3 result;
		if (controller)
		{
			result = controller.velocity;
		}
		else
		{
			Rigidbody body = target.GetComponent<Rigidbody>();
			if (body)
			{
				result = body.velocity;
			}
			else
			{
				result = Vector3.zero;
			}
		}
		return result;
	}
	
	public void WeaponPredictAiming(Transform target)
	{
		Vector3 targetCenter = MwUtil.MechCenterPos(target);
		Vector3 targetVelocity = this.GetTargetVelocity(target);
		float targetSpeed = targetVelocity.magnitude;
		BaseWeapon[] weapons = this.weaponSet;
		for (int i = 0; i < weapons.Length; i++)
		{
			BaseWeapon baseWeapon = weapons[i];
			if (baseWeapon.IsSelected)
			{
				if (!baseWeapon.ignoreState)
				{
					Vector3 toTarget = target.position - baseWeapon.spawnPoint.position;
					// Flight time is distance / (projectile speed + target speed). For example,
					// 100 / (50 + 10) is about 1.67 s, and the aim point becomes the mech centre
					// plus velocity times that time.
					float flightTime = toTarget.magnitude / (baseWeapon.speed + targetSpeed);
					Vector3 aimPoint = targetCenter + targetVelocity * flightTime;
					Vector3 aimDirection = aimPoint - baseWeapon.transform.position;
					this.tempQuat.SetLookRotation(aimDirection);
					this.tempQuat = this.tempQuat * BaseWeaponController.weaponRotQuat;
					baseWeapon.transform.rotation = Quaternion.Slerp(baseWeapon.transform.rotation, this.tempQuat, 0.2f);
				}
			}
		}
	}
	
	public void WeaponAmingDefault()
	{
		this.tempQuat.SetLookRotation(Vector3.forward);
		BaseWeapon[] weapons = this.weaponSet;
		for (int i = 0; i < weapons.Length; i++)
		{
			BaseWeapon baseWeapon = weapons[i];
			if (baseWeapon.IsSelected)
			{
				if (!baseWeapon.ignoreState)
				{
					// Selected weapons ease toward the local identity rotation, with no
					// weaponRotQuat applied.
					baseWeapon.transform.localRotation = Quaternion.Slerp(baseWeapon.transform.localRotation, this.tempQuat, 0.2f);
				}
			}
		}
	}
	
	public void UnselectedWeaponAmingDefault()
	{
		this.tempQuat.SetLookRotation(Vector3.forward);
		BaseWeapon[] weapons = this.weaponSet;
		for (int i = 0; i < weapons.Length; i++)
		{
			BaseWeapon baseWeapon = weapons[i];
			// ignoreState is not checked here, so weapons being put away also ease back.
			if (!baseWeapon.IsSelected)
			{
				baseWeapon.transform.localRotation = Quaternion.Slerp(baseWeapon.transform.localRotation, this.tempQuat, 0.2f);
			}
		}
	}
}
