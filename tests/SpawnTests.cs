using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// What the mech prefabs hold, registered with Resources (used by the util and spawner tests).
internal static class MechKit
{
	public static GameObject Part(string path, Type component, params string[] children)
	{
		GameObject p = SceneKit.Prefab(path, children);
		if (component != null) p.AddComponent(component);
		return p;
	}

	// mechPreset/BaseEnemy and BasePlayer; the part prefabs of the given high/low names; weapons, joints, utils.
	public static void Register(string high = "challenger_h", string low = "challenger_l")
	{
		foreach (string b in new[] { "mechPreset/BaseEnemy", "mechPreset/BasePlayer" })
		{
			GameObject root = SceneKit.Prefab(b, "low", "high", "top_point");
			root.AddComponent<MwHealth>();
			root.AddComponent<MwEntityInfo>().startGimicList = new List<StartGimic>();
			root.GetComponent<MwEntityInfo>().projectileList = new List<Transform>();
			MechMotor m = root.AddComponent<MechMotor>();
			m.highPart = root.transform.Find("high").gameObject;
			m.lowPart = root.transform.Find("low").gameObject;
			m.highPart.AddComponent<highPartMovement>();
			root.transform.Find("top_point").localPosition = new Vector3(0, 6, 0);
			root.AddComponent<RewardIndicatorSetter>();
			if (b.EndsWith("Player")) { root.AddComponent<BaseWeaponController>(); root.AddComponent<PlayerSearchTarget>(); }
			else { root.AddComponent<AIWeaponController>(); root.AddComponent<AISearchTarget>(); root.AddComponent<NavMeshAgent>(); root.AddComponent<NavController>(); root.AddComponent<MechAI>(); }
		}
		Part("parts/high/" + high, null, "WA_1", "WA_2", "WA_3", "WA_4", "DefenseModule/fire", "WallDefenseModule");
		Part("parts/low/" + low, null, "high_joint");
		foreach (string w in new[] { "AssultRifle", "GatlingGun", "MG_M01" }) Part("parts/weapon/" + w, typeof(BaseWeapon));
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
		GameObject bot = EntityFactory.CreateBot(74, 1, new Vector3(5, 0, 5), Quaternion.identity);

		Assert.Equal("walker1", bot.name);
		Assert.Equal(new Vector3(5, 0, 5), bot.transform.position);
		MwEntityInfo info = bot.GetComponent<MwEntityInfo>();
		Assert.Equal(1, info.team);
		Assert.False(info.isControlPlayer);
		MwHealth health = bot.GetComponent<MwHealth>();
		Assert.Equal(ItemManager.Instance.lowSet.dataSet[31].ap + ItemManager.Instance.highSet.dataSet[31].ap, health.maxHealth);
		Assert.Equal(health.maxHealth, health.curHealth);
		// two GatlingGuns and two AssultRifles, each on its WA_ point through that point's joint
		BaseWeapon[] weapons = bot.GetComponent<BaseWeaponController>().weaponSet;
		Assert.Equal(4, weapons.Length);
		Assert.Equal("GatlingGun(Clone)", weapons[1].name);
		Assert.Equal("AssultRifle(Clone)", weapons[3].name);
		Assert.Equal("WA_4", weapons[3].joint.transform.parent.name);
		Assert.Equal("backjoint02(Clone)", weapons[3].transform.parent.parent.name);
		// its util (Defenser I) sits on the high part's defence module
		BeamDefenseUtil util = UnityEngine.Object.FindObjectOfType(typeof(BeamDefenseUtil)) as BeamDefenseUtil;
		Assert.NotNull(util);
		Assert.Same(MwUtil.FindChildRecursive(bot.transform, "DefenseModule"), util.transform.parent);
		Assert.Equal(20, bot.GetComponent<RewardIndicatorSetter>().gold);
		Assert.Equal(0.8f, bot.GetComponent<MechAI>().combatRangeRatio);
		Assert.Equal(AIWeaponController.AIShootAccurate.LOW, bot.GetComponent<AIWeaponController>().shootAccurate);
		Assert.Empty(EngineHost.Exceptions);
	}
}
