/*
 * Drives an NGUI combat HUD for one controlled player: lock-on circles, pooled per-target info
 * panels and markers, wingman rows, the AP label, booster and weapon gauges, and weapon buttons.
 * Start sorts the UI roots by camera type, finds widgets by name, loads two prefabs and hides the
 * wingman rows and lock circles. SetControlPlayer then caches the player's components and wires
 * buttons to the player and to this object. Update is empty; all per-frame work is in the public
 * LateUpdateForDelegate, which reads the player's search, health, booster and weapon state and
 * redraws the HUD.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MwHUD : MonoBehaviour
{
	/// <summary>
	/// Prefix for apLabel; the health is truncated to an int, so 57.8 shows as "AP 57".
	/// </summary>
	const string apText = "AP ";
	const string distanceUnitStr = "m";

	/// <summary>
	/// Warning roots for the weapon and booster gauges; LateUpdateForDelegate adds a FlickerWidget
	/// to them while recharging and removes it afterwards.
	/// </summary>
	Transform mTRWarnWeapon;
	Transform mTRWarnBooster;
	/// <summary>
	/// Searched for BtnChangeCamera in SetControlPlayer; it is assigned only when a main UI root
	/// was found.
	/// </summary>
	Transform mTRBtnsRoot;
	Transform[] entityInfoTransformSet;
	/// <summary>
	/// Index i in this list pairs with child i of wingmanInfoSet; a null entry still uses up its
	/// index so later wingmen keep their rows.
	/// </summary>
	List<GameObject> wingmanList = new List<GameObject>();
	/// <summary>
	/// Corner offsets keyed by the child names of each enemy target marker; the names must match
	/// the prefab's children exactly, or the dictionary lookup in LateUpdateForDelegate throws.
	/// </summary>
	Dictionary<string,Vector3> targetDic = new Dictionary<string,Vector3>();
	/// <summary>
	/// Parent of the LockTarget circles; only the first circle found is driven each frame.
	/// </summary>
	public GameObject targetCircleSet {
		get; set;
	}
	public GameObject weaponChargeSet {
		get; set;
	}
	public GameObject weaponButtonSet {
		get; set;
	}
	public Transform entityInfoSet {
		get; set;
	}
	public GameObject mobileButtonSet { // モバイル用専用ボタン
		get; set;
	}
	/// <summary>
	/// Corner widgets that MoveLockOnTextureByScreen tweens outward or inward together.
	/// </summary>
	public GameObject lt {
		get; set;
	}
	public GameObject rt {
		get; set;
	}
	public GameObject rb {
		get; set;
	}
	public GameObject lb {
		get; set;
	}
	public UILabel apLabel {
		get; set;
	}
	public Transform wingmanInfoSet {
		get; set;
	}
	public UISlider boosterSlider {
		get; set;
	}
	public UISlider weaponPowerSlider {
		get; set;
	}

	/// <summary>
	/// Set by SetControlPlayer; until then LateUpdateForDelegate skips the AP label, lock circle,
	/// entity info and marker updates.
	/// </summary>
	private GameObject controlPlayer;
	private UISlider wingmanAPSlider;
	private PlayerSearchTarget playerSearchTarget = null;
	private MwHealth health = null;
	private BaseWeaponController weaponController = null;
	/// <summary>
	/// Filled by TargetCircleSetup; a targetID of -1 marks a circle as free.
	/// </summary>
	private LockTarget[] targetCircles;
	/// <summary>
	/// Last frame's target of the first circle, kept so the selection sound plays only when the
	/// target changes.
	/// </summary>
	private int oldTargetID = -1;
	private MwEntityInfo entityInfo = null;
	/// <summary>
	/// Prefabs cloned on demand to grow the marker and entity-info pools; the pools never shrink.
	/// </summary>
	private GameObject mPrefabLockOn;
	private GameObject mPrefabEntityInfo;
	/// <summary>
	/// Working copies of the gauge colors; LateUpdateForDelegate fades their alpha and writes them
	/// back to the foreground sprites.
	/// </summary>
	private Color boosterColor;
	private Color weaponPowerColor;
	private Transform mTREnemyTargetsRoot;
	/// <summary>
	/// Previous frame's booster-recharging flag, used to play the boosterDown sound on the rising
	/// edge only.
	/// </summary>
	private bool oldBoosterGaugeRecharge = false;
	/// <summary>
	/// Camera on this same GameObject; its pixel size is the source range when projecting screen
	/// points into UI space, and its GameObject receives the weapon button messages.
	/// </summary>
	private Camera camera;

	void Start()
	{
		GameObject uiMainCamObj = null;
		GameObject uiSubCamObj = null;
		List<UIRoot> rootList = UIRoot.list;
		// Each root is classed by the first Camera in its children: orthographic goes to the main
		// HUD, anything else to the sub HUD. With several roots of one kind, the last one wins.
		foreach(UIRoot root in rootList)
		{
			Camera childCamera = root.gameObject.GetComponentInChildren<Camera>();
			if(childCamera.orthographic)
			{
				uiMainCamObj = root.gameObject;
			}
			else
			{
				uiSubCamObj = root.gameObject;
			}
		}

		// Corner offsets of ±10 in x and y; LateUpdateForDelegate multiplies them by a per-target
		// scale.
		targetDic.Add("lt", new Vector3(-10,10,0));
		targetDic.Add("rt", new Vector3(10,10,0));
		targetDic.Add("lb", new Vector3(-10,-10,0));
		targetDic.Add("rb", new Vector3(10,-10,0));

		oldTargetID = -1;
		oldBoosterGaugeRecharge = false;

		if(uiMainCamObj != null) {
			targetCircleSet = MwUtil.FindChildRecursive(uiMainCamObj.transform, "TargetCircleSet").gameObject;
			weaponChargeSet = MwUtil.FindChildRecursive(uiMainCamObj.transform, "WeaponChargeSet").gameObject;
			entityInfoSet = MwUtil.FindChildRecursive(uiMainCamObj.transform, "entityInfoSet");
			// The pad or phone button layout is picked from the device type.
			string mobileButtonSetName = NativeFunctions.IsPad() ? "ControlButtonsPad" :"ControlButtonsPhone";
			mobileButtonSet = MwUtil.FindChildRecursive(uiMainCamObj.transform, mobileButtonSetName).gameObject;
			lt = MwUtil.FindChildRecursive(uiMainCamObj.transform, "lt").gameObject;
			rt = MwUtil.FindChildRecursive(uiMainCamObj.transform, "rt").gameObject;
			lb = MwUtil.FindChildRecursive(uiMainCamObj.transform, "lb").gameObject;
			rb = MwUtil.FindChildRecursive(uiMainCamObj.transform, "rb").gameObject;
			// Takes the first UISlider under the node, counting inactive ones, so a hidden slider
			// is still found.
			boosterSlider = MwUtil.FindChildRecursive ( uiMainCamObj.transform, "BoosterSlider" ).GetComponentsInChildren<UISlider> (true)[0];
			weaponPowerSlider = MwUtil.FindChildRecursive(uiMainCamObj.transform, "WeaponSlider").GetComponentsInChildren<UISlider>(true)[0];
			mTREnemyTargetsRoot = MwUtil.FindChildRecursive(uiMainCamObj.transform, "EnemyTargets");
			Transform warningRoot = MwUtil.FindChildRecursive(uiMainCamObj.transform, "WarningRoot");
			// WarningRoot only gates the lookup. WeaponRoot and BoosterRoot are searched from the
			// whole main root, not from under WarningRoot.
			if(warningRoot != null)
			{
				mTRWarnWeapon = MwUtil.FindChildRecursive(uiMainCamObj.transform, "WeaponRoot");
				mTRWarnBooster = MwUtil.FindChildRecursive(uiMainCamObj.transform, "BoosterRoot");
			}

			mTRBtnsRoot = MwUtil.FindChildRecursive(uiMainCamObj.transform, "ButtonsRoot");
		}

		if(uiSubCamObj != null)
		{
			weaponButtonSet = MwUtil.FindChildRecursive(uiSubCamObj.transform, "WeaponBtnsRoot").gameObject;
			wingmanInfoSet = MwUtil.FindChildRecursive(uiSubCamObj.transform, "WingmanInfoSet");
			apLabel = MwUtil.FindChildRecursive(uiSubCamObj.transform, "AP").GetComponentsInChildren<UILabel>(true)[0];
			if(MaterialImpactManager.Instance != null && MaterialImpactManager.Instance.currentQuality == EffQuality.Low)
			{
				// HACK: 最低画質の時にもわかるようにする
				UISprite[] sprites = uiSubCamObj.GetComponentsInChildren<UISprite>(true);
				foreach(UISprite sprite in sprites)
				{
					if(sprite.spriteName == "whitealpha192bg") {
						sprite.spriteName = "white";
					}
				}
			}
		}

		// Resources.Load returns null when nothing is at the path; the cast then also yields null.
		mPrefabLockOn = Resources.Load("GUI/Templates/EnemyTarget2") as GameObject;
		mPrefabEntityInfo = Resources.Load("GUI/Templates/EntityInfo") as GameObject;

		camera = GetComponent<Camera>();

		// Keeps the booster foreground's designed color as its base. The weapon foreground is
		// instead forced to white before its color is captured.
		UISlicedSprite boosterFore = boosterSlider.foreground.GetComponent<UISlicedSprite>();
		boosterColor = boosterFore.color;

		UISlicedSprite weaponFore = weaponPowerSlider.foreground.GetComponent<UISlicedSprite>();
		weaponPowerColor = weaponFore.color = Color.white;

		// These setups need wingmanInfoSet and targetCircleSet, so they run only after the lookups
		// above.
		WingmanInfoSetup();
		TargetCircleSetup();
		EntityInfoSetup();
	}


	/// <summary>
	/// Tweens the object's local position to pos over 2 seconds with iTween.
	/// </summary>
	void MoveLock(GameObject o, Vector3 pos)
	{
		Hashtable ht = new Hashtable();
		ht.Add("position", pos);
		ht.Add("islocal", true);
		ht.Add("time", 2);
		iTween.MoveTo(o, ht);
	}
	/// <summary>
	/// With size 40, lt goes to (-40,40,0) and rb to (40,-40,0); each corner keeps its own sign
	/// pair.
	/// </summary>
	public void MoveLockOnTextureByScreen(int size) {
		MoveLock(lt, new Vector3(-size, size, 0));
		MoveLock(rt, new Vector3(size, size, 0));
		MoveLock(rb, new Vector3(size, -size, 0));
		MoveLock(lb, new Vector3(-size, -size, 0));
	}
	/// <summary>
	/// Collects every LockTarget, including inactive ones, marks each one free and hides it.
	/// </summary>
	public void TargetCircleSetup() {
		targetCircles = targetCircleSet.transform.GetComponentsInChildren<LockTarget>(true);
		foreach(LockTarget t in targetCircles) {
			t.targetID = -1;
			t.gameObject.SetActiveRecursively(false);
		}
	}
	/// <summary>
	/// Hides every charge circle, then shows circle i for weapon i. If there are 4 weapons and 3
	/// circles, the first 3 weapons get circles and a log line is written.
	/// </summary>
	public void WeaponChargeSetup() {
		WeaponChargeCircle[] weaponSet = weaponChargeSet.transform.GetComponentsInChildren<WeaponChargeCircle>(true);
		foreach(WeaponChargeCircle wc in weaponSet) {
			wc.gameObject.active = false;
		}
		if(weaponController)
		{
			if(weaponController.weaponSet.Length > weaponSet.Length)
			{
				Debug.Log("Needs more weaponChargeCircle.");
			}

			int count = 0;
			foreach (BaseWeapon w in weaponController.weaponSet) {

				if(weaponSet.Length > count)
				{
					weaponSet[count].gameObject.active = true;
					weaponSet[count].weapon = w;
				}

				count++;
            }
        }
	}
	/// <summary>
	/// Handles at most five buttons, BtnWeapon1 to BtnWeapon5. Each gets three UIButtonMessage
	/// components aimed at the camera's GameObject: press and release track the touch ID, and click
	/// calls OnClickWeaponButtonN. A button is shown and labeled only when a weapon exists at its
	/// index.
	/// </summary>
	public void WeaponButtonSetup() {
		if(weaponController) {
			List<string> weaponList = new List<string>();
			foreach(BaseWeapon w in weaponController.weaponSet) {
				weaponList.Add(w.weaponName);
			}
			for(int i = 0; i < 5; i++) {
				Transform currentButton = MwUtil.FindChildRecursive(weaponButtonSet.transform, "BtnWeapon" + (i+1));
				if(currentButton != null) {
					UIButtonMessage m = currentButton.gameObject.AddComponent<UIButtonMessage>();
					m.target = camera.gameObject;
					m.trigger = UIButtonMessage.Trigger.OnPress;
					m.functionName = "OnPressWeaponButton";
					UIButtonMessage m2 = currentButton.gameObject.AddComponent<UIButtonMessage>();
					m2.target = camera.gameObject;
					m2.trigger = UIButtonMessage.Trigger.OnRelease;
					m2.functionName = "OnReleaseWeaponButton";
					UIButtonMessage m3 = currentButton.gameObject.AddComponent<UIButtonMessage>();
					m3.target = camera.gameObject;
					m3.trigger = UIButtonMessage.Trigger.OnClick;
					m3.functionName = "OnClickWeaponButton" + (i+1);

					if(weaponList.Count > i) {
						currentButton.GetComponentsInChildren<UILabel>()[0].text = weaponList[i];
					}
					NGUITools.SetActive(currentButton.gameObject, (weaponList.Count > i));
				}
			}
		}
	}
	/// <summary>
	/// Rewires only BtnFire, BtnJump and BtnZoom, and only when a button has exactly two
	/// UIButtonMessage components. The first sends the press and the second the release to
	/// controlPlayer, so this must run after controlPlayer is set.
	/// </summary>
	public void MobileButtonSetup() {
		if (mobileButtonSet == null) {
			return;
		}
		BoxCollider[] buttonSetBoxColliders =
			mobileButtonSet.transform.GetComponentsInChildren<BoxCollider>(true);
		foreach(BoxCollider b in buttonSetBoxColliders) {
			if(b.name == "BtnFire") {
				UIButtonMessage[] messages = b.GetComponents<UIButtonMessage>();
				if(messages.Length == 2) {
					messages[0].target = controlPlayer;
					messages[0].trigger = UIButtonMessage.Trigger.OnPress;
					messages[0].functionName = "FireButtonIsPressed";
					messages[1].target = controlPlayer;
					messages[1].trigger = UIButtonMessage.Trigger.OnRelease;
					messages[1].functionName = "FireButtonIsReleased";
				}
			}
			else if(b.name == "BtnJump") {
				UIButtonMessage[] messages = b.GetComponents<UIButtonMessage>();
				if(messages.Length == 2) {
					messages[0].target = controlPlayer;
					messages[0].trigger = UIButtonMessage.Trigger.OnPress;
					messages[0].functionName = "JumpButtonIsPressed";
					messages[1].target = controlPlayer;
					messages[1].trigger = UIButtonMessage.Trigger.OnRelease;
					messages[1].functionName = "JumpButtonIsReleased";
				}
			}
			else if(b.name == "BtnZoom") {
				UIButtonMessage[] messages = b.GetComponents<UIButtonMessage>();
				if(messages.Length == 2) {
					messages[0].target = controlPlayer;
					messages[0].trigger = UIButtonMessage.Trigger.OnPress;
					messages[0].functionName = "ZoomButtonIsPressed";
					messages[1].target = controlPlayer;
					messages[1].trigger = UIButtonMessage.Trigger.OnRelease;
					messages[1].functionName = "ZoomButtonIsReleased";
				}
			}
		}
	}
	private void EntityInfoSetup() {

	}
	/// <summary>
	/// Components are cached before the setup calls because WeaponChargeSetup and WeaponButtonSetup
	/// read weaponController, and MobileButtonSetup reads controlPlayer. Only the first
	/// UIButtonMessage on BtnChangeCamera is redirected to the player.
	/// </summary>
	public void SetControlPlayer(GameObject player) {
		controlPlayer = player;
		playerSearchTarget = controlPlayer.GetComponent<PlayerSearchTarget>();
		health= controlPlayer.GetComponent<MwHealth>();
		weaponController = controlPlayer.GetComponent<BaseWeaponController>();
		entityInfo = controlPlayer.GetComponent<MwEntityInfo> ();
		WeaponChargeSetup();
		WeaponButtonSetup();
		MobileButtonSetup();
		Transform changeCameraObj = MwUtil.FindChildRecursive(mTRBtnsRoot, "BtnChangeCamera");
		if(changeCameraObj != null)
		{
			UIButtonMessage[] changeCameraButtons = changeCameraObj.GetComponents<UIButtonMessage>();
			if(changeCameraButtons.Length > 0)
			{
				changeCameraButtons[0].target = controlPlayer;
				changeCameraButtons[0].trigger = UIButtonMessage.Trigger.OnClick;
				changeCameraButtons[0].functionName = "OnClickChangeCamera";
			}
		}
	}
	/// <summary>
	/// Each added wingman triggers a full rebuild of the rows.
	/// </summary>
	public void AddWingman(GameObject wingman) {
		wingmanList.Add(wingman);
		WingmanInfoSetup();
	}
	/// <summary>
	/// Rows at or past the wingman count are hidden. Rows of non-null wingmen are shown and named.
	/// A row whose wingman is null is left as it was. Example: 2 wingmen and 4 rows hides rows 2
	/// and 3.
	/// </summary>
	public void WingmanInfoSetup() {
		if(wingmanInfoSet == null) {
			return;
		}
		for(int i = wingmanList.Count; i < wingmanInfoSet.childCount; i++) {
			NGUITools.SetActive(wingmanInfoSet.GetChild(i).gameObject, false);
		}
		int iTr = 0;
		foreach(GameObject wingman in wingmanList) {
			if(wingman != null && iTr < wingmanInfoSet.childCount) {
				Transform tr = wingmanInfoSet.GetChild(iTr);
				if(tr) {
					NGUITools.SetActive(tr.gameObject, true);
					tr.Find("name").GetComponent<UILabel>().text = wingman.name;
				}
			}
			iTr++;
		}
	}
	/// <summary>
	/// Linear search that returns the first circle whose targetID matches, with t set to null on a
	/// miss.
	/// </summary>
	private bool IsExistTargetIDInCircle(int id, out LockTarget t) {
		foreach(LockTarget p in targetCircles) {
			if(p.targetID == id) {
				t = p;
				return true;
			}
		}
		t = null;
		return false;
	}
	/// <summary>
	/// Returns the first circle marked -1, or null when every circle is taken.
	/// </summary>
	private LockTarget GetFreeTargetCircle() {
		foreach(LockTarget p in targetCircles) {
			if(p.targetID == -1) {
				return p;
			}
		}
		return null;
	}
	/// <summary>
	/// Compares the Transform's instance ID, the same ID LateUpdateForDelegate stores in targetID.
	/// </summary>
	private bool IsExistTargetIDInLockData(int id) {
		foreach(PlayerSearchTarget.LockData p in playerSearchTarget.lockOnEntitySet) {
			if(p.gameObjectTransform.GetInstanceID() == id) {
				return true;
			}
		}
		return false;
	}

	void Update()
	{
	}

	public void LateUpdateForDelegate()
	{
		// A wingman whose health is at or below 0 has its row hidden. Otherwise the slider shows
		// cur/max, for example 30/120 gives 0.25.
		int iTr = 0;
		foreach (GameObject wingman in wingmanList) {
			if(wingman != null && iTr < wingmanInfoSet.childCount) {
				UISlider slider = wingmanInfoSet.GetChild(iTr).Find("apSlider").GetComponent<UISlider>();
				if(slider) {
					MwHealth wingmanHealth = wingman.GetComponent<MwHealth>();
					if(wingmanHealth.curHealth <= 0)
					{
						NGUITools.SetActive(wingmanInfoSet.GetChild(iTr).gameObject, false);
					}
					else
					{
						slider.sliderValue = wingmanHealth.curHealth/wingmanHealth.maxHealth;
					}
				}
			}
			iTr ++;
		}

		// Everything through the enemy markers depends on the player. The booster and weapon
		// gauges further down check only entityInfo and weaponController.
		if (controlPlayer) {
			if(health) {
				apLabel.text = apText + (int)health.curHealth;
			}

			// Only the first lock entry drives the first circle; the free-circle helpers are not
			// used here.
			if (playerSearchTarget.lockOnEntitySet.Count > 0) {
				PlayerSearchTarget.LockData data = playerSearchTarget.lockOnEntitySet[0];
				// Shifts the point so the origin is the screen center: x 800 on a 1280-pixel
				// camera becomes 160. MwUtil.RemapVal then maps it from the camera's pixel range
				// into the UITools screen size.
				Vector3 sliderCenterPos = data.centerPos2D;
				sliderCenterPos.x -= camera.pixelWidth/2f;
				sliderCenterPos.y -= camera.pixelHeight/2f;
				sliderCenterPos.z = 0;

				sliderCenterPos.x = MwUtil.RemapVal(sliderCenterPos.x,
				                                    0f, camera.pixelWidth,
				                                    0f, UITools.Instance.ScreenWidth);
				sliderCenterPos.y = MwUtil.RemapVal(sliderCenterPos.y,
				                                    0f, camera.pixelHeight,
																						0f, UITools.Instance.ScreenHeight);

				LockTarget freeLock = targetCircles[0];
				freeLock.targetID = data.gameObjectTransform.GetInstanceID();
				freeLock.gameObject.SetActiveRecursively(true);
				freeLock.gameObject.transform.localPosition = sliderCenterPos;
			} else  {
				LockTarget t = targetCircles[0];
				t.targetID = -1;
				t.gameObject.SetActiveRecursively(false);
			}

			// The sound plays when the first circle takes a new non-free target. Losing a target,
			// or keeping the same one, stays silent.
			if(oldTargetID != targetCircles[0].targetID && targetCircles[0].targetID != -1) {
				AudioController.Play("selectTarget");
			}
			oldTargetID = targetCircles[0].targetID;

			// Grows the entity-info pool so it has at least one child per sighted entity. New
			// children get their AP slider placed on the side set in Options.
			if(entityInfoSet.childCount < playerSearchTarget.sightInEntitySet.Count) {
				int num = playerSearchTarget.sightInEntitySet.Count - entityInfoSet.childCount;
				for(int i = 0; i < num; i++) {
					GameObject newChild = NGUITools.AddChild(entityInfoSet.gameObject, mPrefabEntityInfo);
					ChangeEnemyAPSide(newChild.transform, Options.Instance.EnemyAPSide);
				}
			}

			// Copies the children into a list so they can be reached by index.
			List<Transform> entityInfoList = new List<Transform>();
			foreach(Transform tr in entityInfoSet) {
				entityInfoList.Add(tr);
			}
			Vector3 stretchVal = Vector3.one;
			int ctEntityInfo = 0;

			float halfPixelWidth = camera.pixelWidth/2f;
			float halfPixelHeight = camera.pixelHeight/2f;
			float titWidth = UITools.Instance.ScreenWidth;
			float titHeight = UITools.Instance.ScreenHeight;
			foreach (PlayerSearchTarget.LockData data in playerSearchTarget.sightInEntitySet) {
				Vector3 sliderCenterPos = data.realCenterPos2D;
				sliderCenterPos.x -= halfPixelWidth;
				sliderCenterPos.y -= halfPixelHeight;
				sliderCenterPos.x = MwUtil.RemapVal(sliderCenterPos.x,
				                                    0f, camera.pixelWidth,
				                                    0f, titWidth);
				sliderCenterPos.y = MwUtil.RemapVal(sliderCenterPos.y,
				                                    0f, camera.pixelHeight,
				                                    0f, titHeight);

				Vector3 toLocalPos = data.bottomPos2D;
				toLocalPos.x -= halfPixelWidth;
				toLocalPos.y -= halfPixelHeight;
				toLocalPos.x = MwUtil.RemapVal(toLocalPos.x,
				                                    0f, camera.pixelWidth,
				                                    0f, titWidth);
				toLocalPos.y = MwUtil.RemapVal(toLocalPos.y,
				                                    0f, camera.pixelHeight,
				                                    0f, titHeight);

				// Scale is (centerY − bottomY)×2/30 + 0.1 in UI units, floored at 0.8. A gap of 60
				// gives 4.1, and a gap of 6 gives 0.5, which is raised to 0.8.
				float magnification = 30;
				float local = Mathf.Max((sliderCenterPos.y - toLocalPos.y)*2/magnification + 0.1f, 0.8f);
				stretchVal.x = local;
				stretchVal.y = local;

				// The grow step above keeps this index within the pool.
				Transform tr = entityInfoList[ctEntityInfo++];
				tr.localPosition = sliderCenterPos;
				tr.localScale = stretchVal;

				NGUITools.SetActive(tr.gameObject, true);
				Transform label = tr.Find("label");
				if(label) {
					UILabel ul = label.GetComponent<UILabel>();
					if(ul) {
						// The distance is truncated to whole units and shown as a bare number.
						int dist = (int)data.dist;
						ul.text = dist.ToString();
					}
				}

				Transform apSliderTf = MwUtil.FindChildRecursive(tr, "APSlider");
				if(apSliderTf) {
					UISlider apSlider = apSliderTf.GetComponent<UISlider>();
					if(apSlider && data.gameObjectTransform) {
						MwHealth h = data.gameObjectTransform.GetComponent<MwHealth>();
						if(h) {
							float curVal = h.curHealth/h.maxHealth;
							apSlider.sliderValue = curVal;
						}
					}
				}
			}
			// Hides the pooled panels left over after the sighted entities.
			for(int i = ctEntityInfo; i < entityInfoSet.childCount; i ++) {
				NGUITools.SetActive(entityInfoList[i].gameObject, false);
			}




		// target lock on circle
		if(mTREnemyTargetsRoot.childCount < playerSearchTarget.sightInEntitySet.Count) {
			// The marker pool grows the same way as the entity-info pool.
			int newChildNum = playerSearchTarget.sightInEntitySet.Count - mTREnemyTargetsRoot.childCount;
			for(int i = 0; i < newChildNum; i++) {
				NGUITools.AddChild(mTREnemyTargetsRoot.gameObject, mPrefabLockOn);
			}
		}
		List<Transform> targetInfoList = new List<Transform>();
		foreach(Transform tr in mTREnemyTargetsRoot) {
			targetInfoList.Add(tr);
		}
		int numLockTarget = 0;
		// Each marker uses the same projection and scale as the entity-info panels. Its four
		// corner children are then spread to their targetDic offset times the scale, so a scale of
		// 0.8 puts lt at (-8,8,0).
		foreach (PlayerSearchTarget.LockData data in playerSearchTarget.sightInEntitySet) {

				Vector3 sliderCenterPos = data.realCenterPos2D;
				sliderCenterPos.x -= halfPixelWidth;
				sliderCenterPos.y -= halfPixelHeight;
				sliderCenterPos.x = MwUtil.RemapVal(sliderCenterPos.x,
				                                    0f, camera.pixelWidth,
				                                    0f, titWidth);
				sliderCenterPos.y = MwUtil.RemapVal(sliderCenterPos.y,
				                                    0f, camera.pixelHeight,
				                                    0f, titHeight);

				Vector3 toLocalPos = data.bottomPos2D;
				toLocalPos.x -= halfPixelWidth;
				toLocalPos.y -= halfPixelHeight;
				toLocalPos.x = MwUtil.RemapVal(toLocalPos.x,
				                                    0f, camera.pixelWidth,
				                                    0f, titWidth);
				toLocalPos.y = MwUtil.RemapVal(toLocalPos.y,
				                                    0f, camera.pixelHeight,
				                                    0f, titHeight);

				float magnification = 30;
				float local = Mathf.Max((sliderCenterPos.y - toLocalPos.y)*2/magnification + 0.1f, 0.8f);

					NGUITools.SetActive(targetInfoList[numLockTarget].gameObject, true);
					targetInfoList[numLockTarget].localPosition = sliderCenterPos;
					foreach(Transform tr in targetInfoList[numLockTarget]) {
						tr.localPosition = targetDic[tr.name] * local;
				}
				numLockTarget++;
		}
		// Hides the markers left over after the sighted entities.
		for(int i = numLockTarget; i < mTREnemyTargetsRoot.childCount; i++) {
			NGUITools.SetActive(targetInfoList[i].gameObject, false);
		}
		}



		if(entityInfo) {
			UISlicedSprite foreground = boosterSlider.foreground.GetComponent<UISlicedSprite>();
			bool isBoosterRecharging = false;
			// A zero max hides the booster foreground by clearing its alpha, and its slider value
			// is not updated.
			if(entityInfo.maxBoosterPower == 0) {
				boosterColor.a = 0;
				foreground.color = boosterColor;
			} else if(entityInfo.curBoosterRechargeTime == 0) {
				isBoosterRecharging = false;
				// When full, the alpha is moved toward 0 by MwUtil.Approach with a step of
				// deltaTime×10; otherwise it is moved toward 1.
				float curVal = entityInfo.curBoosterPower / entityInfo.maxBoosterPower;
				boosterSlider.sliderValue = curVal;
				if(curVal == 1) {
					boosterColor.a = MwUtil.Approach(0, boosterColor.a, Time.deltaTime * 10);
					foreground.color = boosterColor;
				} else {
					boosterColor.a = MwUtil.Approach(1, boosterColor.a, Time.deltaTime * 10);
					foreground.color = boosterColor;
				}

				FlickerWidget fwBooster = mTRWarnBooster.GetComponent<FlickerWidget>();
				if(fwBooster != null)
				{
					// Leaving recharge removes the flicker and zeroes the panel alpha. Component
					// destruction is deferred to the end of the frame.
					GameObject.Destroy(fwBooster);
					UIPanelAlphaEx iPanelAlpha = mTRWarnBooster.GetComponent<UIPanelAlphaEx>();
					if(iPanelAlpha != null) {
						iPanelAlpha.alpha = 0;
					}

				}
			} else {
				isBoosterRecharging = true;
				// Fill is 1 − curBoosterRechargeTime/boosterRechargeTime, so 0.5 of 2 shows 0.75.
				float curVal = entityInfo.curBoosterRechargeTime /
					entityInfo.boosterRechargeTime;
				boosterSlider.sliderValue = 1 - curVal;
				// The tint goes straight to the sprite while boosterColor is left as is, so the
				// normal branch restores the stored color after the recharge.
				foreground.color = new Color(0.6f, 1f, 0.46f);

				// ブースターゲージ回復中の点灯エフェクト設定
				FlickerWidget fwBooster = mTRWarnBooster.GetComponent<FlickerWidget>();
				if(fwBooster == null)
				{
					fwBooster = mTRWarnBooster.gameObject.AddComponent<FlickerWidget>();
					fwBooster.cycleTime = 1.0f;
				}

			}
			// With a zero max the flag is not updated, so no sound fires from that state.
			if(entityInfo.maxBoosterPower != 0) {
				if(!oldBoosterGaugeRecharge && isBoosterRecharging) {
					AudioController.Play("boosterDown");
				}
				oldBoosterGaugeRecharge = isBoosterRecharging;
			}
		}

		// weapon gauge
		if(weaponController) {
			// Mirrors the booster gauge, but has no branch for a zero maximum.
			if(weaponController.curRechargeTime == 0) {
				float curVal = weaponController.curWeaponEnergy
					/ weaponController.maxWeaponEnergy;
				weaponPowerSlider.sliderValue = curVal;

				UISlicedSprite foreground = weaponPowerSlider.foreground.GetComponent<UISlicedSprite>();
				foreground.color = weaponPowerColor;
				if(curVal == 1) {
					weaponPowerColor.a = MwUtil.Approach(0, weaponPowerColor.a, Time.deltaTime * 10);
					foreground.color = weaponPowerColor;
				} else {
					weaponPowerColor.a = MwUtil.Approach(1, weaponPowerColor.a, Time.deltaTime * 10);
					foreground.color = weaponPowerColor;
				}

				FlickerWidget fw = mTRWarnWeapon.GetComponent<FlickerWidget>();
				if(fw != null)
				{
					GameObject.Destroy(fw);
					UIPanelAlphaEx iPanelAlpha = mTRWarnWeapon.GetComponent<UIPanelAlphaEx>();
					if(iPanelAlpha != null)
					{
						iPanelAlpha.alpha = 0;
					}
				}
			} else {
				// Same formula as the booster: 1 − curRechargeTime/weaponEnergyRechargeTime.
				float curVal = weaponController.curRechargeTime
					/ weaponController.weaponEnergyRechargeTime;
				weaponPowerSlider.sliderValue = 1 - curVal;

				UISlicedSprite foreground = weaponPowerSlider.foreground.GetComponent<UISlicedSprite>();
				foreground.color = new Color(0.6f, 1f, 0.46f);

				// 武器ゲージ回復中の点灯エフェクト表示
				FlickerWidget fw = mTRWarnWeapon.GetComponent<FlickerWidget>();
				if(fw == null)
				{
					fw = mTRWarnWeapon.gameObject.AddComponent<FlickerWidget>();
					fw.cycleTime = 1.0f;
				}
			}
		}

	}

	// weapon button
	void OnPressWeaponButton() {
		// Registers the current NGUI touch ID with MwUtil while a weapon button is held; the
		// release handler removes the same ID.
		MwUtil.AddNGUITouchID(UICamera.currentTouchID);
	}
	void OnReleaseWeaponButton() {
		MwUtil.RemoveNGUITouchID(UICamera.currentTouchID);
	}


	/// <summary>
	/// Acts only when ReverseSelectWeapon returns true. Colors and position follow the state before
	/// the toggle: a newly selected button's parent slides to x 0, a deselected one to x 60, both
	/// over 0.2 s.
	/// </summary>
	void ClickWeaponButton(GameObject go, int index) {
		Debug.Log("click " + (index+1));
		BaseWeapon w = weaponController.weaponSet[index];
		bool wasSelected = w.IsSelected;
		if(w.ReverseSelectWeapon()) {
			Transform tr = go.transform.parent;
			UIWidget background = go.GetComponentsInChildren<UISlicedSprite>(true)[0];
			UILabel label = go.GetComponentsInChildren<UILabel>(true)[0];
			if(!wasSelected) {
				background.color = new Color(0f,0.349f,0.588f);
				label.color = Color.white;
				Vector3 pos = tr.localPosition;
				pos.x = 0;
				iTween.MoveTo(tr.gameObject,
				              iTween.Hash(
					"position", pos,
					"islocal", true,
					"time", 0.2f,
					"easetype", iTween.EaseType.easeOutQuint)
				              );
			} else {
				background.color = new Color(0.894f, 0.392f, 0.188f);
				label.color = new Color(1, 1, 0.188f);
				Vector3 pos = tr.localPosition;
				pos.x = 60;
				iTween.MoveTo(tr.gameObject,
				              iTween.Hash(
					"position", pos,
					"islocal", true,
					"time", 0.2f,
					"easetype", iTween.EaseType.easeOutQuint)
				              );
			}
		}
	}


	/// <summary>
	/// Maps the 1-based button names to 0-based indices in weaponSet.
	/// </summary>
	public void OnClickWeaponButton1(GameObject go) {
		ClickWeaponButton(go, 0);
	}
	public void OnClickWeaponButton2(GameObject go) {
		ClickWeaponButton(go, 1);
	}
	public void OnClickWeaponButton3(GameObject go) {
		ClickWeaponButton(go, 2);
	}
	public void OnClickWeaponButton4(GameObject go) {
		ClickWeaponButton(go, 3);
	}
	public void OnClickWeaponButton5(GameObject go) {
		ClickWeaponButton(go, 4);
	}
	public void OnClickWeaponButton6(GameObject go) {
		ClickWeaponButton(go, 5);
	}

	/// <summary>
	/// True when any non-null wingman has health above 0; an empty list gives false.
	/// </summary>
	public bool IsWingmanAlive() {
		foreach(GameObject wingman in wingmanList) {
			if(wingman != null) {
				MwHealth h = wingman.GetComponent<MwHealth>();
				if(h.curHealth > 0f) {
					return true;
				}
			}
		}
		return false;
	}
    /// <summary>
    /// Reads the current side from the slider's parent name (PosL, PosR, PosT or PosB), treating
    /// any other name as RIGHT. If the requested side differs, it moves the slider under the
    /// matching sibling found under the grandparent, using AttachKeepLocal. If no such sibling is
    /// found, the slider stays where it is.
    /// </summary>
    public static void ChangeEnemyAPSide(Transform tr, Options.ENEMY_AP_SIDE side){
        Transform apSlider = MwUtil.FindChildRecursive(tr, "APSlider");
        if (apSlider != null) {
            Options.ENEMY_AP_SIDE currentAPSide = Options.ENEMY_AP_SIDE.RIGHT;
            Transform currentParent = apSlider.parent;
			if(currentParent.name == "PosL") {
                currentAPSide = Options.ENEMY_AP_SIDE.LEFT;
			}
			else if(currentParent.name == "PosR") {
                currentAPSide = Options.ENEMY_AP_SIDE.RIGHT;
			}
			else if(currentParent.name == "PosT") {
                currentAPSide = Options.ENEMY_AP_SIDE.TOP;
			}
			else if(currentParent.name == "PosB") {
                currentAPSide = Options.ENEMY_AP_SIDE.BOTTOM;
			}
            if (currentAPSide == side) {
                return;
            }
            string newParentName = string.Empty;
            switch (side) {
                case Options.ENEMY_AP_SIDE.LEFT:
                    newParentName = "PosL";
                    break;
                case Options.ENEMY_AP_SIDE.RIGHT:
                    newParentName = "PosR";
                    break;
                case Options.ENEMY_AP_SIDE.TOP:
                    newParentName = "PosT";
                    break;
                case Options.ENEMY_AP_SIDE.BOTTOM:
                    newParentName = "PosB";
                    break;
                default:
                    break;
            }
            Transform newParent = MwUtil.FindChildRecursive(currentParent.parent, newParentName);
            if (newParent != null) {
                MwUtil.AttachKeepLocal(newParent, apSlider);
            }
        }
    }
}
