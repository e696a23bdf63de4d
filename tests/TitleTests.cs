using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
	// What the "main" scene holds: the UI root and camera, the fade, the loading screen, the logo and the title.
	static void BuildTitle()
	{
		SceneKit.Add<UIRoot>("UI Root");
		SceneKit.Add<Camera>("UI Root/Camera").orthographic = true;
		SceneKit.Add<FadeScreen>("UI Root/Fade");
		GameObject loading = SceneKit.Prefab("GUI/LoadingScreen", "LoadingGauge", "Label");
		loading.transform.Find("LoadingGauge").gameObject.AddComponent<UISprite>();
		loading.transform.Find("Label").gameObject.AddComponent<UILabel>();
		Wired<UILoadingScreen>("UI Root/Camera/Loading", c => c.prefabLoadingScreen = loading);
		SceneKit.Make("UI Root/Camera/MeltetoRoot");
		string btns = "UI Root/Camera/MainRoot/MainBtnsRoot/";
		SceneKit.Add<UIPanelAlpha>(btns.TrimEnd('/')).alpha = 0f;
		SceneKit.Make(btns + "MainBtnPlay").transform.localPosition = new Vector3(0, -100, 0);
		SceneKit.Make(btns + "MainBtnStore").transform.localPosition = new Vector3(0, -200, 0);
		SceneKit.Make(btns + "MainBtnBuyFull");
		SceneKit.Add<UISprite>(btns + "MainBtnGameCenter/Background/Icon");
		SceneKit.Add<UILabel>(btns + "MainBtnGameCenter/Label").text = "Game Center";
		SceneKit.Add<UITexture>("UI Root/Camera/MainRoot/TitleImage");
		SceneKit.Make("UI Root/Camera/MainRoot/TapToContinue");
	}

	// A component whose inspector fields are set before it wakes, as a scene's are.
	static T Wired<T>(string path, System.Action<T> set) where T : Component
	{
		GameObject go = SceneKit.Make(path);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	// What "main3d" holds for its script: the cameras, the start camera path and the effect table.
	static void BuildBackdrop()
	{
		GameObject impacts = SceneKit.Make("Impacts");
		impacts.SetActive(false); // its effect table needs physic material assets: the quality alone is set
		MaterialImpactManager.Instance = impacts.AddComponent<MaterialImpactManager>();
		GameObject cam = SceneKit.Make("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";
		SceneKit.Make("PathCamera", typeof(Camera));
		SceneKit.Make("StartEventCameraPath", typeof(CameraPathBezierAnimator));
	}

	static main StartTitle(bool firstRun)
	{
		EngineHost.SceneBuilders["main"] = BuildTitle;
		EngineHost.SceneBuilders["main3d"] = BuildBackdrop;
		CommonData.Instance.ShowLogo = firstRun;
		CommonData.Instance.IsCloudAvailable = true;
		EngineHost.LoadScene("main");
		main title = (main)Object.FindObjectOfType(typeof(main));
		foreach (string b in new[] { "TapToContinue", "MainBtnPlay" })
		{
			var msg = GameObject.Find(b).AddComponent<UIButtonMessage>();
			msg.target = title.gameObject;
			msg.functionName = b == "MainBtnPlay" ? "OnClickToHangar" : "OnClickTapToContinue";
		}
		return title;
	}

	// J2: the boot, the logo, main3d under the loading screen, the title fading in and tap to continue.
	[Fact]
	public void TitleBootShowsLogoLoadsBackdropAndFadesTheTitleIn()
	{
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
		Assert.Equal(new Vector3(0, -200, 0), play.transform.localPosition);
		Assert.Equal("Achievements", gcLabel.text);
		Assert.Equal("icon_gamecenter_google", gcIcon.spriteName);
		Assert.True(logo.activeSelf);
		Assert.False(mainRoot.activeSelf);
		Assert.False(CommonData.Instance.ShowLogo);

		SceneKit.Seconds(4.1f);
		Assert.False(CommonData.Instance.IsCloudAvailable);
		Assert.Null(Object.FindObjectOfType(typeof(main3D)));
		SceneKit.Frames(2);
		Assert.True(gauge.active);
		Assert.InRange(gauge.transform.localScale.x, 0.25f * 960, 0.95f * 960);
		SceneKit.Frames(4);
		Assert.NotNull(Object.FindObjectOfType(typeof(main3D)));
		Assert.Equal("main", Application.loadedLevelName);
		Assert.False(UILoadingScreen.Instance.IsShow);
		Assert.False(logo.activeSelf);

		SceneKit.Seconds(3.5f);
		Assert.True(mainRoot.activeSelf);
		Assert.Equal(1f, titleImage.color.a, 3);
		Assert.True(tap.activeSelf);

		SceneKit.Click(tap);
		SceneKit.Seconds(1f);
		Assert.False(tap.activeSelf);
		Assert.Equal(640 / 4f, titleImage.transform.localPosition.y, 1);
		Assert.Equal(1f, buttons.alpha, 3);
		Assert.Empty(EngineHost.Exceptions);
	}

	// J3: main3d loads under the title (no logo on a later visit) and runs its opening: path camera, music, cinema mode.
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
		Assert.Equal(0.4f, AudioController.GetCategoryVolume("Music"));
		Assert.True(GameObject.Find("PathCamera").GetComponent<Camera>().enabled);
		Assert.False(GameObject.Find("Main Camera").GetComponent<Camera>().enabled);
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Empty(EngineHost.Exceptions);
	}
}
