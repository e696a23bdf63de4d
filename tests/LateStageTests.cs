/*
 * Plays stage13 to stage23 in built scenes and checks each stage's mission logic. The tests drive
 * each stage with Kill, Kills, Shoot, Seconds and WalkTo. They check which kills, pickups or waits
 * move the objectives on, which count for nothing, and that the stage ends only at the last
 * required step. Stage takes the stage name, its number and a lambda that builds the scene; for
 * stage14 and stage18 it also takes a lambda that fills the stage object's spawner fields. Most
 * tests assert Open, no rank saved, just before the final step and Won just after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;
using static StageScene;

// The rules of stage13 to stage23 (and stage16_2): the kills a mission counts, driven to MissionSuccess.
public class LateStageTests : GameTest
{
	// Count of the living units of that name are shot down (MwHealth.OnDamage), as the player's fire would.
	static void Shoot(string name, int count)
	{
		// ToList fixes the chosen units before the first OnDamage, so damage dealt during the loop
		// can't change which units the query yields.
		foreach (var h in UnityEngine.Object.FindObjectsOfType(typeof(MwHealth)).Cast<MwHealth>().Where(h => h.name.StartsWith(name) && h.curHealth > 0).Take(count).ToList())
			h.OnDamage(1e6f, Vector3.zero, -1);
		Frames(1);
	}

	/// <summary>
	/// Matches by prefix, so Alive("walker") also counts units named walker_last.
	/// </summary>
	static int Alive(string name) { return UnityEngine.Object.FindObjectsOfType(typeof(MwHealth)).Cast<MwHealth>().Count(h => h.name.StartsWith(name) && h.curHealth > 0); }

	// The texts of the labels of that name on screen.
	internal static string[] Labels(string name) { return UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Where(l => l.name == name).Select(l => l.text).ToArray(); }

	/// <summary>
	/// Single throws unless exactly one LabelName has that text, so a duplicated objective row
	/// fails the test.
	/// </summary>
	static UILabel Line(string text) { return UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Single(l => l.name == "LabelName" && l.text == text); }

	static string Rank() { return Find(Res + "MissionDetailedResultsRoot/RankAnchor/RankValue").GetComponent<UILabel>().text; }

	// The stage's rank is on the results panel and saved (won), or nothing is saved yet (open).
	static void Won(int stage)
	{
		// Both checks are needed: a rank shown on the results panel but not saved, or saved
		// differently, fails.
		Assert.NotEqual("", Rank());
		Assert.Equal(Rank(), SaveData.Instance.GetStageRank(stage));
	}

	static void Open(int stage) { Assert.Equal("", SaveData.Instance.GetStageRank(stage)); }

	[Fact]
	public void Stage23EndsAtTheEighteenthEnemyKill()
	{
		Stage("stage23", 23);
		Seconds(3);
		// 17 enemy kills and the mate kill leave the stage open; DestroyedTargets reads 18 after
		// the last, so the mate isn't counted.
		Kills("enemy", 17);
		Kill("mate", 0);
		Seconds(1);
		Open(23);
		Kill("enemy");
		Seconds(4);
		Assert.Equal("18", Find(Res + "MissionDetailedResultsRoot/ValueAnchor/DestroyedTargets").GetComponent<UILabel>().text);
		Won(23);
	}

	[Fact]
	public void Stage22EndsAfterTwoShipsAndTheSquadsFourWalkers()
	{
		Stage("stage22", 22, () => Squad("SquadSpawner", 21, 21));
		Seconds(17);
		Kills("walker", 4);
		Kill("FlyShipMedium");
		Seconds(16);
		Assert.Equal(0, Alive("walker"));
		Kill("FlyShipMedium");
		Seconds(16);
		Assert.Equal(2, Alive("walker"));
		Kills("walker", 3);
		Seconds(1);
		Open(22);
		Kill("walker");
		Seconds(1);
		Won(22);
	}

	[Fact]
	public void Stage21FollowsItsEscortThenEndsAfterTwoWalkerTrios()
	{
		Stage("stage21", 21, () =>
		{
			Add<CameraPathBezierAnimator>("StartEventCameraPath");
			Add<CameraPathBezierAnimator>("FollowEnemyCameraPath2");
			var escort = Add<BotSpawner>("BotSpawner2");
			escort.botNum = 21; escort.team = 1;
			Squad("SquadSpawner", 21, 21);
		});
		Seconds(35);
		Kills("walker", 3);
		Seconds(16);
		Kills("walker", 2);
		Seconds(1);
		Open(21);
		Kill("walker");
		Seconds(1);
		Won(21);
	}

	[Fact]
	public void Stage20EndsAtTheFourthBoxWhateverTheWalkers()
	{
		Stage("stage20", 20, () => Squad("SquadSpawner", 21, 21));
		Seconds(17);
		// Walker kills change nothing here: after three boxes and six walkers only the first
		// objective's abbreviated label is left, and the fourth box alone ends the stage.
		Kills("Box", 3);
		Kills("walker", 6);
		Seconds(16);
		Assert.Equal(new[] { "MISSION20_OBJECTIVE1ABR" }, Labels("LabelName"));
		Kills("walker", 3);
		Seconds(1);
		Open(20);
		Kill("Box");
		Seconds(1);
		Won(20);
	}

	[Fact]
	public void Stage19EndsAfterFourWalkersAndThreeOfTheSquad()
	{
		Stage("stage19", 19, () => Squad("SquadSpawner", 21, 21));
		Seconds(17);
		Assert.Equal(new[] { "MISSION19_OBJECTIVE1" }, Labels("LabelName"));
		Kills("walker", 4);
		Seconds(16);
		// Labels come in FindObjectsOfType order, hence the sort; the first objective's name has
		// turned grey, red at 0.5, once the second is listed.
		Assert.Equal(new[] { "MISSION19_OBJECTIVE1", "MISSION19_OBJECTIVE2" }, Labels("LabelName").OrderBy(t => t));
		Assert.Equal(0.5f, Line("MISSION19_OBJECTIVE1").color.r);
		Kills("walker", 2);
		Seconds(1);
		Open(19);
		Kill("walker");
		Seconds(1);
		Won(19);
	}

	// Three prefab spawners (Wave1-3) of one tower each.
	static PrefabSpawner[] Waves()
	{
		var tower = Prefab("tower");
		// The tower template carries an empty startGimicList, destroyEffLevel -1 and a collider.
		tower.AddComponent<MwEntityInfo>().startGimicList = new List<StartGimic>(); tower.AddComponent<MwHealth>().destroyEffLevel = -1; tower.AddComponent<BoxCollider>();
		// Wave i gets a spawn point p at x = 10·i, so the towers' x positions tell which waves
		// have spawned: 10, 20, 30.
		return new[] { 1, 2, 3 }.Select(i => { Make("Wave" + i + "/p").transform.position = new Vector3(10 * i, 0, 0); var w = Add<PrefabSpawner>("Wave" + i); w.team = 1; w.prefabList = new[] { tower }; return w; }).ToArray();
	}

	// Stage18's scene: the timer, three waves (two towers in the first), the walker squad, the mates' aircraft and the last squad.
	static void Stage18()
	{
		PrefabSpawner[] waves = null;
		// The second lambda receives the stage object and hands it the three waves and the walker
		// squad spawner.
		Stage("stage18", 18, () =>
		{
			Make("Timer/TimerRoot", typeof(UIPanelAlphaEx));
			Add<UITimer>("Timer").timerLabel = Add<UILabel>("Timer/TimerRoot/Label");
			waves = Waves();
			// Wave1 gets a second point q and lists its tower twice, so the first wave is two
			// towers.
			Make("Wave1/q");
			waves[0].prefabList = new[] { waves[0].prefabList[0], waves[0].prefabList[0] };
			Squad("SquadSpawner", 21);
			Squad("SquadSpawner_team", 41).team = 0;
			Squad("SquadSpawnerLast", 185, 186, 187);
			Aircraft("aircraftBot", "AircraftBotPath");
		}, s => { var st = (stage18)s; st.prefabSpawner1 = waves[0]; st.prefabSpawner2 = waves[1]; st.prefabSpawner3 = waves[2]; st.squadSpawner = GameObject.Find("SquadSpawner").GetComponent<SquadSpawner>(); });
	}

	[Fact]
	public void Stage18HoldsFourMinutesThenEndsWhenTheLastThreeFall()
	{
		Stage18();
		Seconds(30);
		Assert.Equal("03:51", Find("Timer/TimerRoot/Label").GetComponent<UILabel>().text);
		Kills("last", 3);
		Seconds(265);
		// After the long wait patrol1 is on team 0.
		Assert.Equal(0, GameObject.Find("patrol1").GetComponent<MwEntityInfo>().team);
		Shoot("walker_last", 2);
		Seconds(5);
		Open(18);
		Shoot("walker_last", 1);
		Seconds(4);
		Won(18);
	}

	[Fact]
	public void Stage16EndsWhenThePlayerPicksUpTheFourthItem()
	{
		var items = new List<GameObject>();
		Stage("stage16", 16, () =>
		{
			Squad("SquadSpawner", 21, 21);
			for (int i = 1; i <= 4; i++) items.Add(Trigger<itemTrigger>("Item" + i, 100 * i, "stage16", "EnterItemTrigger"));
		});
		Seconds(17);
		Kills("walker", 4);
		Seconds(16);
		Kills("walker", 3);
		for (int i = 1; i <= 3; i++) WalkTo(100 * i);
		// The item at 300 is walked to again; the counter still reads 3/4, so a revisit isn't
		// counted, and picked items are deactivated.
		WalkTo(300);
		Open(16);
		Assert.False(items[0].activeSelf);
		Assert.Contains("3/4", Labels("LabelCounter"));
		WalkTo(400);
		Won(16);
	}

	[Fact]
	public void Stage17EndsAfterFourWalkersAndThreeOfTheSquad()
	{
		Stage("stage17", 17, () => Squad("SquadSpawner", 21, 21));
		Seconds(17);
		Kills("walker", 3);
		// The two Strike kills don't count towards the first four walkers: the stage still needs
		// the fourth walker kill.
		Kills("Strike", 2);
		Seconds(16);
		Open(17);
		Kill("walker");
		Seconds(16);
		Kills("walker", 2);
		Seconds(1);
		Open(17);
		Kill("walker");
		Seconds(1);
		Won(17);
	}

	[Fact]
	public void Stage16_2EndsAfterFourWalkersAndThreeOfTheSquad()
	{
		Stage("stage16_2", 16, () => Squad("SquadSpawner", 21, 21));
		Seconds(17);
		Kills("walker", 4);
		Seconds(16);
		Kills("walker", 2);
		Seconds(1);
		Open(16);
		Kill("walker");
		Seconds(1);
		Won(16);
	}

	[Fact]
	public void Stage15BringsReinforcementsWhenTwoMatesFallAndEndsAfterTenWalkers()
	{
		Stage("stage15", 15, () =>
		{
			Squad("SquadSpawner", 21, 21);
			Squad("SquadSpawner_team", 41, 42).team = 0;
			Aircraft("aircraftBot", "AircraftBotPath");
		});
		Seconds(17);
		// Losing team_mech alone brings nothing; after team_mech2, patrol1 appears on team 0 with
		// its MechAI enabled.
		Kill("team_mech", 0);
		Seconds(20);
		Assert.Null(GameObject.Find("patrol1"));
		Kill("team_mech2", 0);
		Seconds(20);
		var mate = GameObject.Find("patrol1");
		Assert.Equal(0, mate.GetComponent<MwEntityInfo>().team);
		Assert.True(mate.GetComponent<MechAI>().enabled);
		Kills("walker", 4);
		Seconds(16);
		Kills("walker", 5);
		Seconds(1);
		Open(15);
		Kill("walker");
		Seconds(1);
		Won(15);
	}

	[Fact]
	public void Stage13IgnoresOwnLossesAndEndsAfterFiveWalkersAndThreeOfTheSquad()
	{
		Stage("stage13", 13, () => Squad("SquadSpawner", 21, 21));
		Seconds(17);
		// Kill("walker", 0) counts for nothing: 4 + 1 walkers, then 2 + 1 of the squad, are still
		// needed.
		Kill("walker", 0);
		Kills("walker", 4);
		Seconds(16);
		Open(13);
		Kill("walker");
		Seconds(16);
		Kills("walker", 2);
		Seconds(1);
		Open(13);
		Kill("walker");
		Seconds(1);
		Won(13);
	}

	// Stage14's scene: three waves, two walker squads and the spot where the player takes a new machine.
	static void Stage14()
	{
		PrefabSpawner[] waves = null;
		Stage("stage14", 14, () =>
		{
			Add<CameraPathBezierAnimator>("StartEventCameraPath");
			waves = Waves();
			Squad("SquadSpawner", 21, 21);
			Squad("SquadSpawner2", 21, 21);
			Make("NewSpawnPoint").transform.position = new Vector3(50, 0, 0);
		}, s => { var st = (stage14)s; st.prefabSpawner1 = waves[0]; st.prefabSpawner2 = waves[1]; st.prefabSpawner3 = waves[2]; });
	}

	[Fact]
	public void Stage14SendsThreeWavesThenAWalkerSquadAndEndsAfterTheSecondSquad()
	{
		Stage14();
		Seconds(14);
		// Lists the towers' x positions in order; no tower is shot in this test, so each new wave
		// adds its x to the list.
		string Towers() => string.Join(" ", UnityEngine.Object.FindObjectsOfType(typeof(MwHealth)).Where(h => h.name.StartsWith("tower")).Select(h => ((MwHealth)h).transform.position.x).OrderBy(x => x));
		Assert.Equal("10", Towers());
		// Three bot kills bring wave 2, the mate kill and two more bots change nothing, and the
		// sixth bot brings wave 3.
		Kills("bot", 3);
		Kill("mate", 0);
		Assert.Equal("10 20", Towers());
		Kills("bot", 2);
		Assert.Equal("10 20", Towers());
		Kill("bot");
		Assert.Equal("10 20 30", Towers());
		Kills("bot", 3);
		Seconds(2);
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(MwEntityInfo)).Count(e => e.name == "walker"));
		Kill("walker");
		Seconds(10);
		var player = BaseStage.instance.ControlPlayer;
		// Ten seconds after the first walker falls, the player is in the new machine at
		// NewSpawnPoint's x 50 and no longer immortal.
		Assert.Equal(50, player.transform.position.x);
		Assert.False(player.GetComponent<MwHealth>().isImmortal);
		Kills("walker", 2);
		Seconds(16);
		Kills("walker", 2);
		Seconds(1);
		Open(14);
		Kill("walker");
		Seconds(1);
		Won(14);
	}

	[Fact]
	public void Stage18SendsTheNextWaveWhenMoreThanHalfOfOneFalls()
	{
		Stage18();
		Seconds(17);
		// The first wave has two towers; one shot down is only half, so the next wave doesn't come
		// yet.
		Assert.Equal(2, Alive("tower"));
		Shoot("tower", 1);
		Seconds(1);
		Assert.Equal(1, Alive("tower"));
		Shoot("tower", 1);
		Seconds(1);
		Assert.Equal(1, Alive("tower"));
		Assert.Equal(1, Alive("walker"));
		Shoot("tower", 1);
		Seconds(1);
		Shoot("tower", 1);
		Seconds(1);
		// Four towers shot in all, yet two are alive again and one walker is still there.
		Assert.Equal(2, Alive("tower"));
		Assert.Equal(1, Alive("walker"));
	}

	[Fact]
	public void Stage14GivesNoNewMachineToAPlayerShotDown()
	{
		Stage14();
		Seconds(14);
		Kills("bot", 9);
		Seconds(2);
		var health = BaseStage.instance.ControlPlayer.GetComponent<MwHealth>();
		// The death delay is fixed at 2 s, inside the 10 s waited before the check.
		health.minDeathDelay = health.maxDeathDelay = 2;
		health.OnDamage(1e6f, Vector3.zero, -1);
		Kill("walker");
		Seconds(10);
		// == null rather than Assert.Null: Unity's overloaded == reports a destroyed object as
		// null, while Assert.Null only sees a null reference.
		Assert.True(BaseStage.instance.ControlPlayer == null);
	}
}
