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
	internal static BaseStage Boot(string scene, int stage)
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
			foreach (string p in new[] { "TutorialRoot/StickPhone", "TutorialRoot/Aim", "TutorialRoot/ButtonsPhone", "TutorialRoot/ButtonsWeapon",
				"TutorialRoot/Menu", "TutorialRoot2/AutoTarget" })
				Make("UIRoot/HudCam/" + p);
			Make("PlayerSpawner", typeof(ControlPlayerSpawner));
			for (int i = 1; i <= 3; i++) Make("BotSpawner" + i, typeof(BotSpawner)).GetComponent<BotSpawner>().botNum = 21;
			Make("WingmanSpawner", typeof(WingmanSpawner));
			foreach (string p in new[] { "AircraftPath", "FollowEnemyCameraPath", "FollowEnemyCameraPath2", "StartEventCameraPath", "EscapeCameraPath",
				"EnemyCameraPath", "EnemyCameraPath2", "MissileCameraPath", "AircraftBotPath" })
				Make(p, typeof(CameraPathBezierAnimator));
			foreach (string a in new[] { "aircraft", "aircraftBot" })
			{
				Make(a, typeof(MwAircraft));
				Make(a + "/cameraPath", typeof(CameraPathBezierAnimator));
				Make(a + "/aircraft1", typeof(MwAircraftTremble));
				for (int i = 1; i <= 3; i++) Make(a + "/joint" + i);
			}
			Make("NewSpawnPoint");
			Make("UISub/Cam/Timer/TimerRoot", typeof(UILabel), typeof(UIPanelAlphaEx));
			Make("UISub/Cam/Timer", typeof(UITimer));
			foreach (string s in new[] { "SquadSpawner", "SquadSpawner2", "SquadEliteSpawner", "SquadSpawnerLast", "SquadSpawner_team" }) Make(s + "/bot1", typeof(Transform)).transform.parent.gameObject.AddComponent<SquadSpawner>().botList = new[] { 21 };
		};
		EngineHost.LoadScene(scene);
		// The scene script's inspector fields: empty prefab spawners and the squad spawner.
		foreach (var f in BaseStage.instance.GetType().GetFields())
		{
			if (f.FieldType == typeof(SquadSpawner)) f.SetValue(BaseStage.instance, Add<SquadSpawner>("SquadSpawner"));
			if (f.FieldType != typeof(PrefabSpawner)) continue;
			var spawner = Add<PrefabSpawner>(f.Name);
			spawner.prefabList = new GameObject[0];
			f.SetValue(BaseStage.instance, spawner);
		}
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
		foreach (string c in children) root.transform.Find(c).gameObject.AddComponent<UILabel>().font = root.AddComponent<UIFont>();
		return root;
	}

	// The player walks into a trigger that calls the scene script's function.
	internal static GameObject Enter<T>(string function) where T : MonoBehaviour
	{
		var go = new GameObject("Trigger");
		go.AddComponent<AudioSource>();
		var t = go.AddComponent<T>();
		typeof(T).GetField("sceneLogicObjectName").SetValue(t, BaseStage.instance.gameObject.name);
		typeof(T).GetField("functionName").SetValue(t, function);
		go.SendMessage("OnTriggerEnter", BaseStage.instance.ControlPlayer.collider);
		return go;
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

	// Boots the stage and waits out its opening; each step then kills units ("walker*3") or sends the scene
	// script a trigger's message ("!OnEscapeEnter"); the rank is saved and "mapselect" loaded after the last step only.
	static void Clear(string scene, int stage, params string[] steps)
	{
		Boot(scene, stage);
		Seconds(60);
		foreach (string step in steps)
		{
			Assert.Equal("", SaveData.Instance.GetStageRank(stage));
			Assert.Empty(EngineHost.Exceptions);
			Run(step);
			Seconds(20);
		}
		Seconds(10);
		Assert.NotEqual("", SaveData.Instance.GetStageRank(stage));
		Assert.Equal("mapselect", Application.loadedLevelName);
	}

	static void Run(string step)
	{
		if (step.StartsWith("@")) { Enter<stageTrigger>(step.Substring(1)); return; }
		if (step.StartsWith("#")) { Enter<itemTrigger>(step.Substring(1)); return; }
		if (step.StartsWith("~")) { Seconds(float.Parse(step.Substring(1))); return; }
		if (step.StartsWith("!")) { BaseStage.instance.gameObject.SendMessage(step.Substring(1)); return; }
		string[] p = step.Split('*');
		for (int i = 0; i < (p.Length > 1 ? int.Parse(p[1]) : 1); i++) Kill(p[0], p[0] == "ally" ? 0 : 1);
	}

	[Theory]
	[InlineData("stage3", 3, "walker*3", "walker*3")]
	[InlineData("stage6", 6, "walker*3", "walker*3")]
	[InlineData("stage10", 10, "ally*3", "Strike*16", "walker*3")]
	[InlineData("stage12_2", 12, "walker*4", "walker*3")]
	[InlineData("stage12", 12, "walker*7", "walker")]
	[InlineData("stage1", 1, "Turret*10", "Strike*2")]
	[InlineData("Stage2", 2, "walker*2", "Turret*4")]
	[InlineData("stage9", 9, "walker*4", "walker*3", "walker*3", "Box*5", "Box")]
	public void WalkerWavesEndTheMission(string scene, int stage, params string[] steps) { Clear(scene, stage, steps); }

	[Theory]
	[InlineData("stage4", 4, "patrol*3", "@OnTriggerEnter", "@OnRadarTriggerEnter", "~10", "@OnEscapeEnter")]
	[InlineData("stage11", 11, "walker*3", "walker*3", "#EnterItemTrigger", "#EnterItemTrigger", "#EnterItemTrigger", "#EnterItemTrigger")]
	[InlineData("stage11", 11, "#EnterItemTrigger", "#EnterItemTrigger", "#EnterItemTrigger", "#EnterItemTrigger", "walker*3", "walker*2", "walker")]
	[InlineData("stage8", 8, "@aicraftDebriTriggerEnter", "~230")]
	[InlineData("stage5", 5, "Strike*3", "Strike*3", "Strike*3", "walker*3", "walker*3")]
	[InlineData("stage1_test", 1, "Turret*10", "Strike*2")]
	[InlineData("sceneScript", 1, "ally*3", "Strike*6", "Strike")]
	public void TriggersItemsAndTimersEndTheMission(string scene, int stage, params string[] steps) { Clear(scene, stage, steps); }
}
