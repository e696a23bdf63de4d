using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

// What a stage scene holds where BaseStage and its HUD look it up: the main camera with the HUD
// script, the path camera, the HUD's UI root (ortho camera) with its panels and the result panels
// by name, the second UI root with weapon buttons, mission list, game menu, score, dialogs, the
// spawners, the aircraft and the unit prefabs in Resources. Stage scripts load by scene name.
// Stage(...) builds and loads the other layout (UIRoot/UISub), with the kills and triggers its tests drive.
public static class StageScene
{
	/// <summary>
	/// Hud and Sub prefix paths under the two UIRoots that UI() makes last, "HUD" and "Sub"; Result
	/// nests the result panels under Hud.
	/// </summary>
	public const string Hud = "HUD/Camera/", Sub = "Sub/Camera/";
	public const string Result = Hud + "ResultPanAnchor/";
	public const string Res = "UIRoot/HudCam/ResultPanAnchor/";  // the results in Stage's layout

	// Registers the contents of the scene `stage` (built when it loads); extra adds more.
	public static void Register(string stage, int bots = 1, int botNum = 21, Action extra = null)
	{
		// Prefabs runs on each call, outside the builder, so the mech presets and part prefabs
		// exist before any load of the scene.
		Prefabs();
		// Assigning by key replaces any builder stored earlier under the same scene name.
		EngineHost.SceneBuilders[stage] = () =>
		{
			// The HUD and Sub objects are made first; MwHUD goes on the camera only at the end of
			// the builder.
			UI();
			SceneKit.Make("PathCamera", typeof(Camera));
			GameObject cam = SceneKit.Make("Main Camera", typeof(Camera), typeof(AudioListener));
			cam.tag = "MainCamera";
			// The manager's object stays inactive until its arrays are filled, so Unity's
			// activation callbacks on it see autoDetect off and one material entry.
			var mim = new GameObject("MaterialImpact"); mim.SetActive(false);
			var m = mim.AddComponent<MaterialImpactManager>();
			m.autoDetect = false; m.testArr = new int[0];
			// One array serves all three quality levels; Activator with nonPublic true also
			// reaches a non-public parameterless constructor of PhysicMaterial.
			m.materialArray = m.materialArrayMid = m.materialArrayLow = new[] { new MaterialImpact { physMaterial = (PhysicMaterial)Activator.CreateInstance(typeof(PhysicMaterial), true), mechDestroy = new[] { new MaterialImpactAtom { data = new MaterialImpactClip[0] } } } };
			mim.SetActive(true);
			var ground = SceneKit.Add<BoxCollider>("Ground");
			ground.size = new Vector3(1000, 1, 1000); ground.transform.position = new Vector3(0, -1.5f, 0);  // a unit on it stands at y 0
			// The player spawns at (10, 0, 10), and the wingman spawner sits two units to its
			// side.
			SceneKit.Make("PlayerSpawn", typeof(ControlPlayerSpawner)).transform.position = new Vector3(10, 0, 10);
			SceneKit.Make("WingmanSpawn", typeof(WingmanSpawner)).transform.position = new Vector3(12, 0, 10);
			// Bot spawners are on team 1 and spaced 5 along x from 55; for example, bots = 3 puts
			// them at x 55, 60 and 65, each at z 50.
			for (int i = 1; i <= bots; i++)
			{
				var b = SceneKit.Add<BotSpawner>("BotSpawner" + i);
				b.botNum = botNum; b.team = 1; b.transform.position = new Vector3(50 + i * 5, 0, 50);
			}
			// botList has three entries, one for each of the bot1 to bot3 children made below.
			var squad = SceneKit.Add<SquadSpawner>("SquadSpawner");  // a boss and two followers
			squad.botList = new[] { 21, 21, 21 }; squad.team = 1; squad.transform.position = new Vector3(80, 0, 80);
			// The children sit at local x 3, 6 and 9, so their world positions are x 83, 86 and
			// 89.
			for (int i = 1; i <= 3; i++) SceneKit.Make("SquadSpawner/bot" + i).transform.localPosition = new Vector3(i * 3, 0, 0);
			SceneKit.Make("FollowEnemyCameraPath", typeof(CameraPathBezierAnimator));
			SceneKit.Make("aircraft/cameraPath", typeof(CameraPathBezierAnimator));
			// joint2 sits at (3, -2, 0) relative to aircraft1, which is then placed at world
			// height 80.
			SceneKit.Make("aircraft/aircraft1/joint1"); SceneKit.Make("aircraft/aircraft1/joint2").transform.localPosition = new Vector3(3, -2, 0);
			SceneKit.Make("aircraft/aircraft1", typeof(MwAircraftTremble)).transform.position = new Vector3(0, 80, 0);
			SceneKit.Add<MwAircraft>("aircraft");
			SceneKit.Make("AircraftPath", typeof(CameraPathBezierAnimator));
			// extra runs before MwHUD is added, so the HUD component joins a scene that already
			// holds the HUD paths and the stage's own objects.
			extra?.Invoke();
			cam.AddComponent<MwHUD>();
		};
	}

	static void UI()
	{
		// Bare anchors under the HUD camera, with no component.
		foreach (string p in new[] { "HUDPanel/entityInfoSet", "ButtonsRoot/ControlButtonsPhone", "ButtonsRoot/JoystickRootPhone", "DashboardRoot",
			"MinimapRoot", "DamageIndicatorsRoot", "TargetCircleSet", "WeaponChargeSet", "lt", "rt", "lb", "rb", "EnemyTargets" })
			SceneKit.Make(Hud + p);
		SceneKit.Make(Hud + "HUDPanel", typeof(UIPanel));
		SceneKit.Make(Hud + "EndingRoot/Image", typeof(UITexture)); SceneKit.Make(Hud + "EndingRoot/Text", typeof(UILabel));
		SceneKit.Make(Hud + "EndingRoot", typeof(UIPanelAlphaEx));
		SceneKit.Make(Hud + "ButtonsRoot/CinematicButtons/BtnFastForward", typeof(UIButtonMessage));
		SceneKit.Make(Hud + "ButtonsRoot/CinematicButtons/BtnFastForward").AddComponent<UIButtonMessage>();
		SceneKit.Make(Hud + "MenuRoot/BtnPause", typeof(UIButtonMessage));
		SceneKit.Make(Hud + "MessageRoot/Label", typeof(UILabel));
		SceneKit.Add<UIPanelAlphaEx>(Hud + "MessageRoot").alpha = 0f;  // hidden until a notice
		// Each slider's foreground is the transform of its own Fore sliced sprite.
		foreach (string s in new[] { "BoosterSlider", "WeaponSlider" })
			SceneKit.Add<UISlider>(Hud + s).foreground = SceneKit.Make(Hud + s + "/Fore", typeof(UISlicedSprite)).transform;
		// Six labels result, for example MissionCompleteTextRoot/MissionCompleteText1 and
		// MissionCompleteTextRoot/MissionCompleteText2.
		foreach (string t in new[] { "MissionComplete", "MissionFailed", "InfinityEnded" })
			for (int i = 1; i <= 2; i++) SceneKit.Make(Result + t + "TextRoot/" + t + "Text" + i, typeof(UILabel));
		SceneKit.Make(Result + "MissionResultTextFrameRoot");
		string d = Result + "MissionDetailedResultsFrameRoot/MissionDetailedResultsRoot/";
		Labels(d + "HeaderAnchor/", "ClearedTime", "RemainAP", "DestroyedTargets");
		Labels(d + "ValueAnchor/", "ClearedTime", "RemainAP", "DestroyedTargets");
		Labels(d + "BonusAnchor/", "BonusClearedTime", "BonusRemainAP", "BonusDestroyedTargets", "SecondaryMissionCleared");
		Labels(d + "RankAnchor/", "RankLabel", "RankValue");
		Labels(d + "DestroyRewardAnchor/", "DestroyRewardLabelRoot", "DestroyRewardGoldRoot", "DestroyRewardPointsRoot");
		Labels(d + "CompleteRewardAnchor/", "CompleteRewardLabelRoot", "CompleteRewardGoldRoot", "CompleteRewardPointsRoot");
		// The failed and infinity-ended frames share header, value and destroy-reward labels; only
		// the infinity frame gets a score anchor below.
		foreach (string r in new[] { "MissionFailed", "InfinityEnded" })
		{
			string f = Result + r + "ResultsFrameRoot/" + r + "ResultsRoot/";
			Labels(f + "HeaderAnchor/", "PlayTime", "DestroyedTargets");
			Labels(f + "ValueAnchor/", "PlayTime", "DestroyedTargets");
			Labels(f + "DestroyRewardAnchor/", "DestroyRewardLabelRoot", "DestroyRewardGoldRoot", "DestroyRewardPointsRoot");
		}
		Labels(Result + "InfinityEndedResultsFrameRoot/InfinityEndedResultsRoot/ScoreAnchor/", "ScoreLabel", "ScoreValue");
		// The "as" cast gives a null font if Resources has no UIFont under "Font".
		SceneKit.Find(Result + "InfinityEndedResultsFrameRoot/InfinityEndedResultsRoot/ScoreAnchor/ScoreValue").GetComponent<UILabel>().font = Resources.Load("Font", typeof(UIFont)) as UIFont;
		// This runs after every result label above exists, so each of them, and the anchor root
		// itself, gets the component.
		foreach (Transform t in SceneKit.Make(Result.TrimEnd('/')).GetComponentsInChildren<Transform>()) t.gameObject.AddComponent<UIPanelAlphaEx>();  // each part fades
		// The help button is made inactive, under HUD itself rather than its camera.
		SceneKit.Make("HUD/TutorialRoot/HelpPhone", typeof(BoxCollider), typeof(UIButtonMessage)).SetActive(false);
		// The HUD camera is orthographic, and UIRoot goes on HUD only after all its children
		// exist.
		SceneKit.Make("HUD/Camera", typeof(Camera)).GetComponent<Camera>().orthographic = true;
		SceneKit.Make("HUD", typeof(UIRoot));

		SceneKit.Make(Sub + "WeaponBtnsRoot"); SceneKit.Make(Sub + "WingmanInfoSet/W1/name", typeof(UILabel));
		SceneKit.Make(Sub + "AP", typeof(UILabel));
		SceneKit.Make("Sub/Camera", typeof(Camera));
		SceneKit.Make("Sub", typeof(UIRoot));

		SceneKit.Make(Hud + "Missions/MissionListPanel"); SceneKit.Make(Hud + "Missions/MissionHeaderPanel", typeof(UIPanelAlphaEx));
		SceneKit.Add<UIMissionManager>(Hud + "Missions");
		SceneKit.Add<InGameDialog>(Hud + "Dialogs");
		SceneKit.Make(Hud + "Score/ScoreRoot", typeof(UIPanelAlphaEx));
		SceneKit.Add<UIScore>(Hud + "Score").scoreLabel = SceneKit.Make(Hud + "Score/ScoreRoot/Value", typeof(UILabel)).GetComponent<UILabel>();
		// The menu object stays inactive while it is parented and given its prefab, so its
		// activation callbacks run with prefabGameMenu already set.
		var menu = new GameObject("GameMenu"); menu.SetActive(false);
		menu.transform.parent = SceneKit.Find("HUD/Camera").transform;
		GameObject menuPrefab = SceneKit.Prefab("GUI/GameMenu", "BtnResume", "BtnOption", "BtnHelp", "BtnQuit", "BtnClose");
		menuPrefab.AddComponent<UIPanelAlphaEx>();
		menu.AddComponent<UIGameMenu>().prefabGameMenu = menuPrefab;
		menu.SetActive(true);
		GameObject options = SceneKit.Prefab("GUI/Options", "CategoryControls/AimSenRoot/Slider", "CategoryControls/StickRoot/Slider", "CategoryControls/LookRoot/Checkbox",
			"CategoryAudio/MusicRoot/Slider", "CategoryAudio/SFXRoot/Slider", "CategoryDisplay/EnemyAPSideRoot/CheckboxL", "CategoryDisplay/EnemyAPSideRoot/CheckboxR",
			"CategoryDisplay/EnemyAPSideRoot/CheckboxT", "CategoryDisplay/EnemyAPSideRoot/CheckboxB", "SaveRoot/BtnCloudSave", "SaveRoot/BtnEraseSave", "BtnOK", "BtnCancel");
		// includeInactive true reaches inactive children as well; every child named "Slider" gets
		// a UISlider and every "Checkbox…" child a UICheckbox.
		foreach (Transform t in options.GetComponentsInChildren<Transform>(true))
			if (t.name == "Slider") t.gameObject.AddComponent<UISlider>(); else if (t.name.StartsWith("Checkbox")) t.gameObject.AddComponent<UICheckbox>();
		// As with the menu, prefabOptions is set before activation.
		var opt = new GameObject("Options"); opt.SetActive(false);
		opt.transform.parent = SceneKit.Find("HUD/Camera").transform;
		opt.AddComponent<UIOptions>().prefabOptions = options;
		opt.SetActive(true);
		SceneKit.Add<BlockInput>("BlockInput"); SceneKit.Add<FadeScreen>("FadeScreen");
	}

	/// <summary>
	/// Makes one UILabel object per name under path; Labels("A/", "x", "y") makes A/x and A/y.
	/// </summary>
	static void Labels(string path, params string[] names)
	{
		foreach (string n in names) SceneKit.Make(path + n, typeof(UILabel));
	}

	// The unit bases and every part the machines and bots are built from.
	static void Prefabs()
	{
		// Register's presets keep top_point directly under the root, 4 up, and the enemy always
		// gets navigation and MechAI, whatever ai Stage would pass.
		var im = ItemManager.Instance;
		foreach (string b in new[] { "BasePlayer", "BaseEnemy" })
		{
			GameObject p = SceneKit.Prefab("mechPreset/" + b, "low", "high", "top_point");
			p.transform.Find("top_point").localPosition = new Vector3(0, 4, 0);
			p.transform.Find("high").gameObject.AddComponent<highPartMovement>();
			p.AddComponent<CharacterController>(); p.AddComponent<MwHealth>();
			var info = p.AddComponent<MwEntityInfo>();  // lists as the inspector serializes them: empty
			info.projectileList = new System.Collections.Generic.List<Transform>(); info.startGimicList = new System.Collections.Generic.List<StartGimic>(); p.AddComponent<RewardIndicatorSetter>();
			var mm = p.AddComponent<MechMotor>();
			mm.highPart = p.transform.Find("high").gameObject; mm.lowPart = p.transform.Find("low").gameObject;
			if (b == "BasePlayer") { p.AddComponent<playerWeaponController>(); p.AddComponent<PlayerSearchTarget>(); }
			else { p.AddComponent<AIWeaponController>(); p.AddComponent<AISearchTarget>(); p.AddComponent<NavMeshAgent>(); p.AddComponent<NavController>(); p.AddComponent<MechAI>(); }
		}
		// Each high part gets a prefab with children WA_01 to WA_05 and a cockpit prefab; the
		// loops make one prefab per entry in each ItemManager set.
		foreach (var p in im.highSet.dataSet.Values) { SceneKit.Prefab("parts/high/" + p.prefabName, "WA_01", "WA_02", "WA_03", "WA_04", "WA_05"); SceneKit.Prefab("parts/cockpit/" + p.cockpitName); }
		foreach (var p in im.lowSet.dataSet.Values) SceneKit.Prefab("parts/low/" + p.prefabName, "high_joint");
		foreach (var p in im.weaponSet.dataSet.Values) SceneKit.Prefab("parts/weapon/" + p.prefabName).AddComponent<BaseWeapon>();
		// JointsSet is built fresh here; its values are the joint prefab names.
		foreach (string j in new JointsSet().dataSet.Values) SceneKit.Prefab("parts/joint/" + j, "joint");
		foreach (var p in im.utilSet.dataSet.Values) SceneKit.Prefab("parts/util/" + p.prefabName);
		// false leaves the template labels without fonts.
		Templates(false);
		SceneKit.Prefab("GUI/Templates/ScoreBall", "TransformProxy").AddComponent<UIPanelAlphaEx>();
	}

	// The mission list's item and the in-game dialog; fonts gives each label a font (as a counter is measured with).
	static void Templates(bool fonts)
	{
		// Both templates fade through UIPanelAlphaEx, and their frames and portrait get sprite and
		// texture components.
		GameObject item = Prefab("GUI/TableItems/MissionItem", "LabelName", "LabelCounter", "Frame");
		item.AddComponent<UIPanelAlphaEx>();
		foreach (string n in new[] { "LabelName", "LabelCounter" }) Label(item, n, fonts);
		item.transform.Find("Frame").gameObject.AddComponent<UISprite>();
		GameObject dialog = Prefab("GUI/Templates/Dialog", "DialogFrame", "DialogText", "DialogPortrait");
		dialog.AddComponent<UIPanelAlphaEx>(); Label(dialog, "DialogText", fonts);
		dialog.transform.Find("DialogFrame").gameObject.AddComponent<UISprite>();
		dialog.transform.Find("DialogPortrait").gameObject.AddComponent<UITexture>();
	}

	static void Label(GameObject root, string child, bool font)
	{
		var l = root.transform.Find(child).gameObject.AddComponent<UILabel>();
		// With font, a new UIFont is added to the root for each label, so the mission item ends up
		// with two, one per label.
		if (font) l.font = root.AddComponent<UIFont>();
	}

	// A campaign stage in the UIRoot/UISub layout: cameras, HUD, result panels, the player's and wingman's
	// spawners and the aircraft; extra builds the stage's own objects, wire sets the scene script's fields,
	// ai gives the enemy preset its AI.
	public static BaseStage Stage(string scene, int stage, Action extra = null, Action<BaseStage> wire = null, bool ai = true)
	{
		// Save data is loaded, then the stage and difficulty 1 are set and campaign mode chosen,
		// all before the scene loads and its stage script reads them.
		SaveData.Instance.Load();
		SaveData.Instance.CurStage = stage;
		SaveData.Instance.CurDifficultyLevel = 1;
		CommonData.Instance.StageMode = CommonData.STAGE_TYPE.CAMPAIGN;
		// The manager stays inactive and is reached only through the Instance it is assigned to.
		var mim = new GameObject("MIM");
		mim.SetActive(false);
		MaterialImpactManager.Instance = mim.AddComponent<MaterialImpactManager>();
		// Prefabs are made before the builder is stored and the scene loaded, as in Register.
		Parts(ai);
		EngineHost.SceneBuilders[scene] = () =>
		{
			// Unlike Register, MwHUD comes with the camera, before the rest of the layout.
			Make("Main Camera", typeof(Camera), typeof(MwHUD)).tag = "MainCamera";
			Make("PathCamera", typeof(Camera));
			Make("UIRoot", typeof(UIRoot));
			Make("UIRoot/HudCam", typeof(Camera)).GetComponent<Camera>().orthographic = true;
			Make("UISub", typeof(UIRoot));
			Make("UISub/Cam", typeof(Camera));
			foreach (string p in "MinimapRoot DamageIndicatorsRoot TargetCircleSet WeaponChargeSet lt rt lb rb EnemyTargets ButtonsRoot/ControlButtonsPhone ButtonsRoot/CinematicButtons ButtonsRoot/JoystickRootPhone DashboardRoot MenuRoot HUDPanel/entityInfoSet".Split(' '))
				Make("UIRoot/HudCam/" + p);
			Add<UIPanel>("UIRoot/HudCam/HUDPanel");
			foreach (string p in "WeaponBtnsRoot WingmanInfoSet Mission/MissionListPanel".Split(' ')) Make("UISub/Cam/" + p);
			Add<UILabel>("UISub/Cam/AP");
			Add<UIPanelAlphaEx>("UISub/Cam/Mission/MissionHeaderPanel");
			Add<UIMissionManager>("UISub/Cam/Mission");
			Add<FadeScreen>("Fade");
			Add<InGameDialog>("UISub/Cam/Dialog");
			Add<UILabel>("UISub/Cam/Caption/CaptionText");
			Make("UISub/Cam/Caption", typeof(UIPanelAlpha), typeof(InGameCaption));
			foreach (string p in new[] { "UIRoot/HudCam/BoosterSlider", "UIRoot/HudCam/WeaponSlider" })
				Add<UISlider>(p).foreground = Make(p + "/Fore", typeof(UISlicedSprite)).transform;
			// Frame panels under Res, each with UIPanelAlphaEx; the text roots and their two texts
			// follow.
			foreach (string p in "MissionResultTextFrameRoot MissionDetailedResultsFrameRoot MissionFailedResultsFrameRoot InfinityEndedResultsFrameRoot".Split(' '))
				Add<UIPanelAlphaEx>(Res + p);
			foreach (string p in new[] { "MissionComplete", "MissionFailed", "InfinityEnded" })
				foreach (string s in new[] { "", "/" + p + "Text1", "/" + p + "Text2" }) Add<UIPanelAlphaEx>(Res + p + "TextRoot" + s);
			foreach (string p in "HeaderAnchor/ClearedTime HeaderAnchor/RemainAP ValueAnchor/ClearedTime ValueAnchor/RemainAP BonusAnchor/BonusClearedTime BonusAnchor/BonusRemainAP BonusAnchor/BonusDestroyedTargets BonusAnchor/SecondaryMissionCleared RankAnchor/RankLabel RankAnchor/RankValue".Split(' '))
				Make(Res + "MissionDetailedResultsRoot/" + p, typeof(UILabel), typeof(UIPanelAlphaEx));
			// Each of the three roots gets all twelve paths, 36 label objects, on top of the ten
			// made above for the detailed root.
			foreach (string root in new[] { "MissionDetailedResultsRoot", "MissionFailedResultsRoot", "InfinityEndedResultsRoot" })
				foreach (string p in "DestroyRewardAnchor/DestroyRewardLabelRoot DestroyRewardAnchor/DestroyRewardGoldRoot DestroyRewardAnchor/DestroyRewardPointsRoot CompleteRewardAnchor/CompleteRewardLabelRoot CompleteRewardAnchor/CompleteRewardGoldRoot CompleteRewardAnchor/CompleteRewardPointsRoot HeaderAnchor/PlayTime HeaderAnchor/DestroyedTargets ValueAnchor/PlayTime ValueAnchor/DestroyedTargets ScoreAnchor/ScoreLabel ScoreAnchor/ScoreValue".Split(' '))
					Make(Res + root + "/" + p, typeof(UILabel), typeof(UIPanelAlphaEx));
			Add<ControlPlayerSpawner>("PlayerSpawner");
			Add<WingmanSpawner>("WingmanSpawner");
			Add<CameraPathBezierAnimator>("FollowEnemyCameraPath");
			Aircraft("aircraft", "AircraftPath");
			extra?.Invoke();
		};
		// The load runs the builder above; wire then gets the live stage script, such as Boot's
		// Spawners filling its spawner fields, before the two frames run on it.
		EngineHost.LoadScene(scene);
		wire?.Invoke(BaseStage.instance);
		Frames(2);
		return BaseStage.instance;
	}

	// Stage's prefabs: every part and the two mech presets (the enemy's with AI if ai), registered with Resources.
	static void Parts(bool ai)
	{
		foreach (string p in new[] { "mechPreset/BasePlayer", "mechPreset/BaseEnemy" })
		{
			// Here top_point sits under high, and MwHealth gets destroyEffLevel -1, the value Kill
			// also uses.
			var go = Prefab(p, "low", "high/top_point");
			var info = go.AddComponent<MwEntityInfo>();
			info.startGimicList = new List<StartGimic>(); info.projectileList = new List<Transform>();
			go.AddComponent<MwHealth>().destroyEffLevel = -1; go.AddComponent<CharacterController>(); go.AddComponent<RewardIndicatorSetter>();
			var motor = go.AddComponent<MechMotor>();
			motor.highPart = go.transform.Find("high").gameObject; motor.lowPart = go.transform.Find("low").gameObject;
			// Both weapon controllers start with an empty weaponSet.
			if (p.EndsWith("Player")) { go.AddComponent<PlayerSearchTarget>(); go.AddComponent<playerWeaponController>().weaponSet = new BaseWeapon[0]; }
			else { go.AddComponent<AISearchTarget>(); go.AddComponent<AIWeaponController>().weaponSet = new BaseWeapon[0]; }
			// ai false leaves the enemy preset without navigation and MechAI; Boot passes false.
			if (ai && !p.EndsWith("Player")) { go.AddComponent<NavMeshAgent>(); go.AddComponent<NavController>(); go.AddComponent<MechAI>(); }
			go.transform.Find("high").gameObject.AddComponent<highPartMovement>();
		}
		// true gives each template label a UIFont on its root.
		Templates(true);
		var im = ItemManager.Instance;
		// These part prefabs get no child names, unlike Register's.
		foreach (var i in im.highSet.dataSet.Values) { Prefab("parts/high/" + i.prefabName); Prefab("parts/cockpit/" + i.cockpitName); }
		foreach (var i in im.lowSet.dataSet.Values) Prefab("parts/low/" + i.prefabName);
		foreach (var i in im.utilSet.dataSet.Values) Prefab("parts/util/" + i.prefabName);
		foreach (var i in im.weaponSet.dataSet.Values) Prefab("parts/weapon/" + i.prefabName);
	}

	// An aircraft (name/cameraPath, name/aircraft1, joints 1-3) and its path, as the stage scripts find them.
	public static void Aircraft(string name, string path)
	{
		// Joints 1 to 3 are made directly under the aircraft root, not under aircraft1.
		Add<MwAircraft>(name);
		Add<CameraPathBezierAnimator>(name + "/cameraPath");
		Add<MwAircraftTremble>(name + "/aircraft1");
		Add<CameraPathBezierAnimator>(path);
		for (int i = 1; i <= 3; i++) Make(name + "/joint" + i);
	}

	// A squad spawner at path whose bots (one per number) spawn under it as bot1, bot2 ...
	public static SquadSpawner Squad(string path, params int[] bots)
	{
		// The bot children are made before the spawner is added; Boot passes one number, so each
		// of its squads has only bot1.
		for (int i = 0; i < bots.Length; i++) Make(path + "/bot" + (i + 1));
		var s = Add<SquadSpawner>(path);
		// Team defaults to 1, and Boot sets its squads back to 0.
		s.botList = bots; s.team = 1;
		return s;
	}

	// A unit of the given name dies as MwHealth reports it to the stage.
	public static void Kill(string name, int team = 1)
	{
		// Each call makes a new object, so repeated kills never reuse a unit; Kill("walker")
		// reports a team 1 death.
		var go = new GameObject(name);
		go.AddComponent<BoxCollider>();
		go.AddComponent<MwEntityInfo>().team = team;
		var health = go.AddComponent<MwHealth>();
		health.destroyEffLevel = -1;
		// The death goes to the stage object, so BaseStage.instance must already exist.
		health.deadReceiveObj = BaseStage.instance.gameObject;
		health.Die();
	}

	/// <summary>
	/// Every unit killed this way is on team 1.
	/// </summary>
	public static void Kills(string name, int count) { for (int i = 0; i < count; i++) Kill(name); }

	// A trigger box of script T at (x, 0, 0) that calls function on the stage object.
	public static GameObject Trigger<T>(string name, float x, string target, string function) where T : MonoBehaviour
	{
		var go = Make(name, typeof(BoxCollider), typeof(AudioSource), typeof(T));
		go.transform.position = new Vector3(x, 0, 0);
		go.GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
		// The null-conditional skips a field that T lacks, leaving that value unset.
		typeof(T).GetField("sceneLogicObjectName")?.SetValue(go.GetComponent<T>(), target);
		typeof(T).GetField("functionName")?.SetValue(go.GetComponent<T>(), function);
		return go;
	}

	// The player walks (is put) to x and moves on for a second.
	public static void WalkTo(float x)
	{
		// Placed at y 1 and z 0, the player falls inside a Trigger made at the same x, whose
		// 4-unit box centred at (x, 0, 0) spans y -2 to 2.
		BaseStage.instance.ControlPlayer.transform.position = new Vector3(x, 1, 0);
		Seconds(1);
	}
}
