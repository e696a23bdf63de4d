/*
 * Tests mech utility parts such as armor and charger bonuses, beam and wall defenses, floating
 * shields and the util manager, along with small scene helpers. World lays out the pools, a
 * disabled stage and a material impact manager, as the stage scene holds them. MechWith builds a
 * bare mech and sets a util up on it, and Shot spawns a projectile from the pool aimed at a
 * target. Time is stepped with SceneKit, and the tests read the kill flags, health and transforms.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UtilTests : GameTest
{
	[Fact]
	public void ArmorAndChargerUtilsRaiseApAndShortenRecharges()
	{
		MechKit.Register();
		PowerPartInfo power = ItemManager.Instance.powerSet.dataSet[3];
		GameObject mech = EntityFactory.CreateWingman("w", 31, 31, 3, 1, null, new List<int> { 20, 30, 40 }, Vector3.zero, Quaternion.identity);

		MwHealth health = mech.GetComponent<MwHealth>();
		// The wingman's AP is the sum of its low and high parts' AP. The asserts expect 1.2 times
		// that as maximum health, and both recharge times at 0.8 times the power part's.
		float ap = ItemManager.Instance.lowSet.dataSet[31].ap + ItemManager.Instance.highSet.dataSet[31].ap;
		Assert.Equal(ap * 1.2f, health.maxHealth, 3);
		Assert.Equal(health.maxHealth, health.curHealth);
		Assert.Equal(power.weaponRechargeTime * 0.8f, mech.GetComponent<BaseWeaponController>().weaponEnergyRechargeTime, 3);
		Assert.Equal(power.boostRechargeTime * 0.8f, mech.GetComponent<MwEntityInfo>().boosterRechargeTime, 3);
	}

	// Pools, a high-quality effect table and a stage (not run) as the stage scene holds them.
	static void World()
	{
		SceneKit.Add<SpawnPool>("Projectiles");
		SceneKit.Add<SpawnPool>("Effect");
		// The stage component is disabled so its Update does not run.
		SceneKit.Add<BaseStage>("Stage").enabled = false;
		GameObject mim = EngineHost.NewPrefab("MaterialImpactManager");
		MaterialImpactManager m = mim.AddComponent<MaterialImpactManager>();
		// Auto detection is off so the High quality set next stays in effect.
		m.autoDetect = false;
		m.currentQuality = EffQuality.High;
		m.testArr = new int[0];
		var empty = new MaterialImpactAtom[0];
		// Only the Default material has an entry, and every effect list in it is empty.
		m.materialArray = new[] { new MaterialImpact { physMaterial = EffectTests.Mat("Default"), kineticProjectile = empty, explosionProjectile = empty, beamProjectile = empty, footStamp = empty, mechDestroy = empty } };
		Object.Instantiate(mim);
	}

	// A mech facing +z at the origin, its util made from a prefab holding T and set up on it as MwEntityInfo.Init does.
	static T MechWith<T>(out GameObject mech, params string[] utilChildren) where T : BaseUtilPart
	{
		// Both module children are made under the Mech path before the util's Setup runs on the
		// mech.
		SceneKit.Make("Mech/WallDefenseModule");
		SceneKit.Make("Mech/DefenseModule");
		mech = SceneKit.Make("Mech");
		MwEntityInfo info = mech.AddComponent<MwEntityInfo>();
		info.projectileList = new List<Transform>();
		mech.AddComponent<MwHealth>();
		mech.AddComponent<BaseMotor>().facingDirection = Vector3.forward;
		GameObject prefab = SceneKit.Prefab("parts/util/" + typeof(T).Name, utilChildren);
		prefab.AddComponent<T>();
		// The util is set up on an instantiated copy of the prefab, not on the prefab itself.
		T util = ((GameObject)Object.Instantiate(prefab)).GetComponent<T>();
		util.Setup(mech.transform);
		return util;
	}

	static T Shot<T>(Vector3 from, Transform target, float speed, BaseProjectile.Type type) where T : simpleProjectile
	{
		GameObject prefab = EngineHost.NewPrefab(typeof(T).Name);
		prefab.AddComponent<T>().projectileType = type;
		// The projectile spawns from the Projectiles pool, turned to face the target.
		Transform t = PoolManager.Pools["Projectiles"].Spawn(prefab.transform, from, Quaternion.LookRotation(target.position - from));
		T p = t.GetComponent<T>();
		p.target = target;
		p.speed = speed;
		p.shooterInstanceID = -5;
		return p;
	}

	// A mech in the world carrying a beam defence that fires DefenseProjectiles.
	BeamDefenseUtil BeamDefense(out GameObject mech)
	{
		World();
		BeamDefenseUtil util = MechWith<BeamDefenseUtil>(out mech, "fire");
		util.defenseBullet = EngineHost.NewPrefab("DefenseBullet");
		util.defenseBullet.AddComponent<DefenseProjectile>();
		return util;
	}

	[Fact]
	public void BeamDefenseShootsDownMissilesAimedAtItsMechButNotBeams()
	{
		BeamDefenseUtil util = BeamDefense(out GameObject mech);
		// At speed 8 from z = 34, neither shot can reach the mech within the 2 seconds, which take
		// about 4.25 seconds. A dead missile means it was shot down, and the live beam means beams
		// are left alone.
		MissileProjectile missile = Shot<MissileProjectile>(new Vector3(0, 0, 34), mech.transform, 8, BaseProjectile.Type.EXPLOSION);
		simpleProjectile beam = Shot<simpleProjectile>(new Vector3(3, 0, 34), mech.transform, 8, BaseProjectile.Type.BEAM);
		MwEntityInfo info = mech.GetComponent<MwEntityInfo>();
		// Both shots are listed in the mech's projectile list.
		info.projectileList.Add(beam.transform);
		info.projectileList.Add(missile.transform);

		SceneKit.Seconds(2f);

		Assert.True(missile.alreadyKilled);
		Assert.False(beam.alreadyKilled);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WallDefenseStopsABeamAimedAtItsMechBeforeItHits()
	{
		World();
		WallDefenseUtil util = MechWith<WallDefenseUtil>(out GameObject mech, "fire");
		mech.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		mech.layer = 19;
		MwHealth health = mech.GetComponent<MwHealth>();
		util.defenseBullet = EngineHost.NewPrefab("Wall");
		util.defenseBullet.AddComponent<BeamShield>();
		util.defenseBullet.AddComponent<BoxCollider>().size = new Vector3(8, 8, 0.5f);
		util.defenseBullet.layer = 19;
		// A beam at speed 15 from z = 34 arrives in about 2.3 seconds, inside the 3 second window.
		// Full health means the wall took it first.
		simpleProjectile beam = Shot<simpleProjectile>(new Vector3(0, 0, 34), mech.transform, 15, BaseProjectile.Type.BEAM);

		SceneKit.Seconds(3f);

		Assert.True(beam.alreadyKilled);
		Assert.Equal(health.maxHealth, health.curHealth);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FloatingShieldGrowsThenExpiresThroughItsHealth()
	{
		World();
		GameObject prefab = SceneKit.Prefab("FloatingShield", "Mesh");
		prefab.transform.Find("Mesh").gameObject.AddComponent<BoxCollider>();
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<MwHealth>().maxHealth = 100;
		prefab.GetComponent<MwHealth>().destroyEffLevel = -1;
		prefab.AddComponent<FloatingShield>();
		GameObject shield = (GameObject)Object.Instantiate(prefab);

		SceneKit.Frames(1);
		// The shield starts below half scale and reaches 0.5 within a second, its mesh collider
		// enabled.
		Assert.True(shield.transform.localScale.x < 0.5f);
		SceneKit.Seconds(1f);
		Assert.Equal(0.5f, shield.transform.localScale.x);
		Assert.True(shield.transform.Find("Mesh").GetComponent<BoxCollider>().enabled);
		Assert.True(shield.activeSelf);

		// By 8.5 seconds later the shield has expired, whether destroyed or only deactivated.
		SceneKit.Seconds(8.5f);
		Assert.True(shield == null || !shield.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BeamDefenseFiresAClipOfThreeThenWaitsForTheClipToCharge()
	{
		BeamDefenseUtil util = BeamDefense(out GameObject mech);
		var missiles = new List<MissileProjectile>();
		for (int i = 0; i < 5; i++)
		{
			// At speed 0.5 from z = 30 the missiles would need 60 seconds to arrive. Every kill in
			// this test therefore comes from the defense.
			missiles.Add(Shot<MissileProjectile>(new Vector3(i - 2, 0, 30), mech.transform, 0.5f, BaseProjectile.Type.EXPLOSION));
			mech.GetComponent<MwEntityInfo>().projectileList.Add(missiles[i].transform);
		}
		int Killed() => missiles.FindAll(m => m.alreadyKilled).Count;

		SceneKit.Seconds(3.5f);
		// Three kills by 3.5 seconds, none more by 5.5 seconds and a fourth by 6.5 seconds: the
		// clip refills somewhere between 5.5 and 6.5 seconds.
		Assert.Equal(3, Killed());
		SceneKit.Seconds(2f);
		Assert.Equal(3, Killed());
		SceneKit.Seconds(1f);
		Assert.Equal(4, Killed());
	}

	[Fact]
	public void UtilManagerShootsAtMissilesComingFromTheFrontAndDropsShieldsOnE()
	{
		World();
		GameObject mech = SceneKit.Make("Mech");
		mech.AddComponent<BaseMotor>().facingDirection = Vector3.forward;
		SceneKit.Make("Mech/DefenseModule/fire");
		UtilPartManager manager = mech.AddComponent<UtilPartManager>();
		manager.defenseBullet = EngineHost.NewPrefab("DefenseBullet");
		manager.defenseBullet.AddComponent<DefenseProjectile>();
		manager.floatingShield = SceneKit.Prefab("FloatingShield", "Mesh");
		manager.floatingShield.transform.Find("Mesh").gameObject.AddComponent<BoxCollider>();
		manager.floatingShield.AddComponent<Rigidbody>();
		manager.floatingShield.AddComponent<MwHealth>();
		manager.floatingShield.AddComponent<FloatingShield>();
		// The missiles are 20 units ahead and behind at speed 5, so neither arrives within the
		// second.
		MissileProjectile front = Shot<MissileProjectile>(new Vector3(0, 0, 20), mech.transform, 5, BaseProjectile.Type.EXPLOSION);
		MissileProjectile behind = Shot<MissileProjectile>(new Vector3(0, 0, -20), mech.transform, 5, BaseProjectile.Type.EXPLOSION);

		// E is held for a single frame, which is enough to drop the shields.
		EngineHost.SetKey("e", true);
		SceneKit.Frames(1);
		EngineHost.SetKey("e", false);
		SceneKit.Seconds(1f);

		Assert.True(front.alreadyKilled);
		Assert.False(behind.alreadyKilled);
		// Only copies named FloatingShield(Clone) are counted, so the prefab itself is not
		// included. The manager drops six.
		Assert.Equal(6, System.Array.FindAll(Object.FindObjectsOfType(typeof(FloatingShield)), s => s.name == "FloatingShield(Clone)").Length);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RegionWallDefenseCoversTeamMatesButNotOtherTeams()
	{
		World();
		WallDefenseUtil util = MechWith<WallDefenseUtil>(out GameObject mech, "fire");
		util.regionDefense = true;
		util.defenseBullet = EngineHost.NewPrefab("Wall");
		util.defenseBullet.AddComponent<BeamShield>();
		util.defenseBullet.AddComponent<BoxCollider>().size = new Vector3(8, 8, 0.5f);
		util.defenseBullet.layer = 19;
		MwHealth Unit(string name, int team, float x)
		{
			GameObject u = SceneKit.Make(name);
			MwEntityInfo info = u.AddComponent<MwEntityInfo>();
			info.team = team;
			info.projectileList = new List<Transform>();
			u.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
			u.layer = 19;
			u.transform.position = new Vector3(x, 0, 0);
			return u.AddComponent<MwHealth>();
		}
		// The mate is on team 0 and the other unit on team 1, on either side of the mech, each
		// with a beam aimed from 34 units ahead.
		MwHealth mate = Unit("Mate", 0, 5), other = Unit("Other", 1, -5);
		Shot<simpleProjectile>(new Vector3(5, 0, 34), mate.transform, 15, BaseProjectile.Type.BEAM);
		Shot<simpleProjectile>(new Vector3(-5, 0, 34), other.transform, 15, BaseProjectile.Type.BEAM);

		SceneKit.Seconds(3f);

		Assert.Equal(mate.maxHealth, mate.curHealth);
		Assert.True(other.curHealth < other.maxHealth);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Scene helpers: a region box on the layer a walking mech reports touches to (a tinted renderer), a tilted rotor,
	// a holder of two children and a tremble with three channels.
	[Fact]
	public void SceneHelpersFlashSpinEmptyAndShake()
	{
		GameObject region = SceneKit.Make("Region", typeof(BoxCollider), typeof(MeshRenderer), typeof(MwRegion));
		// The region sits on the layer where a walking mech reports touches, 3 units ahead of the
		// mech's start.
		region.layer = (int)LayerEnum.MechColliderGunner;
		region.transform.position = new Vector3(0, 1, 3);
		SceneKit.Add<BoxCollider>("Ground").size = new Vector3(50, 1, 50);
		GameObject mech = new GameObject("Mech");
		mech.SetActive(false);
		mech.transform.position = new Vector3(0, 1.5f, 0);
		mech.AddComponent<CharacterController>();
		MechMotor motor = mech.AddComponent<MechMotor>();
		motor.lowPart = SceneKit.Make("Mech/low");
		motor.highPart = SceneKit.Make("Mech/high");
		mech.SetActive(true);
		motor.movementDirection = Vector3.forward;
		// The mech walks through the region: its tint is full while they touch, then fades at three a second.
		var colors = typeof(Material).GetField("colors", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		var alpha = new List<float>();
		for (int i = 0; i < 45; i++)
		{
			SceneKit.Frames(1);
			// The tint is read from the material's private colors dictionary by reflection.
			alpha.Add(((Dictionary<string, Color>)colors.GetValue(region.renderer.material))["_TintColor"].a);
		}
		int last = alpha.LastIndexOf(1f);
		Assert.Equal(0f, alpha[0]);
		Assert.InRange(last, 1, 30);
		// Four frames after the last full-alpha frame, alpha reads 0.6. A fade at three per second
		// losing 0.4 in four frames means a frame step of 1/30 second.
		Assert.Equal(0.6f, alpha[last + 4], 3);
		Assert.Equal(0f, alpha[44]);

		// The rotor spins one way about its own tilted axis, as fast each second, at a speed between its bounds.
		MwRotate rotor = SceneKit.Add<MwRotate>("Rotor");
		// The speed is drawn between 60 and 120 degrees per second.
		rotor.minRot = 60; rotor.maxRot = 120;
		rotor.transform.rotation = Quaternion.Euler(50, 0, 30);
		Vector3 axis = rotor.transform.up;
		SceneKit.Frames(1);
		Vector3 f0 = rotor.transform.forward;
		SceneKit.Seconds(1);
		Vector3 f1 = rotor.transform.forward;
		SceneKit.Seconds(1);
		Assert.InRange(Vector3.Angle(f0, f1), 60f, 120f);
		// A positive dot of the cross product with the starting up axis means the turn is about
		// that axis, in one direction.
		Assert.True(Vector3.Dot(Vector3.Cross(f0, f1), axis) > 0);
		Assert.Equal(Vector3.Angle(f0, f1), Vector3.Angle(f1, rotor.transform.forward), 2);
		Assert.True(Vector3.Angle(axis, rotor.transform.up) < 0.01f);

		// The holder outlives its first child and goes once its last has.
		GameObject holder = SceneKit.Make("Holder", typeof(IfNoChildrenThenDestroy));
		GameObject a = SceneKit.Make("Holder/A"), b = SceneKit.Make("Holder/B");
		Object.Destroy(a);
		SceneKit.Frames(2);
		// Unity's == null reports true for a destroyed object, so the holder survives the first
		// child and is gone after the last.
		Assert.True(holder != null);
		Object.Destroy(b);
		SceneKit.Frames(2);
		Assert.True(holder == null);

		// The shake is the sum of what the landing, damage and foot channels give for the frame.
		MwTremble tremble = SceneKit.Add<MwTremble>("Camera");
		Tremble[] same = { new Tremble(), new Tremble(), new Tremble() };
		// Each channel i is given a vector, 20 + 10i and 1 + i: (up, 20, 1), (right, 30, 2) and
		// (forward, 40, 3). The three free Trembles get the same values.
		foreach (var (t, i) in new[] { (tremble.landingTremble, 0), (tremble.damageTremble, 1), (tremble.footTremble, 2), (same[0], 0), (same[1], 1), (same[2], 2) })
			t.StartTremble(new[] { Vector3.up, Vector3.right, Vector3.forward }[i], 20 + 10 * i, 1 + i);
		SceneKit.Frames(1);
		// Updating the free copies by the same frame time reproduces the three channel outputs,
		// and their sum must match the camera's result.
		Vector3 sum = same[0].Update(Time.deltaTime) + same[1].Update(Time.deltaTime) + same[2].Update(Time.deltaTime);
		Assert.True(Vector3.Distance(sum, tremble.result) < 1e-5f && sum.x > 0 && sum.y > 0 && sum.z > 0);
		Assert.Empty(EngineHost.Exceptions);
	}
}
