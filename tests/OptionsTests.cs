using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class OptionsTests : GameTest
{
	// The scene script the panel reports to (in a mission the stage; here one that keeps what it hears).
	class StageListener : MonoBehaviour
	{
		public float stick = -1f;
		public Options.ENEMY_AP_SIDE side = Options.ENEMY_AP_SIDE.LEFT;
		void ChangeStickSize(float val) { stick = val; }
		void ChangeEnemyAPSide(Options.ENEMY_AP_SIDE val) { side = val; }
	}

	// Options is made once per process and keeps the data folder it first saw: start it again on this
	// test's folder, as a new launch of the game would (Init reads the option file, or writes it when missing).
	static Options Launch()
	{
		typeof(Options).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Options.Instance, null);
		return Options.Instance;
	}

	static T Part<T>(string name) where T : Component
	{
		return MwUtil.FindChildRecursive(SceneKit.Find("Options").transform, name).GetComponent<T>();
	}

	static UISlider Slider(string root) { return MwUtil.FindChildRecursive(Part<Transform>(root), "Slider").GetComponent<UISlider>(); }

	static StageListener ShowOptions(float music, float stick, Options.ENEMY_AP_SIDE side)
	{
		TitleTests.ShowTitle();
		Options o = Launch();
		o.MusicVolume = music;
		o.SFXVolume = 0.6f;
		o.AimSensitivity = 0.2f;
		o.StickSize = stick;
		o.IsInvertVerticalLook = false;
		o.EnemyAPSide = side;
		o.Save();
		AudioController.SetCategoryVolume("Music", music);
		var script = SceneKit.Add<StageListener>("Stage");
		UIOptions.Instance.Show(script.gameObject);
		return script;
	}

	// Show fills the panel from Options; OK keeps the panel's values, saves them and tells the scene script.
	[Fact]
	public void OkStoresThePanelSavesAndTellsTheStageListener()
	{
		StageListener script = ShowOptions(0.3f, 0.5f, Options.ENEMY_AP_SIDE.RIGHT);
		Assert.True(UIOptions.Instance.IsShow);
		Assert.Equal(0.3f, Slider("MusicRoot").sliderValue);
		Assert.Equal(0.6f, Slider("SFXRoot").sliderValue);
		Assert.Equal(0.2f, Slider("AimSenRoot").sliderValue);
		Assert.Equal(0.5f, Slider("StickRoot").sliderValue);
		Assert.False(Part<UICheckbox>("Checkbox").isChecked);
		Assert.True(Part<UICheckbox>("CheckboxR").isChecked);

		Slider("MusicRoot").sliderValue = 0.9f;
		Assert.Equal(0.9f, AudioController.GetCategoryVolume("Music"));
		Slider("StickRoot").sliderValue = 1f;
		Assert.Equal(1f, script.stick);
		Slider("AimSenRoot").sliderValue = 0.7f;
		SceneKit.Click(Part<Transform>("Checkbox").gameObject);
		SceneKit.Click(Part<Transform>("BtnDisplay").gameObject);
		SceneKit.Click(Part<Transform>("CheckboxR").gameObject);
		SceneKit.Click(Part<Transform>("CheckboxB").gameObject);
		script.stick = -1f;
		SceneKit.Click(Part<Transform>("BtnOK").gameObject);

		Assert.False(UIOptions.Instance.IsShow);
		Assert.Equal(1f, script.stick);
		Assert.Equal(Options.ENEMY_AP_SIDE.BOTTOM, script.side);
		Options o = Options.Instance;
		o.MusicVolume = o.StickSize = o.AimSensitivity = 0f;
		o.IsInvertVerticalLook = false;
		Launch();
		Assert.Equal(0.9f, o.MusicVolume);
		Assert.Equal(0.6f, o.SFXVolume);
		Assert.Equal(0.7f, o.AimSensitivity);
		Assert.Equal(1f, o.StickSize);
		Assert.True(o.IsInvertVerticalLook);
		Assert.Equal(Options.ENEMY_AP_SIDE.BOTTOM, o.EnemyAPSide);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Cancel puts the volumes, the panel, the enemy AP side (one box of its group) and the stick size back as
	// Options has them, and saves nothing; the next OK keeps the saved side.
	[Fact]
	public void CancelRestoresThePreviousValues()
	{
		StageListener script = ShowOptions(0.3f, 0.25f, Options.ENEMY_AP_SIDE.TOP);
		Assert.True(Part<UICheckbox>("CheckboxT").isChecked);
		Slider("MusicRoot").sliderValue = 1f;
		Slider("SFXRoot").sliderValue = 0f;
		Slider("StickRoot").sliderValue = 1f;
		SceneKit.Click(Part<Transform>("Checkbox").gameObject);
		SceneKit.Click(Part<Transform>("BtnDisplay").gameObject);
		SceneKit.Frames(1);
		SceneKit.Click(Part<Transform>("CheckboxL").gameObject);
		SceneKit.Click(Part<Transform>("CheckboxL").gameObject);
		Assert.True(Part<UICheckbox>("CheckboxL").isChecked);
		Assert.False(Part<UICheckbox>("CheckboxT").isChecked);
		SceneKit.Click(Part<Transform>("BtnCancel").gameObject);

		Assert.False(UIOptions.Instance.IsShow);
		Assert.Equal(0.3f, AudioController.GetCategoryVolume("Music"));
		Assert.Equal(0.6f, AudioController.GetCategoryVolume("SFX"));
		Assert.Equal(0.3f, Slider("MusicRoot").sliderValue);
		Assert.False(Part<UICheckbox>("Checkbox").isChecked);
		Assert.Equal(0.25f, script.stick);
		Assert.Equal(0.25f, Launch().StickSize);
		Assert.Equal(0.3f, Options.Instance.MusicVolume);
		Assert.False(Part<UICheckbox>("CheckboxL").isChecked);
		Assert.True(Part<UICheckbox>("CheckboxT").isChecked);

		UIOptions.Instance.Show(script.gameObject);
		SceneKit.Click(Part<Transform>("BtnOK").gameObject);
		Assert.Equal(Options.ENEMY_AP_SIDE.TOP, script.side);
	}

	// On the title (no machine loaded) the panel offers erase (signed out, no cloud): it asks, and only yes deletes save0.
	[Fact]
	public void EraseSaveAsksThenDeletesSave0()
	{
		SaveData.Instance.Load();
		string save0 = Path.Combine(DataPath, "save0");
		ShowOptions(1f, 0.5f, Options.ENEMY_AP_SIDE.RIGHT);
		Assert.True(Part<Transform>("BtnEraseSave").gameObject.active);
		Assert.False(Part<Transform>("BtnCloudSave").gameObject.active);

		SceneKit.Click(Part<Transform>("BtnEraseSave").gameObject);
		Assert.Equal("MSG_ERASE_DATA_TITLE", SceneKit.Find("UIMessageBoxContainer/MessageBox/Title").GetComponent<UILabel>().text);
		SceneKit.Answer(false);
		Assert.True(File.Exists(save0));
		SceneKit.Click(Part<Transform>("BtnEraseSave").gameObject);
		SceneKit.Answer(true);
		Assert.False(File.Exists(save0));

		SceneKit.Click(Part<Transform>("BtnCancel").gameObject);
		SaveData.Instance.Load();
		UIOptions.Instance.Show(SceneKit.Find("Stage"));
		Assert.False(Part<Transform>("SaveRoot").gameObject.active);
	}

	// The tabs show one category at a time; rate opens the store page.
	[Fact]
	public void TabsShowOneCategoryAndRateOpensTheStore()
	{
		ShowOptions(1f, 0.5f, Options.ENEMY_AP_SIDE.RIGHT);
		string[] tabs = { "BtnControls", "CategoryControls", "BtnAudio", "CategoryAudio", "BtnDisplay", "CategoryDisplay" };
		for (int i = 0; i < tabs.Length; i += 2)
		{
			SceneKit.Click(Part<Transform>(tabs[i]).gameObject);
			for (int j = 1; j < tabs.Length; j += 2) Assert.Equal(i + 1 == j, Part<Transform>(tabs[j]).gameObject.active);
		}
		SceneKit.Click(Part<Transform>("BtnRateMW3").gameObject);
		Assert.Contains(EngineHost.Log, l => l.StartsWith("OpenURL market://details?id="));
	}

	// An option file of an older version gives what that version held; the rest stays as it was.
	[Fact]
	public void OlderOptionFileLoadsWhatItHolds()
	{
		Options o = Launch();
		o.IsInvertVerticalLook = true;
		o.AimSensitivity = 0.9f;
		using (var w = new BinaryWriter(File.Create(Path.Combine(DataPath, "option"))))
		{
			w.Write("CLOP");
			w.Write(3);
			w.Write(40);
			w.Write(50);
			w.Write(70);
		}
		Launch();
		Assert.Equal(0.4f, o.MusicVolume);
		Assert.Equal(0.5f, o.SFXVolume);
		Assert.Equal(0.7f, o.StickSize);
		Assert.True(o.IsInvertVerticalLook);
		Assert.Equal(0.9f, o.AimSensitivity);
	}
}
