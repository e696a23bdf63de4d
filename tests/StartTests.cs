using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	// J1: off Android the OBB screen says so in the label under the UIRoot and offers no download.
	[Fact]
	public void ObbCheckOffAndroidShowsTheErrorInTheLabel()
	{
		SceneKit.Add<UIRoot>("UI");
		UILabel label = SceneKit.Add<UILabel>("UI/Panel/Label");
		GameObject button = SceneKit.Make("UI/Panel/Button", typeof(UIButton));
		button.SetActive(false);
		SceneKit.Add<DownloadObbExample>("Obb");
		SceneKit.Frames(20);

		Assert.Equal("Use GooglePlayDownloader only on Android device!", label.text);
		Assert.Equal(960 * 9 / 10, label.lineWidth);
		Assert.False(button.activeSelf);
		Assert.Equal("", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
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
