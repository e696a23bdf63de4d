/*
 * Shows a detail panel for one selected part: a spinning 3D model under a scene-root preview
 * object, and a column of stat labels with colored differences against the part fitted on the
 * current saved machine. Awake finds the named child widgets and the root PreviewRoot and
 * PreviewCamera objects, and collects the numbered stat sprites and labels into ordered lists.
 * Start stretches the frame to the screen width. Each OnPreviewPart message destroys the previous
 * model, blanks every list entry, then picks a branch by part type that spawns, scales and frames
 * the model and fills the rows. OnClickCloseInfoPanel only forwards a close message to
 * sceneScriptContainer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スクリプトアタッチ対象：UIRoot/Camera/PartsInfo
/// </summary>
[AddComponentMenu("MW Scripts/UI/Parts Info")]
public class UIPartsInfo : MonoBehaviour
{
	public GameObject sceneScriptContainer;		///< OnPreviewPartメッセージの送信先
	private GameObject mPreviewRoot;			///< パーツの3Dモデル描画のルート
	private GameObject mPreviewCamera;			///< パーツの3Dモデル描画用カメラ
	private GameObject mPreviewImage;
	/// <summary>
	/// Parent of the numbered stat sprites and labels that Awake searches.
	/// </summary>
	private Transform mTrPreviewDescRoot;
	private Transform mTrLabelsRoot;
	/// <summary>
	/// X of the Labels root as laid out in the scene, captured in Awake so each preview can put the
	/// root back there after the weapon branch has moved it to -12.
	/// </summary>
	private float mLabelsRootSpace = 0.0f;
	private UILabel mLabelName = null;			///< パーツ名称
	private UILabel mLabelDescription = null;
	/// <summary>
	/// The four lists are filled in Awake in the order of the number in each child's name, so index
	/// 0 is the lowest-numbered row found. The branches in OnPreviewPart index them directly and
	/// need enough entries, up to six for weapons.
	/// </summary>
	private List<UISprite> mIcons = new List<UISprite>();
	private List<UILabel> mLabels = new List<UILabel>();
	private List<UILabel> mAdLabels = new List<UILabel>();
	private List<UILabel> mHeadLabels = new List<UILabel>();
	/// <summary>
	/// Internal static, so other classes in the assembly can use the same colors; weight rows use
	/// them the other way round.
	/// </summary>
	internal static readonly Color PositiveColor = new Color(0.0f, 1.0f, 0.0f);	///< 増加値表示の色
	internal static readonly Color NegativeColor = new Color(1.0f, 0.0f, 0.0f);	///< 減少値表示の色
	/// <summary>
	/// Taken from DescLabelHeader1 in Awake and left at zero if that label is missing. Each preview
	/// resets all headers to it before some branches shrink two-line headers to 80 percent.
	/// </summary>
	private Vector3 mDefaultHeadLabelScale = Vector3.zero;		///< 表示パーツのヘッド文字列初期スケール

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// The FindChildRecursive results here are used without null checks, so these named
		// children are required under this object.
		mPreviewImage = MwUtil.FindChildRecursive(this.transform, "PreviewImage").gameObject;
		
		Transform trName = MwUtil.FindChildRecursive(this.transform, "Name");
		// Passing true to GetComponentsInChildren also returns inactive labels; taking [0] throws
		// IndexOutOfRangeException if there is none.
		mLabelName = trName.GetComponentsInChildren<UILabel>(true)[0];
		Transform trDescription = MwUtil.FindChildRecursive(this.transform, "Description");
		mLabelDescription = trDescription.GetComponentsInChildren<UILabel>(true)[0];
		
		mTrPreviewDescRoot = MwUtil.FindChildRecursive(this.transform, "PreviewDescRoot");
		mTrLabelsRoot = MwUtil.FindChildRecursive(this.transform, "Labels");
		mLabelsRootSpace = mTrLabelsRoot.localPosition.x;
		
		// The leading slash makes GameObject.Find match only root-level objects, and Find returns
		// only active ones, so both must be active scene roots when Awake runs.
		mPreviewRoot = GameObject.Find("/PreviewRoot");
		mPreviewCamera = GameObject.Find("/PreviewCamera");
		
		// Collects DescIcon1, DescIcon2 and so on in number order. For each i below the sprite
		// count it scans for the name ending in i+1 and stops at the first hit. With five sprites
		// of which three are DescIcon1 to DescIcon3, the names DescIcon4 and DescIcon5 are not
		// found and the list holds three entries.
		UISprite[] subSprites = mTrPreviewDescRoot.GetComponentsInChildren<UISprite>(true);
		for (int i = 0; i < subSprites.Length; i++)
		{
			foreach (UISprite sp in subSprites)
			{
				if (sp.name == "DescIcon" + (i + 1).ToString())
				{
					mIcons.Add(sp);
					break;
				}
			}
		}
		
		// Same numbered scan for the three label kinds, but without a break, so every label
		// matching for this i is added. A row number higher than the total label count is never
		// tried.
		UILabel[] subLabels = mTrPreviewDescRoot.GetComponentsInChildren<UILabel>(true);
		for (int i = 0; i < subLabels.Length; i++)
		{
			foreach (UILabel lbl in subLabels)
			{
				if (lbl.name == "DescLabel" + (i + 1).ToString())
				{
					mLabels.Add(lbl);
				}
				else if (lbl.name == "AdDescLabel" + (i + 1).ToString())
				{
					mAdLabels.Add(lbl);
				}
				else if (lbl.name == "DescLabelHeader" + (i + 1).ToString())
				{
					mHeadLabels.Add(lbl);
					// Only the first header's scale is kept, as the shared default for all
					// headers.
					if (i == 0)
					{
						mDefaultHeadLabelScale = lbl.transform.localScale;
					}
				}
			}
		}
		
		int screenWidth = UITools.Instance.ScreenWidth;
		// Screens under 960 units wide shrink the description, the preview image's parent and the
		// stat block to 80 percent.
		if (screenWidth < 960)	// iPad以外の場合
		{
			trDescription.localScale *= 0.8f;
			mPreviewImage.transform.parent.localScale *= 0.8f;
			mTrPreviewDescRoot.localScale *= 0.8f;
		}
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		int screenWidth = UITools.Instance.ScreenWidth;
		// At exactly 960 the authored layout is kept; any other width recomputes the frame widths
		// from the screen width.
		if (screenWidth != 960)
		{
			float shopFrameWidth = 0.0f;
			// Looks for ShopFrame under the first registered UIRoot and uses its x scale as its
			// width. If ShopFrame is absent, the width counts as 0.
			Transform trShopFrame = MwUtil.FindChildRecursive(UIRoot.list[0].transform, "ShopFrame");
			if (trShopFrame != null)
			{
				shopFrameWidth = trShopFrame.localScale.x;
			}
			
			Transform trPreviewFrame = MwUtil.FindChildRecursive(this.transform, "PreviewFrame");
			if (trPreviewFrame != null)
			{
				float x = this.transform.localPosition.x;
				Vector3 scale = trPreviewFrame.localScale;
				// The frame takes the space left beside the shop frame, less three times this
				// panel's x offset. Example: width 1136, shop frame 400 and x 20 give 1136 - 400 -
				// 60 = 676.
				scale.x = screenWidth - shopFrameWidth - x * 3.0f;
				trPreviewFrame.localScale = scale;
				
				Transform trInner = MwUtil.FindChildRecursive(this.transform, "PreviewFrameInner");
				if (trInner != null)
				{
					float innerX = trInner.localPosition.x;
					Vector3 innerScale = trInner.localScale;
					// The inner frame is inset by its own x offset on both sides; with the 676
					// frame and an inner x of 10 it becomes 656.
					innerScale.x = trPreviewFrame.localScale.x - innerX * 2.0f;
					trInner.transform.localScale = innerScale;
				}
				
				float subButtonWidth = 0.0f;
				Transform trSubButton1 = MwUtil.FindChildRecursive(this.transform, "Button1");
				if (trSubButton1 != null)
				{
					UISprite[] sprites = trSubButton1.GetComponentsInChildren<UISprite>(true);
					if (sprites.Length > 0)
					{
						// Uses the x scale of Button1's first sprite as the button width, or 0 if
						// there is no Button1 or no sprite.
						subButtonWidth = sprites[0].transform.localScale.x;
					}
				}
				
				// Wraps the description within the frame width, less twice the description label's
				// x scale and less the button width. With 676, a label x scale of 20 and a
				// 100-wide button, this gives 676 - 40 - 100 = 536.
				mLabelDescription.lineWidth = (int)(scale.x - mLabelDescription.transform.localScale.x * 2.0f - subButtonWidth);
			}
		}
	}
	
	private void Update()
	{

	}
	
	/// <summary>
	/// Raises the preview part event.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void OnPreviewPart(System.Object obj)
	{
		// Private, so it is reached through a Unity message by name, with an SItemData as its
		// argument. Any earlier model is destroyed first, even when the lookup below finds nothing
		// and no new model appears.
		OnClearPreviewPart();
		// The argument must be an SItemData, or this cast throws InvalidCastException.
		SItemData itemData = (SItemData)obj;
		BasePartInfo partInfo = ItemManager.Instance.GetItemByIndex(itemData.type, itemData.index);
		// If the lookup gives null, the texts keep their previous values and only the model is
		// gone.
		if (partInfo != null)
		{
			// Every row is blanked and each header gets its default scale, so a branch that fills
			// fewer rows than the previous preview leaves the extra rows empty.
			foreach (UISprite spr in mIcons)
			{
				spr.spriteName = "none";
			}
			foreach (UILabel lbl in mLabels)
			{
				lbl.text = string.Empty;
			}
			foreach (UILabel lbl in mAdLabels)
			{
				lbl.text = string.Empty;
			}
			foreach (UILabel lbl in mHeadLabels)
			{
				lbl.text = string.Empty;
				lbl.transform.localScale = mDefaultHeadLabelScale;
			}
			// Vector3 is a copy, so this edit takes effect only when it is written back after the
			// switch; only the weapon branch changes x again.
			Vector3 labelRootPos = mTrLabelsRoot.localPosition;
			labelRootPos.x = mLabelsRootSpace;
			
			mLabelName.text = partInfo.partName;
			mLabelDescription.text = partInfo.Description;
			
			switch (itemData.type)
			{
			// MIN previews the part in the machine's upperPartIndex slot. With no current machine,
			// or no part found in that slot, the old values stay 0, so each difference equals the
			// new value itself.
			case SItemData.PART_TYPE.MIN:
				float oldAP = 0.0f;
				int oldWjNum = 0;
				float oldWeight = 0.0f;
				SMachine machineMin = SaveData.Instance.CurMachine;
				if (machineMin != null)
				{
					SItemData targetData;
					HighPartInfo part = null;
					if (SaveData.Instance.GetItemDataByInventoryIndex(machineMin.upperPartIndex, out targetData))
					{
						part = ItemManager.Instance.GetItemByIndex(targetData.type, targetData.index) as HighPartInfo;
					}
					
					if(part != null)
					{
						oldAP = part.ap;
						oldWjNum = part.weaponJointNum;
						oldWeight = part.weight;
					}
				}
				
				// The as-cast gives null if this type's item is not a HighPartInfo, so the type
				// and the info class must match for the lines below.
				HighPartInfo target = partInfo as HighPartInfo;
				
				// The prefab is loaded from Resources under parts/high by prefabName. It is
				// spawned tilted 285 degrees about X, placed at the preview root and given
				// RotateModel.
				GameObject mPrefabHighPart = Resources.Load("parts/high/" + target.prefabName) as GameObject;
				Quaternion initRotHigh = Quaternion.Euler(285, 0, 0);
				GameObject mPreviewPartHigh = (GameObject)Instantiate(mPrefabHighPart, mPrefabHighPart.transform.position, initRotHigh);
				mPreviewPartHigh.transform.parent = mPreviewRoot.transform;
				mPreviewPartHigh.transform.localPosition = Vector3.zero;
				mPreviewPartHigh.AddComponent<RotateModel>();
				
				float maxHigh = 0;
				// The largest side of the mesh bounds sets the model scale below.
				Bounds mHighBB = MwUtil.RecursiveMeshBB(mPreviewPartHigh, false);
				maxHigh = Mathf.Max(mHighBB.size.x, mHighBB.size.y);
				maxHigh = Mathf.Max(maxHigh, mHighBB.size.z);
				
				float mPartHightHigh = 1.0f;
				Collider col = mPreviewPartHigh.collider;
				if(col != null)
				{
					// Without a collider the height counts as 1.
					mPartHightHigh = col.bounds.size.y;
				}
				// The camera sits 10 units from the root, raised by 32 percent of the collider
				// height (1.6 for a height of 5), and aims at a point 1 unit above the root.
				mPreviewCamera.transform.localPosition = mPreviewRoot.transform.localPosition + new Vector3(0, mPartHightHigh * 0.32f, 10);
				mPreviewCamera.transform.rotation = Quaternion.LookRotation(mPreviewRoot.transform.position + new Vector3(0, 1, 0) - mPreviewCamera.transform.position);
				// Fits the largest measured side to 4 units: a largest side of 8 gives a scale of
				// 0.5.
				float highScale = 4.0f / maxHigh;
				mPreviewPartHigh.transform.localScale = Vector3.one * highScale;
				
				// Header and value rows share indices; this branch needs at least three entries in
				// each list.
				mHeadLabels[0].text = "AP";
				mHeadLabels[1].text = "WEAPON\nSLOTS";
				mHeadLabels[1].transform.localScale = mDefaultHeadLabelScale * 0.8f;
				mHeadLabels[2].text = "WEIGHT";
				mLabels[0].text = target.ap.ToString();
				mLabels[1].text = target.weaponJointNum.ToString();
				mLabels[2].text = target.weight.ToString();

				// Each difference is the new value minus the fitted value; for example, AP 1200
				// against 1000 gives +200 in PositiveColor.
				float mAdValue3 = (float)target.ap - oldAP;
				int mAdValue4 = target.weaponJointNum - oldWjNum;
				float mAdValue5 = target.weight - oldWeight;
				
				if (mAdValue3 != 0.0f)
				{
					mAdLabels[0].color = mAdValue3 > 0.0f ? PositiveColor : NegativeColor;
					// The "+#;-#;0" pattern prints a sign and rounds to a whole number, so 12.6
					// shows "+13" and -3 shows "-3".
					mAdLabels[0].text = mAdValue3.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[0].text = string.Empty;
				}
				
				if (mAdValue4 != 0)
				{
					mAdLabels[1].color = mAdValue4 > 0 ? PositiveColor : NegativeColor;
					mAdLabels[1].text = mAdValue4.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[1].text = string.Empty;
				}

				if (mAdValue5 != 0.0f)
				{
					// For weight the colors are reversed: a lighter part shows its negative
					// difference in PositiveColor.
					mAdLabels[2].color = mAdValue5 < 0.0f ? PositiveColor : NegativeColor;
					mAdLabels[2].text = mAdValue5.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[2].text = string.Empty;
				}
				
				break;
				
			// LOWER compares against the part in lowerPartIndex and fills four rows; the same zero
			// defaults apply when nothing is fitted.
			case SItemData.PART_TYPE.LOWER:
				float oldAP2 = 0.0f;
				float oldSp = 0.0f;
				float oldDx = 0.0f;
				float oldSw = 0.0f;
				SMachine machineLower = SaveData.Instance.CurMachine;
				if (machineLower != null)
				{
					SItemData targetData;
					LowPartInfo part = null;
					if (SaveData.Instance.GetItemDataByInventoryIndex(machineLower.lowerPartIndex, out targetData))
					{
						part = ItemManager.Instance.GetItemByIndex(targetData.type, targetData.index) as LowPartInfo;
					}
					
					if(part != null)
					{
						oldAP2 = part.ap;
						oldSp = part.speed;
						oldDx = part.dex;
						oldSw = part.supportWeight;
					}
				}
				
				LowPartInfo target2 = partInfo as LowPartInfo;

				GameObject mPrefabLowPart =Resources.Load("parts/low/"+ target2.prefabName) as GameObject;
				Quaternion initRotLow = Quaternion.Euler(20,0,0);
				GameObject mPreviewPartLow = (GameObject)Instantiate(mPrefabLowPart, mPrefabLowPart.transform.position, initRotLow);
				mPreviewPartLow.transform.parent = mPreviewRoot.transform;
				mPreviewPartLow.transform.localPosition = Vector3.zero;
				
				// The lower part spins about the up axis, while the high part keeps the
				// RotateModel default.
				RotateModel lowRotate = mPreviewPartLow.AddComponent<RotateModel>();
				lowRotate.axis = Vector3.up;
				
				// Booster and DashFire objects found anywhere under the model are switched off, so
				// the preview shows no thruster effects.
				List<Transform> boosters = new List<Transform>();
				MwUtil.FindAllTransform(mPreviewPartLow.transform, "Booster", ref boosters);
				foreach (Transform trans in boosters)
				{
					trans.gameObject.SetActive(false);
				}
				
				List<Transform> dashFires = new List<Transform>();
				MwUtil.FindAllTransform(mPreviewPartLow.transform, "DashFire", ref dashFires);
				foreach (Transform trans in dashFires)
				{
					trans.active = false;
				}

				// エフェクト消去のためにLowPartAnimation、MwFootStampを消去
				LowPartAnimation partAnim = mPreviewPartLow.GetComponent<LowPartAnimation>();
				// DestroyImmediate removes the components now rather than at the end of the frame,
				// so they get no Start or Update on the preview copy.
				DestroyImmediate(partAnim);
				MwFootStamp mFoot = mPreviewPartLow.GetComponent<MwFootStamp>();
				DestroyImmediate(mFoot);
				
				float maxLow = 0;
				Bounds mLowBB = MwUtil.RecursiveMeshBB(mPreviewPartLow, false);
				maxLow = Mathf.Max(mLowBB.size.x, mLowBB.size.y);
				maxLow = Mathf.Max(maxLow, mLowBB.size.z);
			
				// Here the camera height uses the bounds depth: a z size of 5 raises the camera by
				// 1.4.
				float BBsize =mLowBB.size.z;
				
				mPreviewCamera.transform.localPosition = mPreviewRoot.transform.localPosition + new Vector3(0, BBsize*0.28f, 10);
				mPreviewCamera.transform.rotation = Quaternion.LookRotation(mPreviewRoot.transform.position + new Vector3(0, 1, 0) - mPreviewCamera.transform.position);
				
				// Lower parts are fitted to 3.2 units rather than 4: a largest side of 8 gives
				// 0.4.
				float lowScale = 3.2f / maxLow;
				mPreviewPartLow.transform.localScale = Vector3.one * lowScale;
				
				mHeadLabels[0].text = "AP";
				mHeadLabels[1].text = "SPEED";
				mHeadLabels[2].text = "DEX.";
				mHeadLabels[3].text = "LOADAGE";
				mLabels[0].text = target2.ap.ToString();
				mLabels[1].text = target2.speed.ToString();
				mLabels[2].text = target2.dex.ToString();
				mLabels[3].text = target2.supportWeight.ToString();

				float mAdValue = (float)target2.ap - oldAP2;
				float mAdValueLow2 = (float)target2.speed - oldSp;
                float mAdValueLow3 = (float)target2.dex - oldDx;
                float mAdValueLow4 = (float)target2.supportWeight - oldSw;
				
				if (mAdValue != 0.0f)
				{
					mAdLabels[0].color = mAdValue > 0 ? PositiveColor : NegativeColor;
					mAdLabels[0].text = mAdValue.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[0].text = string.Empty;
				}
				
				if (mAdValueLow2 != 0.0f)
				{
					mAdLabels[1].color = mAdValueLow2 > 0.0f ? PositiveColor : NegativeColor;
					// Speed differences keep one decimal, so 1.5 shows "+1.5" and -0.2 shows
					// "-0.2".
					mAdLabels[1].text = mAdValueLow2.ToString("+0.0;-0.0;");
				}
				else
				{
					mAdLabels[1].text = string.Empty;
				}

				if (mAdValueLow3 != 0.0f)
				{
					mAdLabels[2].color = mAdValueLow3 > 0.0f ? PositiveColor : NegativeColor;
					mAdLabels[2].text = mAdValueLow3.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[2].text = string.Empty;
				}

				// Unlike weight, a higher supportWeight is shown in PositiveColor.
				if (mAdValueLow4 != 0.0f)
				{
					mAdLabels[3].color = mAdValueLow4 > 0.0f ? PositiveColor : NegativeColor;
					mAdLabels[3].text = mAdValueLow4.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[3].text = string.Empty;
				}
				
				break;
				
			case SItemData.PART_TYPE.WEAPON:
				// Weapons shift the stat column to x = -12 for this preview only; the next call
				// resets it from mLabelsRootSpace.
				labelRootPos.x = -12.0f;
				WeaponPartInfo mTargetWeapon = partInfo as WeaponPartInfo;
				
				GameObject mPrefabWeaponPart = Resources.Load("parts/weapon/" + mTargetWeapon.prefabName) as GameObject;
				GameObject mPreviewPartWeapon = (GameObject)Instantiate(mPrefabWeaponPart, mPrefabWeaponPart.transform.position, Quaternion.identity);
				// RotateModel goes on an empty proxy at the root. The weapon keeps its own 285
				// degree X tilt as a child while the proxy spins about the up axis.
				GameObject rotateObject = new GameObject("RotateModelProxy");
				rotateObject.transform.parent = mPreviewRoot.transform;
				rotateObject.transform.localPosition = Vector3.zero;
				rotateObject.transform.localRotation = Quaternion.identity;
				mPreviewPartWeapon.transform.parent = rotateObject.transform;
				mPreviewPartWeapon.transform.localRotation = Quaternion.Euler(285, 0, 0);
				RotateModel weaponRotate = rotateObject.AddComponent<RotateModel>();
				weaponRotate.axis = Vector3.up;

				float maxWeapon = 0;
				Bounds weaponBB = MwUtil.RecursiveMeshBB(mPreviewPartWeapon, false);
				maxWeapon = Mathf.Max(weaponBB.size.x, weaponBB.size.y);
				maxWeapon = Mathf.Max(maxWeapon, weaponBB.size.z);
				
				mPreviewCamera.transform.localPosition = mPreviewRoot.transform.localPosition + new Vector3(0, 0, 10);
				// Weapons are viewed level and aimed at the root itself, not 1 unit above it.
				mPreviewCamera.transform.rotation = Quaternion.LookRotation(mPreviewRoot.transform.position + new Vector3(0, 0, 0) - mPreviewCamera.transform.position);
				
				// Uses the same 3.2 fit but never goes below 0.7. A largest side of 8 would give
				// 0.4, which is raised to 0.7, so large weapons appear bigger than the fit.
				float weaponScale = Mathf.Max(3.2f / maxWeapon, 0.7f);
				mPreviewPartWeapon.transform.localScale = Vector3.one * weaponScale;
				
				Vector3 weaponBBCenter = new Vector3(0.0f, -weaponBB.center.z, weaponBB.center.y);
				// Offsets the weapon inside the proxy by its bounds center remapped to (0, -z, y)
				// and multiplied by the model scale; the x of the center is ignored.
				mPreviewPartWeapon.transform.localPosition = weaponBBCenter * weaponScale;
				
				// The stats come from the BaseWeapon component on the spawned copy, which the
				// prefab must have. Weapons fill six rows and set no difference texts, so those
				// labels stay blank from the reset.
				BaseWeapon weapon = mPreviewPartWeapon.GetComponent<BaseWeapon>();
				mHeadLabels[0].text = "DAMAGE\nPER SECOND";
				mHeadLabels[0].transform.localScale = mDefaultHeadLabelScale * 0.8f;
				mHeadLabels[1].text = "ACCURACY";
				mHeadLabels[2].text = "FIRE DELAY";
				mHeadLabels[3].text = "POWER\nPER SECOND";
				mHeadLabels[3].transform.localScale = mDefaultHeadLabelScale * 0.8f;
				mHeadLabels[4].text = "TYPE";
				mHeadLabels[5].text = "WEIGHT";
				mLabels[0].text = weapon.damagePerSecond.ToString();
				mLabels[1].text = weapon.Accuracy.ToString();
				mLabels[2].text = weapon.fireDelay.ToString();
				mLabels[3].text = weapon.useOfEnergyPerSecond.ToString();
				
				string type = string.Empty;
				switch (weapon.weaponType)
				{
				case BaseWeapon.EWeaponType.AMMO_TYPE: 		type = "AMMO";		break;
				case BaseWeapon.EWeaponType.BEAM_TYPE: 		type = "BEAM";		break;
				case BaseWeapon.EWeaponType.MISSILE_TYPE:	type = "MISSILE";	break;
				}
				// A weapon type not listed in the switch leaves the TYPE value empty.
				mLabels[4].text = type;
				mLabels[5].text = mTargetWeapon.weight.ToString();
				
				break;
				
			// POWER compares five values against the part in powerGenIndex. Its model comes from a
			// separate preview prefab folder, named by PreviewPrefabName.
			case SItemData.PART_TYPE.POWER:
				float oldPwPower = 0.0f;
				float oldPwCharge = 0.0f;
				float oldWpPower = 0.0f;
				float oldWpCharge = 0.0f;
				float oldPowerWeight = 0.0f;
				SMachine machinePower = SaveData.Instance.CurMachine;
				if (machinePower != null)
				{
					SItemData targetData;
					PowerPartInfo part = null;
					if (SaveData.Instance.GetItemDataByInventoryIndex(machinePower.powerGenIndex, out targetData))
					{
						part = ItemManager.Instance.GetItemByIndex(targetData.type, targetData.index) as PowerPartInfo;
					}
					
					if(part != null)
					{
						oldPwPower = part.boostPower;
						oldPwCharge = part.boostRechargeTime;
						oldWpPower = part.weaponPower;
						oldWpCharge = part.weaponRechargeTime;
						oldPowerWeight = part.weight;
					}
				}
				
				GameObject mPrefabPowerPart = Resources.Load("parts/preview/power/" + partInfo.PreviewPrefabName) as GameObject;
				// A missing preview prefab skips only the model and camera setup; the labels are
				// still filled.
				if (mPrefabPowerPart != null)
				{
					Quaternion initRotPower = Quaternion.Euler(290, 10, 20);
					GameObject mPreviewPartPower = (GameObject)Instantiate(mPrefabPowerPart, mPrefabPowerPart.transform.position, initRotPower);
					mPreviewPartPower.transform.parent = mPreviewRoot.transform;
					mPreviewPartPower.transform.localPosition = Vector3.zero;
					mPreviewPartPower.AddComponent<RotateModel>();
				
					float maxPower = 0;
					Bounds mPowerBB = MwUtil.RecursiveMeshBB(mPreviewPartPower, false);
					maxPower = Mathf.Max(mPowerBB.size.x, mPowerBB.size.y);
					maxPower = Mathf.Max(maxPower, mPowerBB.size.z);
					mPreviewCamera.transform.localPosition = mPreviewRoot.transform.localPosition + new Vector3(0, 0, 10);
					mPreviewCamera.transform.rotation = Quaternion.LookRotation(mPreviewRoot.transform.position + new Vector3(0, 0, 0) - mPreviewCamera.transform.position);
					float scalePower = 3.2f / maxPower;
					mPreviewPartPower.transform.localScale = Vector3.one * scalePower;
				}

				PowerPartInfo target3 = partInfo as PowerPartInfo;
				// All four two-line headers are shrunk to 80 percent; only WEIGHT keeps the
				// default scale.
				mHeadLabels[0].text = "BOOST\nPOWER";
				mHeadLabels[0].transform.localScale = mDefaultHeadLabelScale * 0.8f;
				mHeadLabels[1].text = "BOOST\nRECHARGE";
				mHeadLabels[1].transform.localScale = mDefaultHeadLabelScale * 0.8f;
				mHeadLabels[2].text = "WEAPON\nPOWER";
				mHeadLabels[2].transform.localScale = mDefaultHeadLabelScale * 0.8f;
				mHeadLabels[3].text = "WEAPON\nRECHARGE";
				mHeadLabels[3].transform.localScale = mDefaultHeadLabelScale * 0.8f;
				mHeadLabels[4].text = "WEIGHT";
				mLabels[0].text = target3.boostPower.ToString();
				mLabels[1].text = target3.boostRechargeTime.ToString();
				mLabels[2].text = target3.weaponPower.ToString();
				mLabels[3].text = target3.weaponRechargeTime.ToString();
				mLabels[4].text = target3.weight.ToString();

				float mAdValue11 = target3.boostPower - oldPwPower;
				float mAdValue22 = target3.boostRechargeTime - oldPwCharge;
                float mAdValue33 = target3.weaponPower - oldWpPower;
                float mAdValue44 = target3.weaponRechargeTime - oldWpCharge;
				float mAdValue55 = target3.weight - oldPowerWeight;
				
				if (mAdValue11 != 0.0f)
				{
					mAdLabels[0].color = mAdValue11 > 0.0f ? PositiveColor : NegativeColor;
					mAdLabels[0].text = mAdValue11.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[0].text = string.Empty;
				}
				
				if (mAdValue22 != 0.0f)
				{
					mAdLabels[1].color = mAdValue22 > 0.0f ? PositiveColor : NegativeColor;
					mAdLabels[1].text = mAdValue22.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[1].text = string.Empty;
				}

				if (mAdValue33 != 0.0f)
				{
					mAdLabels[2].color = mAdValue33 > 0.0f ? PositiveColor : NegativeColor;
					mAdLabels[2].text = mAdValue33.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[2].text = string.Empty;
				}

				if (mAdValue44 != 0.0f)
				{
					mAdLabels[3].color = mAdValue44 > 0.0f ? PositiveColor : NegativeColor;
					mAdLabels[3].text = mAdValue44.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[3].text = string.Empty;
				}

				if (mAdValue55 != 0.0f)
				{
					// Weight uses the reversed colors here as well, so a drop shows in
					// PositiveColor.
					mAdLabels[4].color = mAdValue55 < 0.0f ? PositiveColor : NegativeColor;
					mAdLabels[4].text = mAdValue55.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[4].text = string.Empty;
				}
				
				break;
				
			// FCS works like POWER, using the part in fcsIndex and filling four rows.
			case SItemData.PART_TYPE.FCS:
				float oldFcsRangeMax = 0.0f;
				float oldFcsRangeBase = 0.0f;
				float oldHudSize = 0.0f;
				float oldFcsWeight = 0.0f;
				SMachine machineFcs = SaveData.Instance.CurMachine;
				if (machineFcs != null)
				{
					SItemData targetData;
					FCSPartInfo part = null;
					if (SaveData.Instance.GetItemDataByInventoryIndex(machineFcs.fcsIndex, out targetData))
					{
						part = ItemManager.Instance.GetItemByIndex(targetData.type, targetData.index) as FCSPartInfo;
					}
					
					if(part != null)
					{
						oldFcsRangeMax = part.searchRange;
						oldFcsRangeBase = part.aimingRange;
						oldHudSize = part.hudSize;
						oldFcsWeight = part.weight;
					}
				}
				
				GameObject mPrefabFCSPart = Resources.Load("parts/preview/fcs/" + partInfo.PreviewPrefabName) as GameObject;
				if (mPrefabFCSPart != null)
				{
					Quaternion initRot = Quaternion.Euler(290, 10, 20);
					GameObject mPreviewPart = (GameObject)Instantiate(mPrefabFCSPart, mPrefabFCSPart.transform.position, initRot);
					mPreviewPart.transform.parent = mPreviewRoot.transform;
					mPreviewPart.transform.localPosition = Vector3.zero;
					mPreviewPart.AddComponent<RotateModel>();
					
					float maxFCS = 0;
					Bounds mFCSBB = MwUtil.RecursiveMeshBB(mPreviewPart, false);
					maxFCS = Mathf.Max(mFCSBB.size.x, mFCSBB.size.y);
					maxFCS = Mathf.Max(maxFCS, mFCSBB.size.z);
					mPreviewCamera.transform.localPosition = mPreviewRoot.transform.localPosition + new Vector3(0, 0, 10);
					mPreviewCamera.transform.rotation = Quaternion.LookRotation(mPreviewRoot.transform.position + new Vector3(0, 0, 0) - mPreviewCamera.transform.position);
					float scale = 3.2f / maxFCS;
					mPreviewPart.transform.localScale = Vector3.one * scale;
				}

				FCSPartInfo target4 = partInfo as FCSPartInfo;
				mHeadLabels[0].text = "RADAR\nRANGE";
				mHeadLabels[0].transform.localScale = mDefaultHeadLabelScale * 0.8f;
				mHeadLabels[1].text = "EFFECTIVE\nRANGE";
				mHeadLabels[1].transform.localScale = mDefaultHeadLabelScale * 0.8f;
				mHeadLabels[2].text = "HUD SIZE";
				mHeadLabels[3].text = "WEIGHT";
				mLabels[0].text =  target4.searchRange.ToString();
				mLabels[1].text =  target4.aimingRange.ToString();
				mLabels[2].text =  target4.hudSize.ToString();
				mLabels[3].text =  target4.weight.ToString();
				
				float mAdValue1 = target4.searchRange - oldFcsRangeMax;
				float mAdValueFcs2 = target4.aimingRange - oldFcsRangeBase;
                float mAdValueFcs3 = target4.hudSize - oldHudSize;
                float mAdValueFcs4 = target4.weight - oldFcsWeight;
				
				if (mAdValue1 != 0.0f)
				{
					mAdLabels[0].color = mAdValue1 > 0.0f ? PositiveColor : NegativeColor;
					mAdLabels[0].text = mAdValue1.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[0].text = string.Empty;
				}
				
				if (mAdValueFcs2 != 0.0f)
				{
					mAdLabels[1].color = mAdValueFcs2 > 0.0f ? PositiveColor : NegativeColor;
					mAdLabels[1].text = mAdValueFcs2.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[1].text = string.Empty;
				}

				if (mAdValueFcs3 != 0.0f)
				{
					mAdLabels[2].color = mAdValueFcs3 > 0.0f ? PositiveColor : NegativeColor;
					mAdLabels[2].text = mAdValueFcs3.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[2].text = string.Empty;
				}

				if (mAdValueFcs4 != 0.0f)
				{
					// Weight again uses the reversed colors: a drop shows in PositiveColor.
					mAdLabels[3].color = mAdValueFcs4 < 0.0f ? PositiveColor : NegativeColor;
					mAdLabels[3].text = mAdValueFcs4.ToString("+#;-#;0");
				}
				else
				{
					mAdLabels[3].text = string.Empty;
				}
				
				break;

			// UTIL shows only its weight and no difference, since no fitted part is looked up for
			// it.
			case SItemData.PART_TYPE.UTIL:
				GameObject mPrefabUtilPart = Resources.Load("parts/preview/util/" + partInfo.PreviewPrefabName) as GameObject;
				if (mPrefabUtilPart != null)
				{
					Quaternion initRot = Quaternion.Euler(290, 10, 20);
					GameObject mPreviewPart = (GameObject)Instantiate(mPrefabUtilPart, mPrefabUtilPart.transform.position, initRot);
					mPreviewPart.transform.parent = mPreviewRoot.transform;
					mPreviewPart.transform.localPosition = Vector3.zero;
					mPreviewPart.AddComponent<RotateModel>();
					
					float maxFCS = 0;
					Bounds mFCSBB = MwUtil.RecursiveMeshBB(mPreviewPart, false);
					maxFCS = Mathf.Max(mFCSBB.size.x, mFCSBB.size.y);
					maxFCS = Mathf.Max(maxFCS, mFCSBB.size.z);
					mPreviewCamera.transform.localPosition = mPreviewRoot.transform.localPosition + new Vector3(0, 0, 10);
					mPreviewCamera.transform.rotation = Quaternion.LookRotation(mPreviewRoot.transform.position + new Vector3(0, 0, 0) - mPreviewCamera.transform.position);
					float scale = 3.2f / maxFCS;
					mPreviewPart.transform.localScale = Vector3.one * scale;
				}
				
				UtilPartInfo target5 = partInfo as UtilPartInfo;
				mHeadLabels[0].text = "WEIGHT";
				mLabels[0].text = target5.weight.ToString();

				break;

			default:
				break;
			}

			// Applies the label column position for every part type that got this far, including
			// the restored value for non-weapon parts.
			mTrLabelsRoot.localPosition = labelRootPos;
		}
	}
	
	/// <summary>
	/// Raises the click close info panel event.
	/// </summary>
	public void OnClickCloseInfoPanel()
	{
		// Does nothing when no container is assigned. SendMessage uses RequireReceiver by default,
		// so a container without OnClosePreviewPanel logs an error.
		if (sceneScriptContainer != null)
		{
			sceneScriptContainer.SendMessage("OnClosePreviewPanel", true);
		}
	}

	/// <summary>
	/// Raises the clear preview part event.
	/// </summary>
	private void OnClearPreviewPart()
	{
		// mPreviewRoot is null when Find did not locate PreviewRoot in Awake, and then there is
		// nothing to clear. Every branch parents its model or proxy under this root, so clearing
		// it leaves at most one preview model.
		if (mPreviewRoot != null)
		{
			MwUtil.DestroyAllChildren(mPreviewRoot.transform, false);
		}
	}
}
