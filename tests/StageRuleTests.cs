using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;
using static StageScene;

// Each mission's rule: the kills, items or triggers a stage counts, driven to its end.
public class StageRuleTests : GameTest
{
	// Stage's scene with what the early stages look up besides: tutorial roots, three bot spawners, event camera
	// paths, the bots' aircraft, the new spawn point, the timer and the squads.
	internal static BaseStage Boot(string scene, int stage)
	{
		return Stage(scene, stage, () =>
		{
			foreach (string p in "TutorialRoot/StickPhone TutorialRoot/Aim TutorialRoot/ButtonsPhone TutorialRoot/ButtonsWeapon TutorialRoot/Menu TutorialRoot2/AutoTarget".Split(' '))
				Make("UIRoot/HudCam/" + p);
			for (int i = 1; i <= 3; i++) Add<BotSpawner>("BotSpawner" + i).botNum = 21;
			foreach (string p in "FollowEnemyCameraPath2 StartEventCameraPath EscapeCameraPath EnemyCameraPath EnemyCameraPath2 MissileCameraPath".Split(' '))
				Add<CameraPathBezierAnimator>(p);
			Aircraft("aircraftBot", "AircraftBotPath");
			Make("NewSpawnPoint");
			Make("UISub/Cam/Timer/TimerRoot", typeof(UILabel), typeof(UIPanelAlphaEx));
			Add<UITimer>("UISub/Cam/Timer");
			foreach (string s in "SquadSpawner SquadSpawner2 SquadEliteSpawner SquadSpawnerLast SquadSpawner_team".Split(' ')) Squad(s, 21).team = 0;
		}, Spawners, ai: false);
	}

	// The scene script's inspector fields: empty prefab spawners and the squad spawner.
	static void Spawners(BaseStage stage)
	{
		foreach (var f in stage.GetType().GetFields())
		{
			if (f.FieldType == typeof(SquadSpawner)) f.SetValue(stage, Add<SquadSpawner>("SquadSpawner"));
			if (f.FieldType != typeof(PrefabSpawner)) continue;
			var spawner = Add<PrefabSpawner>(f.Name);
			spawner.prefabList = new GameObject[0];
			f.SetValue(stage, spawner);
		}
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
	[InlineData("stage12", 12, "@OnTriggerEnter", "walker*8", "@OnRadarTriggerEnter", "~10", "@OnEscapeEnter")]
	[InlineData("stage11", 11, "walker*3", "walker*3", "#EnterItemTrigger", "#EnterItemTrigger", "#EnterItemTrigger", "#EnterItemTrigger")]
	[InlineData("stage11", 11, "#EnterItemTrigger", "#EnterItemTrigger", "#EnterItemTrigger", "#EnterItemTrigger", "walker*3", "walker*2", "walker")]
	[InlineData("stage8", 8, "@aicraftDebriTriggerEnter", "~230")]
	[InlineData("stage5", 5, "Strike*3", "Strike*3", "Strike*3", "walker*3", "walker*3")]
	[InlineData("stage1_test", 1, "Turret*10", "Strike*2")]
	[InlineData("sceneScript", 1, "ally*3", "Strike*6", "Strike")]
	public void TriggersItemsAndTimersEndTheMission(string scene, int stage, params string[] steps) { Clear(scene, stage, steps); }

	// Stage regions 40 wide, 60 high, 10 deep, their walls (boxes with off-centre colliders) as children; one has no top.
	[Fact]
	public void RegionWallsArePlacedAndScaledFromItsSize()
	{
		var expected = new (string wall, Vector3 pos, Vector3 scale)[] {
			("left", new Vector3(0, 5, 30), new Vector3(1, 10, 60)), ("right", new Vector3(40, 5, 30), new Vector3(1, 10, 60)),
			("top", new Vector3(20, 5, 60), new Vector3(40, 10, 1)), ("bottom", new Vector3(20, 5, 0), new Vector3(40, 10, 1)) };
		foreach (string region in new[] { "Region", "Open" })
		{
			StageRegion r = Add<StageRegion>(region);
			r.width = 40; r.height = 60; r.depth = 10;
			var walls = expected.Where(e => region == "Region" || e.wall != "top").ToArray();
			foreach (var e in walls) Add<BoxCollider>(region + "/" + e.wall).center = new Vector3(0.2f, 0.3f, 0.4f);

			r.UpdateRegion();

			foreach (var e in walls)
			{
				Transform w = r.transform.Find(e.wall);
				Assert.Equal(e.pos, w.localPosition);
				Assert.Equal(e.scale, w.localScale);
				Assert.Equal(new Vector3(0.2f, -0.5f, 0.4f), w.GetComponent<BoxCollider>().center);
			}
		}
	}
}
