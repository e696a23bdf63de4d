/*
 * Drives each HUD widget through a hand-built scene and checks what a player would see. Each test
 * assembles the GameObject paths and templates the widget is given, then advances with
 * SceneKit.Frames and SceneKit.Seconds. It asserts on label texts, positions, alphas, colours and
 * active states. HudKit.Scene builds the shared stage HUD for the two tests that hand a player to
 * MwHUD on the main camera. Several tests end by expecting EngineHost.Exceptions to be empty, so a
 * widget that throws during a frame fails even when its visible state matches.
 */
using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
	/// <summary>
	/// The exact colour a finished objective's name is expected to take; the mission test checks it
	/// is absent before the counter fills and present after.
	/// </summary>
	static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f);

	/// <summary>
	/// Reads the UILabel of a named descendant of an item, such as a mission row's LabelName or
	/// LabelCounter, wherever it sits below the item.
	/// </summary>
	static UILabel Label(GameObject item, string name) { return MwUtil.FindChildRecursive(item.transform, name).GetComponent<UILabel>(); }

	[Fact]
	public void ObjectivesListAddsCountsGreysAndErasesItems()
	{
		// The list and header panels are made under the manager's path before UIMissionManager
		// itself is added there.
		SceneKit.Make("HUD/MissionManager/MissionListPanel");
		SceneKit.Make("HUD/MissionManager/MissionHeaderPanel", typeof(UIPanelAlphaEx));
		// The MissionItem template with its three named children; the lines after give each child
		// the widget the row is read through, and the counter label a UIFont, here put on the item
		// itself.
		GameObject item = SceneKit.Prefab("GUI/TableItems/MissionItem", "LabelName", "LabelCounter", "Frame");
		item.AddComponent<UIPanelAlphaEx>();
		item.transform.Find("LabelName").gameObject.AddComponent<UILabel>();
		item.transform.Find("LabelCounter").gameObject.AddComponent<UILabel>().font = item.AddComponent<UIFont>();
		item.transform.Find("Frame").gameObject.AddComponent<UISprite>();
		UIMissionManager missions = SceneKit.Add<UIMissionManager>("HUD/MissionManager");

		// Item 1 has a target of 3, so its counter starts at 0/3; item 2 is added without a count.
		missions.AddItem(1, "Destroy the tanks", 3, true);
		missions.AddItem(2, "Reach the gate");
		missions.Show();
		SceneKit.Seconds(1.5f);

		Assert.Equal(2, missions.MissionCount);
		GameObject tanks = missions.FindItemByIndex(1);
		Assert.Equal("Destroy the tanks", Label(tanks, "LabelName").text);
		Assert.Equal("0/3", Label(tanks, "LabelCounter").text);
		// Rows are 24 units apart, item 1 at -48 and item 2 at -24; once item 2 is erased, item 1
		// is expected to move up to -24.
		Assert.Equal(-48f, tanks.transform.localPosition.y);
		Assert.Equal(-24f, missions.FindItemByIndex(2).transform.localPosition.y);
		Assert.Equal(1f, tanks.GetComponent<UIPanelAlphaEx>().alpha, 2);

		// 2 of 3 leaves the name in its normal colour, and only reaching 3 of 3 turns it grey.
		missions.ChangeAccomplishment(1, 2);
		Assert.Equal("2/3", Label(tanks, "LabelCounter").text);
		Assert.NotEqual(Grey, Label(tanks, "LabelName").color);
		missions.ChangeAccomplishment(1, 3);
		Assert.Equal("3/3", Label(tanks, "LabelCounter").text);
		Assert.Equal(Grey, Label(tanks, "LabelName").color);

		missions.EraseItem(2);
		SceneKit.Seconds(1f);
		Assert.Null(missions.FindItemByIndex(2));
		Assert.Equal(1, missions.MissionCount);
		Assert.Equal(-24f, tanks.transform.localPosition.y, 2);

		// After Hide the rows are gone, yet MissionCount still reads 1, so hiding removes the rows
		// without clearing the count.
		missions.Hide();
		SceneKit.Seconds(1f);
		Assert.Null(missions.FindItemByIndex(1));
		Assert.Equal(1, missions.MissionCount);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TimerCountsDownWarnsOnceWithAFlickerAndEnds()
	{
		UITimer timer = SceneKit.Add<UITimer>("HUD/Timer");
		UIPanelAlphaEx panel = SceneKit.Add<UIPanelAlphaEx>("HUD/Timer/TimerRoot");
		timer.timerLabel = SceneKit.Add<UILabel>("HUD/Timer/TimerRoot/Label");
		SceneKit.Frames(1);
		int warned = 0, ended = 0;
		timer.onWarningStart = () => warned++;
		timer.onEnd = () => ended++;

		// Start(72) shows 01:11 after one frame, so the label drops the fraction of the seconds
		// left; 62.5 s later about 9.5 s remain and it reads 00:09.
		timer.Start(72);
		timer.WarningTime = 10.02f;  // ends on a dark flicker
		SceneKit.Frames(1);
		Assert.Equal("01:11", timer.timerLabel.text);
		Assert.Equal(1f, panel.alpha);
		SceneKit.Seconds(62.5f);
		Assert.Equal("00:09", timer.timerLabel.text);
		Assert.Equal(1, warned);
		// During the warning the panel's alpha differs from one frame to the next, which is the
		// flicker being checked.
		float before = panel.alpha;
		SceneKit.Frames(1);
		Assert.NotEqual(before, panel.alpha);

		// Paused or ended in a dark flicker, it shows again, and it hides.
		while (panel.alpha > 0f) SceneKit.Frames(1);
		timer.Pause();
		Assert.Equal(1f, panel.alpha);
		// Ten seconds covers the roughly 9.5 s left, so the label reaches 00:00; warned still at 1
		// shows the warning does not fire again, and ended at 1 that the end fires once.
		timer.Resume();
		SceneKit.Seconds(10);
		Assert.Equal("00:00", timer.timerLabel.text);
		Assert.Equal(1, warned);
		Assert.Equal(1, ended);
		Assert.Equal(1f, panel.alpha);
		// Half a second after Hide, the timer root is expected to be inactive.
		timer.Hide();
		SceneKit.Seconds(0.5f);
		Assert.False(panel.gameObject.activeSelf);
	}

	[Fact]
	public void ScoreAddsAtOnceForPointsBehindTheCameraAndAfterTheBallFliesForPointsInView()
	{
		// With the main camera at its made position and rotation, the test treats z -10 as behind
		// it and z 10 as in view.
		SceneKit.Make("Main Camera", typeof(Camera)).tag = "MainCamera";
		SceneKit.Add<UIRoot>("UI Root");
		SceneKit.Add<Camera>("UI Root/Camera").orthographic = true;
		GameObject hud = SceneKit.Make("UI Root/Camera/HUDPanel");
		SceneKit.Make("UI Root/Camera/HUDPanel/Score/ScoreRoot", typeof(UIPanelAlphaEx));
		UIScore score = SceneKit.Add<UIScore>("UI Root/Camera/HUDPanel/Score");
		score.scoreLabel = SceneKit.Add<UILabel>("UI Root/Camera/HUDPanel/Score/ScoreRoot/Label");
		// The ScoreBall template; a score for a point in view shows a copy of it under HUDPanel as
		// ScoreBall(Clone).
		SceneKit.Prefab("GUI/Templates/ScoreBall", "TransformProxy").AddComponent<UIPanelAlphaEx>();
		SceneKit.Frames(1);
		score.Show();

		// A point behind the camera adds at once: the label reads 50 straight away.
		score.AddScore(50, new Vector3(0, 0, -10));
		Assert.Equal("50", score.scoreLabel.text);
		// A point in view spawns a ball, and the 100 lands only after it has flown: still 50 after
		// three frames, 150 after two seconds, and the ball removed.
		score.AddScore(100, new Vector3(0, 0, 10));
		Assert.NotNull(hud.transform.Find("ScoreBall(Clone)"));
		SceneKit.Frames(3);
		Assert.Equal("50", score.scoreLabel.text);
		SceneKit.Seconds(2f);
		Assert.Equal("150", score.scoreLabel.text);
		Assert.Null(hud.transform.Find("ScoreBall(Clone)"));

		// Hidden while the score flickers, it goes all the same.
		score.AddScore(10, new Vector3(0, 0, -10));
		GameObject root = SceneKit.Find("UI Root/Camera/HUDPanel/Score/ScoreRoot");
		UIPanelAlphaEx alpha = root.GetComponent<UIPanelAlphaEx>();
		// Steps at most 30 frames until the root's alpha first leaves 1, so Hide is called
		// mid-flicker; the half second after gives the hide time to deactivate the root.
		for (int i = 0; i < 30 && alpha.alpha == 1f; i++) SceneKit.Frames(1);
		score.Hide();
		SceneKit.Seconds(0.5f);
		Assert.False(root.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FadeCoversAndBlocksTheScreenThenClearsItAndTheInputBlockerComesAndGoes()
	{
		SceneKit.Add<UIRoot>("UI Root");
		SceneKit.Add<FadeScreen>("Fade");
		SceneKit.Add<BlockInput>("Block");
		SceneKit.Frames(1);
		GameObject fade = SceneKit.Find("UI Root/CL Screen Fade");
		UITexture tex = fade.GetComponent<UITexture>();

		// Halfway through a 0.5 s fade-out the texture's alpha lies between 0.3 and 0.7, and the
		// fade object already carries a BoxCollider.
		FadeScreen.FadeOut(0.5f);
		SceneKit.Seconds(0.25f);
		Assert.InRange(tex.color.a, 0.3f, 0.7f);
		Assert.NotNull(fade.GetComponent<BoxCollider>());
		SceneKit.Seconds(0.5f);
		Assert.Equal(1f, tex.color.a);
		Assert.True(fade.activeSelf);

		// Fade-in reverses it: after 0.75 s alpha is 0, the object is inactive and its collider
		// has been removed.
		FadeScreen.FadeIn(0.5f);
		SceneKit.Seconds(0.75f);
		Assert.Equal(0f, tex.color.a);
		Assert.False(fade.activeSelf);
		Assert.Null(fade.GetComponent<BoxCollider>());

		// Right after Enable the blocker under UI Root has a collider; after Disable and one frame
		// it is inactive with the collider gone.
		BlockInput.Enable();
		GameObject blocker = SceneKit.Find("UI Root/Input Blocker");
		Assert.NotNull(blocker.GetComponent<BoxCollider>());
		BlockInput.Disable();
		SceneKit.Frames(1);
		Assert.False(blocker.activeSelf);
		Assert.Null(blocker.GetComponent<BoxCollider>());
	}

	[Fact]
	public void CaptionAndMessageShowTheirTextThenHideAfterTheirTime()
	{
		UIPanelAlpha caption = SceneKit.Add<UIPanelAlpha>("HUD/Caption");
		UILabel captionText = SceneKit.Add<UILabel>("HUD/Caption/CaptionText");
		SceneKit.Add<InGameCaption>("HUD/Caption");
		UIPanelAlpha message = SceneKit.Add<UIPanelAlpha>("HUD/Message");
		SceneKit.Add<UISlicedSprite>("HUD/Message/MessageFrame");
		UILabel messageText = SceneKit.Add<UILabel>("HUD/Message/MessageText");
		SceneKit.Add<InGameMessage>("HUD/Message");
		SceneKit.Frames(1);

		// The source string holds a backslash followed by n, not a newline; the caption is
		// expected to show a real line break in its place.
		InGameCaption.Instance.ShowText("Hold the line\\nuntil help comes", 2);
		InGameMessage.Instance.ShowText("Enemy reinforcements", 2);
		Assert.Equal("Hold the line\nuntil help comes", captionText.text);
		// The caption text is set at once, while the message text starts empty and holds its full
		// text two seconds later.
		Assert.Equal("", messageText.text);
		SceneKit.Seconds(2f);
		Assert.Equal(1f, caption.alpha, 2);
		Assert.Equal(1f, message.alpha, 2);
		Assert.Equal("Enemy reinforcements", messageText.text);
		// 1.5 s more ends both: alpha 0, with the message panel ending at y -20.
		SceneKit.Seconds(1.5f);
		Assert.Equal(0f, caption.alpha, 2);
		Assert.Equal(0f, message.alpha, 2);
		Assert.Equal(-20f, message.transform.localPosition.y, 1);
	}

	[Fact]
	public void LoadingScreenShowsAPictureWithAGaugeOrASpinnerAndHides()
	{
		// The loading screen prefab is built by hand with five named children, four of them given
		// widgets; LoadingCircle stays a bare object that is only checked for presence.
		GameObject screen = EngineHost.NewPrefab("LoadingScreen");
		foreach (string part in new[] { "LoadingGauge", "Label", "Image", "LoadingCircle", "LoadingText" })
			EngineHost.NewPrefab(part).transform.parent = screen.transform;
		screen.transform.Find("LoadingGauge").gameObject.AddComponent<UISprite>();
		screen.transform.Find("Label").gameObject.AddComponent<UILabel>();
		screen.transform.Find("Image").gameObject.AddComponent<UITexture>();
		screen.transform.Find("LoadingText").gameObject.AddComponent<UILabel>();
		GameObject holder = EngineHost.NewPrefab("Loading");
		holder.AddComponent<UILoadingScreen>().prefabLoadingScreen = screen;
		// The holder is instantiated and a frame is run before UILoadingScreen.Instance is read;
		// no screen exists yet.
		UnityEngine.Object.Instantiate(holder);
		SceneKit.Frames(1);
		UILoadingScreen loading = UILoadingScreen.Instance;
		Assert.Null(GameObject.Find("LoadingScreen(Clone)"));

		// Show with a name and a title gives the picture layout: the title label, Image and
		// LoadingGauge are kept and LoadingCircle is removed.
		loading.Show("stage3", "Stage 3");
		Assert.Equal("Stage 3", SceneKit.Find("LoadingScreen(Clone)/Label").GetComponent<UILabel>().text);
		Assert.NotNull(GameObject.Find("LoadingScreen(Clone)/Image"));
		Assert.NotNull(GameObject.Find("LoadingScreen(Clone)/LoadingGauge"));
		Assert.Null(GameObject.Find("LoadingScreen(Clone)/LoadingCircle"));
		// Half progress is expected to set the gauge's x scale to 480.
		loading.Progress(0.5f);
		Assert.Equal(480f, SceneKit.Find("LoadingScreen(Clone)/LoadingGauge").transform.localScale.x);
		loading.Hide();
		Assert.Null(GameObject.Find("LoadingScreen(Clone)"));

		// Show without arguments gives the spinner layout instead: Image and gauge removed, circle
		// and text kept.
		loading.Show();
		Assert.Null(GameObject.Find("LoadingScreen(Clone)/Image"));
		Assert.Null(GameObject.Find("LoadingScreen(Clone)/LoadingGauge"));
		Assert.NotNull(GameObject.Find("LoadingScreen(Clone)/LoadingCircle"));
		Assert.NotNull(GameObject.Find("LoadingScreen(Clone)/LoadingText"));
	}

	[Fact]
	public void MinimapPlacesMarkersAroundThePlayerAndArrowsForFarUnits()
	{
		// Clear empties the manager's instance before this test adds its own entities.
		MinimapManager.Instance.Clear();
		SceneKit.Make("Main Camera", typeof(Camera)).tag = "MainCamera";
		foreach (string t in new[] { "MinimapObj", "MinimapObjRect", "MinimapObjArrow" }) SceneKit.Prefab("GUI/Templates/" + t).AddComponent<UISprite>();
		GameObject player = SceneKit.Make("Player"), near = SceneKit.Make("Near"), far = SceneKit.Make("Far");
		near.transform.position = new Vector3(0, 0, 110);
		far.transform.position = new Vector3(300, 0, 0);
		// The player is added with -1, near with 1 and far with 2; the test later tells near's
		// sprite by red and far's by green.
		MinimapManager.Instance.AddEntity(player, -1);
		MinimapManager.Instance.AddEntity(near, 1);
		SceneKit.Make("HUD/Minimap/MinimapObjsAnchor");
		// The grid's parent is scaled to 200 by 200; the marker positions asserted below are read
		// against that map.
		SceneKit.Add<UISprite>("HUD/Minimap/MinimapGrid/Sprite").transform.parent.localScale = new Vector3(200, 200, 1);
		SceneKit.Add<UIPanelAlpha>("HUD/Minimap/MinimapScanProxy");
		SceneKit.Add<UIMinimap>("HUD/Minimap");
		SceneKit.Frames(1);
		// Far is added only after the minimap's first frame, so entities added later must still
		// get a sprite.
		MinimapManager.Instance.AddEntity(far, 2);
		SceneKit.Frames(1);

		Transform anchor = SceneKit.Find("HUD/Minimap/MinimapObjsAnchor").transform;
		UISprite nearMark = null, farArrow = null;
		foreach (UISprite s in anchor.GetComponentsInChildren<UISprite>())
		{
			if (s.color == Color.red) nearMark = s;
			if (s.color == Color.green) farArrow = s;
		}
		Assert.Equal("MinimapObj(Clone)", nearMark.name);
		// Near, 110 ahead, is drawn inside the map as a plain marker at y 47.5; far, 300 to the
		// right, gets an arrow at x 95 turned 270 degrees.
		Assert.Equal(new Vector3(0, 47.5f, 0), nearMark.transform.localPosition);
		Assert.Equal("MinimapObjArrow(Clone)", farArrow.name);
		Assert.Equal(new Vector3(95f, 0, 0), farArrow.transform.localPosition);
		Assert.Equal(270f, farArrow.transform.localEulerAngles.z, 1);
		Assert.Equal(3, anchor.GetComponentsInChildren<UISprite>().Length);	// with the player's own, at the centre

		// Removing an entity takes its sprite off the anchor within a frame.
		MinimapManager.Instance.RemoveEntity(near);
		SceneKit.Frames(1);
		Assert.Equal(2, anchor.GetComponentsInChildren<UISprite>().Length);
	}

	[Fact]
	public void HudShowsThePlayersApAndGaugesAndLocksOnAnEnemyInView()
	{
		// HudKit.Scene gives the HUD roots; the enemy and player are made after one frame and
		// handed to MwHUD through SetControlPlayer.
		HudKit.Scene();
		UILabel ap = SceneKit.Find("UI3D/Camera/AP/Label").GetComponent<UILabel>();
		LockTarget circle = GameObject.Find("UI2D/Camera/TargetCircleSet/Circle").GetComponent<LockTarget>();
		UISlider booster = SceneKit.Find("UI2D/Camera/BoosterSlider").GetComponent<UISlider>(), weapon = SceneKit.Find("UI2D/Camera/WeaponSlider").GetComponent<UISlider>();
		GameObject cam = SceneKit.Find("Main Camera");
		SceneKit.Frames(1);
		GameObject enemy = SceneKit.Make("Enemy");
		enemy.AddComponent<BoxCollider>();
		// The enemy is on team 1 with 25 of 100 health and 50 units ahead, inside the player's
		// aiming distance of 100.
		enemy.AddComponent<MwEntityInfo>().team = 1;
		enemy.AddComponent<MwHealth>().maxHealth = 100;
		enemy.GetComponent<MwHealth>().curHealth = 25;
		enemy.transform.position = new Vector3(0, 0, 50);
		GameObject player = SceneKit.Make("Player", typeof(MwHealth), typeof(BaseWeaponController), typeof(PlayerSearchTarget), typeof(MwExcuteManager));
		MwEntityInfo playerInfo = player.AddComponent<MwEntityInfo>();
		playerInfo.isControlPlayer = true;
		playerInfo.maxBoosterPower = playerInfo.curBoosterPower = 100;
		BaseWeaponController controller = player.GetComponent<BaseWeaponController>();
		controller.weaponSet = new BaseWeapon[0];
		MwHealth health = player.GetComponent<MwHealth>();
		health.curHealth = health.maxHealth = 550;
		PlayerSearchTarget search = player.GetComponent<PlayerSearchTarget>();
		search.sightDistance = 200;
		search.aimingDistance = 100;
		cam.GetComponent<MwHUD>().SetControlPlayer(player);
		search.ChangeLockSize(0.33f);
		SceneKit.Frames(2);

		// AP shows the player's 550 health; the lock circle centres on the enemy, and its info tag
		// reads 50, equal to the enemy's distance here, with its slider at 25 / 100 = 0.25.
		Assert.Equal("AP 550", ap.text);
		Assert.True(circle.gameObject.activeSelf);
		Assert.Equal(enemy.transform.GetInstanceID(), circle.targetID);
		Assert.Equal(Vector3.zero, circle.transform.localPosition);
		GameObject tag = SceneKit.Find("UI2D/Camera/entityInfoSet/EntityInfo(Clone)");
		Assert.Equal("50", tag.transform.Find("label").GetComponent<UILabel>().text);
		Assert.Equal(0.25f, tag.GetComponentInChildren<UISlider>().sliderValue);
		Assert.NotNull(GameObject.Find("UI2D/Camera/EnemyTargets/EnemyTarget2(Clone)"));

		// After 250 damage, 60 of 100 booster used and the weapon energy drained: AP 300, booster
		// slider 0.4, weapon slider near 0 with a FlickerWidget on WeaponRoot; moving the enemy
		// behind hides the circle and removes its tag.
		health.OnDamage(250, Vector3.forward, -1);
		playerInfo.UseBooster(60);
		controller.UseWeaponEnergy(100);
		enemy.transform.position = new Vector3(0, 0, -50);
		SceneKit.Frames(1);
		Assert.Equal("AP 300", ap.text);
		Assert.Equal(0.4f, booster.sliderValue, 3);
		Assert.InRange(weapon.sliderValue, 0f, 0.05f);
		Assert.NotNull(SceneKit.Find("UI2D/Camera/WarningRoot/WeaponRoot").GetComponent<FlickerWidget>());
		Assert.False(circle.gameObject.activeSelf);
		Assert.Null(GameObject.Find("UI2D/Camera/entityInfoSet/EntityInfo(Clone)"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DialogsStackByPortraitReuseTheirSlotAndLeaveAfterTheirTime()
	{
		SceneKit.Add<InGameDialog>("HUD/Dialogs");
		GameObject dialog = SceneKit.Prefab("GUI/Templates/Dialog", "DialogFrame", "DialogText", "DialogPortrait");
		dialog.AddComponent<UIPanelAlphaEx>();
		dialog.transform.Find("DialogFrame").gameObject.AddComponent<UISlicedSprite>();
		// The frame is 400 by 100, and the asserted slots are 110 apart, at 238 and 128.
		dialog.transform.Find("DialogFrame").localScale = new Vector3(400, 100, 1);
		dialog.transform.Find("DialogText").gameObject.AddComponent<UILabel>();
		dialog.transform.Find("DialogPortrait").gameObject.AddComponent<UITexture>();
		Transform dialogs = SceneKit.Find("HUD/Dialogs").transform;
		// Reads the text of the i-th child; the asserts treat child order under HUD/Dialogs as the
		// order of the stack.
		UILabel Text(int i) => dialogs.GetChild(i).Find("DialogText").GetComponent<UILabel>();

		InGameDialog.Instance.ShowText("Move to the gate", 0, InGameDialog.PORTRAIT_TYPE.OPERATOR);
		// The ENEMY1 dialog's frame gets a reddish colour, checked on the second slot.
		InGameDialog.Instance.ShowText("You are surrounded", 1, InGameDialog.PORTRAIT_TYPE.ENEMY1);
		SceneKit.Seconds(1.5f);
		Assert.Equal(2, dialogs.childCount);
		Assert.Equal("Move to the gate", Text(0).text);
		Assert.Equal(238f, dialogs.GetChild(0).localPosition.y, 1);
		Assert.Equal(128f, dialogs.GetChild(1).localPosition.y, 1);
		Assert.Equal(new Color(0.890f, 0.388f, 0.325f), dialogs.GetChild(1).Find("DialogFrame").GetComponent<UISlicedSprite>().color);

		// Showing OPERATOR again puts the text into the operator's existing dialog; 1.5 s later
		// only that dialog remains, the enemy's having left.
		InGameDialog.Instance.ShowText("Hurry", 0, InGameDialog.PORTRAIT_TYPE.OPERATOR);
		SceneKit.Seconds(1.5f);
		Assert.Equal(1, dialogs.childCount);
		Assert.Equal("Hurry", Text(0).text);
		// A new PLAYER dialog fills the freed second slot; read at once, it is still 20 above its
		// place.
		InGameDialog.Instance.ShowText("On my way", 0, InGameDialog.PORTRAIT_TYPE.PLAYER);
		Assert.Equal(128f + 20f, dialogs.GetChild(1).localPosition.y, 1);	// the freed second slot, floating in from 20 above
	}

	[Fact]
	public void NameTagFollowsItsUnitOnScreenAndGoesWithIt()
	{
		SceneKit.Make("Main Camera", typeof(Camera)).tag = "MainCamera";
		SceneKit.Add<UIRoot>("UI Root");
		SceneKit.Add<Camera>("UI Root/Camera").orthographic = true;
		GameObject hud = SceneKit.Make("UI Root/Camera/HUDPanel");
		GameObject tag = SceneKit.Prefab("GUI/Templates/NameTag", "Label1", "Label2");
		tag.AddComponent<NameTag>();
		tag.transform.Find("Label1").gameObject.AddComponent<UILabel>();
		tag.transform.Find("Label2").gameObject.AddComponent<UILabel>();
		NameTagSetter unit = SceneKit.Add<NameTagSetter>("Wingman");
		unit.transform.position = new Vector3(0, 0, 20);

		// After a frame a NameTag copy sits under HUDPanel; with the unit straight ahead of the
		// camera it is at the panel's centre.
		unit.Add("Kai");
		SceneKit.Frames(1);
		Transform shown = hud.transform.Find("NameTag(Clone)");
		Assert.Equal("Kai", shown.Find("Label2").GetComponent<UILabel>().text);
		Assert.Equal(Vector3.zero, shown.localPosition);
		// Behind the camera the tag is parked at -10000, -10000 rather than deactivated.
		unit.transform.position = new Vector3(0, 0, -20);
		SceneKit.Frames(1);
		Assert.Equal(new Vector3(-10000, -10000, 0), shown.localPosition);
		// Destroying the unit removes its tag within a frame.
		UnityEngine.Object.Destroy(unit.gameObject);
		SceneKit.Frames(1);
		Assert.Null(hud.transform.Find("NameTag(Clone)"));
	}

	[Fact]
	public void WeaponButtonsAndChargeCirclesFollowThePlayersWeaponsAndAClickTogglesOne()
	{
		HudKit.Scene();
		// Three slots and three charge circles are made, but the player has only two weapons, so
		// the third of each is expected to be removed.
		for (int i = 1; i <= 3; i++)
		{
			SceneKit.Add<UILabel>("UI3D/Camera/WeaponBtnsRoot/Slot" + i + "/BtnWeapon" + i + "/Label");
			SceneKit.Add<UISlicedSprite>("UI3D/Camera/WeaponBtnsRoot/Slot" + i + "/BtnWeapon" + i + "/Background");
			SceneKit.Make("UI2D/Camera/WeaponChargeSet/Circle" + i, typeof(MeshFilter), typeof(BuildCircleMesh), typeof(WeaponChargeCircle));
		}
		SceneKit.Frames(1);
		GameObject player = SceneKit.Make("Player", typeof(MwHealth), typeof(MwEntityInfo), typeof(BaseWeaponController), typeof(PlayerSearchTarget), typeof(MwExcuteManager));
		BaseWeapon gun = SceneKit.Add<BaseWeapon>("Player/Gun"), rocket = SceneKit.Add<BaseWeapon>("Player/Rocket");
		gun.weaponName = "MG M01";
		rocket.weaponName = "Rocket";
		player.GetComponent<BaseWeaponController>().weaponSet = new[] { gun, rocket };

		SceneKit.Find("Main Camera").GetComponent<MwHUD>().SetControlPlayer(player);
		SceneKit.Frames(1);
		Assert.Equal("MG M01", SceneKit.Find("UI3D/Camera/WeaponBtnsRoot/Slot1/BtnWeapon1/Label").GetComponent<UILabel>().text);
		Assert.Equal("Rocket", SceneKit.Find("UI3D/Camera/WeaponBtnsRoot/Slot2/BtnWeapon2/Label").GetComponent<UILabel>().text);
		Assert.Null(GameObject.Find("UI3D/Camera/WeaponBtnsRoot/Slot3/BtnWeapon3"));
		Assert.Same(rocket, SceneKit.Find("UI2D/Camera/WeaponChargeSet/Circle2").GetComponent<WeaponChargeCircle>().weapon);
		Assert.Null(GameObject.Find("UI2D/Camera/WeaponChargeSet/Circle3"));

		// The gun's circle is a ring of 64 segments, two vertices a step: all of it right after a shot (no time
		// charged of a long delay), 108 degrees (20 steps) at 70% charged, none once charged. Two frames each:
		// the ring may be rebuilt before the charge is read in a frame.
		Mesh ring = SceneKit.Find("UI2D/Camera/WeaponChargeSet/Circle1").GetComponent<MeshFilter>().mesh;
		// A huge delay leaves the ring full: 65 vertex pairs for 64 segments, and 6 triangle
		// indices a segment.
		gun.fireDelay = 1e6f;
		SceneKit.Frames(2);
		Assert.Equal(2 * 65, ring.vertices.Length);
		Assert.Equal(6 * 64, ring.triangles.Length);
		// Dividing by 0.7 makes Time.time + 1/30 + 1 exactly 70% of the delay; with Time.time at
		// 2, for instance, the delay is about 4.33.
		gun.fireDelay = (Time.time + 1f / 30f + 1f) / 0.7f;
		SceneKit.Frames(2);
		Assert.Equal(2 * 21, ring.vertices.Length);
		// A 0.01 s delay is long over, so the ring has no vertices.
		gun.fireDelay = 0.01f;
		SceneKit.Frames(2);
		Assert.Empty(ring.vertices);

		GameObject button = SceneKit.Find("UI3D/Camera/WeaponBtnsRoot/Slot2/BtnWeapon2");
		// The first click selects the rocket and drops the gun, turning its background blue; the
		// second click unselects it and the background turns orange.
		SceneKit.Click(button);
		SceneKit.Frames(2);
		Assert.True(rocket.IsSelected);
		Assert.False(gun.IsSelected);
		Assert.Equal(new Color(0f, 0.349f, 0.588f), button.transform.Find("Background").GetComponent<UISlicedSprite>().color);
		SceneKit.Click(button);
		SceneKit.Frames(2);
		Assert.False(rocket.IsSelected);
		Assert.Equal(new Color(0.894f, 0.392f, 0.188f), button.transform.Find("Background").GetComponent<UISlicedSprite>().color);
		Assert.Empty(EngineHost.Exceptions);
	}
}


// The in-game HUD as the stage scene holds it: the 2D and 3D UI roots, the templates, and the main camera with MwHUD.
internal static class HudKit
{
	/// <summary>
	/// Adds a UISlider at the path and gives it a child Fore with a UISlicedSprite as its
	/// foreground.
	/// </summary>
	static UISlider Slider(string path)
	{
		UISlider slider = SceneKit.Add<UISlider>(path);
		slider.foreground = SceneKit.Make(path + "/Fore", typeof(UISlicedSprite)).transform;
		return slider;
	}

	public static void Scene()
	{
		// A BaseStage exists in the scene but is disabled.
		SceneKit.Add<BaseStage>("Stage").enabled = false;
		SceneKit.Add<UIRoot>("UI2D");
		SceneKit.Add<Camera>("UI2D/Camera").orthographic = true;
		foreach (string part in new[] { "WeaponChargeSet", "entityInfoSet", "ControlButtonsPhone", "lt", "rt", "lb", "rb", "EnemyTargets", "WarningRoot/WeaponRoot", "WarningRoot/BoosterRoot", "ButtonsRoot" })
			SceneKit.Make("UI2D/Camera/" + part);
		SceneKit.Add<LockTarget>("UI2D/Camera/TargetCircleSet/Circle");
		Slider("UI2D/Camera/BoosterSlider");
		Slider("UI2D/Camera/WeaponSlider");
		SceneKit.Add<UIRoot>("UI3D");
		SceneKit.Add<Camera>("UI3D/Camera");
		SceneKit.Make("UI3D/Camera/WeaponBtnsRoot");
		SceneKit.Make("UI3D/Camera/WingmanInfoSet");
		SceneKit.Add<UILabel>("UI3D/Camera/AP/Label");
		SceneKit.Prefab("GUI/Templates/EnemyTarget2", "lt", "rt", "lb", "rb");
		GameObject info = SceneKit.Prefab("GUI/Templates/EntityInfo", "label", "PosR/APSlider");
		info.transform.Find("label").gameObject.AddComponent<UILabel>();
		info.transform.Find("PosR/APSlider").gameObject.AddComponent<UISlider>();
		// MwHUD goes on the camera tagged MainCamera, and TrembleManager is pointed at that
		// camera.
		GameObject cam = SceneKit.Make("Main Camera", typeof(Camera), typeof(MwHUD));
		cam.tag = "MainCamera";
		TrembleManager.instance.mainCamera = cam.GetComponent<Camera>();
	}
}
