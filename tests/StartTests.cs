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

	// J1: off Android the OBB screen says so in the label under the UIRoot and offers no download.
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

	// J1 on a device: without storage it says so; without main.obb it offers the download, and after the click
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
}
