using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WidgetTests : GameTest
{
	// A button whose 210 x 50 background carries the shine, the glass texture and flash sprite beside it.
	static UIGlassEffect Glass(string button, bool loop)
	{
		SceneKit.Add<UISprite>(button + "/Background").transform.localScale = new Vector3(210, 50, 1);
		UIGlassEffect fx = SceneKit.Add<UIGlassEffect>(button + "/Background");
		fx.glassTexture = SceneKit.Add<UITexture>(button + "/Glass");
		fx.flashSprite = SceneKit.Add<UISprite>(button + "/Flash");
		fx.textureWidth = 90;
		fx.isLoop = loop;
		return fx;
	}

	[Fact]
	public void GlassShineSlidesAcrossTheWidgetWithAFlashAndAOneShotWaitsForDoIt()
	{
		UIGlassEffect fx = Glass("Loop", true);
		Transform glass = fx.glassTexture.transform;
		UISprite flash = fx.flashSprite;
		// 300 px (texture + widget) in 0.3 s: 33.3 px a frame; the texture's left edge follows once it is all in.
		SceneKit.Frames(2);
		Assert.Equal(66.67f, glass.localScale.x, 2);
		Assert.Equal(-105f, glass.localPosition.x, 2);
		Assert.Equal(50f, glass.localScale.y);
		Assert.Equal(0.741f, fx.glassTexture.uvRect.width, 3);
		Assert.Equal(0.259f, fx.glassTexture.uvRect.x, 3);
		Assert.Equal(0f, flash.alpha);
		SceneKit.Frames(3);
		Assert.Equal(66.67f, glass.localScale.x, 2);
		Assert.Equal(-5f, glass.localPosition.x, 2);
		Assert.Equal(0f, fx.glassTexture.uvRect.x);
		// The flash from 0.21 s for 0.3 s: up to 0.8 at its middle, then down again.
		var alphas = new List<float>();
		for (int i = 0; i < 12; i++) { SceneKit.Frames(1); alphas.Add(flash.alpha); }
		Assert.Equal(0.48f, alphas[3], 3);
		Assert.Equal(0.658f, alphas[4], 3);
		Assert.Equal(0.764f, alphas[5], 3);
		Assert.Equal(0.409f, alphas[7], 3);
		Assert.Equal(0f, alphas[11]);
		Assert.Equal(0f, glass.localScale.x, 2);
		// After 5 s idle it slides in from the left again.
		SceneKit.Seconds(4.5f);
		Assert.InRange(glass.localScale.x, 33f, 67f);
		Assert.Equal(-105f, glass.localPosition.x, 2);
		SceneKit.Frames(3);
		Assert.True(glass.localPosition.x > -100f);

		UIGlassEffect once = Glass("Once", false);
		once.glassTexture.transform.localScale = new Vector3(7, 7, 1);
		SceneKit.Frames(20);
		Assert.Equal(7f, once.glassTexture.transform.localScale.x);
		once.DoIt(true);
		SceneKit.Frames(2);
		Assert.Equal(66.67f, once.glassTexture.transform.localScale.x, 2);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FpsReadoutSitsTopRightUnderTheOrthographicRootAndShowsTheFrameRate()
	{
		// A 3D root with a perspective camera, then the UI root with its orthographic one; a Play24 font among the fonts.
		SceneKit.Add<UIRoot>("3D Root");
		SceneKit.Add<Camera>("3D Root/Camera");
		UIRoot root = SceneKit.Add<UIRoot>("UI Root");
		Camera uiCam = SceneKit.Add<Camera>("UI Root/Camera");
		uiCam.orthographic = true;
		GameObject font = EngineHost.NewPrefab("Play24");
		EngineHost.RegisterResource("GUI/Fonts/Play24", font.AddComponent<UIFont>());
		SceneKit.Add<NGUIShowFPS>("UI Root/Camera/FPS");

		SceneKit.Seconds(2.5f);
		UILabel label = SceneKit.Find("UI Root/Camera/FPS").GetComponentInChildren<UILabel>();
		Assert.Equal(uiCam, label.GetComponent<UIAnchor>().uiCamera);
		Assert.Equal(UIWidget.Pivot.TopRight, label.pivot);
		Assert.Equal("Play24", label.font.name);
		Assert.Equal(new Vector3(18, 18, 1), label.transform.localScale);
		Vector3 atRoot = root.transform.InverseTransformPoint(label.transform.position);
		Assert.Equal(480f, atRoot.x, 2);
		Assert.Equal(320f, atRoot.y, 2);
		Assert.Equal("33.3ms 30.00FPS", label.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ButtonLabelPulsesBetweenHalfAndFullAlphaAndAButtonWithoutLabelIsLeftAlone()
	{
		UISprite background = SceneKit.Add<UISprite>("Button/Background");
		UILabel label = SceneKit.Add<UILabel>("Button/Label");
		SceneKit.Add<UIButtonFlickerLabel>("Button");
		SceneKit.Add<UISprite>("Plain/Background");
		SceneKit.Add<UIButtonFlickerLabel>("Plain");

		var alphas = new List<float>();
		for (int i = 0; i < 120; i++) { SceneKit.Frames(1); alphas.Add(label.alpha); }
		// 1/30 a frame at 30 frames a second: down to 0.5, up to 1, down again.
		Assert.Equal(2f / 3f, alphas[9], 3);
		Assert.Equal(0.5f, alphas.Min(), 3);
		Assert.Equal(1f, alphas.Skip(30).Max(), 3);
		Assert.True(alphas[50] > alphas[47] && alphas[40] < alphas[35]);
		Assert.Equal(1f, background.alpha);
		Assert.Null(SceneKit.Find("Plain").GetComponentInChildren<UIPanelAlpha>());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CheckedTabShowsTheSelectedLookAndAClickMovesIt()
	{
		// Two radio tabs, each with a background sprite, an icon and a label; the first is checked.
		UICheckbox Tab(string name, bool on)
		{
			foreach (string part in new[] { "Background", "Icon" }) SceneKit.Add<UISprite>("Tabs/" + name + "/" + part);
			SceneKit.Add<UILabel>("Tabs/" + name + "/Label");
			UICheckbox box = SceneKit.Add<UICheckbox>("Tabs/" + name);
			box.radioButtonRoot = box.transform.parent;
			box.isChecked = on;
			box.gameObject.AddComponent<UICheckboxSimpleHelper>();
			return box;
		}
		UICheckbox first = Tab("Tab1", true), second = Tab("Tab2", false);
		string Look(UICheckbox box) => box.transform.Find("Background").GetComponent<UISprite>().spriteName;
		Color Text(UICheckbox box) => box.transform.Find("Label").GetComponent<UILabel>().color;
		Color Icon(UICheckbox box) => box.transform.Find("Icon").GetComponent<UISprite>().color;
		Assert.Equal("tab_select", Look(first));
		Assert.Equal("tab_other", Look(second));
		SceneKit.Frames(1);

		SceneKit.Click("Tabs/Tab2");
		Assert.Equal("tab_other", Look(first));
		Assert.Equal("tab_select", Look(second));
		Assert.Equal(new Color(0.584f, 0.584f, 0.584f), Text(first));
		Assert.Equal(new Color(0.584f, 0.584f, 0.584f), Icon(first));
		Assert.Equal(new Color(0.88f, 0.88f, 0.88f), Text(second));
		Assert.Equal(new Color(0.88f, 0.88f, 0.88f), Icon(second));
		Assert.Empty(EngineHost.Exceptions);
	}

	// A label too long for its line gets the ellipsis on its side and fits; a label that fits is left as it is; a line
	// narrower than the ellipsis keeps the ellipsis alone.
	[Fact]
	public void TruncateLabelShortensTheTextToItsLineWithTheEllipsis()
	{
		UIFont font = new GameObject("Font").AddComponent<UIFont>();
		UILabel Label(string text, TruncateLabel.EllipsisSide side)
		{
			var go = new GameObject("Label");
			go.transform.localScale = new Vector3(20f, 20f, 1f);  // 10 pixels a character
			UILabel label = go.AddComponent<UILabel>();
			label.font = font;
			label.lineWidth = 100;
			label.text = text;
			go.AddComponent<TruncateLabel>().ellipsisSide = side;
			return label;
		}
		UILabel right = Label("ABCDEFGHIJKLMNOP", TruncateLabel.EllipsisSide.Right);
		UILabel left = Label("ABCDEFGHIJKLMNOP", TruncateLabel.EllipsisSide.Left);
		UILabel fits = Label("ABCDEFGHIJ", TruncateLabel.EllipsisSide.Left);
		UILabel narrowRight = Label("A", TruncateLabel.EllipsisSide.Right);
		UILabel narrowLeft = Label("ABCDEF", TruncateLabel.EllipsisSide.Left);
		narrowRight.lineWidth = narrowLeft.lineWidth = 5;
		SceneKit.Frames(1);

		Assert.Equal("ABCDEFG...", right.text);
		Assert.Equal("...JKLMNOP", left.text);
		Assert.Equal("ABCDEFGHIJ", fits.text);
		Assert.Equal("...", narrowRight.text);
		Assert.Equal("...", narrowLeft.text);
	}
}
