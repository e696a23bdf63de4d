using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	// The OBB screen: the label and the download button under the UIRoot, the button sending its click to the screen's script.
	static (UILabel label, GameObject button) ObbScreen()
	{
		SceneKit.Add<UIRoot>("UI");
		UILabel label = SceneKit.Add<UILabel>("UI/Panel/Label");
		GameObject button = SceneKit.Make("UI/Panel/Button", typeof(UIButton));
		button.SetActive(false);
		var msg = button.AddComponent<UIButtonMessage>();
		msg.target = SceneKit.Add<DownloadObbExample>("Obb").gameObject;
		msg.functionName = "OnClickStartDownload";
		return (label, button);
	}

	// Off Android the OBB screen says so in the label under the UIRoot and offers no download.
	[Fact]
	public void ObbCheckOffAndroidShowsTheErrorInTheLabel()
	{
		var (label, button) = ObbScreen();
		SceneKit.Frames(20);

		Assert.Equal("Use GooglePlayDownloader only on Android device!", label.text);
		Assert.Equal(960 * 9 / 10, label.lineWidth);
		Assert.False(button.activeSelf);
		Assert.Equal("", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	// On a device: without storage it says so; without main.obb it offers the download, and after the click
	// it polls until the file is in the expansion folder, then loads "main" once.
	[Fact]
	public void ObbCheckOnAndroidOffersTheDownloadAndLoadsMainOnceTheFileIsThere()
	{
		string before = Environment.GetEnvironmentVariable("OBB_PATH"), folder = Path.Combine(DataPath, "obb");
		try
		{
			Environment.SetEnvironmentVariable("OBB_PATH", null);
			EngineHost.SetPlatform(RuntimePlatform.Android);
			var (label, button) = ObbScreen();
			SceneKit.Frames(2);
			Assert.Equal("External storage is not available!", label.text);
			Assert.False(button.activeSelf);

			EngineHost.Reset();
			Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable("OBB_PATH", folder);
			EngineHost.SetPlatform(RuntimePlatform.Android);
			(label, button) = ObbScreen();
			SceneKit.Frames(2);
			Assert.Contains("download", label.text);
			Assert.True(button.activeSelf);

			SceneKit.Click(button);
			SceneKit.Seconds(1.2f);
			Assert.False(button.activeSelf);
			Assert.Equal("...", label.text);
			Assert.Empty(EngineHost.Exceptions);

			File.WriteAllBytes(Path.Combine(folder, "main.obb"), new byte[16]);
			SceneKit.Seconds(1f);
			Assert.Equal("main", Application.loadedLevelName);
			Assert.Single(EngineHost.Log, l => l == "Loading scene main");
		}
		finally { Environment.SetEnvironmentVariable("OBB_PATH", before); }
	}

	[Fact]
	public void ObbCheckWithoutUIRootDoesNothing()
	{
		UILabel label = SceneKit.Add<UILabel>("Panel/Label");
		label.text = "idle";
		SceneKit.Add<DownloadObbExample>("Obb");
		SceneKit.Frames(20);

		Assert.Equal("idle", label.text);
		Assert.Empty(EngineHost.Exceptions);
	}
	// A font or atlas asset registered under its resource path, named like its file.
	static T Asset<T>(string path) where T : Component { return SceneKit.Prefab(path).AddComponent<T>(); }

	// The resource set follows the content scale and the tablet check; in the editor the selector can stand aside.
	[Fact]
	public void ResourceSelectorPointsTheReferencesAtTheDevicesSet()
	{
		UIAtlas reference = Asset<UIAtlas>("GUI/Atlases/Game-Ref");
		UIFont baseFont = Asset<UIFont>("GUI/Fonts/Play24");
		foreach (string set in new[] { "SD", "HD", "HD2" })
		{
			Asset<UIAtlas>("GUI/Atlases/" + set + "/Game " + set);
			Asset<UIFont>("GUI/Fonts/" + set + "/Play24 " + set);
		}
		void Select() { new GameObject("Selector").AddComponent<ResourceSelector>(); SceneKit.Frames(1); }

		EngineHost.SetPlatform(RuntimePlatform.OSXEditor);
		Select();
		Assert.Null(reference.replacement);
		Assert.Null(baseFont.replacement);

		EngineHost.SetPlatform(RuntimePlatform.Android);
		Select();
		Assert.Equal("Game SD", reference.replacement.name);
		Assert.Equal("Play24 SD", baseFont.replacement.name);

		EngineHost.SetDevice("iPad3,1", "PowerVR SGX 543MP4", 512, 4000, 30, 2, 1024, pad: true, contentsScale: 2f);
		Select();
		Assert.Equal("Game HD2", reference.replacement.name);
		Assert.Equal("Play24 HD2", baseFont.replacement.name);
	}

	// The 24-point reference fonts take the system language's font, and Localization its language.
	[Fact]
	public void FontSelectorGivesTheReferenceFontsTheLanguagesFont()
	{
		UIFont reference = Asset<UIFont>("GUI/Fonts/RefFont24");
		UIFont outline = Asset<UIFont>("GUI/Fonts/RefFont24_Outline");
		Asset<UIFont>("GUI/Fonts/DPlay24");
		Asset<UIFont>("GUI/Fonts/NanumGothic24B");
		void Select() { new GameObject("Fonts").AddComponent<FontSelector>(); SceneKit.Frames(1); }

		EngineHost.SetLanguage(SystemLanguage.Korean);
		Select();
		Assert.Equal("NanumGothic24B", reference.replacement.name);
		Assert.Equal("NanumGothic24B", outline.replacement.name);
		Assert.Equal("Korean", Localization.instance.currentLanguage);

		EngineHost.SetLanguage(SystemLanguage.English);
		Select();
		Assert.Equal("DPlay24", reference.replacement.name);
		Assert.Equal("English", Localization.instance.currentLanguage);
	}

	// In "uitest" a click on the test object loads "uitest2" asynchronously, the progress on LabelDebug; elsewhere nothing loads.
	[Fact]
	public void ChangeSceneTestLoadsTheOtherTestSceneWithItsProgress()
	{
		foreach (string scene in new[] { "uitest", "uitest2", "other" })
			EngineHost.SceneBuilders[scene] = () => { SceneKit.Add<UILabel>("LabelDebug"); SceneKit.Add<ChangeSceneTest>("Button"); };

		EngineHost.LoadScene("other");
		SceneKit.Click("Button");
		SceneKit.Frames(6);
		Assert.Equal("other", Application.loadedLevelName);

		EngineHost.LoadScene("uitest");
		UILabel label = SceneKit.Find("LabelDebug").GetComponent<UILabel>();
		SceneKit.Click("Button");
		SceneKit.Frames(2);
		Assert.Equal("LOADING... 30", label.text);
		SceneKit.Frames(2);
		Assert.Equal("uitest2", Application.loadedLevelName);
		SceneKit.Click("Button");
		SceneKit.Frames(4);
		Assert.Equal("uitest", Application.loadedLevelName);
	}
}
