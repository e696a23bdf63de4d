/*
 * Stands up the title scene "main" and its backdrop "main3d" from code through
 * EngineHost.SceneBuilders, loads "main", and wires the title buttons to the scene script. The
 * tests then step frames and seconds and assert on the boot, the logo, the loading screen, the
 * fade-in, the menu panels, the play flow and the back key. StartTitle must register both builders
 * before the scene loads, because the title loads main3d under itself. ShowTitle waits until the
 * buttons have faded in.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
	// What the "main" scene holds: the UI root and camera, the fade, the loading screen, the logo, the title and its menus.
	static void BuildTitle()
	{
		SceneKit.Add<UIRoot>("UI Root");
		// The UI camera is made orthographic, as the NGUI root camera is.
		SceneKit.Add<Camera>("UI Root/Camera").orthographic = true;
		SceneKit.Add<FadeScreen>("UI Root/Fade");
		SceneKit.Add<BlockInput>("UI Root/Block");
		GameObject loading = SceneKit.Prefab("GUI/LoadingScreen", "LoadingGauge", "Label");
		loading.transform.Find("LoadingGauge").gameObject.AddComponent<UISprite>();
		loading.transform.Find("Label").gameObject.AddComponent<UILabel>();
		Wired<UILoadingScreen>("UI Root/Camera/Loading", c => c.prefabLoadingScreen = loading);
		SceneKit.Make("UI Root/Camera/MeltetoRoot");
		string btns = "UI Root/Camera/MainRoot/MainBtnsRoot/";
		// The button root starts fully transparent so the boot test can watch it fade up to an
		// alpha of 1.
		SceneKit.Add<UIPanelAlpha>(btns.TrimEnd('/')).alpha = 0f;
		// Play starts at -100 and Store at -200. The boot test expects Store to be removed and
		// Play moved into its slot at -200.
		SceneKit.Make(btns + "MainBtnPlay").transform.localPosition = new Vector3(0, -100, 0);
		SceneKit.Make(btns + "MainBtnStore").transform.localPosition = new Vector3(0, -200, 0);
		SceneKit.Make(btns + "MainBtnBuyFull");
		SceneKit.Make(btns + "MainBtnOptions");
		SceneKit.Make(btns + "MainBtnCredits");
		SceneKit.Make(btns + "MainBtnMoreGames");
		SceneKit.Add<UISprite>(btns + "MainBtnGameCenter/Background/Icon");
		SceneKit.Add<UILabel>(btns + "MainBtnGameCenter/Label").text = "Game Center";
		SceneKit.Add<UITexture>("UI Root/Camera/MainRoot/TitleImage");
		SceneKit.Make("UI Root/Camera/MainRoot/TapToContinue");

		GameObject options = SceneKit.Prefab("GUI/Options", "BtnControls", "BtnAudio", "BtnDisplay", "BtnOK", "BtnCancel", "BtnRateMW3",
			"SaveRoot/BtnCloudSave", "SaveRoot/BtnEraseSave", "CategoryAudio/MusicRoot/Slider", "CategoryAudio/SFXRoot/Slider",
			"CategoryControls/AimSenRoot/Slider", "CategoryControls/StickRoot/Slider", "CategoryControls/LookRoot/Checkbox",
			"CategoryDisplay/EnemyAPSideRoot/CheckboxL", "CategoryDisplay/EnemyAPSideRoot/CheckboxR",
			"CategoryDisplay/EnemyAPSideRoot/CheckboxT", "CategoryDisplay/EnemyAPSideRoot/CheckboxB");
		// The true argument makes the search include inactive children, so every slider and
		// checkbox gets its component.
		foreach (Transform t in options.GetComponentsInChildren<Transform>(true))
		{
			if (t.name == "Slider") t.gameObject.AddComponent<UISlider>();
			// Sliders fall through here as well, because only names starting with "Checkbox" go
			// on.
			if (!t.name.StartsWith("Checkbox")) continue;
			UICheckbox checkbox = t.gameObject.AddComponent<UICheckbox>();
			// Only CheckboxR starts checked. The Look checkbox starts unchecked.
			checkbox.isChecked = t.name == "CheckboxR";
			// The four side checkboxes share a radioButtonRoot, so NGUI keeps only one of them
			// checked at a time.
			if (t.parent.name == "EnemyAPSideRoot") checkbox.radioButtonRoot = t.parent;
		}
		Wired<UIOptions>("UI Root/Camera/Options", c => c.prefabOptions = options);

		GameObject cloud = SceneKit.Prefab("GUI/CloudSave", "BtnSaveToCloud", "BtnLoadFromCloud", "BtnEraseLocal", "BtnClose", "LabelTime/Label");
		cloud.transform.Find("LabelTime/Label").gameObject.AddComponent<UILabel>();
		Wired<UICloudSave>("UI Root/Camera/CloudSave", c => c.prefabCloudSave = cloud);

		GameObject box = SceneKit.Prefab("GUI/TextBox", "TextRoot", "Frame");
		box.AddComponent<UIPanelAlphaEx>();
		// The frame's depth is 4. The credits test expects text lines at depth 5, one above it.
		box.transform.Find("Frame").gameObject.AddComponent<UISprite>().depth = 4;
		Wired<UITextBox>("UI Root/Camera/TextBox", c => c.prefabTextBox = box);
	}

	// A component whose inspector fields are set before it wakes, as a scene's are.
	static T Wired<T>(string path, System.Action<T> set) where T : Component
	{
		GameObject go = SceneKit.Make(path);
		// On an inactive object, Unity defers Awake for an added component until activation, so
		// the field set by the callback is already in place when it runs.
		go.SetActive(false);
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	// What "main3d" holds for its script: the cameras, the start camera path and the effect quality.
	static void BuildBackdrop()
	{
		GameObject impacts = SceneKit.Make("Impacts");
		impacts.SetActive(false); // its effect table needs physic material assets: the quality alone is set
		// The instance is assigned by hand because the inactive object never runs its own Awake.
		MaterialImpactManager.Instance = impacts.AddComponent<MaterialImpactManager>();
		GameObject cam = SceneKit.Make("Main Camera", typeof(Camera));
		// The MainCamera tag is what lets Camera.main find this camera.
		cam.tag = "MainCamera";
		SceneKit.Make("PathCamera", typeof(Camera));
		SceneKit.Make("StartEventCameraPath", typeof(CameraPathBezierAnimator));
	}

	// Loads "main" with its buttons sending to the scene script, as the scene's UIButtonMessages do.
	// Also the entry of OptionsTests and CloudSaveTests: the options and cloud panels are reached from the title.
	internal static main StartTitle(bool firstRun)
	{
		// The builders are registered before LoadScene, since loading "main" builds it at once and
		// loads "main3d" later.
		EngineHost.SceneBuilders["main"] = BuildTitle;
		EngineHost.SceneBuilders["main3d"] = BuildBackdrop;
		CommonData.Instance.ShowLogo = firstRun;
		EngineHost.LoadScene("main");
		main title = (main)Object.FindObjectOfType(typeof(main));
		// The entries are pairs of button object name and message name, read two at a time by the
		// loop below.
		string[] wiring = { "TapToContinue", "OnClickTapToContinue", "MainBtnPlay", "OnClickToHangar", "MainBtnOptions", "OnClickOptions",
			"MainBtnCredits", "OnClickShowCredits", "MainBtnGameCenter", "OnClickGameCenter", "MainBtnMoreGames", "OnClickToShowMoreGames" };
		for (int i = 0; i < wiring.Length; i += 2)
		{
			var msg = GameObject.Find(wiring[i]).AddComponent<UIButtonMessage>();
			msg.target = title.gameObject;
			msg.functionName = wiring[i + 1];
		}
		return title;
	}

	// The title with its buttons shown, as after the fade.
	internal static main ShowTitle()
	{
		main title = StartTitle(false);
		// Four seconds without the logo is enough for the title and its buttons to have faded in.
		SceneKit.Seconds(4f);
		return title;
	}

	// The boot, the logo, main3d under the loading screen, the title fading in and tap to continue.
	[Fact]
	public void TitleBootShowsLogoLoadsBackdropAndFadesTheTitleIn()
	{
		// The 999 gold is set before the boot. The check later that gold is 300 shows the boot
		// reloads the save over it.
		SaveData.Instance.Gold = 999;
		main title = StartTitle(true);
		UILabel gcLabel = GameObject.Find("MainBtnGameCenter/Label").GetComponent<UILabel>();
		UISprite gcIcon = GameObject.Find("Icon").GetComponent<UISprite>();
		GameObject logo = GameObject.Find("MeltetoRoot"), mainRoot = GameObject.Find("MainRoot"), tap = GameObject.Find("TapToContinue");
		GameObject play = GameObject.Find("MainBtnPlay"), gauge = MwUtil.FindChildRecursive(GameObject.Find("Loading").transform, "LoadingGauge").gameObject;
		UIPanelAlpha buttons = GameObject.Find("MainBtnsRoot").GetComponent<UIPanelAlpha>();
		UITexture titleImage = GameObject.Find("TitleImage").GetComponent<UITexture>();
		SceneKit.Frames(1);

		Assert.NotNull(GameObject.Find("__SaveData"));
		Assert.NotNull(GameObject.Find("__SocialManager"));
		Assert.Equal(300, SaveData.Instance.Gold);
		Assert.Null(GameObject.Find("MainBtnStore"));
		Assert.Null(GameObject.Find("MainBtnBuyFull"));
		// Play takes the -200 slot that Store left.
		Assert.Equal(new Vector3(0, -200, 0), play.transform.localPosition);
		Assert.Equal("Achievements", gcLabel.text);
		Assert.Equal("icon_gamecenter_google", gcIcon.spriteName);
		Assert.True(logo.activeSelf);
		Assert.False(mainRoot.activeSelf);
		Assert.False(CommonData.Instance.ShowLogo);
		// Cloud availability is set here and checked later: by 4.1 seconds the boot has cleared
		// it.
		CommonData.Instance.IsCloudAvailable = true;

		SceneKit.Seconds(4.1f);
		Assert.False(CommonData.Instance.IsCloudAvailable);
		Assert.Null(Object.FindObjectOfType(typeof(main3D)));
		SceneKit.Frames(2);
		Assert.True(gauge.active);
		// The gauge scale is measured against a full width of 960, so loading must be between a
		// quarter and 95% done, neither empty nor finished.
		Assert.InRange(gauge.transform.localScale.x, 0.25f * 960, 0.95f * 960);
		SceneKit.Frames(4);
		Assert.NotNull(Object.FindObjectOfType(typeof(main3D)));
		// main3d is loaded on top of "main", so the loaded level name stays "main".
		Assert.Equal("main", Application.loadedLevelName);
		Assert.False(UILoadingScreen.Instance.IsShow);
		Assert.False(logo.activeSelf);

		SceneKit.Seconds(2f);
		Assert.True(mainRoot.activeSelf);
		// Two seconds after the backdrop loads, the title image is partway through its fade. After
		// 1.5 more seconds it is fully opaque and tap-to-continue shows.
		Assert.InRange(titleImage.color.a, 0.01f, 0.99f);
		Assert.False(tap.activeSelf);
		SceneKit.Seconds(1.5f);
		Assert.Equal(1f, titleImage.color.a, 3);
		Assert.True(tap.activeSelf);

		SceneKit.Click(tap);
		SceneKit.Seconds(1f);
		Assert.False(tap.activeSelf);
		// After the tap, the title image rests at a quarter of a 640 height: 640 / 4 = 160.
		Assert.Equal(640 / 4f, titleImage.transform.localPosition.y, 1);
		Assert.Equal(1f, buttons.alpha, 3);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The scene main3d loads under the title (no logo on a later visit) and runs its opening: path camera, music, cinema mode.
	[Fact]
	public void BackdropLoadsUnderTheTitleAndPlaysItsOpening()
	{
		Options.Instance.MusicVolume = 0.4f;
		StartTitle(false);
		SceneKit.Frames(6);
		var backdrop = (main3D)Object.FindObjectOfType(typeof(main3D));
		Assert.NotNull(backdrop);
		Assert.Equal("main", Application.loadedLevelName);
		SceneKit.Seconds(3f);

		Assert.True(backdrop.IsCinemaMode);
		Assert.True(AudioController.IsPlaying("mainBGM"));
		// The music volume set in the options before the start is applied to the Music category.
		Assert.Equal(0.4f, AudioController.GetCategoryVolume("Music"));
		Assert.True(GameObject.Find("PathCamera").GetComponent<Camera>().enabled);
		Assert.False(GameObject.Find("Main Camera").GetComponent<Camera>().enabled);
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Empty(EngineHost.Exceptions);
	}

	static void Back()
	{
		// The key is held for one frame and released for one, so each call is a single press.
		EngineHost.SetKey("escape", true);
		SceneKit.Frames(1);
		EngineHost.SetKey("escape", false);
		SceneKit.Frames(1);
	}

	static string BoxText(string part) { return SceneKit.Find("UIMessageBoxContainer/MessageBox/" + part).GetComponent<UILabel>().text; }

	// Play loads the profile, sets the quality from the device check and loads the hangar behind the loading screen.
	[Fact]
	public void PlayLoadsTheProfileSetsQualityAndLoadsTheHangar()
	{
		MidRangePhone();
		ShowTitle();
		SceneKit.Click("MainBtnPlay");
		SceneKit.Frames(1);
		// Play has loaded the profile, with two machines, and written the first save file to disk.
		Assert.Equal(2, SaveData.Instance.MachineCount);
		Assert.True(File.Exists(Path.Combine(DataPath, "save0")));
		Assert.True(GameObject.Find("CL Screen Fade").active);

		// After the 0.4 second fade the loading screen is up. Four more frames finish loading the
		// hangar, which replaces the title.
		SceneKit.Seconds(0.4f);
		SceneKit.Frames(2);
		// The mid-range phone set up above is expected to get the Fast quality level.
		Assert.Contains("Set QualitySetting  = Fast", EngineHost.Log);
		Assert.True(UILoadingScreen.Instance.IsShow);
		Assert.Empty(EngineHost.Exceptions);
		SceneKit.Frames(4);
		Assert.Equal("hangar", Application.loadedLevelName);
		Assert.NotNull(Object.FindObjectOfType(typeof(hangar)));
		Assert.Null(Object.FindObjectOfType(typeof(main)));
	}

	// Options, credits and the studio's page from the title menu (the services button: SocialTests).
	[Fact]
	public void MenuOpensOptionsCreditsAndTheStudiosPage()
	{
		ShowTitle();
		SceneKit.Click("MainBtnOptions");
		Assert.True(UIOptions.Instance.IsShow);
		Assert.NotNull(GameObject.Find("Options/Options(Clone)/CategoryControls"));
		SceneKit.Click("BtnCancel");
		Assert.False(UIOptions.Instance.IsShow);

		SceneKit.Click("MainBtnCredits");
		SceneKit.Seconds(0.5f);
		UILabel[] lines = SceneKit.Find("TextRoot").GetComponentsInChildren<UILabel>();
		Assert.Equal("DIRECTOR", lines[3].text);
		Assert.Equal(20f, lines[3].transform.localScale.y);
		Assert.Equal("ALEX DOE", lines[4].text);
		Assert.Equal(32f, lines[4].transform.localScale.y);
		// The text depth of 5 sits one above the frame's depth of 4 set in BuildTitle.
		Assert.Equal(5, lines[0].depth);
		GameObject box = SceneKit.Find("TextBox/TextBox(Clone)");
		Assert.Equal(1f, box.transform.localScale.y, 3);
		SceneKit.Click("Frame");
		Assert.False(box.activeSelf);

		SceneKit.Click("MainBtnMoreGames");
		Assert.Contains("OpenURL http://www.studio.example/", EngineHost.Log);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Back closes what is open (message box, options) first; else it asks to exit, and yes quits.
	[Fact]
	public void BackKeyClosesPanelsThenAsksToExit()
	{
		ShowTitle();
		SceneKit.Click("MainBtnOptions");
		Back();
		Assert.False(UIOptions.Instance.IsShow);

		Back();
		// With nothing open, back asks to exit. A second back closes that question without
		// quitting.
		Assert.Equal("MSG_EXIT_TITLE", BoxText("Title"));
		Back();
		Assert.False(UIMessageBox.IsShow);
		Back();
		// Answering no leaves the game running. The next back asks again, and yes requests quit.
		SceneKit.Answer(false);
		Assert.False(EngineHost.QuitRequested);
		Back();
		SceneKit.Answer(true);
		Assert.True(EngineHost.QuitRequested);
	}
}
