/*
 * Drives the map-select screen end to end. Open registers a builder that lays out the scene's
 * panels, buttons and stage list by hand, loads the scene and waits a second. The tests then click
 * buttons and read the list, labels and save data. Save data, stage mode and localized texts must
 * be set before Open, because the scene reads them as it starts. M is assigned inside the builder
 * and is the target of every button and the source of the list, so Button and List work only once
 * the scene is loaded.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapSelectTests : GameTest
{
	/// <summary>
	/// Assigned by the scene builder in Open, and null until the mapselect scene has been loaded.
	/// </summary>
	mapselect M;

	// The mapselect scene as its script looks it up: the panels by name, the stage list table
	// (inspector field), the difficulty panels, the tab and main buttons, the loading screen.
	public MapSelectTests() { CommonData.Instance.UnlockedInfinityStage = -1; }  // no unlock left over from another test

	void Open()
	{
		// Both prefabs are made before the builder is registered, so the scene load uses them.
		// List reads each item's StageRank label, which is why that child gets a UILabel.
		GameObject item = SceneKit.Prefab("GUI/TableItems/MapItem", "Frame", "Border", "StageTitle", "StageRank");
		foreach (string n in new[] { "StageTitle", "StageRank" }) item.transform.Find(n).gameObject.AddComponent<UILabel>();
		GameObject loading = SceneKit.Prefab("loading", "Label", "Image", "LoadingGauge");
		loading.transform.Find("Label").gameObject.AddComponent<UILabel>();
		EngineHost.SceneBuilders["mapselect"] = () =>
		{
			SceneKit.Make("UI Root", typeof(UIRoot));
			SceneKit.Make("UI Root/Camera", typeof(Camera)).GetComponent<Camera>().orthographic = true;
			SceneKit.Make("UI Root/TutorialRoot/TeachInfinityTab", typeof(UIPanelAlphaEx)).GetComponent<UIPanelAlphaEx>().alpha = 0f;
			SceneKit.Add<BlockInput>("BlockInput"); SceneKit.Add<FadeScreen>("FadeScreen");
			// Created inactive so that prefabLoadingScreen is already set when the component wakes
			// on SetActive(true).
			var ls = new GameObject("Loading"); ls.SetActive(false);
			ls.AddComponent<UILoadingScreen>().prefabLoadingScreen = loading; ls.SetActive(true);
			foreach (string p in new[] { "MainBtnsRoot/MainBtnsFrame", "SelectMissionRoot/SelectMissionFrame", "StagePreviewRoot/StagePreviewFrame",
				"StageDescRoot/StageDescFrame", "MissionDescRoot/MissionDescFrame", "StagePreviewRoot/PreviewImageBg", "StagePreviewRoot/AnchorLevel",
				"SelectMissionRoot/CampaignLabelsRoot", "SelectMissionRoot/ArenaLabelsRoot", "SelectMissionRoot/InfLabelsRoot" })
				SceneKit.Make("UI Root/Camera/" + p);
			SceneKit.Make("UI Root/Camera/StagePreviewRoot/PreviewImage", typeof(UITexture));
			SceneKit.Make("UI Root/Camera/StageDescRoot/StageDescText", typeof(UILabel));
			SceneKit.Make("UI Root/Camera/MissionDescRoot/MissionDescText", typeof(UILabel));
			foreach (string l in new[] { "Easy", "Normal", "Hard" }) SceneKit.Make("UI Root/Camera/StagePreviewRoot/AnchorLevel/" + l + "Panel/Frame", typeof(UISprite));
			// Kept inactive until every field and button is wired, so the mapselect script wakes
			// with mapListTable and its buttons in place. M must be set here, before the Button
			// calls, because they target M.gameObject.
			var go = new GameObject("mapselect"); go.SetActive(false);
			M = go.AddComponent<mapselect>();
			M.mapListTable = SceneKit.Make("UI Root/Camera/SelectMissionRoot/StageList", typeof(UITable));
			Button("MainBtnsRoot/BtnAchievements", null); Button("MainBtnsRoot/BtnLeaderboard", null);
			Button("MainBtnsRoot/BtnBack", "OnToHangarClick"); Button("StagePreviewRoot/BtnStart", "OnClickStartGame");
			foreach (string l in new[] { "Easy", "Normal", "Hard" }) Button("StagePreviewRoot/AnchorLevel/Btn" + l, "OnClick" + l);
			// The three mode tabs send OnClickCampaign, OnClickArena and OnClickInfinity, and each
			// also gets a UICheckbox.
			foreach (string t in new[] { "Campaign", "Arena", "Inf" }) Button("SelectMissionRoot/Btn" + t, "OnClick" + (t == "Inf" ? "Infinity" : t)).AddComponent<UICheckbox>();
			go.SetActive(true);
		};
		EngineHost.LoadScene("mapselect");
		SceneKit.Seconds(1f);
	}

	/// <summary>
	/// Adds a UIButtonMessage under the camera that calls the named function on M. It returns the
	/// button object so a caller can add more components to it.
	/// </summary>
	GameObject Button(string path, string function)
	{
		var b = SceneKit.Add<UIButtonMessage>("UI Root/Camera/" + path);
		b.target = M.gameObject; b.functionName = function;
		return b.gameObject;
	}

	/// <summary>
	/// Waiting one frame after the click lets the handler's changes appear before the test reads
	/// them.
	/// </summary>
	void Click(string path) { SceneKit.Click("UI Root/Camera/" + path); SceneKit.Frames(1); }

	// The list as shown: "stage:rank" for each item, top to bottom by stage number.
	string List() => string.Join(",", M.mapListTable.GetComponentsInChildren<UIEventListener>().Select(e => e.name.Split(':')[2] + ":"
		+ e.transform.Find("StageRank").GetComponent<UILabel>().text).OrderBy(s => int.Parse(s.Split(':')[0])));

	static string Text(string path) => SceneKit.Find("UI Root/Camera/" + path).GetComponent<UILabel>().text;

	static void Clear(int stage, string rank, int level)
	{
		CommonData.Instance.StageMode = CommonData.STAGE_TYPE.CAMPAIGN;
		SaveData.Instance.SetStageRank(stage, rank, level);
	}

	// Localized texts for the keys a test shows, read as the game reads a language resource.
	void Texts(string lines)
	{
		// Writes the keys as Test.txt in DataPath/res and points the resources folder there only
		// while the language switches. The finally block restores the old folder even if the
		// switch throws, so later resource loads are unaffected.
		string folder = Path.Combine(DataPath, "res"), old = EngineHost.ResourcesFolder;
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "Test.txt"), lines);
		EngineHost.ResourcesFolder = folder;
		try { Localization.instance.currentLanguage = "Test"; } finally { EngineHost.ResourcesFolder = old; }
	}

	[Fact]
	public void ListsClearedStagesPlusOneShowsTheSelectedStageAndStartsItWithATip()
	{
		// Stages 1 and 2 are cleared on easy (level 1) and stage 5 on normal (level 2). They are
		// saved before Open so the scene can read them.
		SaveData.Instance.Load();
		Clear(1, "A", 1); Clear(2, "S", 1); Clear(5, "B", 2);
		SaveData.Instance.Save();
		Texts("MISSION03_OBJECTIVE1 = Destroy the walkers\nMISSION03_OBJECTIVE2 = Escape");
		Open();
		SceneKit.Seconds(2f);  // the descriptions are typed out

		// On easy the list runs to stage 3, one past the last stage cleared on easy; stage 5's
		// rank belongs to normal and does not show here. Stage 3 is selected, and its description
		// key has no text, so the key itself is shown.
		Assert.Equal("1:::A,2:::S,3:", List());
		Assert.Equal("STAGE3_DESC", Text("StageDescRoot/StageDescText"));
		Assert.Equal("Destroy the walkers\nEscape", Text("MissionDescRoot/MissionDescText"));

		// Switching to normal rebuilds the list up to stage 6, one past stage 5. It also saves the
		// difficulty, which a fresh Load reads back as 2.
		Click("StagePreviewRoot/AnchorLevel/BtnNormal");
		Assert.Equal("1:,2:,3:,4:,5:::B,6:", List());
		SaveData.Instance.Load();
		Assert.Equal(2, SaveData.Instance.CurDifficultyLevel);

		EngineHost.SceneBuilders["stage3_low"] = () => SceneKit.Add<stage3>("Stage").enabled = false;  // the low-spec scene holds the stage's script (not run)
		MidRangePhone();
		EngineHost.SetScreen(4000, 3000);  // a screen this device can only fill at low quality
		// Selects the item whose name ends in :3, which is stage 3 in the list.
		SceneKit.Click(M.mapListTable.transform.Cast<Transform>().First(t => t.name.EndsWith(":3")).gameObject);
		Click("StagePreviewRoot/BtnStart");
		SceneKit.Seconds(0.7f);
		Assert.Matches("^TIP_[1-6]$", UILoadingScreen.Instance.Text);  // one of the six tips
		SceneKit.Seconds(0.5f);
		Assert.Equal("stage3_low", Application.loadedLevelName);
		Assert.Equal(3, SaveData.Instance.CurStage);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void InfinityTabShowsScoresOrLocksAndRefusesALockedStage()
	{
		// Stage 5 is cleared on hard and INFINITY 1 holds a score of 420. The infinity tab shows
		// that score and locks stages 2 and 3, and starting the selected stage 3 brings up a
		// limitation message with no scene change.
		SaveData.Instance.Load();
		Clear(5, "C", 3);
		SaveData.Instance.SetInfinityScore(1, 420);
		Open();

		Click("SelectMissionRoot/BtnInf");
		Assert.Equal("1:420,2:::lock,3:::lock", List());
		Click("StagePreviewRoot/BtnStart");  // the last stage, INFINITY 3, needs stage 15
		SceneKit.Seconds(1f);
		Assert.Equal("MSG_INFINITY_MODE_LIMITATION_BODY", SceneKit.Find("UIMessageBoxContainer/MessageBox/Body").GetComponent<UILabel>().text);
		Assert.Equal("mapselect", Application.loadedLevelName);

		// After the message is dismissed, stage 1 is selected; its requirement is met, so starting
		// it loads arena1 and records it as the current stage.
		SceneKit.Answer(true);
		SceneKit.Click(M.mapListTable.transform.Cast<Transform>().First(t => t.name.EndsWith(":1")).gameObject);
		Click("StagePreviewRoot/BtnStart");  // INFINITY 1 needs stage 5, cleared on hard
		SceneKit.Seconds(2f);
		Assert.Equal("arena1", Application.loadedLevelName);
		Assert.Equal(1, SaveData.Instance.CurStage);
	}

	[Fact]
	public void BackGoesToTheHangar()
	{
		SaveData.Instance.Load();
		Open();
		Click("MainBtnsRoot/BtnBack");
		SceneKit.Seconds(1f);
		Assert.Equal("hangar", Application.loadedLevelName);
	}

	[Fact]
	public void ANewlyUnlockedInfinityStageIsAnnouncedOnceAndItsTabTaught()
	{
		// An unlocked infinity stage set before Open is announced in a message box, with the key's
		// {0} filled in as INFINITY 1. Answering resets it to -1 so it is not announced again, and
		// the tutorial panel, built at alpha 0, fades in to 1 within two seconds.
		SaveData.Instance.Load();
		CommonData.Instance.StageMode = CommonData.STAGE_TYPE.CAMPAIGN;
		CommonData.Instance.UnlockedInfinityStage = 1;
		Texts("MSG_INFINITY_MODE_UNLOCKED_BODY = {0} is open");
		Open();
		Assert.Equal("INFINITY 1 is open", SceneKit.Find("UIMessageBoxContainer/MessageBox/Body").GetComponent<UILabel>().text);
		SceneKit.Answer(true);
		Assert.Equal(-1, CommonData.Instance.UnlockedInfinityStage);
		SceneKit.Seconds(2f);
		Assert.Equal(1f, SceneKit.Make("UI Root/TutorialRoot/TeachInfinityTab").GetComponent<UIPanelAlphaEx>().alpha, 2);
		Assert.Empty(EngineHost.Exceptions);
	}
}
