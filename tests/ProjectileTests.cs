/*
 * Checks projectile, explosion and effect behaviour inside a loaded stage by building small
 * prefabs in code, spawning them as the game does and stepping time. Target makes a 50 AP box
 * unit. Shoot builds a prefab of the projectile type, spawns it from the Projectiles pool facing a
 * direction, and then sets power, speed, range and target on the spawned copy. Bomber builds a
 * projectile that carries a bomb weapon. Results are read from targets' curHealth, the active
 * state of spawned objects and the counts of the Projectiles and Effect pools, which return to
 * zero once everything has despawned.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ProjectileTests : MechTest
{
	// A unit with a box collider on the entity-collision layer and 50 AP.
	static MwHealth Target(Vector3 pos, bool body = false)
	{
		var go = new GameObject("Target");
		go.SetActive(false);
		go.layer = 22;
		go.transform.position = pos;
		go.AddComponent<BoxCollider>();
		if (body) go.AddComponent<Rigidbody>().useGravity = false;
		MwHealth hp = go.AddComponent<MwHealth>();
		hp.maxHealth = 50f;
		go.SetActive(true);
		return hp;
	}

	// A projectile prefab of the given kind, spawned from the "Projectiles" pool as the weapons do.
	static T Shoot<T>(Vector3 from, Vector3 dir, float power = 10f, float speed = 30f, float dist = 100f, Transform target = null,
		BaseProjectile.Type type = BaseProjectile.Type.KINETIC, GameObject decal = null) where T : simpleProjectile
	{
		// A fresh prefab is made per shot. Rockets get a body/flame child carrying
		// AnimateMuzzleFlash, and defence beams get a bulletScale child.
		GameObject prefab = EngineHost.NewPrefab(typeof(T).Name);
		if (typeof(T) == typeof(RocketProjectile)) Child(Child(prefab, "body", 0f), "flame", 0f).AddComponent<AnimateMuzzleFlash>();
		if (typeof(T) == typeof(BeamDefenseProjectile)) Child(prefab, "bulletScale", 0f);
		T kind = prefab.AddComponent<T>();
		kind.projectileType = type;
		kind.decalPrefab = decal;
		// Per-shot fields are set on the spawned copy, not on the prefab. Shooter ID 1 is the ID
		// the shield test treats as the shield's own.
		Transform t = PoolManager.Pools["Projectiles"].Spawn(prefab.transform, from, Quaternion.LookRotation(dir));
		T p = t.GetComponent<T>();
		p.shooterInstanceID = 1;
		p.power = power;
		p.speed = speed;
		p.dist = dist;
		p.target = target;
		return p;
	}

	[Fact]
	public void ABulletFliesHitsTheUnitInItsPathDealsItsPowerPlaysItsEffectAndGoesBackToThePool()
	{
		LoadStage();
		MwHealth hp = Target(new Vector3(0f, 1f, 20f));
		simpleProjectile bullet = Shoot<simpleProjectile>(new Vector3(0f, 1f, 0f), Vector3.forward);

		// At 30 a second the bullet is 9 along after 0.3 s, short of the target's face at 19.5, so
		// nothing is hit yet. By 0.8 s it has passed 19.5 (at 0.65 s) and dealt its 10 power.
		SceneKit.Seconds(0.3f);
		Assert.True(bullet.gameObject.activeSelf);
		Assert.Equal(50f, hp.curHealth);

		SceneKit.Seconds(0.5f);
		Assert.Equal(40f, hp.curHealth);
		Assert.False(bullet.gameObject.activeSelf);
		// The Projectiles count is 0 because the bullet has despawned, while the Effect pool holds
		// the one HitFx.
		Assert.Equal(0, PoolManager.Pools["Projectiles"].Count);
		Assert.Equal(1, PoolManager.Pools["Effect"].Count);
		Assert.Equal("HitFx(Clone)", PoolManager.Pools["Effect"][0].name);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ABulletPastItsRangeAndOneCrossingItsShootersColliderHitNothing()
	{
		LoadStage();
		MwHealth far = Target(new Vector3(0f, 1f, 20f));
		// A range of 10 ends the shot halfway to a target 20 away.
		simpleProjectile shortShot = Shoot<simpleProjectile>(new Vector3(0f, 1f, 0f), Vector3.forward, dist: 10f);
		SceneKit.Seconds(1f);
		Assert.False(shortShot.gameObject.activeSelf);
		Assert.Equal(50f, far.curHealth);

		MwHealth own = Target(new Vector3(5f, 1f, 20f));
		simpleProjectile ownShot = Shoot<simpleProjectile>(new Vector3(5f, 1f, 0f), Vector3.forward);
		// A shooter ID equal to the target's transform ID makes the bullet pass through its own
		// shooter, with no damage and no hit effect.
		ownShot.shooterInstanceID = own.transform.GetInstanceID();
		SceneKit.Seconds(1f);
		Assert.Equal(50f, own.curHealth);
		Assert.Equal(0, PoolManager.Pools["Effect"].Count);
	}

	[Fact]
	public void BulletsLeaveDecalsOnTheSceneryButNotOnMechs()
	{
		LoadStage();
		GameObject decal = EngineHost.NewPrefab("Decal");
		var wall = new GameObject("Wall");
		// The wall on layer 19 takes the decal. The Target on layer 22 gets none, though it still
		// takes the 10 damage.
		wall.layer = 19;
		wall.AddComponent<BoxCollider>();
		wall.transform.position = new Vector3(5f, 1f, 10f);
		MwHealth mech = Target(new Vector3(0f, 1f, 10f));
		Shoot<simpleProjectile>(new Vector3(5f, 1f, 0f), Vector3.forward, decal: decal);
		Shoot<simpleProjectile>(new Vector3(0f, 1f, 0f), Vector3.forward, decal: decal);
		SceneKit.Seconds(1f);
		Assert.Equal(40f, mech.curHealth);
		Assert.Equal(0, mech.transform.childCount);
		Assert.Equal("Decal(Clone)", wall.transform.GetChild(0).name);
	}

	[Fact]
	public void BeamShieldsStopOtherShootersBeamsAndLetBulletsAndTheirOwnBeamsThrough()
	{
		LoadStage();
		var shield = new GameObject("Shield");
		shield.layer = 22;
		shield.AddComponent<BoxCollider>().size = new Vector3(30f, 3f, 0.2f);
		// The shield's shooter ID matches the 1 that Shoot sets.
		shield.AddComponent<BeamShield>().shooterInstanceID = 1;
		shield.transform.position = new Vector3(0f, 1f, 10f);
		MwHealth a = Target(new Vector3(-5f, 1f, 20f)), b = Target(new Vector3(0f, 1f, 20f)), c = Target(new Vector3(5f, 1f, 20f));
		// Target a is hit by a kinetic bullet, which passes the shield. Target b is hit by a beam
		// from the shield's own shooter, which also passes. Target c's beam comes from shooter 2
		// and is stopped, so c keeps 50. The three effects are two hits plus the one on the
		// shield.
		Shoot<simpleProjectile>(new Vector3(-5f, 1f, 0f), Vector3.forward);
		Shoot<simpleProjectile>(new Vector3(0f, 1f, 0f), Vector3.forward, type: BaseProjectile.Type.BEAM);
		simpleProjectile other = Shoot<simpleProjectile>(new Vector3(5f, 1f, 0f), Vector3.forward, type: BaseProjectile.Type.BEAM);
		other.shooterInstanceID = 2;
		SceneKit.Seconds(1f);
		Assert.Equal(40f, a.curHealth);
		Assert.Equal(40f, b.curHealth);
		Assert.Equal(50f, c.curHealth);
		Assert.Equal(3, PoolManager.Pools["Effect"].Count);
	}

	[Fact]
	public void AtLowQualityOnlyHitsOnMetalPlayAnEffect()
	{
		// At low quality a plain hit plays no effect, while a hit on a collider with the Metal
		// material plays one.
		LoadStage(EffQuality.Low);
		MwHealth plain = Target(new Vector3(0f, 1f, 10f)), metal = Target(new Vector3(5f, 1f, 10f));
		metal.collider.sharedMaterial = Metal;
		Shoot<simpleProjectile>(new Vector3(0f, 1f, 0f), Vector3.forward);
		SceneKit.Seconds(0.5f);
		Assert.Equal(40f, plain.curHealth);
		Assert.Equal(0, PoolManager.Pools["Effect"].Count);
		Shoot<simpleProjectile>(new Vector3(5f, 1f, 0f), Vector3.forward);
		SceneKit.Seconds(0.5f);
		Assert.Equal(40f, metal.curHealth);
		Assert.Equal(1, PoolManager.Pools["Effect"].Count);
	}

	[Fact]
	public void ARocketRisesThenLightsItsBoosterAndHomes()
	{
		LoadStage();
		MwHealth hp = Target(new Vector3(5f, 1f, 20f));
		hp.transform.localScale = new Vector3(2f, 4f, 2f);
		RocketProjectile r = Shoot<RocketProjectile>(new Vector3(0f, 1f, 0f), Vector3.forward, target: hp.transform);
		Transform flame = r.transform.Find("body/flame");
		// For the first 0.6 s the rocket climbs above 3 without moving forward, and its flame
		// stays at zero scale. By 3.6 s the booster is lit and the rocket has homed onto the
		// target off to the side, dealing 10.
		SceneKit.Seconds(0.6f);
		Assert.True(r.transform.position.y > 3f);
		Assert.Equal(0f, r.transform.position.z, 2);
		Assert.Equal(Vector3.zero, flame.localScale);
		SceneKit.Seconds(3f);
		Assert.NotEqual(Vector3.zero, flame.localScale);
		Assert.Equal(40f, hp.curHealth);
	}

	// A projectile prefab (its kind added by the caller) with its sound and a bomb weapon dropping the given number of shells, 30 power a second over a 1 s delay.
	static GameObject Bomber(string name, int shells)
	{
		GameObject shell = EngineHost.NewPrefab("Shell");
		shell.AddComponent<simpleProjectile>();
		GameObject prefab = EngineHost.NewPrefab(name);
		// The clip is loaded from Sounds/ plus the lower-cased name, e.g. Sounds/skybot.
		prefab.AddComponent<AudioSource>().clip = (AudioClip)Resources.Load("Sounds/" + name.ToLowerInvariant(), typeof(AudioClip));
		MwNormalWeapon bomb = prefab.AddComponent<MwNormalWeapon>();
		bomb.bulletPrefab = shell;
		bomb.shellCountPerShot = shells;
		bomb.coneAngle = 0f;
		bomb.damagePerSecond = 30f;
		bomb.fireDelay = 1f;
		return prefab;
	}

	[Fact]
	public void ASpearMissileDivingNearItsTargetBurstsIntoShellsThatHitIt()
	{
		LoadStage();
		MwHealth hp = Target(new Vector3(0f, 1f, 25f));
		hp.transform.localScale = new Vector3(4f, 4f, 4f);
		GameObject prefab = Bomber("Spear", 3);
		prefab.AddComponent<SPMissileProjectile>().maxNoise = 0f;
		Vector3 from = new Vector3(0f, 20f, 0f);
		// Spawned 20 up and aimed at the target's position.
		Transform t = PoolManager.Pools["Projectiles"].Spawn(prefab.transform, from, Quaternion.LookRotation(new Vector3(0f, 1f, 25f) - from));
		var spear = t.GetComponent<SPMissileProjectile>();
		spear.speed = 10f;
		spear.target = hp.transform;
		spear.shooterInstanceID = 1;
		// At speed 10 the spear is still a single projectile after 0.7 s. By 0.9 s it has burst
		// into three shells and gone inactive, and within another second all three have hit: 50 -
		// 30 = 20.
		SceneKit.Seconds(0.7f);
		Assert.Equal(1, PoolManager.Pools["Projectiles"].Count);
		SceneKit.Seconds(0.2f);
		Assert.False(spear.gameObject.activeSelf);
		Assert.Equal(3, PoolManager.Pools["Projectiles"].Count);
		SceneKit.Seconds(1f);
		Assert.Equal(20f, hp.curHealth, 3);
	}

	[Fact]
	public void AMissileHomesOnItsTarget()
	{
		LoadStage();
		MwHealth hp = Target(new Vector3(8f, 1f, 30f));
		MissileProjectile m = Shoot<MissileProjectile>(new Vector3(0f, 1f, 0f), Vector3.forward, target: hp.transform);
		m.maxNoise = 0f;
		// The target sits 8 to the side and 30 ahead, and the homing missile reaches it within 3
		// s.
		SceneKit.Seconds(3f);
		Assert.Equal(40f, hp.curHealth);
	}

	static GameObject Explode(Vector3 at)
	{
		GameObject prefab = EngineHost.NewPrefab("Explosion");
		prefab.AddComponent<AudioSource>();
		MwExplosion ex = prefab.AddComponent<MwExplosion>();
		ex.Sound = (AudioClip)Resources.Load("Sounds/boom", typeof(AudioClip));
		ex.FXPrefabs.Add(EngineHost.NewPrefab("Smoke"));
		// The explosion acts as soon as it is instantiated, so the tests read damage without
		// advancing time.
		return (GameObject)Object.Instantiate(prefab, at, Quaternion.identity);
	}

	[Fact]
	public void AnExplosionDamagesTheBodiesInItsRadiusByDistance()
	{
		LoadStage();
		MwHealth near = Target(new Vector3(5f, 0f, 0f), true), far = Target(new Vector3(20f, 0f, 0f), true), still = Target(new Vector3(0f, 0f, 5f));
		GameObject boom = Explode(Vector3.zero);
		// The expected AP falls linearly with distance over 15 from 10 at the centre. At 5 the
		// target takes 10 x (1 - 5/15) = 6.667, leaving 43.333. The target at 20 is out of range,
		// and the one at (0, 0, 5) has no rigidbody and is untouched. The near target is pushed
		// along +x, away from the blast.
		Assert.Equal(50f - 10f * (1f - 5f / 15f), near.curHealth, 3);
		Assert.Equal(50f, far.curHealth);
		Assert.Equal(50f, still.curHealth);
		Assert.True(near.rigidbody.velocity.x > 0f);
		Assert.NotNull(GameObject.Find("Smoke(Clone)"));
		SceneKit.Seconds(1.1f);
		// The explosion object destroys itself within 1.1 s, after which Unity's comparison with
		// null is true.
		Assert.True(boom == null);
	}

	[Fact]
	public void AtLowQualityAnExplosionDamagesAsAtAnyOther()
	{
		LoadStage(EffQuality.Low);
		MwHealth near = Target(new Vector3(5f, 0f, 0f), true);
		Explode(Vector3.zero);
		// Low quality changes neither the damage nor the smoke effect.
		Assert.Equal(50f - 10f * (1f - 5f / 15f), near.curHealth, 3);
		Assert.NotNull(GameObject.Find("Smoke(Clone)"));
	}

	// A beam-defence turret on a mech root, its StartGimic fading a lamp; a rocket coming at the mech and a defence beam shot at it.
	[Fact]
	public void TheDefenceTurretLightsItsLampWhileEmittingAndItsBeamDownsAnIncomingRocket()
	{
		LoadStage();
		GameObject turret = SceneKit.Make("Turret", typeof(BeamDefenseTurret), typeof(StartGimic));
		var lamp = new ColorGimic { node = SceneKit.Make("Turret/lamp", typeof(MeshRenderer)), startColor = Color.black, endColor = Color.red, time = 0.2f };
		turret.GetComponent<StartGimic>().gimicArray = new[] { lamp };
		// One frame lets the turret and StartGimic start before EmitWall.
		SceneKit.Frames(1);
		turret.SendMessage("EmitWall");
		// The lamp reaches its red end colour while the wall is emitted and is back to black by
		// 1.5 s.
		SceneKit.Seconds(0.5f);
		Assert.Equal(Color.red, lamp.tempColor);
		SceneKit.Seconds(1f);
		Assert.Equal(Color.black, lamp.tempColor);

		MwHealth mech = Target(new Vector3(0f, 1f, 0f));
		// A rocket 40 ahead homes back at the mech. After 1 s a defence beam, fired from just in
		// front of the mech at speed 100 and range 40, is aimed at the rocket's current position.
		RocketProjectile rocket = Shoot<RocketProjectile>(new Vector3(0f, 1f, 40f), Vector3.back, target: mech.transform);
		SceneKit.Seconds(1f);
		Vector3 muzzle = new Vector3(0f, 1f, 2f);
		BeamDefenseProjectile beam = Shoot<BeamDefenseProjectile>(muzzle, rocket.transform.position - muzzle, speed: 100f, dist: 40f,
			target: rocket.transform, type: BaseProjectile.Type.BEAM);
		SceneKit.Seconds(0.2f);
		// Within 0.2 s the beam kills the rocket, both leave the Projectiles pool and a HitFx
		// plays. The mech takes no damage.
		Assert.True(rocket.alreadyKilled);
		Assert.False(beam.gameObject.activeSelf);
		Assert.Equal(0, PoolManager.Pools["Projectiles"].Count);
		Assert.Equal("HitFx(Clone)", PoolManager.Pools["Effect"][0].name);
		SceneKit.Seconds(2f);
		Assert.Equal(50f, mech.curHealth);
		Assert.Empty(EngineHost.Exceptions);
	}

	// A skybot prefab: its sound, the projectile bombing within 20 and the bomb weapon dropping two shells of 15 power each
	// (30 per second over a 1 s delay); a 50 AP unit off to the side ahead of it.
	[Fact]
	public void ASkybotHomesOnItsTargetBombsAndHitsItAndWithoutOneFliesStraightToItsRange()
	{
		LoadStage();
		MwHealth hp = Target(new Vector3(20f, 1f, 50f));
		hp.transform.localScale = new Vector3(4f, 4f, 4f);
		GameObject prefab = Bomber("Skybot", 2);
		SkybotProjectile kind = prefab.AddComponent<SkybotProjectile>();
		kind.maxNoise = 0f;
		kind.bombRange = 20f;
		// Spawns with identity rotation, facing +z, at speed 10 and range 20.
		SkybotProjectile Launch(Vector3 from, Transform target)
		{
			var s = PoolManager.Pools["Projectiles"].Spawn(prefab.transform, from, Quaternion.identity).GetComponent<SkybotProjectile>();
			s.speed = 10f;
			s.dist = 20f;
			s.target = target;
			s.shooterInstanceID = 1;
			return s;
		}
		SkybotProjectile bot = Launch(new Vector3(0f, 1f, 0f), hp.transform);
		// The homing skybot gets a range of 100, against the stray's 20.
		bot.dist = 100f;
		SkybotProjectile stray = Launch(new Vector3(-50f, 1f, 0f), null);

		SceneKit.Seconds(1f);
		// With no target the stray flies straight: it is 10 along z after 1 s, and it is inactive
		// by 2.2 s, past its range of 20.
		Assert.Equal(0f, Vector3.Distance(new Vector3(-50f, 1f, 10f), stray.transform.position), 3);
		Assert.Equal(2, PoolManager.Pools["Projectiles"].Count);
		SceneKit.Seconds(1.2f);
		Assert.False(stray.gameObject.activeSelf);
		Assert.Equal(50f, hp.curHealth);
		// By 4.5 s the bot, now within bomb range, has dropped two shells of 15 (50 - 30 = 20)
		// while it keeps flying. By 5.5 s it is gone and the target is at 10.
		SceneKit.Seconds(2.3f);
		Assert.Equal(20f, hp.curHealth, 3);
		Assert.True(bot.gameObject.activeSelf);
		SceneKit.Seconds(1f);
		Assert.False(bot.gameObject.activeSelf);
		Assert.Equal(10f, hp.curHealth, 3);
	}

	// A medium ship: entity info and the weapon act naming its two gun turrets, each a weapon controller over a gun that tracks the
	// cannon sound; a muzzle flash prefab growing to 1 x 1 x 3 for the "Effect" pool.
	[Fact]
	public void AShipSelectsItsTurretGunsAfterTheDelayAndAMuzzleFlashGrowsIdlesShrinksAndGoesBackToItsPool()
	{
		LoadStage();
		GameObject ship = SceneKit.Make("Ship", typeof(MwEntityInfo), typeof(MediumShipWeaponAct));
		ship.GetComponent<MwEntityInfo>().startGimicList = new List<StartGimic>();
		var guns = new List<BaseWeapon>();
		// Each turret is a BaseWeaponController over one gun that has a CannonSoundTracker, and
		// the guns are collected for the checks.
		GameObject Turret(string name)
		{
			BaseWeapon gun = SceneKit.Add<BaseWeapon>("Ship/" + name + "/gun");
			gun.gameObject.AddComponent<CannonSoundTracker>();
			guns.Add(gun);
			GameObject t = SceneKit.Make("Ship/" + name, typeof(BaseWeaponController));
			t.GetComponent<BaseWeaponController>().weaponSet = new[] { gun };
			return t;
		}
		ship.GetComponent<MediumShipWeaponAct>().turretList = new[] { Turret("Turret1"), Turret("Turret2") };
		SceneKit.Frames(1);
		// With a 1 s delay the guns are still unselected at 0.9 s and all selected by 1.1 s.
		ship.SendMessage("OnTurnOnMechInGame", 1f);
		SceneKit.Seconds(0.9f);
		Assert.DoesNotContain(guns, g => g.IsSelected);
		SceneKit.Seconds(0.2f);
		Assert.All(guns, g => Assert.True(g.IsSelected));
		// CannonTransHit on a gun's tracker plays the cannonTrans sound.
		guns[0].gameObject.SendMessage("CannonTransHit");
		Assert.True(AudioController.IsPlaying("cannonTrans"));

		GameObject prefab = EngineHost.NewPrefab("Flash");
		prefab.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		MuzzleFlashOnce once = prefab.AddComponent<MuzzleFlashOnce>();
		once.phase = MuzzleFlashOnce.EPhase.LARGE;
		once.maxScale = new Vector3(1f, 1f, 3f);
		Transform flash = PoolManager.Pools["Effect"].Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		SceneKit.Frames(1);
		// One frame grows the flash from 0.1 by 20/30 on x and 50/30 on z. Two frames later every
		// axis is capped at maxScale (1, 1, 3), and within 0.3 s the flash shrinks and despawns,
		// leaving the Effect pool at zero.
		Assert.Equal(0.1f + 20f / 30f, flash.localScale.x, 3);
		Assert.Equal(0.1f + 50f / 30f, flash.localScale.z, 3);
		SceneKit.Frames(2);
		Assert.Equal(once.maxScale, flash.localScale);
		SceneKit.Seconds(0.3f);
		Assert.False(flash.gameObject.activeSelf);
		Assert.Equal(0, PoolManager.Pools["Effect"].Count);
	}
}
