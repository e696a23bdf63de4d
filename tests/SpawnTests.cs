/*
 * Tests how mechs and other units are built and placed in a scene. MechKit registers minimal
 * prefabs with Resources under the paths the factory and spawners look up: base bodies, upper and
 * lower parts, weapons, joints and utils. Each test calls EntityFactory, a spawner or a stage
 * method. It then checks names, positions, teams, AI wiring, mounted weapons and utils, and that
 * EngineHost recorded no exceptions. Spawners append what they create to the list passed by ref.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// What the mech prefabs hold, registered with Resources (used by the util and spawner tests).
internal static class MechKit
{
	/// <summary>
	/// SceneKit.Prefab builds and registers the prefab with its children. The component is added
	/// only when one is given.
	/// </summary>
	public static GameObject Part(string path, Type component, params string[] children)
	{
		GameObject p = SceneKit.Prefab(path, children);
		if (component != null) p.AddComponent(component);
		return p;
	}

	// mechPreset/BaseEnemy and BasePlayer; the part prefabs of the given high/low names; weapons, joints, utils.
	public static void Register()
	{
		// Both bases get low, high and top_point children, health, and entity info with empty
		// start and projectile lists. They also get a MechMotor wired to the high and low
		// children, and a reward setter.
		foreach (string b in new[] { "mechPreset/BaseEnemy", "mechPreset/BasePlayer" })
		{
			GameObject root = SceneKit.Prefab(b, "low", "high", "top_point");
			root.AddComponent<MwHealth>().destroyEffLevel = -1;
			root.AddComponent<MwEntityInfo>().startGimicList = new List<StartGimic>();
			root.GetComponent<MwEntityInfo>().projectileList = new List<Transform>();
			MechMotor m = root.AddComponent<MechMotor>();
			m.highPart = root.transform.Find("high").gameObject;
			m.lowPart = root.transform.Find("low").gameObject;
			m.highPart.AddComponent<highPartMovement>();
			// top_point sits 6 units above the root.
			root.transform.Find("top_point").localPosition = new Vector3(0, 6, 0);
			root.AddComponent<RewardIndicatorSetter>();
			// Only the player base gets the player weapon controller and search. The enemy base
			// gets the AI weapon controller, AI search, NavMeshAgent, NavController and MechAI,
			// which the bot tests read back.
			if (b.EndsWith("Player")) { root.AddComponent<BaseWeaponController>(); root.AddComponent<PlayerSearchTarget>(); }
			else { root.AddComponent<AIWeaponController>(); root.AddComponent<AISearchTarget>(); root.AddComponent<NavMeshAgent>(); root.AddComponent<NavController>(); root.AddComponent<MechAI>(); }
		}
		// Each upper part carries four weapon points, WA_1 to WA_4, and a DefenseModule with a
		// fire child.
		foreach (string h in new[] { "challenger_h", "enemy1_h" }) Part("parts/high/" + h, null, "WA_1", "WA_2", "WA_3", "WA_4", "DefenseModule/fire", "WallDefenseModule");
		foreach (string l in new[] { "challenger_l", "strike_l" }) Part("parts/low/" + l, null, "high_joint");
		foreach (string w in new[] { "AssultRifle", "GatlingGun", "MG_M01", "Cannon_100mm" }) Part("parts/weapon/" + w, typeof(BaseWeapon));
		// One joint prefab is made per JointsSet entry, each with a joint child.
		foreach (string j in new JointsSet().dataSet.Values) Part("parts/joint/" + j, null, "joint");
		Part("parts/util/Defenser_I", typeof(BeamDefenseUtil), "fire");
		Part("parts/util/ReactiveArmor", typeof(ReactiveArmor));
		Part("parts/util/WeaponCharger_I", typeof(WeaponChargerUtil));
		Part("parts/util/BoosterCharger_I", typeof(BoosterChargerUtil));
	}
}

public class SpawnTests : GameTest
{
	[Fact]
	public void CreateBotBuildsTheBotSetLoadoutFromThePartTables()
	{
		MechKit.Register();
		// Bot set 74 on team 1. Its name, health, weapons, util and AI settings are all checked
		// against what the part tables give.
		GameObject bot = EntityFactory.CreateBot(74, 1, new Vector3(5, 0, 5), Quaternion.identity);

		Assert.Equal("walker1", bot.name);
		Assert.Equal(new Vector3(5, 0, 5), bot.transform.position);
		MwEntityInfo info = bot.GetComponent<MwEntityInfo>();
		Assert.Equal(1, info.team);
		Assert.False(info.isControlPlayer);
		MwHealth health = bot.GetComponent<MwHealth>();
		// Max health is lower AP plus upper AP of part 31, and current health starts full.
		Assert.Equal(ItemManager.Instance.lowSet.dataSet[31].ap + ItemManager.Instance.highSet.dataSet[31].ap, health.maxHealth);
		Assert.Equal(health.maxHealth, health.curHealth);
		// two GatlingGuns and two AssultRifles, each on its WA_ point through that point's joint
		BaseWeapon[] weapons = bot.GetComponent<BaseWeaponController>().weaponSet;
		Assert.Equal(4, weapons.Length);
		Assert.Equal("GatlingGun(Clone)", weapons[1].name);
		Assert.Equal("AssultRifle(Clone)", weapons[3].name);
		// Weapon 3 is mounted on WA_4 through a joint. Its own parent sits under a backjoint02
		// instance.
		Assert.Equal("WA_4", weapons[3].joint.transform.parent.name);
		Assert.Equal("backjoint02(Clone)", weapons[3].transform.parent.parent.name);
		// its util (Defenser I) sits on the high part's defence module
		BeamDefenseUtil util = UnityEngine.Object.FindObjectOfType(typeof(BeamDefenseUtil)) as BeamDefenseUtil;
		Assert.NotNull(util);
		Assert.Same(MwUtil.FindChildRecursive(bot.transform, "DefenseModule"), util.transform.parent);
		// Set 74 yields a 20 gold reward, a combat range ratio of 0.8 and LOW accuracy.
		Assert.Equal(20, bot.GetComponent<RewardIndicatorSetter>().gold);
		Assert.Equal(0.8f, bot.GetComponent<MechAI>().combatRangeRatio);
		Assert.Equal(AIWeaponController.AIShootAccurate.LOW, bot.GetComponent<AIWeaponController>().shootAccurate);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BotSpawnerPlacesItsBotAndHandsItRouteBossAndDeathReceiver()
	{
		MechKit.Register();
		BotSpawner spawner = SceneKit.Add<BotSpawner>("Spawner");
		spawner.transform.position = new Vector3(10, 1, 20);
		// With offsetY 2, the bot lands at y 1 + 2 = 3. That position is also stored as its spawn
		// position.
		spawner.offsetY = 2;
		spawner.team = 1;
		// Bot 33 spawns named walker3 and fitted with a Cannon_100mm.
		spawner.botNum = 33;
		spawner.moveType = MechAI.MoveAction.PatrolShuttle;
		spawner.patrolRoute = SceneKit.Make("Route").transform;
		spawner.followBoss = SceneKit.Make("Boss").transform;
		GameObject receiver = SceneKit.Make("Receiver");
		var list = new List<GameObject>();

		// The spawner hands the bot its patrol route, follow boss and move type, and makes
		// receiver its death receiver.
		spawner.Spawn(receiver, ref list);

		GameObject bot = Assert.Single(list);
		Assert.Equal("walker3", bot.name);
		Assert.Equal(new Vector3(10, 3, 20), bot.transform.position);
		Assert.Equal(new Vector3(10, 3, 20), bot.GetComponent<MwEntityInfo>().spawnPosition);
		Assert.Equal(1, bot.GetComponent<MwEntityInfo>().team);
		MechAI ai = bot.GetComponent<MechAI>();
		Assert.Same(spawner.patrolRoute, ai.patrolRoute);
		Assert.Same(spawner.followBoss, ai.boss);
		Assert.Equal(MechAI.MoveAction.PatrolShuttle, ai.moveType);
		Assert.Same(receiver, bot.GetComponent<MwHealth>().deadReceiveObj);
		Assert.Equal("Cannon_100mm(Clone)", bot.GetComponent<BaseWeaponController>().weaponSet[0].name);

		// A negative botNum spawns nothing, so the list stays at one.
		spawner.botNum = -1;
		spawner.Spawn(receiver, ref list);
		Assert.Single(list);
	}

	[Fact]
	public void SquadSpawnsOnTheGroundWithTheLeaderOnTheRouteAndTheOthersFollowingIt()
	{
		MechKit.Register();
		BaseStage stage = SceneKit.Add<BaseStage>("Stage");
		stage.enabled = false;
		GameObject ground = SceneKit.Make("Ground");
		ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
		ground.transform.position = new Vector3(0, 1.5f, 0);
		SquadSpawner squad = SceneKit.Add<SquadSpawner>("Squad");
		// Bot numbers 31, 32 and 33 give walker1 to walker3. The first one is the leader.
		squad.botList = new[] { 31, 32, 33 };
		squad.team = 1;
		squad.patrolRoute = SceneKit.Make("Route").transform;
		squad.moveType = MechAI.MoveAction.PatrolCircular;
		// Child points bot1 to bot3, at x 4, 8 and 12, mark where each member spawns.
		for (int i = 1; i <= 3; i++) SceneKit.Make("Squad/bot" + i).transform.localPosition = new Vector3(i * 4, 0, 0);

		stage.SpawnSquadAtSpawnPoint(squad, out List<GameObject> bots);

		Assert.Equal(new[] { "walker1", "walker2", "walker3" }, bots.ConvertAll(b => b.name));
		// The ground box is 1 tall and centred at 1.5, so its top is at 2. bot1's point is at x 4,
		// which gives (4, 2, 0).
		Assert.Equal(new Vector3(4, 2, 0), bots[0].transform.position);
		MechAI leader = bots[0].GetComponent<MechAI>();
		Assert.Equal(MechAI.MoveAction.PatrolCircular, leader.moveType);
		Assert.Same(squad.patrolRoute, leader.patrolRoute);
		for (int i = 1; i <= 2; i++)
		{
			MechAI follower = bots[i].GetComponent<MechAI>();
			Assert.Equal(MechAI.MoveAction.FollowBoss, follower.moveType);
			// Follower i follows followerTarget i under the leader's low part, not the leader
			// itself.
			Assert.Same(bots[0].transform.Find("low/followerTarget" + i), follower.boss);
			Assert.Equal(1, bots[i].GetComponent<MwEntityInfo>().team);
		}
	}

	/// <summary>
	/// A bare unit prefab holding only entity info and health, used for the wave spawn and
	/// destroyed checks.
	/// </summary>
	static GameObject Unit(string name)
	{
		GameObject p = EngineHost.NewPrefab(name);
		p.AddComponent<MwEntityInfo>().startGimicList = new List<StartGimic>();
		p.AddComponent<MwHealth>().destroyEffLevel = -1;
		return p;
	}

	[Fact]
	public void PrefabSpawnerPlacesAWaveOnItsPointsAndTellsHalfAndAllDestroyed()
	{
		PrefabSpawner spawner = SceneKit.Add<PrefabSpawner>("Wave");
		spawner.prefabList = new[] { Unit("Tank"), Unit("Tank"), Unit("Drone") };
		spawner.team = 2;
		spawner.offsetY = 1;
		// Points p0 to p2, at x 0 to 2, take the three prefabs in order. offsetY 1 puts the drone
		// at (2, 1, 0).
		for (int i = 0; i < 3; i++) SceneKit.Make("Wave/p" + i).transform.position = new Vector3(i, 0, 0);
		GameObject receiver = SceneKit.Make("Receiver");
		var list = new List<GameObject>();

		spawner.Spawn(receiver, ref list);
		Assert.Equal(3, list.Count);
		Assert.Equal("Drone(Clone)", list[2].name);
		Assert.Equal(new Vector3(2, 1, 0), list[2].transform.position);
		Assert.Equal(2, list[2].GetComponent<MwEntityInfo>().team);
		Assert.Same(receiver, list[0].GetComponent<MwHealth>().deadReceiveObj);

		// Zero health already counts as gone. One of three is not half, two of three is, and all
		// of them needs the third removed.
		list[0].GetComponent<MwHealth>().curHealth = 0;
		Assert.False(spawner.IsHalfDelete());
		list[1].GetComponent<MwHealth>().curHealth = 0;
		Assert.True(spawner.IsHalfDelete());
		Assert.False(spawner.IsAllDelete());
		// Unity destroys objects at the end of the frame, so a frame is stepped before IsAllDelete
		// can see it.
		UnityEngine.Object.Destroy(list[2]);
		SceneKit.Frames(1);
		Assert.True(spawner.IsAllDelete());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ArenaSpawnersBringTheNextSetOnceTheLastIsDestroyed()
	{
		MechKit.Register();
		SceneKit.Make("Main Camera", typeof(Camera)).tag = "MainCamera";
		SceneKit.Add<UIRoot>("UI");
		SceneKit.Add<Camera>("UI/Camera").orthographic = true;
		BaseStage stage = SceneKit.Add<BaseStage>("Stage");
		stage.enabled = false;
		PrefabArenaSpawner waves = SceneKit.Add<PrefabArenaSpawner>("Waves");
		SceneKit.Make("Waves/p0");
		SceneKit.Make("Waves/p1");
		waves.baseStage = stage;
		waves.team = 1;
		waves.prefabSetArray = new[] { new PrefabAtomArray { spawnObj = new[] { Unit("Tank") } }, new PrefabAtomArray { spawnObj = new[] { Unit("Drone"), Unit("Drone") } } };
		BotArenaSpawner bots = SceneKit.Add<BotArenaSpawner>("Bots");
		bots.baseStage = stage;
		bots.team = 1;
		bots.arenaBotList = new[] { 31, 32 };
		var list = new List<GameObject>();
		// One frame is stepped first so the newly added components have run their start-up.
		SceneKit.Frames(1);
		waves.Spawn(stage.gameObject, ref list);
		SceneKit.Seconds(8.5f);
		GameObject tank = GameObject.Find("Tank(Clone)"), walker = GameObject.Find("walker1");
		Assert.NotNull(tank);
		Assert.NotNull(walker);		// the bot spawner found no bot of its own and brought the first

		// After 100 and 1000 damage and another 8.5 seconds, the tank and walker1 are gone. The
		// next sets, two drones and walker2, have arrived.
		tank.GetComponent<MwHealth>().OnDamage(100, Vector3.forward, -1);
		walker.GetComponent<MwHealth>().OnDamage(1000, Vector3.forward, -1);
		SceneKit.Seconds(8.5f);
		Assert.Null(GameObject.Find("Tank(Clone)"));
		Assert.Null(GameObject.Find("walker1"));
		Assert.Equal(2, Array.FindAll(UnityEngine.Object.FindObjectsOfType(typeof(MwHealth)), h => h.name == "Drone(Clone)").Length);
		Assert.NotNull(GameObject.Find("walker2"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AircraftCarriesUnitsUnderItsJointsAndDropsThem()
	{
		MwAircraft aircraft = SceneKit.Add<MwAircraft>("Aircraft");
		// The joints are 1 unit below the aircraft, at x 0 and 3. Each unit of height 2 is carried
		// at 30 - 1 - 2 = 27.
		SceneKit.Make("Aircraft/joint1").transform.localPosition = new Vector3(0, -1, 0);
		SceneKit.Make("Aircraft/joint2").transform.localPosition = new Vector3(3, -1, 0);
		MwEntityInfo a = SceneKit.Add<MwEntityInfo>("A"), b = SceneKit.Add<MwEntityInfo>("B");
		a.height = b.height = 2;
		aircraft.AddTarget(a.gameObject);
		aircraft.AddTarget(b.gameObject);
		aircraft.transform.position = new Vector3(0, 30, 0);
		SceneKit.Frames(1);
		Assert.Equal(new Vector3(0, 27, 0), a.transform.position);
		Assert.Equal(new Vector3(3, 27, 0), b.transform.position);

		// Releasing A gives it an MwForwardSteer and frees it. When the aircraft climbs to 40, A
		// stays near 27 or lower, while B follows to 37.
		aircraft.ReleaseTarget(a.gameObject);
		Assert.NotNull(a.GetComponent<MwForwardSteer>());
		aircraft.transform.position = new Vector3(0, 40, 0);
		SceneKit.Frames(1);
		Assert.True(a.transform.position.y < 27.01f);
		Assert.Equal(new Vector3(3, 37, 0), b.transform.position);
	}

	[Fact]
	public void CreatePlayerFitsTheCockpitAndTakesItsSearchRangesFromTheFcs()
	{
		MechKit.Register();
		MechKit.Part("parts/cockpit/cockpitChallenger", null);
		HudKit.Scene();
		SceneKit.Frames(1);
		// The player is checked for team 0, the cockpit under its high part, FCS entry 2's search
		// and aiming ranges, and a single AssultRifle.
		FCSPartInfo fcs = ItemManager.Instance.fcsSet.dataSet[2];

		GameObject player = EntityFactory.CreatePlayer("Pilot", 31, 31, 3, 2, new List<int> { 4 }, null, Vector3.zero, Quaternion.identity);

		MwEntityInfo info = player.GetComponent<MwEntityInfo>();
		Assert.True(info.isControlPlayer);
		Assert.False(info.isWingman);
		Assert.Equal(0, info.team);
		Assert.NotNull(player.transform.Find("high/cockpitChallenger(Clone)"));
		PlayerSearchTarget search = player.GetComponent<PlayerSearchTarget>();
		Assert.Equal(fcs.searchRange, search.sightDistance);
		Assert.Equal(fcs.aimingRange, search.aimingDistance);
		Assert.Equal("AssultRifle(Clone)", Assert.Single(player.GetComponent<BaseWeaponController>().weaponSet).name);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AMachineMountsOneUtilPerCategoryAndReplacesOnlyWhenAsked()
	{
		SaveData.Instance.Load();
		// Each util is added to the shop list and then to the inventory. The returned inventory id
		// is what MountItem takes.
		int Util(int index)
		{
			ItemManager.Instance.AddItemToShopList(SItemData.PART_TYPE.UTIL, index);
			return SaveData.Instance.AddItemToInventory(SItemData.PART_TYPE.UTIL, index);
		}
		int charger = Util(30), booster = Util(40), armor = Util(20);

		Assert.Equal(SaveData.ITEM_ERROR_CODE.SUCCESS, SaveData.Instance.MountItem(charger));
		// A second util of the charger's category is refused, and one of another category mounts.
		// Passing true as the third argument replaces the charger, leaving booster then armor.
		Assert.Equal(SaveData.ITEM_ERROR_CODE.ALREADY_MOUNTED_SAME_TYPE_UTIL_PART, SaveData.Instance.MountItem(booster));
		Assert.Equal(SaveData.ITEM_ERROR_CODE.SUCCESS, SaveData.Instance.MountItem(armor));
		Assert.Equal(SaveData.ITEM_ERROR_CODE.SUCCESS, SaveData.Instance.MountItem(booster, -1, true));
		Assert.Equal(new List<int> { booster, armor }, SaveData.Instance.CurMachine.listUtilIndices);
	}
}
