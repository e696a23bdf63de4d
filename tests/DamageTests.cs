/*
 * Builds the shared combat fixture and checks damage and death. LoadStage registers a scene
 * builder and loads that scene. The builder creates the cameras, the UI root and its HUD panel,
 * the two pools, a 1000 m ground on layer 19, and an impact table whose single entry plays HitFx
 * for hits and DeathFx for destruction. Mech, Child, Init and Bot assemble units as inactive
 * objects, fill in their part rows and activate them. DamageTests damages units through
 * MwHealth.OnDamage, passing the player's transform ID or another ID as the attacker, then checks
 * health, death timing, rewards, the destroy count, respawning and damage arrows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A bare stage (its script with the cameras, the camera node, the effect table and the "Projectiles" and
// "Effect" pools) and mechs built as the factory assembles them. Shared by the combat test classes.
public abstract class MechTest : GameTest
{
	/// <summary>
	/// New prefabs on each LoadStage, so tests can look for their clones by name.
	/// </summary>
	protected GameObject HitFx, DeathFx;

	/// <summary>
	/// Loaded from Resources on each access. It is the physic material of the impact table's only
	/// entry.
	/// </summary>
	protected static PhysicMaterial Metal { get { return (PhysicMaterial)Resources.Load("Physics/Metal", typeof(PhysicMaterial)); } }

	protected void LoadStage(EffQuality quality = EffQuality.High)
	{
		HitFx = EngineHost.NewPrefab("HitFx");
		DeathFx = EngineHost.NewPrefab("DeathFx");
		// Difficulty and stage mode are set before the scene loads.
		SaveData.Instance.CurDifficultyLevel = 1;
		CommonData.Instance.StageMode = CommonData.STAGE_TYPE.CAMPAIGN;
		EngineHost.SceneBuilders["BaseStage"] = () =>
		{
			SceneKit.Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
			SceneKit.Add<Camera>("PathCamera");
			SceneKit.Add<TrembleManager>("DummyCameraNode");
			SceneKit.Make("UI Root", typeof(UIRoot));
			SceneKit.Add<Camera>("UI Root/Camera").orthographic = true;
			SceneKit.Make("UI Root/Camera/HUDPanel");
			SceneKit.Add<SpawnPool>("Projectiles");
			SceneKit.Add<SpawnPool>("Effect");
			SceneKit.Make("Ground", typeof(BoxCollider)).layer = 19;
			SceneKit.Find("Ground").GetComponent<BoxCollider>().size = new Vector3(1000f, 1f, 1000f);
			SceneKit.Find("Ground").transform.position = new Vector3(0f, -0.5f, 0f);
			GameObject go = new GameObject("MaterialImpactManager");
			// The table is built inactive so auto-detection, quality and entries are all set
			// before it wakes.
			go.SetActive(false);
			var table = go.AddComponent<MaterialImpactManager>();
			table.autoDetect = false;
			table.currentQuality = quality;
			table.testArr = new int[0];
			MaterialImpactAtom[] hit = { new MaterialImpactAtom { data = new[] { new MaterialImpactClip { effect = HitFx } } } };
			MaterialImpactAtom[] death = { new MaterialImpactAtom { data = new[] { new MaterialImpactClip { effect = DeathFx } } } };
			// All three quality levels share one array, so the quality argument does not change
			// which effect plays.
			table.materialArray = table.materialArrayMid = table.materialArrayLow = new[] { new MaterialImpact {
				physMaterial = Metal, kineticProjectile = hit, explosionProjectile = hit, beamProjectile = hit, footStamp = hit, mechDestroy = death } };
			go.SetActive(true);
		};
		EngineHost.LoadScene("BaseStage");
		// One frame lets the stage's scripts start before the tests add units.
		SceneKit.Frames(1);
	}

	// An inactive mech standing at pos (its controller's feet there): root (character controller, motor, entity info, health and the given parts) with
	// "low/high_joint" and "high/top_point"; the caller sets it up and activates it.
	protected static GameObject Mech(string name, Vector3 pos, params Type[] parts)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		// The root sits 1 m above pos, so a unit placed at the origin stands at (0, 1, 0), where
		// the respawn test expects it.
		go.transform.position = pos + Vector3.up;
		go.layer = 22;
		// The lower part is at the root and the upper part 1.5 m above it. high_joint sits 1.5 m
		// up in the lower part and top_point 3 m up in the upper part.
		GameObject low = Child(go, "low", 0f), high = Child(go, "high", 1.5f);
		Child(low, "high_joint", 1.5f);
		Child(high, "top_point", 3f);
		go.AddComponent<CharacterController>();
		var motor = go.AddComponent<MechMotor>();
		motor.lowPart = low;
		motor.highPart = high;
		MwEntityInfo info = go.AddComponent<MwEntityInfo>();
		// Both lists are given empty at creation.
		info.projectileList = new List<Transform>();
		info.startGimicList = new List<StartGimic>();
		go.AddComponent<MwHealth>();
		foreach (Type t in parts) go.AddComponent(t);
		return go;
	}

	protected static GameObject Child(GameObject parent, string name, float y)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(0f, y, 0f);
		return go;
	}

	// The part tables' rows: lower part of the given AP, upper part of 20 AP, power (booster 100, recharging in
	// 2 s, spent at boostUse a second) and fire control.
	protected static void Init(GameObject mech, int team, bool player, float lowAp = 30f, float boostUse = 40f)
	{
		// With the defaults, AP 30 and 20 give the 50 maximum health that DamageTests checks.
		mech.GetComponent<MwEntityInfo>().Init(team, player, false,
			new LowPartInfo("L", 100, 100, 5f, 50f, 500f, lowAp, false, "L", ""),
			new HighPartInfo("H", 100, 100, 2, 1, 20f, "H", "", ""),
			new PowerPartInfo("P", 100, 100, 100f, boostUse, 2f, 100f, 5f, "", ""),
			new FCSPartInfo("F", 100, 100, 150f, 100f, 0.5f, "", ""));
	}

	// A bot: the AI parts on a mech of team 1, set up from the tables and active.
	protected static GameObject Bot(string name, Vector3 pos, Action<GameObject> setup = null)
	{
		GameObject bot = Mech(name, pos, typeof(NavMeshAgent), typeof(NavController), typeof(AISearchTarget), typeof(AIWeaponController), typeof(MechAI));
		Init(bot, 1, false);
		// An empty weapon set means bots carry no guns.
		bot.GetComponent<BaseWeaponController>().weaponSet = new BaseWeapon[0];
		// The caller's setup runs while the bot is still inactive.
		setup?.Invoke(bot);
		bot.SetActive(true);
		return bot;
	}
}

public class DamageTests : MechTest
{
	// The player, made known to the stage (no HUD on the main camera).
	GameObject Player()
	{
		// The player stands 40 m behind the origin, where the enemies are placed.
		GameObject p = Mech("Player", new Vector3(0f, 0f, -40f), typeof(PlayerMechController));
		p.GetComponent<PlayerMechController>().character = p.transform;
		p.GetComponent<MwEntityInfo>().isControlPlayer = true;
		p.SetActive(true);
		// The stage is told which mech is the player.
		BaseStage.instance.ControlPlayer = p;
		return p;
	}

	GameObject Enemy(Vector3 pos, int team = 1)
	{
		GameObject e = Mech("Enemy", pos, typeof(AISearchTarget), typeof(RewardIndicatorSetter));
		Init(e, team, false);
		MwHealth h = e.GetComponent<MwHealth>();
		h.deadReceiveObj = BaseStage.instance.gameObject;
		// The death delay is fixed at 1 s, so hiding happens between 0.9 s and 1.1 s.
		h.minDeathDelay = h.maxDeathDelay = 1f;
		e.SetActive(true);
		return e;
	}

	// The reward template: a fading panel with its gold, points and score lines.
	static void RewardTemplate()
	{
		// The template has three lines, and each gets a label.
		GameObject t = SceneKit.Prefab("GUI/Templates/RewardIndicator", "Label1", "Label2", "LabelScore");
		t.AddComponent<RewardIndicator>();
		t.AddComponent<UIPanelAlphaEx>();
		foreach (Transform line in t.transform) line.gameObject.AddComponent<UILabel>();
	}

	/// <summary>
	/// Reads a line of the first indicator under the HUD panel.
	/// </summary>
	static string Line(string name) { return SceneKit.Find("HUDPanel").transform.GetChild(0).Find(name).GetComponent<UILabel>().text; }

	[Fact]
	public void APlayersKillHidesTheUnitAfterItsDelayPaysTheRewardsAndCountsTheDestroy()
	{
		LoadStage();
		RewardTemplate();
		GameObject player = Player();
		GameObject enemy = Enemy(Vector3.zero);
		MwHealth hp = enemy.GetComponent<MwHealth>();
		Assert.Equal(50f, hp.maxHealth);
		int destroyed = SaveData.Instance.DestroyCount;

		// 50 - 30 leaves 20. A further 45 takes health to 0, not -25.
		hp.OnDamage(30f, Vector3.forward, player.transform.GetInstanceID());
		Assert.Equal(20f, hp.curHealth);
		hp.OnDamage(45f, Vector3.forward, player.transform.GetInstanceID());
		Assert.Equal(0f, hp.curHealth);
		SceneKit.Seconds(0.9f);
		Assert.True(enemy.activeSelf);

		SceneKit.Seconds(0.2f);
		Assert.False(enemy.activeSelf);
		Assert.Equal(20, BaseStage.instance.destroyRewardGold);
		Assert.Equal(10, BaseStage.instance.destroyRewardExp);
		Assert.Equal(destroyed + 1, SaveData.Instance.DestroyCount);
		Assert.Equal(1, SceneKit.Find("HUDPanel").transform.childCount);
		Assert.Equal("+20G", Line("Label1"));
		Assert.Equal("+10P", Line("Label2"));
		Assert.NotNull(GameObject.Find("DeathFx(Clone)"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void KillsByOthersOrOfTheOwnTeamPayNothingAndOnlyThePlayersCount()
	{
		LoadStage();
		GameObject player = Player();
		int destroyed = SaveData.Instance.DestroyCount;
		GameObject enemy = Enemy(Vector3.zero), ally = Enemy(new Vector3(10f, 0f, 0f), 0);
		// The enemy is killed by attacker -1 with its death effect off, and the team-0 unit is
		// killed by the player. Neither kill pays gold, the count rises by one, and only one
		// DeathFx appears.
		enemy.GetComponent<MwHealth>().destroyEffLevel = -1;
		enemy.GetComponent<MwHealth>().OnDamage(60f, Vector3.forward, -1);
		ally.GetComponent<MwHealth>().OnDamage(60f, Vector3.forward, player.transform.GetInstanceID());
		SceneKit.Seconds(1.2f);
		Assert.False(enemy.activeSelf);
		Assert.False(ally.activeSelf);
		Assert.Equal(0, BaseStage.instance.destroyRewardGold);
		Assert.Equal(destroyed + 1, SaveData.Instance.DestroyCount);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Transform)) as Transform[], t => t.name == "DeathFx(Clone)");
	}

	[Fact]
	public void ArenaKillsShowNoScore()
	{
		LoadStage();
		RewardTemplate();
		int player = Player().transform.GetInstanceID();
		GameObject enemy = Enemy(Vector3.zero);
		enemy.GetComponent<RewardIndicatorSetter>().score = 50;
		// The mode changes to ARENA only just before the kill. The score line stays empty while
		// gold is still paid.
		CommonData.Instance.StageMode = CommonData.STAGE_TYPE.ARENA;
		enemy.GetComponent<MwHealth>().OnDamage(60f, Vector3.forward, player);
		SceneKit.Seconds(1.2f);
		// A null label text counts as empty.
		Assert.Equal("", Line("LabelScore") ?? "");
		Assert.Equal(20, BaseStage.instance.destroyRewardGold);

		// The first indicator is removed so that Line reads the second one.
		UnityEngine.Object.Destroy(SceneKit.Find("HUDPanel").transform.GetChild(0).gameObject);
		enemy = Enemy(Vector3.zero);
		enemy.GetComponent<RewardIndicatorSetter>().score = 50;
		CommonData.Instance.StageMode = CommonData.STAGE_TYPE.CAMPAIGN;
		enemy.GetComponent<MwHealth>().OnDamage(60f, Vector3.forward, player);
		SceneKit.Seconds(1.2f);
		Assert.Equal("+50", Line("LabelScore"));
	}

	[Fact]
	public void ADyingOrImmortalUnitTakesNoMoreDamageSoAKillPaysOnce()
	{
		LoadStage();
		GameObject player = Player();
		MwHealth hp = Enemy(Vector3.zero).GetComponent<MwHealth>();
		hp.isImmortal = true;
		hp.OnDamage(30f, Vector3.forward, player.transform.GetInstanceID());
		// While immortal, the unit keeps its full 50.
		Assert.Equal(50f, hp.curHealth);
		hp.isImmortal = false;
		hp.OnDamage(60f, Vector3.forward, player.transform.GetInstanceID());
		SceneKit.Seconds(0.5f);
		// A second lethal hit during the 1 s death delay pays nothing more, so gold stays at 20.
		hp.OnDamage(60f, Vector3.forward, player.transform.GetInstanceID());
		SceneKit.Seconds(1f);
		Assert.Equal(20, BaseStage.instance.destroyRewardGold);
	}

	[Fact]
	public void ARespawningUnitComesBackWholeAtItsStartOnceTheSpotIsClearAndCanBeHurtAgain()
	{
		LoadStage();
		GameObject unit = Enemy(Vector3.zero);
		MwHealth hp = unit.GetComponent<MwHealth>();
		hp.isRespawn = true;
		hp.minRespawnTime = hp.maxRespawnTime = 2f;
		var blocker = new GameObject("Blocker");
		// The blocker on layer 21 covers the unit's starting point.
		blocker.layer = 21;
		blocker.AddComponent<BoxCollider>();
		blocker.transform.position = unit.transform.position;

		hp.OnDamage(60f, Vector3.forward, -1);
		// The unit is moved after death, so its return to (0, 1, 0) shows that it respawns at its
		// start.
		unit.transform.position = new Vector3(5f, 1f, 5f);
		SceneKit.Seconds(3.2f);
		// Past the 2 s respawn time, the blocked spot keeps the unit hidden. Once the blocker
		// goes, the unit returns within 2 s with full health and search enabled, and takes damage
		// again.
		Assert.False(unit.activeSelf);
		UnityEngine.Object.Destroy(blocker);
		SceneKit.Seconds(2f);
		Assert.True(unit.activeSelf);
		Assert.Equal(50f, hp.curHealth);
		Assert.Equal(new Vector3(0f, 1f, 0f), unit.transform.position);
		Assert.True(unit.GetComponent<AISearchTarget>().enableSearch);
		hp.OnDamage(10f, Vector3.forward, -1);
		Assert.Equal(40f, hp.curHealth);
	}

	[Fact]
	public void HitsOnThePlayerInFirstPersonShowOneDamageArrowPerDirection()
	{
		LoadStage();
		SceneKit.Prefab("GUI/Templates/DamageIndicator");
		SceneKit.Add<UIDamageIndicator>("UI Root/Camera/DamageIndicator");
		GameObject anchor = SceneKit.Make("UI Root/Camera/DamageIndicator/IndicatorObjsAnchor");
		GameObject player = Player();
		MwHealth hp = player.GetComponent<MwHealth>();
		SceneKit.Frames(1);

		hp.OnDamage(1f, Vector3.forward, 5);
		// In third person a hit shows no arrow.
		Assert.Equal(0, anchor.transform.childCount);
		player.GetComponent<PlayerMechController>().fpsMode = true;
		hp.OnDamage(1f, Vector3.forward, 5);
		// Hits from straight ahead and from slightly right share one arrow.
		hp.OnDamage(1f, new Vector3(0.1f, 0f, 1f), 5);
		Assert.Equal(1, anchor.transform.childCount);
		hp.OnDamage(1f, Vector3.right, 5);
		Assert.Equal(2, anchor.transform.childCount);
		// A hit from the right adds a second arrow, rotated 90 degrees about z.
		Assert.Equal(90f, anchor.transform.GetChild(1).localEulerAngles.z, 2);
	}
}
