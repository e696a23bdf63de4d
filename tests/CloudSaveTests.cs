using System.IO;
using UnityEngine;
using Xunit;

public class CloudSaveTests : GameTest
{
	static GameObject Button(string name)
	{
		return MwUtil.FindChildRecursive(SceneKit.Find("CloudSave").transform, name).gameObject;
	}

	static string Box(string part) { return SceneKit.Find("UIMessageBoxContainer/MessageBox/" + part).GetComponent<UILabel>().text; }

	// The panel shows over its dimmer; erase asks first, then deletes save0; close (or the title's Back key) hides both.
	[Fact]
	public void PanelShowsWithDimmerAndEraseAsksThenDeletes()
	{
		SaveData.Instance.Load();
		string save0 = Path.Combine(DataPath, "save0");
		TitleTests.ShowTitle();
		Assert.Null(GameObject.Find("UI Root/CL Dimmer"));
		UICloudSave.Instance.Show();
		Assert.True(UICloudSave.Instance.IsShow);
		Assert.Equal("CLOUD DATA", Button("Label").GetComponent<UILabel>().text);
		Assert.Equal(-125f, SceneKit.Find("UI Root/CL Dimmer").transform.localPosition.z);

		SceneKit.Click(Button("BtnEraseLocal"));
		Assert.Equal("MSG_ERASE_DATA_TITLE", Box("Title"));
		SceneKit.Answer(false);
		Assert.True(File.Exists(save0));
		SceneKit.Click(Button("BtnEraseLocal"));
		SceneKit.Answer(true);
		Assert.False(File.Exists(save0));

		SceneKit.Click(Button("BtnClose"));
		Assert.False(UICloudSave.Instance.IsShow);
		Assert.False(Button("BtnEraseLocal").active);
		Assert.Null(GameObject.Find("UI Root/CL Dimmer"));
		UICloudSave.Instance.Show();
		EngineHost.SetKey("escape", true);
		SceneKit.Frames(1);
		Assert.False(UICloudSave.Instance.IsShow);
		Assert.False(UIMessageBox.IsShow);
	}

	// Signed out, SaveData sends nothing to the cloud and never calls back: the waiting box stays and the
	// panel stays busy (the title's Back key waits) until the panel is closed. Load asks first.
	[Fact]
	public void SignedOutSaveAndLoadWaitWithoutAnAnswer()
	{
		TitleTests.ShowTitle();
		UICloudSave.Instance.Show();
		SceneKit.Click(Button("BtnLoadFromCloud"));
		Assert.Equal("CLOUD_LOAD_FROM", Box("Title"));
		SceneKit.Answer(false);
		Assert.False(UICloudSave.Instance.IsBusy);
		Assert.False(UIMessageBox.IsShow);

		SceneKit.Click(Button("BtnLoadFromCloud"));
		SceneKit.Answer(true);
		Assert.True(UICloudSave.Instance.IsBusy);
		Assert.Equal("MSG_WAITING_FOR_CLOUD_BODY", Box("Body"));
		UICloudSave.Instance.Hide();
		UIMessageBox.Hide();

		UICloudSave.Instance.Show();
		SceneKit.Click(Button("BtnSaveToCloud"));
		SceneKit.Seconds(2f);
		Assert.True(UICloudSave.Instance.IsBusy);
		Assert.Equal("MSG_WAITING_FOR_CLOUD_BODY", Box("Body"));
		EngineHost.SetKey("escape", true);
		SceneKit.Frames(1);
		Assert.True(UICloudSave.Instance.IsShow);
		Assert.Equal("MSG_WAITING_FOR_CLOUD_BODY", Box("Body"));
		UICloudSave.Instance.Hide();
		Assert.False(UICloudSave.Instance.IsBusy);
	}
}
