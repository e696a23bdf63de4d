/*
 * Checks stage triggers inside a stage scene assembled by the StageScene helpers. Each test lays
 * out a camera path, a spawner and one or more triggers, runs the stage's opening by stepping
 * seconds, and then moves the player or an enemy onto a trigger. A trigger deactivates once it
 * fires, so its active state shows whether it was set off.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;
using static StageScene;

// The triggers a stage lays out: the player walking in starts the stage's event, once.
public class TriggerTests : GameTest
{
	[Fact]
	public void StageTriggerEndsStage14WhenThePlayerReachesTheEscape()
	{
		GameObject escape = null;
		Stage("stage14", 14, () =>
		{
			Add<CameraPathBezierAnimator>("StartEventCameraPath");
			var wave = Add<PrefabSpawner>("Wave");
			wave.prefabList = new GameObject[0];
			escape = Trigger<stageTrigger>("Escape", 100, "stage14", "OnEscapeEnter");
		}, s => { var st = (stage14)s; st.prefabSpawner1 = st.prefabSpawner2 = st.prefabSpawner3 = GameObject.Find("Wave").GetComponent<PrefabSpawner>(); });
		// Fourteen seconds take the stage past its opening, with the escape trigger live.
		Seconds(14);
		Assert.True(escape.activeSelf);
		WalkTo(100);
		Assert.False(escape.activeSelf);
		Seconds(1);
		// One second after the escape, a rank has been recorded for stage 14, so the stage has
		// ended.
		Assert.NotEqual("", SaveData.Instance.GetStageRank(14));
	}

	[Fact]
	public void Stage2TriggerStartsTheMissileEventThatBringsTheFirstBots()
	{
		GameObject gate = null;
		Stage("stage2", 2, () =>
		{
			Add<CameraPathBezierAnimator>("MissileCameraPath");
			var b = Add<BotSpawner>("BotSpawner1");
			b.botNum = 41; b.team = 1;
			gate = Trigger<stage2Trigger>("Gate", 100, null, null);
		}, s => s.gameObject.name = "GameSceneLogic2");
		Seconds(17);
		// Before the gate is reached, no patrol bot exists. Ten seconds after the missile event
		// starts, patrol1 has spawned.
		Assert.Null(GameObject.Find("patrol1"));
		WalkTo(100);
		Assert.False(gate.activeSelf);
		Seconds(10);
		Assert.NotNull(GameObject.Find("patrol1"));
	}

	[Fact]
	public void TriggersLetEnemiesPass()
	{
		GameObject[] gates = null;
		Stage("stage2", 2, () =>
		{
			Add<CameraPathBezierAnimator>("MissileCameraPath");
			var b = Add<BotSpawner>("BotSpawner3");
			b.botNum = 41; b.team = 1;
			gates = new[] { Trigger<stageTrigger>("Escape", 100, "GameSceneLogic2", "OnTriggerEnter"), Trigger<itemTrigger>("Item", 200, "GameSceneLogic2", "OnTriggerEnter"), Trigger<stage2Trigger>("Gate", 300, null, null) };
		}, s => s.gameObject.name = "GameSceneLogic2");
		Seconds(17);
		var enemy = GameObject.Find("patrol1");
		foreach (var g in gates)
		{
			// The enemy is placed one unit above each trigger for two frames, which is long enough
			// for a touch to register.
			enemy.transform.position = g.transform.position + Vector3.up;
			Frames(2);
		}
		Assert.All(gates, g => Assert.True(g.activeSelf));
	}
}
