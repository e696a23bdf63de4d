/*
 * Plays stage scenes under simulated time and checks what the player sees and what gets saved.
 * Play resets save data, mode, stage number, difficulty and any pending infinity unlock, then
 * registers the scene with its bot settings and loads it, so the stage number can differ from the
 * scene whose rules run. Tests then advance time, remove units with Kill and read HUD and result
 * labels by path, reloading SaveData to check what was written. In stage7 the drop from the
 * aircraft takes about nineteen seconds, so Win and the fail test wait that long before the first
 * wave can be killed.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : GameTest
{
	/// <summary>
	/// Valid only once a stage scene has loaded, so each test reads it after Play.
	/// </summary>
	static BaseStage Stage => BaseStage.instance;

	// Loads a stage with the default machines, in the given mode and difficulty.
	static void Play(string scene, int stage, int bots = 1, int botNum = 21, CommonData.STAGE_TYPE mode = CommonData.STAGE_TYPE.CAMPAIGN, int level = 1)
	{
		SaveData.Instance.Load();
		CommonData.Instance.StageMode = mode;
		SaveData.Instance.CurStage = stage;
		SaveData.Instance.CurDifficultyLevel = level;
		CommonData.Instance.UnlockedInfinityStage = -1;
		StageScene.Register(scene, bots, botNum);
		EngineHost.LoadScene(scene);
	}

	static string Label(string path) => SceneKit.Make(path).GetComponent<UILabel>().text;

	static string Texts(string path) => string.Join(",", SceneKit.Find(path).GetComponentsInChildren<UILabel>().Select(l => l.text));

	/// <summary>
	/// Skips entries that are null or inactive, so units already killed or despawned drop out of
	/// later calls.
	/// </summary>
	static GameObject[] Units(Func<MwEntityInfo, bool> which) =>
		MwEntityInfo.objList.Where(e => e != null && e.gameObject.active && which(e)).Select(e => e.gameObject).ToArray();

	// The player's shot that takes all of a unit's AP.
	static void Kill(GameObject unit)
	{
		// A damage of 1e6 is far above any AP the tests use. The third argument, the player's
		// transform instance ID, credits the kill to the player.
		unit.GetComponent<MwHealth>().OnDamage(1e6f, Vector3.forward, Stage.ControlPlayer.transform.GetInstanceID());
	}

	[Fact]
	public void StageBootsDropsThePlayerAndWingmanFromTheAircraftSpawnsBotsAndShowsObjectives()
	{
		Play("stage7", 7, bots: 3);
		SceneKit.Seconds(3f);
		GameObject player = Stage.ControlPlayer, wingman = Units(e => e.isWingman).Single();
		SMachine m0 = SaveData.Instance.GetMachineDataByIndex(0);
		SaveData.Instance.GetItemDataByInventoryIndex(m0.upperPartIndex, out SItemData upper);
		// The upper part mounted on machine 0 appears under the player's high node, named after
		// the item's prefab.
		Assert.StartsWith(ItemManager.Instance.highSet.dataSet[upper.index].prefabName, player.transform.Find("high").GetChild(0).name);
		Assert.Equal(SaveData.Instance.GetMachineDataByIndex(1).name, wingman.name);
		Vector3 joint1 = SceneKit.Find("aircraft/aircraft1/joint1").transform.position;
		Assert.Equal(joint1.y - 4f, player.transform.position.y, 3);  // hung under the aircraft by its height
		Assert.Equal(SceneKit.Find("aircraft/aircraft1/joint2").transform.position.y - 4f, wingman.transform.position.y, 3);
		// No enemy exists before the drop ends.
		Assert.Empty(Units(e => e.team == 1));

		SceneKit.Seconds(16f);
		Assert.Equal(new Vector3(10, 0, 10), player.transform.position);
		Assert.Equal(0f, wingman.transform.position.y, 3);  // landed (then it follows the player)  // dropped at its spawn, then follows the player
		// Three walkers, matching the bots: 3 passed to Play.
		Assert.Equal(3, Units(e => e.team == 1 && e.name == "walker").Length);
		Assert.True(SceneKit.Find(StageScene.Hud + "HUDPanel").active);
		// Texts joins every label under the list, and the trailing comma comes from a second,
		// empty label.
		Assert.Equal("MISSION07_OBJECTIVE1,", Texts(StageScene.Hud + "Missions/MissionListPanel"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void KillingTheMissionTargetsEndsInSuccessWithGradeRewardsAndRankSavedThenMapSelect()
	{
		Play("stage7", 5, bots: 3, level: 3);  // stage7's rules played as stage 5, which INFINITY 1 needs
		Win();  // three walkers, then the squad of three
		string d = Detail;
		Assert.Equal("S", Label(d + "RankAnchor/RankValue"));
		Assert.Equal("6", Label(d + "ValueAnchor/DestroyedTargets"));
		Assert.Equal("00:23", Label(d + "ValueAnchor/ClearedTime"));  // the clock runs from the stage's start, after the drop
		Assert.Equal("225", Label(d + "CompleteRewardAnchor/CompleteRewardGoldRoot"));  // 120 x 1.25 (hard) x 1.5 (S)
		// 60 base points x 1.25 (hard) x 1.5 (S) = 112.5, shown as 112.
		Assert.Equal("112", Label(d + "CompleteRewardAnchor/CompleteRewardPointsRoot"));
		Assert.Equal("120", Label(d + "DestroyRewardAnchor/DestroyRewardGoldRoot"));  // 6 walkers at 20
		Assert.Empty(EngineHost.Exceptions);
		SaveData.Instance.Load();
		Assert.Equal(300 + 225 + 120, SaveData.Instance.Gold);
		// Completion points plus 60 for six kills at 10 each, the same 10 that the fail test's
		// single kill pays.
		Assert.Equal(112 + 60, SaveData.Instance.Points);
		// The rank is kept only under the difficulty played (3), so easy stays empty.
		Assert.Equal("S", SaveData.Instance.GetStageRank(5, 3));
		Assert.Equal("", SaveData.Instance.GetStageRank(5, 1));
		// Clearing stage 5 sets INFINITY 1 as the unlock that map select announces.
		Assert.Equal(1, CommonData.Instance.UnlockedInfinityStage);

		SceneKit.Seconds(20f);
		Assert.Equal("mapselect", Application.loadedLevelName);
	}

	[Fact]
	public void PlayerDeathInACampaignStageEndsInFailWithDestroyRewardsSaved()
	{
		Play("stage7", 7, bots: 3);
		// One walker is killed after the drop, then the player dies, which fails the mission.
		SceneKit.Seconds(19f);
		Kill(Units(e => e.team == 1)[0]);
		SceneKit.Seconds(1f);
		Kill(Stage.ControlPlayer);
		SceneKit.Seconds(1f);

		string f = StageScene.Result + "MissionFailedResultsFrameRoot/MissionFailedResultsRoot/";
		Assert.Equal("1", Label(f + "ValueAnchor/DestroyedTargets"));
		Assert.Equal("20", Label(f + "DestroyRewardAnchor/DestroyRewardGoldRoot"));
		Assert.Equal("10", Label(f + "DestroyRewardAnchor/DestroyRewardPointsRoot"));
		Assert.Empty(EngineHost.Exceptions);
		SaveData.Instance.Load();
		// 300 default gold plus 20 for the one kill, and the stage stays uncleared.
		Assert.Equal(320, SaveData.Instance.Gold);
		Assert.Equal(10, SaveData.Instance.Points);
		Assert.False(SaveData.Instance.IsClearedStage(7));
		SceneKit.Seconds(20f);
		Assert.Equal("mapselect", Application.loadedLevelName);
	}

	[Fact]
	public void InfinityRunScoresEachKillAndEndsWithTheScoreSavedWhenThePlayerDies()
	{
		// Infinity mode in arena1, where each kill adds 10 to the score once the score ball
		// reaches the counter.
		Play("arena1", 1, bots: 2, botNum: 1030, mode: CommonData.STAGE_TYPE.INFINITY);
		SceneKit.Seconds(3f);
		Kill(Units(e => e.team == 1)[0]);
		SceneKit.Seconds(2f);  // the score ball flies to the counter
		Assert.Equal("10", Label(StageScene.Hud + "Score/ScoreRoot/Value"));
		Kill(Units(e => e.team == 1)[0]);
		SceneKit.Seconds(2f);
		Assert.Equal("20", Label(StageScene.Hud + "Score/ScoreRoot/Value"));

		Kill(Stage.ControlPlayer);
		SceneKit.Seconds(1f);
		Assert.Equal("20", Label(StageScene.Result + "InfinityEndedResultsFrameRoot/InfinityEndedResultsRoot/ScoreAnchor/ScoreValue"));
		Assert.Empty(EngineHost.Exceptions);
		SaveData.Instance.Load();
		// The player's death saves the score of 20 for INFINITY 1. Gold is 300 plus 20 for each of
		// the two kills.
		Assert.Equal(20, SaveData.Instance.GetInfinityScore(1));
		Assert.Equal(340, SaveData.Instance.Gold);
	}

	/// <summary>
	/// Press, wait one frame, release, wait one frame, so the game sees the key go down and up in
	/// separate updates.
	/// </summary>
	static void Key(string key) { EngineHost.SetKey(key, true); SceneKit.Frames(1); EngineHost.SetKey(key, false); SceneKit.Frames(1); }

	[Fact]
	public void PauseMenuOpensResumesShowsOptionsAndHelpAndQuitsToMapSelect()
	{
		Play("stage7", 7);
		SceneKit.Seconds(3f);  // the aircraft cinematic
		GameObject ff = SceneKit.Find(StageScene.Hud + "ButtonsRoot/CinematicButtons/BtnFastForward");
		// Fast-forward runs time at 10x only while the cinematic plays; after it, pressing the
		// button leaves time at 1.
		ff.SendMessage("OnPress", true);
		Assert.Equal(10f, Time.timeScale);
		ff.SendMessage("OnPress", false);
		Assert.Equal(1f, Time.timeScale);
		Key("escape");  // no menu in a cinematic: a notice instead
		Assert.False(UIGameMenu.Instance.IsShow);
		Assert.Equal("MSG_IMPOSSIBLE_TO_BACK", Label(StageScene.Hud + "MessageRoot/Label"));
		SceneKit.Seconds(16f);
		ff.SendMessage("OnPress", true);  // no cinematic now
		Assert.Equal(1f, Time.timeScale);

		UIGameMenu menu = UIGameMenu.Instance;
		Func<string, GameObject> btn = n => MwUtil.FindChildRecursive(menu.transform, n).gameObject;
		// Pausing stops time (timeScale 0), and resuming restores it to 1.
		SceneKit.Click(StageScene.Hud + "MenuRoot/BtnPause");
		Assert.True(menu.IsShow);
		Assert.Equal(0f, Time.timeScale);
		SceneKit.Click(btn("BtnResume"));
		Assert.False(menu.IsShow);
		Assert.Equal(1f, Time.timeScale);

		Key("escape");
		Assert.True(menu.IsShow);
		// Escape closes only the top layer, first options and then help, leaving the menu shown.
		// Help's phone object is destroyed rather than hidden.
		SceneKit.Click(btn("BtnOption"));
		Assert.True(UIOptions.Instance.IsShow);
		Key("escape");
		Assert.False(UIOptions.Instance.IsShow);
		Assert.True(menu.IsShow);
		SceneKit.Click(btn("BtnHelp"));
		Assert.True(menu.IsShowHelp);
		Assert.True(SceneKit.Find("HUD/TutorialRoot/HelpPhone").active);
		Key("escape");
		Assert.False(menu.IsShowHelp);
		Assert.Null(GameObject.Find("HUD/TutorialRoot/HelpPhone"));

		Key("escape");
		SceneKit.Click(btn("BtnQuit"));
		Assert.Empty(EngineHost.Exceptions);
		SceneKit.Seconds(1f);
		Assert.Equal("mapselect", Application.loadedLevelName);
	}

	// Plays stage7's two waves to the end; the player is hit for `hit` of its AP before the last kill.
	static void Win(float hit = 0f)
	{
		// The first 19 s cover the drop, and killing the first wave brings in the squad within 20
		// s. The player takes maxHealth x hit, credited to a squad unit, before the last kills,
		// and one more second lets the results appear.
		SceneKit.Seconds(19f);
		foreach (GameObject bot in Units(e => e.team == 1)) Kill(bot);
		SceneKit.Seconds(20f);
		GameObject[] squad = Units(e => e.team == 1);
		MwHealth health = Stage.ControlPlayer.GetComponent<MwHealth>();
		health.OnDamage(health.maxHealth * hit, Vector3.forward, squad[0].transform.GetInstanceID());
		foreach (GameObject bot in squad) Kill(bot);
		SceneKit.Seconds(1f);
	}

	const string Detail = StageScene.Result + "MissionDetailedResultsFrameRoot/MissionDetailedResultsRoot/";

	[Fact]
	public void HalfAPOnEasyGradesBPaysTheBaseRewardAndKeepsTheBestRankPerDifficulty()
	{
		SaveData.Instance.Load();
		CommonData.Instance.StageMode = CommonData.STAGE_TYPE.CAMPAIGN;
		SaveData.Instance.SetStageRank(7, "C", 1);
		SaveData.Instance.SetStageRank(7, "S", 3);
		SaveData.Instance.Save();
		Play("stage7", 7, bots: 3, level: 1);
		Win(0.5f);  // time 35 + AP 17.5 + kills 35 = 87.5

		Assert.Equal("B", Label(Detail + "RankAnchor/RankValue"));
		Assert.Equal("120", Label(Detail + "CompleteRewardAnchor/CompleteRewardGoldRoot"));
		Assert.Equal("60", Label(Detail + "CompleteRewardAnchor/CompleteRewardPointsRoot"));
		SaveData.Instance.Load();
		// 300 default + 120 completion (the base, as on easy with grade B) + 120 for six kills at
		// 20.
		Assert.Equal(300 + 120 + 120, SaveData.Instance.Gold);
		// B replaces the earlier C on easy, while the S on hard is left untouched.
		Assert.Equal("B", SaveData.Instance.GetStageRank(7, 1));
		Assert.Equal("S", SaveData.Instance.GetStageRank(7, 3));
		SaveData.Instance.SetStageRank(7, "D", 1);  // a worse grade later leaves the best
		Assert.Equal("B", SaveData.Instance.GetStageRank(7, 1));
	}

	[Fact]
	public void FirstClearOfTheLastStageShowsTheEndingBeforeMapSelect()
	{
		// Stage 23 played with stage7's rules; the ending text shows inside the stage scene before
		// map select loads.
		Play("stage7", 23, bots: 3);
		Win();
		SceneKit.Seconds(15f);  // the results, then the ending's text typed out
		Assert.Equal("CAMPAIGN_END", Label(StageScene.Hud + "EndingRoot/Text"));
		Assert.Equal("stage7", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
		SceneKit.Seconds(12f);
		Assert.Equal("mapselect", Application.loadedLevelName);
	}
}
