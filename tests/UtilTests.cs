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
		SceneKit.Add<BaseStage>("Stage").enabled = false;
		GameObject mim = EngineHost.NewPrefab("MaterialImpactManager");
		MaterialImpactManager m = mim.AddComponent<MaterialImpactManager>();
		m.autoDetect = false;
		m.currentQuality = EffQuality.High;
		m.testArr = new int[0];
		var empty = new MaterialImpactAtom[0];
		m.materialArray = new[] { new MaterialImpact { physMaterial = EffectTests.Mat("Default"), kineticProjectile = empty, explosionProjectile = empty, beamProjectile = empty, footStamp = empty, mechDestroy = empty } };
		Object.Instantiate(mim);
	}

	// A mech facing +z at the origin, its util made from a prefab holding T and set up on it as MwEntityInfo.Init does.
	static T MechWith<T>(out GameObject mech, params string[] utilChildren) where T : BaseUtilPart
	{
		SceneKit.Make("Mech/WallDefenseModule");
		SceneKit.Make("Mech/DefenseModule");
		mech = SceneKit.Make("Mech");
		MwEntityInfo info = mech.AddComponent<MwEntityInfo>();
		info.projectileList = new List<Transform>();
		mech.AddComponent<MwHealth>();
		mech.AddComponent<BaseMotor>().facingDirection = Vector3.forward;
		GameObject prefab = SceneKit.Prefab("parts/util/" + typeof(T).Name, utilChildren);
		prefab.AddComponent<T>();
		T util = ((GameObject)Object.Instantiate(prefab)).GetComponent<T>();
		util.Setup(mech.transform);
		return util;
	}

	static T Shot<T>(Vector3 from, Transform target, float speed, BaseProjectile.Type type) where T : simpleProjectile
	{
		GameObject prefab = EngineHost.NewPrefab(typeof(T).Name);
		prefab.AddComponent<T>().projectileType = type;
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
		MissileProjectile missile = Shot<MissileProjectile>(new Vector3(0, 0, 34), mech.transform, 8, BaseProjectile.Type.EXPLOSION);
		simpleProjectile beam = Shot<simpleProjectile>(new Vector3(3, 0, 34), mech.transform, 8, BaseProjectile.Type.BEAM);
		MwEntityInfo info = mech.GetComponent<MwEntityInfo>();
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
		Assert.True(shield.transform.localScale.x < 0.5f);
		SceneKit.Seconds(1f);
		Assert.Equal(0.5f, shield.transform.localScale.x);
		Assert.True(shield.transform.Find("Mesh").GetComponent<BoxCollider>().enabled);
		Assert.True(shield.activeSelf);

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
			missiles.Add(Shot<MissileProjectile>(new Vector3(i - 2, 0, 30), mech.transform, 0.5f, BaseProjectile.Type.EXPLOSION));
			mech.GetComponent<MwEntityInfo>().projectileList.Add(missiles[i].transform);
		}
		int Killed() => missiles.FindAll(m => m.alreadyKilled).Count;

		SceneKit.Seconds(3.5f);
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
		MissileProjectile front = Shot<MissileProjectile>(new Vector3(0, 0, 20), mech.transform, 5, BaseProjectile.Type.EXPLOSION);
		MissileProjectile behind = Shot<MissileProjectile>(new Vector3(0, 0, -20), mech.transform, 5, BaseProjectile.Type.EXPLOSION);

		EngineHost.SetKey("e", true);
		SceneKit.Frames(1);
		EngineHost.SetKey("e", false);
		SceneKit.Seconds(1f);

		Assert.True(front.alreadyKilled);
		Assert.False(behind.alreadyKilled);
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
		MwHealth mate = Unit("Mate", 0, 5), other = Unit("Other", 1, -5);
		Shot<simpleProjectile>(new Vector3(5, 0, 34), mate.transform, 15, BaseProjectile.Type.BEAM);
		Shot<simpleProjectile>(new Vector3(-5, 0, 34), other.transform, 15, BaseProjectile.Type.BEAM);

		SceneKit.Seconds(3f);

		Assert.Equal(mate.maxHealth, mate.curHealth);
		Assert.True(other.curHealth < other.maxHealth);
		Assert.Empty(EngineHost.Exceptions);
	}
}
