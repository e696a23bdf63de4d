/*
 * Tests weapon firing, selection, aiming and barrel spin on mechs in a loaded stage. Gun attaches
 * one weapon under a mech's upper part and makes it the controller's only weapon, firing a shared
 * bullet prefab. Player and Mech build the shooters. The tests count spawned projectiles through
 * Shots as time runs, and read projectile power, controller energy and gun orientation.
 */
using UnityEngine;
using Xunit;

public class WeaponTests : MechTest
{
	GameObject bullet;

	// A gun under the mech's upper part, the only weapon of its controller, firing bullets of the pool.
	T Gun<T>(GameObject mech, float delay = 0.12f, float usePerSecond = 0f) where T : BaseWeapon
	{
		// xUnit creates a new class instance for each test, so the bullet prefab is made once per
		// test and shared by every gun in it.
		if (bullet == null)
		{
			bullet = EngineHost.NewPrefab("Bullet");
			bullet.AddComponent<simpleProjectile>();
		}
		T w = Child(mech.transform.Find("high").gameObject, "Gun", 0.5f).AddComponent<T>();
		w.bulletPrefab = bullet;
		w.fireDelay = delay;
		w.useOfEnergyPerSecond = usePerSecond;
		// A long range and a zero cone angle keep range and spread out of the fire decision.
		w.range = 1000f;
		w.coneAngle = 0f;
		// The weapon set is replaced, not added to, so this gun is the controller's only weapon.
		mech.GetComponent<BaseWeaponController>().weaponSet = new BaseWeapon[] { w };
		return w;
	}

	GameObject Player()
	{
		GameObject p = Mech("Player", Vector3.zero, typeof(PlayerSearchTarget), typeof(playerWeaponController));
		p.GetComponent<MwEntityInfo>().isControlPlayer = true;
		return p;
	}

	static int Shots { get { return PoolManager.Pools["Projectiles"].Count; } }
	static void Run(float seconds) { EngineHost.Run(seconds, 20); }

	[Fact]
	public void ASelectedWeaponFiresOncePerFireDelayAndEmptyEnergyLocksItForTheRechargeTime()
	{
		LoadStage();
		GameObject player = Player();
		MachineGunWeapon gun = Gun<MachineGunWeapon>(player, 0.12f, 250f);
		player.SetActive(true);
		var wc = player.GetComponent<BaseWeaponController>();

		player.SendMessage("FireButtonIsPressed");
		Run(0.5f);
		// Before the mech is turned on, holding fire spawns nothing.
		Assert.Equal(0, Shots);

		player.GetComponent<MwEntityInfo>().OnTurnOnMechInGame(0f);
		Run(0.3f);
		Assert.True(gun.IsSelected);
		// The gun fires every 0.12 seconds. Each bullet's power is 20 times that delay: 20 × 0.12
		// = 2.4.
		Assert.Equal(2, Shots);
		Assert.Equal(20f * 0.12f, PoolManager.Pools["Projectiles"][0].GetComponent<BaseProjectile>().power, 3);

		Run(0.3f);
		Assert.Equal(4, Shots);
		// At 250 energy per second, four shots drain the energy to 0 and firing locks.
		Assert.False(wc.IsEnableFire());
		Assert.Equal(0f, wc.curWeaponEnergy);
		Run(4.5f);
		Assert.Equal(4, Shots);

		Run(0.5f);
		// The lock lasts between 4.5 and 5 seconds. The fire button is still held, so the fifth
		// shot leaves as soon as firing is enabled again.
		Assert.True(wc.IsEnableFire());
		Assert.Equal(5, Shots);
		player.SendMessage("FireButtonIsReleased");
		Run(1f);
		Assert.Equal(5, Shots);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ReverseSelectWeaponRunsTheJointThenTheWeaponAnimationAndRefusesWhileItRuns()
	{
		LoadStage();
		GameObject player = Player();
		MachineGunWeapon gun = Gun<MachineGunWeapon>(player);
		gun.gameObject.AddComponent<Animation>();
		gun.joint = gun.transform.parent.gameObject;
		gun.joint.AddComponent<Animation>();
		player.SetActive(true);
		SceneKit.Frames(1);

		Assert.True(gun.ReverseSelectWeapon());
		// The joint's activate animation plays first, and the weapon's own starts about a second
		// later.
		Assert.True(gun.joint.animation["activate"].enabled);
		Assert.False(gun.animation["activate"].enabled);
		SceneKit.Seconds(1.1f);
		Assert.True(gun.animation["activate"].enabled);
		// While the animation runs, a new request is refused and the gun is not yet selected.
		Assert.False(gun.ReverseSelectWeapon());
		Assert.False(gun.IsSelected);
		SceneKit.Seconds(1f);
		Assert.True(gun.IsSelected);

		// Reversing a selected gun deselects it at once. Another request is refused until about
		// two seconds have passed.
		Assert.True(gun.ReverseSelectWeapon());
		Assert.False(gun.IsSelected);
		Assert.False(gun.ReverseSelectWeapon());
		SceneKit.Seconds(2.1f);
		Assert.True(gun.ReverseSelectWeapon());
	}

	[Fact]
	public void FireGroupsAreStaggeredAndShellsSplitTheDamage()
	{
		LoadStage();
		GameObject player = Player();
		MwNormalWeapon gun = Gun<MwNormalWeapon>(player, 1f, 30f);
		gun.shellCountPerShot = 2;
		gun.fireGroupCount = 3;
		gun.fireBetweenTime = 0.2f;
		gun.damagePerSecond = 60f;
		player.SetActive(true);
		player.GetComponent<MwEntityInfo>().OnTurnOnMechInGame(0f);
		SceneKit.Frames(2);
		player.SendMessage("FireButtonIsPressed");
		Run(0.1f);
		Assert.Equal(2, Shots);
		// Power is split over groups and shells: 60 per second × 1 second delay ÷ (3 groups × 2
		// shells) = 10 per shell.
		Assert.Equal(10f, PoolManager.Pools["Projectiles"][0].GetComponent<BaseProjectile>().power, 3);
		Run(0.5f);
		// Three groups of two shells, fired 0.2 seconds apart, give 6 shots by 0.6 seconds.
		Assert.Equal(6, Shots);
		Assert.InRange(player.GetComponent<BaseWeaponController>().curWeaponEnergy, 70f, 85f);
	}

	// Where the bot's gun points (its firing axis) after tracking a target crossing in front of it.
	float AimLead(int difficulty, AIWeaponController.AIShootAccurate accuracy)
	{
		// The engine is reset because one test calls this three times, and each call needs a fresh
		// stage.
		EngineHost.Reset();
		LoadStage();
		SaveData.Instance.CurDifficultyLevel = difficulty;
		var target = new GameObject("Target");
		target.SetActive(false);
		target.transform.position = new Vector3(-10f, 1f, 30f);
		target.AddComponent<BoxCollider>();
		target.AddComponent<Rigidbody>().useGravity = false;
		target.AddComponent<MwEntityInfo>();
		target.SetActive(true);
		// The target starts 10 units left of the bot's line at z = 30 and moves right at 10 units
		// per second.
		target.rigidbody.velocity = new Vector3(10f, 0f, 0f);

		GameObject bot = Mech("Bot", Vector3.zero, typeof(AISearchTarget), typeof(AIWeaponController));
		Init(bot, 1, false);
		bot.GetComponent<AIWeaponController>().shootAccurate = accuracy;
		// A 10 second fire delay keeps the gun from firing more than once during the one second of
		// tracking.
		BaseWeapon gun = Gun<MachineGunWeapon>(bot, 10f);
		gun.speed = 20f;
		bot.SetActive(true);
		bot.GetComponent<MwEntityInfo>().OnTurnOnMechInGame(0f);
		SceneKit.Seconds(1f);
		// The gun fires along its local down axis.
		Vector3 aim = gun.transform.rotation * Vector3.down;
		Vector3 toTarget = MwUtil.MechCenterPos(target.transform) - gun.transform.position;
		// The y of the cross product is positive when the aim lies on the +x side of the target,
		// ahead of its motion, and negative when it lags behind.
		return Vector3.Cross(toTarget, aim).y;
	}

	[Fact]
	public void BotsLeadAMovingTargetOnlyAsTheDifficultyAndTheirAccuracyAllow()
	{
		// On difficulty 1 a low-accuracy bot lags behind the target, and a high-accuracy bot leads
		// it. On difficulty 3, medium accuracy leads too.
		Assert.True(AimLead(1, AIWeaponController.AIShootAccurate.LOW) < 0f);
		Assert.True(AimLead(1, AIWeaponController.AIShootAccurate.HIGH) > 0f);
		Assert.True(AimLead(3, AIWeaponController.AIShootAccurate.MEDIUM) > 0f);
	}

	// A block on the entity-collision layer of the given team.
	static GameObject Unit(string name, int team, Vector3 pos)
	{
		var go = new GameObject(name);
		// The object is inactive while it is set up and then activated.
		go.SetActive(false);
		go.layer = 22;
		go.transform.position = pos;
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 4f, 2f);
		go.AddComponent<MwEntityInfo>().team = team;
		go.SetActive(true);
		return go;
	}

	[Fact]
	public void BotsFireOnlyAtAnEnemyInAimingRangeWithNoAllyInTheWay()
	{
		LoadStage();
		GameObject enemy = Unit("Enemy", 0, new Vector3(0f, 1f, 130f));
		GameObject bot = Mech("Bot", Vector3.zero, typeof(AISearchTarget), typeof(AIWeaponController));
		Init(bot, 1, false);
		Gun<MachineGunWeapon>(bot, 0.2f);
		bot.SetActive(true);
		bot.GetComponent<MwEntityInfo>().OnTurnOnMechInGame(0f);
		SceneKit.Seconds(1f);
		Assert.Equal(enemy.transform, bot.GetComponent<AISearchTarget>().GetTarget());
		// At z = 130 the enemy is taken as the target but is out of aiming range, so nothing is
		// fired.
		Assert.Equal(0, Shots);

		GameObject ally = Unit("Ally", 1, new Vector3(0f, 1f, 10f));
		// The ally at z = 10 stands in the line to the enemy, now at z = 30, which holds the fire
		// until the ally is removed.
		enemy.transform.position = new Vector3(0f, 1f, 30f);
		SceneKit.Seconds(1f);
		Assert.Equal(0, Shots);
		UnityEngine.Object.Destroy(ally);
		SceneKit.Seconds(0.5f);
		Assert.True(Shots > 0);
	}

	[Fact]
	public void ADyingMechStopsFiringAndIgnoresTheFireButton()
	{
		LoadStage();
		GameObject player = Player();
		Gun<MachineGunWeapon>(player, 0.2f);
		player.SetActive(true);
		player.GetComponent<MwEntityInfo>().OnTurnOnMechInGame(0f);
		SceneKit.Frames(2);
		player.SendMessage("FireButtonIsPressed");
		SceneKit.Seconds(0.3f);
		int fired = Shots;
		Assert.True(fired > 0);
		player.GetComponent<MwHealth>().maxDeathDelay = 5f;
		// A 100 damage hit kills the mech, and the five second death delay keeps it in the scene
		// for the rest of the test.
		player.GetComponent<MwHealth>().OnDamage(100f, Vector3.forward, -1);
		player.SendMessage("FireButtonIsPressed");
		SceneKit.Seconds(1f);
		Assert.Equal(fired, Shots);
	}

	[Fact]
	public void ThePlayersGunsAimAtWhatTheScreenCentreSeesElseBackToRest()
	{
		LoadStage();
		Transform cam = Camera.main.transform;
		// The wall's near face lies at z = 30, so the screen-centre ray hits it at (0, 3, 30).
		cam.position = new Vector3(0f, 3f, -5f);
		GameObject wall = new GameObject("Wall");
		wall.layer = 19;
		wall.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
		wall.transform.position = new Vector3(0f, 3f, 30.5f);
		GameObject player = Player();
		BaseWeapon gun = Gun<MachineGunWeapon>(player);
		gun.transform.localPosition = new Vector3(2f, 0.5f, 0f);
		player.SetActive(true);
		player.GetComponent<MwEntityInfo>().OnTurnOnMechInGame(0f);
		SceneKit.Seconds(1f);
		Vector3 want = (new Vector3(0f, 3f, 30f) - gun.transform.position).normalized;
		// The gun's down axis, which is its firing axis, points at that hit point.
		Assert.True(Vector3.Dot(gun.transform.rotation * Vector3.down, want) > 0.999f);

		UnityEngine.Object.Destroy(wall);
		SceneKit.Seconds(1f);
		// With the wall gone, the gun's local rotation returns to its rest orientation.
		Assert.True(Vector3.Dot(gun.transform.localRotation * Vector3.forward, Vector3.forward) > 0.999f);
	}

	[Fact]
	public void TheBarrelSpinsWhileFiringAndSlowsToAStopAfter()
	{
		LoadStage();
		GameObject player = Player();
		MwNormalWeapon gun = Gun<MwNormalWeapon>(player);
		gun.rotationNode = Child(gun.gameObject, "Barrel", 0f).transform;
		gun.rotSpeed = 900f;
		gun.decRotSpeed = 300f;
		player.SetActive(true);
		Transform barrel = gun.rotationNode;
		player.SendMessage("FireButtonIsPressed");
		SceneKit.Seconds(0.1f);
		// 900 degrees per second for 0.1 seconds turns the barrel 90 degrees.
		Assert.Equal(90f, barrel.localEulerAngles.y, 0);
		player.SendMessage("FireButtonIsReleased");
		SceneKit.Seconds(2.9f);
		// At 300 degrees per second of slowing, the spin from 900 lasts 3 seconds. The barrel
		// still turns at 2.9 seconds and is still after 3.1.
		float slowing = barrel.localEulerAngles.y;
		SceneKit.Seconds(0.2f);
		float stopped = barrel.localEulerAngles.y;
		Assert.NotEqual(slowing, stopped, 1);
		SceneKit.Seconds(1f);
		Assert.Equal(stopped, barrel.localEulerAngles.y, 3);
	}

	[Fact]
	public void AtMediumQualityAndBelowGunsFireTheirLowBullets()
	{
		LoadStage(EffQuality.Medium);
		GameObject player = Player();
		BaseWeapon gun = Gun<MachineGunWeapon>(player);
		GameObject low = EngineHost.NewPrefab("BulletLow");
		low.AddComponent<simpleProjectile>();
		gun.bulletPrefab_low = low;
		player.SetActive(true);
		player.GetComponent<MwEntityInfo>().OnTurnOnMechInGame(0f);
		player.SendMessage("FireButtonIsPressed");
		SceneKit.Seconds(0.2f);
		// At Medium quality the first projectile in the pool is a copy of the low bullet prefab.
		Assert.Equal("BulletLow(Clone)", PoolManager.Pools["Projectiles"][0].name);
	}
}
