/*
 * Drives player input from end to end. Player loads the stage, builds the HUD, a joystick under
 * the UI camera and a player mech with a single machine gun. Tests then feed stick presses,
 * touches, keys, buttons and mouse positions through EngineHost and SceneKit. They check the
 * motor's walking, hovering, boosting and facing, the camera and the projectile pool. Player sets
 * the stickBack and uiCamera fields that Stick uses, so Stick and DoubleTap need Player to have
 * run earlier in the same test. The keyboard dash and mouse navigation tests do not use Player.
 */
using UnityEngine;
using Xunit;

public class ControlTests : MechTest
{
	/// <summary>
	/// The pad's collider that receives the simulated OnPress messages.
	/// </summary>
	GameObject stickBack;
	Camera uiCamera;

	// The stage with its HUD on the main camera, the joystick on the UI camera (stick radius 1) and the player's
	// mech set up from the tables, its gun "MG" selected.
	GameObject Player(float boostUse = 150f)
	{
		LoadStage();
		Options.Instance.CameraView = Options.CAMERA_VIEW.THIRD_VIEW;
		Options.Instance.AimSensitivity = 0.5f; // the default; Options lives on from test to test
		Camera.main.transform.position = new Vector3(0f, 3f, -5f);
		Hud();
		uiCamera = SceneKit.Find("UI Root/Camera").GetComponent<Camera>();
		GameObject stick = new GameObject("Joystick");
		// The joystick stays inactive until UIJoystick and its children are in place, and is
		// activated once they are.
		stick.SetActive(false);
		stick.transform.parent = uiCamera.transform;
		stick.transform.localPosition = new Vector3(0f, 0f, 10f);
		stick.AddComponent<UIJoystick>();
		Child(stick, "Stick", 0f);
		stickBack = Child(stick, "Background", 0f);
		stickBack.transform.localScale = new Vector3(2f, 2f, 1f);
		stickBack.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0f);
		stick.SetActive(true);

		GameObject p = Mech("Player", Vector3.zero, typeof(PlayerSearchTarget), typeof(playerWeaponController), typeof(PlayerMechController));
		p.GetComponent<PlayerMechController>().character = p.transform;
		Child(p.transform.Find("high").gameObject, "Cockpit", 2f);
		Child(p.transform.Find("high/Cockpit").gameObject, "fpscam", 0f);
		GameObject bullet = EngineHost.NewPrefab("Bullet");
		bullet.AddComponent<simpleProjectile>();
		BaseWeapon gun = Child(p.transform.Find("high").gameObject, "Gun", 0f).AddComponent<MachineGunWeapon>();
		gun.bulletPrefab = bullet;
		gun.weaponName = "MG";
		// A zero cone angle sends shots straight ahead.
		gun.coneAngle = 0f;
		p.GetComponent<BaseWeaponController>().weaponSet = new[] { gun };
		p.SetActive(true);
		// boostUse sets how fast the booster drains, which the boost and hover tests rely on.
		Init(p, 0, true, boostUse: boostUse);
		BaseStage.instance.ControlPlayer = p;
		p.GetComponent<MwEntityInfo>().OnTurnOnMechInGame(0f);
		// Two frames let the mech and the HUD start before any input arrives.
		SceneKit.Frames(2);
		return p;
	}

	// What the HUD looks up in the stage's two UI roots (placed out of the mechs' way): lock-on corners and circle,
	// gauges, the phone's buttons (each with its press and release messages), the camera button and two weapon
	// buttons, each in its slot.
	static void Hud()
	{
		const string ui = "UI Root/Camera/", sub = "UI Root 3D/Camera/";
		foreach (string n in new[] { "WeaponChargeSet", "entityInfoSet", "lt", "rt", "lb", "rb", "EnemyTargets" }) SceneKit.Make(ui + n);
		SceneKit.Add<LockTarget>(ui + "TargetCircleSet/Lock");
		foreach (string n in new[] { "BoosterSlider", "WeaponSlider" })
			SceneKit.Add<UISlider>(ui + n).foreground = SceneKit.Make(ui + n + "/Fore", typeof(UISlicedSprite)).transform;
		foreach (string n in new[] { "BtnFire", "BtnJump", "BtnZoom" })
		{
			GameObject button = SceneKit.Make(ui + "ButtonsRoot/ControlButtonsPhone/" + n, typeof(BoxCollider), typeof(UIButtonMessage));
			// Together with the one passed to Make, this gives each phone button two
			// UIButtonMessage components.
			button.AddComponent<UIButtonMessage>();
		}
		SceneKit.Make(ui + "ButtonsRoot/BtnChangeCamera", typeof(UIButtonMessage));
		SceneKit.Make("UI Root 3D", typeof(UIRoot));
		SceneKit.Add<Camera>(sub.TrimEnd('/'));
		SceneKit.Add<UILabel>(sub + "AP/Label");
		SceneKit.Make(sub + "WingmanInfoSet");
		for (int i = 1; i <= 2; i++)
		{
			SceneKit.Add<UISlicedSprite>(sub + "WeaponBtnsRoot/Slot" + i + "/BtnWeapon" + i + "/Back");
			SceneKit.Add<UILabel>(sub + "WeaponBtnsRoot/Slot" + i + "/BtnWeapon" + i + "/Label");
		}
		// Both UI roots move 50 m down, away from the mechs.
		SceneKit.Find("UI Root").transform.position = SceneKit.Find("UI Root 3D").transform.position = new Vector3(0f, -50f, 0f);
		// MwHUD is added only after everything it looks up exists, and a frame is stepped so it
		// can start.
		Camera.main.gameObject.AddComponent<MwHUD>();
		SceneKit.Frames(1);
	}

	static void Press(string button, bool down) { SceneKit.Find(button).SendMessage("OnPress", down); }

	// The stick pressed (or let go) at a point of its pad, in stick radii from its centre.
	void Stick(bool press, float x = 0f, float y = 0f)
	{
		UICamera.currentCamera = uiCamera;
		UICamera.currentTouchID = 1;
		// The touch is centred on (480, 320), and one stick radius is 64 px both ways (480 / 7.5
		// and 320 / 5). For example, a press at (0, 0.9) lands at (480, 377.6).
		UICamera.currentTouch = new UICamera.MouseOrTouch { pos = new Vector2((x / 7.5f + 1f) * 480f, (y / 5f + 1f) * 320f) };
		// Touch ID 1 now belongs to the stick, which the aiming test relies on.
		stickBack.SendMessage("OnPress", press);
	}

	// The stick let go and pressed forward again a frame later.
	void DoubleTap()
	{
		Stick(false);
		SceneKit.Frames(1);
		Stick(true, 0f, 0.9f);
	}

	[Fact]
	public void TheStickMovesTheMechADoubleTapHoversADragAimsAndTheJumpButtonBoosts()
	{
		GameObject p = Player();
		var motor = p.GetComponent<MechMotor>();
		var info = p.GetComponent<MwEntityInfo>();

		Stick(true, 0f, 0.9f);
		SceneKit.Seconds(1f);
		// Held forward at 0.9 for a second, the mech walks 3 to 5.5 m without hovering.
		Assert.InRange(p.transform.position.z, 3f, 5.5f);
		Assert.False(motor.isHovering);

		// The double tap should hover with the flame sound, drain the booster to between 50 and
		// 90, and carry the mech past z 9.
		DoubleTap();
		SceneKit.Seconds(0.5f);
		Assert.True(motor.isHovering);
		Assert.True(AudioController.IsPlaying("flame"));
		Assert.InRange(info.curBoosterPower, 50f, 90f);
		Assert.True(p.transform.position.z > 9f);

		Stick(false);
		float z = p.transform.position.z;
		// A free touch (ID 7) dragging 36 px right each frame turns both the facing and the upper
		// part toward +x.
		EngineHost.SetTouches((7, TouchPhase.Moved, new Vector2(36f, 0f)));
		SceneKit.Seconds(0.2f);
		EngineHost.SetTouches();
		SceneKit.Seconds(0.3f);
		Assert.True(motor.facingDirection.x > 0.8f);
		Assert.True(motor.highPart.transform.forward.x > 0.8f);

		// Two seconds pass before the jump is pressed. The held jump then boosts above 2 m and
		// drains the booster below 80.
		SceneKit.Seconds(2f);
		Press("BtnJump", true);
		SceneKit.Seconds(0.3f);
		Assert.True(motor.isBooster);
		Assert.True(p.transform.position.y > 2f);
		Assert.True(info.curBoosterPower < 80f);
		Press("BtnJump", false);
		SceneKit.Seconds(1f);
		// Mech raises the root 1 m above its position, so y 1 means the mech is standing on the
		// ground again.
		Assert.Equal(1f, p.transform.position.y, 2);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheZoomCameraAndFireButtonsDoWhatTheyName()
	{
		GameObject p = Player();
		Camera cam = Camera.main;
		Press("BtnZoom", true);
		Press("BtnZoom", false);
		SceneKit.Seconds(1f);
		// Each zoom press and release toggles the field of view, first to 10 and then back to 60.
		Assert.Equal(10f, cam.fieldOfView);
		Press("BtnZoom", true);
		Press("BtnZoom", false);
		SceneKit.Seconds(1f);
		Assert.Equal(60f, cam.fieldOfView);

		// The camera button switches to first person, stores the view in the options and sets the
		// shake scale to 0.07. A second click returns to third person.
		SceneKit.Click("BtnChangeCamera");
		Assert.True(p.GetComponent<PlayerMechController>().fpsMode);
		Assert.Equal(Options.CAMERA_VIEW.FIRST_VIEW, Options.Instance.CameraView);
		Assert.Equal(0.07f, TrembleManager.instance.scale);
		SceneKit.Click("BtnChangeCamera");
		Assert.Equal(Options.CAMERA_VIEW.THIRD_VIEW, Options.Instance.CameraView);

		Press("BtnFire", true);
		SceneKit.Seconds(0.5f);
		// Holding fire for half a second is expected to put 4 to 6 shots in the pool.
		Assert.InRange(PoolManager.Pools["Projectiles"].Count, 4, 6);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheHudsFireAndWeaponButtonsReachTheWeaponController()
	{
		GameObject p = Player();
		GameObject weapon = SceneKit.Find("BtnWeapon1");
		Assert.Equal("MG", weapon.GetComponentInChildren<UILabel>().text);
		// With one weapon in the set, no second weapon button exists.
		Assert.Null(GameObject.Find("BtnWeapon2"));
		Press("BtnFire", true);
		SceneKit.Seconds(0.3f);
		Press("BtnFire", false);
		int shots = PoolManager.Pools["Projectiles"].Count;
		Assert.InRange(shots, 2, 4);

		// Clicking the weapon button deselects the gun: its slot slides to x 60, its label turns
		// yellow, and holding fire adds no shots.
		SceneKit.Click(weapon);
		SceneKit.Seconds(0.5f);
		Assert.False(p.GetComponent<BaseWeaponController>().weaponSet[0].IsSelected);
		Assert.Equal(60f, weapon.transform.parent.localPosition.x, 1);
		Assert.Equal(new Color(1f, 1f, 0.188f), weapon.GetComponentInChildren<UILabel>().color);
		Press("BtnFire", true);
		SceneKit.Seconds(0.3f);
		Assert.Equal(shots, PoolManager.Pools["Projectiles"].Count);

		// Fire is still held from before, so reselecting the gun slides the slot back and shots
		// resume.
		SceneKit.Click(weapon);
		SceneKit.Seconds(0.5f);
		Assert.Equal(0f, weapon.transform.parent.localPosition.x, 1);
		Assert.True(PoolManager.Pools["Projectiles"].Count > shots);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnEmptyBoosterDropsTheMechWithALandingShakeAndLocksTheJumpForItsRechargeTime()
	{
		GameObject p = Player();
		var info = p.GetComponent<MwEntityInfo>();
		Press("BtnJump", true);
		// At 150 a second, the 100-point booster empties in about 0.67 s. The mech then lands with
		// a shake and stays grounded through 2.8 s. While the jump is still held, it rises again
		// by 3.5 s.
		SceneKit.Seconds(2f);
		Assert.Equal(0f, info.curBoosterPower);
		Assert.False(info.IsEnableBooster());
		Assert.NotEqual(Vector3.zero, TrembleManager.instance.translateResult);
		Assert.Equal(1f, p.transform.position.y, 2);
		SceneKit.Seconds(0.8f);
		Assert.Equal(1f, p.transform.position.y, 2);
		SceneKit.Seconds(0.7f);
		Assert.True(p.transform.position.y > 1.5f);
	}

	[Fact]
	public void HoveringStopsWhenTheBoosterRunsDryUntilTheNextDoubleTap()
	{
		// Draining at 300 a second empties the booster within the 3 s of hovering, which ends the
		// hover. The next double tap starts it again.
		GameObject p = Player(300f);
		var motor = p.GetComponent<MechMotor>();
		Stick(true, 0f, 0.9f);
		DoubleTap();
		SceneKit.Seconds(0.3f);
		Assert.True(motor.isHovering);
		SceneKit.Seconds(3f);
		Assert.False(motor.isHovering);
		DoubleTap();
		SceneKit.Seconds(0.2f);
		Assert.True(motor.isHovering);
	}

	[Fact]
	public void ADoubleTapHoversOnlyIfQuickAndTheSameWay()
	{
		GameObject p = Player();
		// A second press in a different direction is not a dash, even one frame later.
		Stick(true, 0f, 0.9f);
		Stick(false);
		SceneKit.Frames(1);
		Stick(true, 0.9f, 0f);
		Assert.False(UIJoystick.Instance.dash);
		Stick(false);
		// Four frames between release and press are already too slow to hover.
		SceneKit.Frames(4);
		Stick(true, 0.9f, 0f);
		SceneKit.Seconds(0.3f);
		Assert.False(p.GetComponent<MechMotor>().isHovering);
		Stick(false);
		SceneKit.Frames(1);
		Stick(true, 0.9f, 0f);
		Assert.True(UIJoystick.Instance.dash);
	}

	[Fact]
	public void TheStickIgnoresSmallPushesCapsLargeOnesAndTheLowerBodyTurnsToTheWalk()
	{
		GameObject p = Player();
		// A push of 0.3 radii falls inside the dead zone and reads as zero. A push of 3 radii is
		// capped at 1.
		Stick(true, 0.3f, 0f);
		Assert.Equal(Vector2.zero, UIJoystick.Instance.stickPosition);
		Stick(true, 3f, 0f);
		Assert.Equal(new Vector2(1f, 0f), UIJoystick.Instance.stickPosition);
		SceneKit.Seconds(1f);
		Assert.True(p.transform.position.x > 3f);
		// Walking right turns the lower part toward +x while the upper part keeps facing forward.
		Assert.True(p.GetComponent<MechMotor>().lowPart.transform.forward.x > 0.9f);
		Assert.Equal(Vector3.forward, p.GetComponent<MechMotor>().highPart.transform.forward);
	}

	[Fact]
	public void OnlyFreeTouchesAimZoomSlowsAimingAndThePitchStopsAt25Degrees()
	{
		GameObject p = Player();
		var motor = p.GetComponent<MechMotor>();
		Stick(true, 0f, 0.9f);
		// Touch 1 belongs to the stick, so its drag must not turn the mech.
		EngineHost.SetTouches((1, TouchPhase.Moved, new Vector2(36f, 0f)));
		SceneKit.Seconds(0.2f);
		Assert.Equal(0f, motor.facingDirection.x, 3);

		Press("BtnZoom", true);
		Press("BtnZoom", false);
		EngineHost.SetTouches((2, TouchPhase.Moved, new Vector2(36f, 0f)));
		SceneKit.Seconds(0.2f);
		EngineHost.SetTouches();
		SceneKit.Seconds(0.3f);
		// Six frames of 36 px at 1.25 sensitivity turn 54 degrees; zoomed, an eleventh of that.
		Assert.Equal(Mathf.Sin(54f / 11f * Mathf.PI / 180f), motor.facingDirection.x, 2);

		// A 500 px upward drag held for a second is stopped at a 25-degree pitch.
		EngineHost.SetTouches((2, TouchPhase.Moved, new Vector2(0f, 500f)));
		SceneKit.Seconds(1f);
		Assert.Equal(Mathf.Sin(25f * Mathf.PI / 180f), motor.facingDirection.y, 2);
	}

	[Fact]
	public void TheKeyboardDashIsASecondPressOfTheSameWayWithinATenthOfASecond()
	{
		LoadStage();
		var dash = KeyboardDashDetecter.Instance;
		Key("w", true, 0f, 1f);
		Key("w", false);
		Key("w", true, 0f, 1f);
		// The same key pressed down, up and down again on consecutive frames is a dash; releasing
		// it ends the dash.
		Assert.True(dash.dash);
		Key("w", false);
		Assert.False(dash.dash);

		Key("w", true, 0f, 1f);
		Key("w", false);
		// A press of a different direction right after is not a dash.
		Key("d", true, 1f, 0f);
		Assert.False(dash.dash);
		Key("d", false);
		Key("w", true, 0f, 1f);
		Key("w", false);
		// Three extra frames between release and press already fall outside the window.
		SceneKit.Frames(3);
		Key("w", true, 0f, 1f);
		Assert.False(dash.dash);
	}

	// A key goes down (with the axes it moves) or up, and a frame passes.
	static void Key(string key, bool down, float x = 0f, float y = 0f)
	{
		// The axes are set with the key so the detector sees which way the press points.
		EngineHost.SetKey(key, down);
		EngineHost.SetAxis("Horizontal", x);
		EngineHost.SetAxis("Vertical", y);
		SceneKit.Frames(1);
	}
	// Fire1 sends the agent to the ground point under the mouse, seen by the main camera looking down from 10 m.
	[Fact]
	public void MouseNavControllerSendsTheAgentToTheClickedGroundPoint()
	{
		// The ground box is 1 m thick, so its top is at y 0.5, 10 m below the camera.
		SceneKit.Make("Ground", typeof(BoxCollider)).transform.localScale = new Vector3(100f, 1f, 100f);
		GameObject cam = SceneKit.Make("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 10.5f, 0f);
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		GameObject walker = SceneKit.Make("Walker", typeof(NavMeshAgent), typeof(MouseNavController));
		SceneKit.Frames(1);

		// Offsets of 96 px and 64 px from the (480, 320) centre are a fifth of each half-screen.
		EngineHost.SetMousePosition(new Vector3(576f, 384f, 0f));  // a fifth of the half-screen right and up
		SceneKit.Seconds(1f);
		// Moving the mouse alone does not move the walker.
		Assert.Equal(Vector3.zero, walker.transform.position);

		EngineHost.SetButton("Fire1", true);
		SceneKit.Frames(1);
		EngineHost.SetButton("Fire1", false);
		Assert.Contains("SetDestination result True", EngineHost.Log);
		Assert.Contains("PathResult True", EngineHost.Log);
		SceneKit.Seconds(3f);
		// tan 30° × 10 × 0.2 ≈ 1.155 m forward. Sideways is 1.5 times that, about 1.73 m, because
		// the screen is 1.5 times as wide as it is tall.
		float step = 10f * (float)System.Math.Tan(System.Math.PI / 6) * 0.2f;  // 10 m below, a fifth of the way to the 60-degree view's edge
		Assert.True(Vector3.Distance(new Vector3(1.5f * step, 0.5f, step), walker.transform.position) < 0.01f, walker.transform.position.ToString());
	}
}
