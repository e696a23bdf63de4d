using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;

// Each mission's rule: the kills, items or triggers a stage counts, driven to its end.
public class StageRuleTests : GameTest
{
	const string Res = "UIRoot/HudCam/ResultPanAnchor/";
	const string Det = Res + "MissionDetailedResultsRoot/";

	// What the stage scene holds where BaseStage looks it up: cameras, HUD, result panels, spawners, aircraft.
	internal static BaseStage Boot(string scene, int stage = 1, params string[] squads)
	{
		SaveData.Instance.Load();
		SaveData.Instance.CurStage = stage;
		SaveData.Instance.CurDifficultyLevel = 1;
		CommonData.Instance.StageMode = CommonData.STAGE_TYPE.CAMPAIGN;
		var mim = new GameObject("MIM");
		mim.SetActive(false);
		MaterialImpactManager.Instance = mim.AddComponent<MaterialImpactManager>();
		Parts();
		EngineHost.SceneBuilders[scene] = () =>
		{
			var cam = Make("Main Camera", typeof(Camera), typeof(MwHUD));
			cam.tag = "MainCamera";
			Make("PathCamera", typeof(Camera));
			Make("UIRoot", typeof(UIRoot));
			Make("UIRoot/HudCam", typeof(Camera)).GetComponent<Camera>().orthographic = true;
			Make("UISub", typeof(UIRoot));
			Make("UISub/Cam", typeof(Camera));
			foreach (string p in new[] { "MinimapRoot", "DamageIndicatorsRoot", "TargetCircleSet", "WeaponChargeSet", "lt", "rt", "lb", "rb",
				"EnemyTargets", "ButtonsRoot/ControlButtonsPhone", "ButtonsRoot/CinematicButtons", "ButtonsRoot/JoystickRootPhone",
				"DashboardRoot", "MenuRoot" })
				Make("UIRoot/HudCam/" + p);
			Make("UIRoot/HudCam/HUDPanel", typeof(UIPanel));
			Make("UIRoot/HudCam/HUDPanel/entityInfoSet");
			Make("UISub/Cam/WeaponBtnsRoot");
			Make("UISub/Cam/WingmanInfoSet");
			Make("UISub/Cam/AP", typeof(UILabel));
			Make("UISub/Cam/Mission/MissionListPanel");
			Make("UISub/Cam/Mission/MissionHeaderPanel", typeof(UIPanelAlphaEx));
			Make("UISub/Cam/Mission", typeof(UIMissionManager));
			Make("Fade", typeof(FadeScreen));
			Make("UISub/Cam/Dialog", typeof(InGameDialog));
			Make("UISub/Cam/Caption/CaptionText", typeof(UILabel));
			Make("UISub/Cam/Caption", typeof(UIPanelAlpha), typeof(InGameCaption));
			foreach (string p in new[] { "UIRoot/HudCam/BoosterSlider", "UIRoot/HudCam/WeaponSlider" })
				Make(p, typeof(UISlider)).GetComponent<UISlider>().foreground = Make(p + "/Fore", typeof(UISlicedSprite)).transform;
			foreach (string p in new[] { "MissionResultTextFrameRoot", "MissionCompleteTextRoot", "MissionFailedTextRoot", "InfinityEndedTextRoot", "MissionCompleteTextRoot/MissionCompleteText1", "MissionCompleteTextRoot/MissionCompleteText2",
				"MissionFailedTextRoot/MissionFailedText1", "MissionFailedTextRoot/MissionFailedText2", "InfinityEndedTextRoot/InfinityEndedText1",
				"InfinityEndedTextRoot/InfinityEndedText2", "MissionDetailedResultsFrameRoot", "MissionFailedResultsFrameRoot", "InfinityEndedResultsFrameRoot" })
				Make(Res + p, typeof(UIPanelAlphaEx));
			foreach (string p in new[] { "HeaderAnchor/ClearedTime", "HeaderAnchor/RemainAP", "HeaderAnchor/DestroyedTargets",
				"ValueAnchor/ClearedTime", "ValueAnchor/RemainAP", "ValueAnchor/DestroyedTargets", "BonusAnchor/BonusClearedTime",
				"BonusAnchor/BonusRemainAP", "BonusAnchor/BonusDestroyedTargets", "BonusAnchor/SecondaryMissionCleared",
				"RankAnchor/RankLabel", "RankAnchor/RankValue" })
				Make(Det + p, typeof(UILabel), typeof(UIPanelAlphaEx));
			foreach (string root in new[] { "MissionDetailedResultsRoot", "MissionFailedResultsRoot", "InfinityEndedResultsRoot" })
				foreach (string p in new[] { "DestroyRewardAnchor/DestroyRewardLabelRoot", "DestroyRewardAnchor/DestroyRewardGoldRoot",
					"DestroyRewardAnchor/DestroyRewardPointsRoot", "CompleteRewardAnchor/CompleteRewardLabelRoot", "CompleteRewardAnchor/CompleteRewardGoldRoot",
					"CompleteRewardAnchor/CompleteRewardPointsRoot", "HeaderAnchor/PlayTime", "HeaderAnchor/DestroyedTargets", "ValueAnchor/PlayTime",
					"ValueAnchor/DestroyedTargets", "ScoreAnchor/ScoreLabel", "ScoreAnchor/ScoreValue" })
					Make(Res + root + "/" + p, typeof(UILabel), typeof(UIPanelAlphaEx));
			Make("PlayerSpawner", typeof(ControlPlayerSpawner));
			Make("WingmanSpawner", typeof(WingmanSpawner));
			Make("AircraftPath", typeof(CameraPathBezierAnimator));
			Make("FollowEnemyCameraPath", typeof(CameraPathBezierAnimator));
			Make("aircraft", typeof(MwAircraft));
			Make("aircraft/cameraPath", typeof(CameraPathBezierAnimator));
			Make("aircraft/aircraft1", typeof(MwAircraftTremble));
			Make("aircraft/joint1"); Make("aircraft/joint2");
			foreach (string s in squads) Make(s + "/bot1", typeof(Transform)).transform.parent.gameObject.AddComponent<SquadSpawner>().botList = new[] { 21 };
		};
		EngineHost.LoadScene(scene);
		Frames(2);
		return BaseStage.instance;
	}

	// Prefabs for every part and the two mech presets, registered with Resources.
	static void Parts()
	{
		foreach (string p in new[] { "mechPreset/BasePlayer", "mechPreset/BaseEnemy" })
		{
			var go = Prefab(p, "low", "high/top_point");
			go.AddComponent<MwEntityInfo>().startGimicList = new System.Collections.Generic.List<StartGimic>();
			go.AddComponent<MwHealth>(); go.AddComponent<CharacterController>(); go.AddComponent<RewardIndicatorSetter>();
			var motor = go.AddComponent<MechMotor>();
			motor.highPart = go.transform.Find("high").gameObject; motor.lowPart = go.transform.Find("low").gameObject;
			if (p.EndsWith("Player")) { go.AddComponent<PlayerSearchTarget>(); go.AddComponent<playerWeaponController>().weaponSet = new BaseWeapon[0]; }
			else { go.AddComponent<AISearchTarget>(); go.AddComponent<AIWeaponController>().weaponSet = new BaseWeapon[0]; }
			go.transform.Find("high").gameObject.AddComponent<highPartMovement>();
		}
		Labels(Prefab("GUI/TableItems/MissionItem", "LabelName", "LabelCounter", "Frame"), "LabelName", "LabelCounter").AddComponent<UIPanelAlphaEx>();
		var dialog = Labels(Prefab("GUI/Templates/Dialog", "DialogFrame", "DialogText", "DialogPortrait"), "DialogText");
		dialog.AddComponent<UIPanelAlphaEx>();
		dialog.transform.Find("DialogFrame").gameObject.AddComponent<UISprite>();
		dialog.transform.Find("DialogPortrait").gameObject.AddComponent<UITexture>();
		var im = ItemManager.Instance;
		foreach (var i in im.highSet.dataSet.Values) { Prefab("parts/high/" + i.prefabName); Prefab("parts/cockpit/" + i.cockpitName); }
		foreach (var i in im.lowSet.dataSet.Values) Prefab("parts/low/" + i.prefabName);
		foreach (var i in im.utilSet.dataSet.Values) Prefab("parts/util/" + i.prefabName);
		foreach (var i in im.weaponSet.dataSet.Values) Prefab("parts/weapon/" + i.prefabName);
	}

	static GameObject Labels(GameObject root, params string[] children)
	{
		foreach (string c in children) root.transform.Find(c).gameObject.AddComponent<UILabel>();
		return root;
	}

	// A unit of the given name dies as MwHealth reports it to the stage.
	internal static void Kill(string name, int team = 1)
	{
		var go = new GameObject(name);
		go.AddComponent<MwEntityInfo>().team = team;
		var health = go.AddComponent<MwHealth>();
		health.destroyEffLevel = -1;
		health.deadReceiveObj = BaseStage.instance.gameObject;
		health.Die();
	}

	static void Dump() { System.IO.File.WriteAllLines("/tmp/p7b_ex.txt", EngineHost.Exceptions.Select(e => e.ToString()).Distinct().Concat(EngineHost.Log.Take(300))); }

	[Fact]
	public void Stage7EndsWhenThreeWalkersFallTwice()
	{
		var stage = Boot("stage7", 7, "SquadSpawner");
		Seconds(20);
		for (int i = 0; i < 3; i++) Kill("walker" + i);
		Seconds(20);
		Dump();
		for (int i = 0; i < 3; i++) Kill("walker" + i);
		Seconds(15);
		Dump();
		Assert.NotEqual("", SaveData.Instance.GetStageRank(7));
	}
}
