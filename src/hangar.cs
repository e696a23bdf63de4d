/*
 * Runs the hangar screen. It builds a 3D model of each saved machine under machineRoot and moves a
 * chain of camera proxy objects between those models. It also slides and fades the NGUI panels in
 * and out: shop, inventory, research, research info, preview, the four slot panels and the
 * dashboard. Start caches the camera chain and the panel references through PrepareUIPosition,
 * spawns the machines, fills the labels and then runs the StartShowUI coroutine. Every panel uses
 * the same convention: a UIPanelAlphaEx alpha of 1 is open, 0 is closed, and any other value means
 * a tween is running and gets snapped to the end state. Several members are reached only by string
 * name through StartCoroutine or Invoke, so renaming them breaks those calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The attribute only decides where the component appears in Unity's Add Component menu.
/// </summary>
[AddComponentMenu("MW Scripts/Scene/hangar")]
public class hangar : MonoBehaviour {
	// Editor Properties
	public GameObject	hangarPanel, mainCamera, machineRoot;
	/// <summary>
	/// Played through NGUITools.PlaySound when panels open or close. ClosePreviewPanel can skip the
	/// close sound through its playSound argument.
	/// </summary>
	public AudioClip	openPanelSound, closePanelSound;
	
	/// <summary>
	/// CheckBackCamera compares the height from CheckMachineHeight against this value. A taller
	/// machine pushes the camera out to 110% of its resting local position.
	/// </summary>
	private const float	MACH_HEIGHT_4_BACK_CAM	= 6f;

	// Camera Position 
	private	GameObject	mCamUIPosProxy, mCamPosProxy, mCamRotProxy;
	/// <summary>
	/// The camera's resting local position, captured in Start before any tween moves the camera.
	/// CheckBackCamera always scales from this baseline, so repeated checks do not compound the 1.1
	/// factor.
	/// </summary>
	private	Vector3		mMainCameraLocalPos;
	
	// Panel root
	private	GameObject	mGOShop, mGOInventory, mGOResearch, mGOResearchInfo;
	/// <summary>
	/// The first matching component found under each panel root, including inactive children. These
	/// stay null when no such component exists.
	/// </summary>
	private UIShop		mUIShop;
	private UIInventory	mUIInventory;
	private UIResearch	mUIResearch;
	
	// Panel preview
	private	GameObject	mGOPreviewPart;
	
	// Panel slots
	private	GameObject	mGOWeaponSlot, mGOPowerSlot, mGOFCSSlot, mGOUtilSlot;
	
	// Panel dashboard
	private	GameObject	mGODashboard;
	/// <summary>
	/// The dashboard frame transform. Its x scale is widened while the preview panel is open.
	/// </summary>
	private	Transform	mTrDashboardFrame;
	/// <summary>
	/// The frame's resting x scale, read once in PrepareUIPosition. OpenPreviewPanel widens the
	/// frame to this value plus 40, and ClosePreviewPanel compares against it exactly to decide
	/// whether to tween back or snap.
	/// </summary>
	private float		mDashboardWidth;
	
	// Initial Position
	private Vector3		mShopPanelPos, mInventoryPanelPos, mResearchPanelPos, mResearchInfoPanelPos,
						mPreviewPanelPos, mWeaponSlotPanelPos, mPowerSlotPanelPos, mFCSSlotPanelPos, mUtilSlotPanelPos, mDashboardPanelPos;
	
	// Dashboard
	private UILabel		mDashAP, mDashSpeed, mDashWeaponSlots, mDashDexterity, mDashLoadage;
	/// <summary>
	/// The "Ad" labels show the signed change that a previewed part would make to each stat.
	/// RefreshDashboard blanks them whenever the change is zero.
	/// </summary>
	private UILabel		mAdDashAP, mAdDashSpeed, mAdDashWeaponSlots, mAdDashDexterity, mAdDashLoadage;
	
	// Main Root
	private GameObject  mGOBtnShop, mGOBtnAssembly, mGOBtnResearch;
	/// <summary>
	/// The change-machine header, shifted sideways by SetCameraTargetPosBeside.
	/// </summary>
	private GameObject	mGOChangeMachRoot;
	/// <summary>
	/// The name and description labels in the header, rewritten by SetCurMachineName.
	/// </summary>
	private UILabel		mTopMachineName, mTopMachDescription;
	/// <summary>
	/// This icon is placed just left of the centred machine name, and its x is recomputed from the
	/// text width on every name change.
	/// </summary>
	private GameObject	mGOIconChangeMach;
	
	/// <summary>
	/// Root of the main button bar. StartShowUI tweens it to local zero and StartHideUI tweens it
	/// back to mMainBtnsFrameHidePos.
	/// </summary>
	private GameObject	mGOMainBtnsRoot;
	/// <summary>
	/// The bar's starting local position with y set to minus the frame's y scale, so the bar sits
	/// one frame height below its shown position.
	/// </summary>
	private Vector3		mMainBtnsFrameHidePos;
	
	/// <summary>
	/// The tutorial container. The TeachResearch and TeachExchangeCredits coroutines look up their
	/// popups under it.
	/// </summary>
	private Transform	mTRTurotialRoot;
	
	// Machine Position
	private Vector3		mInitPos	 = new Vector3(-5, 0, -2);
	/// <summary>
	/// mMyPos is used for machine index 0, mWingmanPos for every other index, and mInitPos for a
	/// negative index. The same vectors place the machine models and serve as targets for the
	/// camera position proxy, so the camera lines up with each model.
	/// </summary>
	private Vector3		mMyPos		 = Vector3.zero;
	private Vector3		mWingmanPos	 = new Vector3(-20, 0, 0);
	/// <summary>
	/// The cached authored positions of the preview panel's two buttons. Vector3.zero means "not
	/// yet recorded". The first setup call stores the real position, and later calls restore from
	/// it after a button was pushed off screen.
	/// </summary>
	private Vector3		mPreviewBtn1Pos	 = Vector3.zero;
	private Vector3		mPreviewBtn2Pos	 = Vector3.zero;

	// Loading
	private AsyncOperation	mAsync		= null;
	/// <summary>
	/// Set by LoadMapScene and LoadMainScene once an async scene load starts. Update only drives
	/// the loading screen while mIsLoading and mIsShowLoadingScreen are both true.
	/// </summary>
	private bool			mIsLoading	= false;
	/// <summary>
	/// Only LoadMainScene sets this flag, so the map-select load runs without the loading screen.
	/// </summary>
	private bool			mIsShowLoadingScreen	= false;
	
	private bool			mIsAssemblyBtnsProcessed	= false;
	
	/// <summary>
	/// A static flag that OnClickToSelectSaveData reads, together with main.bDebugInstantiated,
	/// when CurMachine is null.
	/// </summary>
	public static bool bDebugInstantiated = false;
	/// <summary>
	/// Awake runs before Start, so the research tree and item textures are ready before any panel
	/// or dashboard code reads them.
	/// </summary>
	void Awake(){
		bDebugInstantiated = true;
		bDebugInstantiated = false;
		// The research tree is built only when its root has no value yet, so re-entering the scene
		// does not rebuild it.
		if( ItemManager.Instance.ResearchTree.Root.Value == null )
		{
			ItemManager.Instance.InitResearchTree();
		}
		// Loads every Texture2D under GUI/ItemImages up front and discards the returned array. The
		// slot panels later load single textures from the same folder by name.
		Resources.LoadAll("GUI/ItemImages/", typeof(Texture2D));
	}
	
	/// <summary>
	/// Finds the panel roots and labels under hangarPanel by child name and records each panel's
	/// authored local position. That position is the "open" spot, and every open and close tween
	/// offsets from it by 20 units. The method must run before any Open, Close or Refresh method,
	/// because those use the fields it fills. It also hides the main button bar and locates the
	/// tutorial root.
	/// </summary>
	void PrepareUIPosition() {
		
		// The flag is set for screens narrower than 960 units, as reported by UITools. The slot
		// panels are then squeezed horizontally below.
		bool isHD = false;
		
		int width = UITools.Instance.ScreenWidth;
		if( width < 960 )
		{
			isHD = true;
		}
		
		// Panel position
		mGOShop = MwUtil.FindChildRecursive(hangarPanel.transform, "ShopRoot").gameObject;
		mGOInventory = MwUtil.FindChildRecursive(hangarPanel.transform, "InventoryRoot").gameObject;
		if(mGOShop != null) {
			// Passing true includes inactive children. Only the first match is kept.
			UIShop[]	shops = mGOShop.GetComponentsInChildren<UIShop>(true);
			if( shops.Length > 0 )
			{
				mUIShop = shops[0];
			}
			// The position captured here is the open position. OpenShopPanel starts 20 units to
			// the right of it, and CloseShopPanel hides the panel 20 units to the right of it.
			mShopPanelPos = mGOShop.transform.localPosition;
		}
		if(mGOInventory != null) {
			UIInventory[]	inventorys = mGOInventory.GetComponentsInChildren<UIInventory>(true);
			if( inventorys.Length > 0 )
			{
				mUIInventory = inventorys[0];
			}
			mInventoryPanelPos = mGOInventory.transform.localPosition;
		}
		
		// The research panel slides vertically instead of sideways. Its open and close code
		// offsets y by 20 from this stored position.
		mGOResearch = MwUtil.FindChildRecursive(hangarPanel.transform, "ResearchRoot").gameObject;
		if( mGOResearch != null )
		{
			mResearchPanelPos = mGOResearch.transform.localPosition;
		}
		if(mGOResearch != null) {
			UIResearch[]	researchs = mGOResearch.GetComponentsInChildren<UIResearch>(true);
			if( researchs.Length > 0 )
			{
				mUIResearch = researchs[0];
			}
		}
		
		mGOResearchInfo = MwUtil.FindChildRecursive(hangarPanel.transform, "ResearchInfoRoot").gameObject;
		if( mGOResearchInfo != null )
		{
			mResearchInfoPanelPos = mGOResearchInfo.transform.localPosition;
		}
		
		mGOPreviewPart = MwUtil.FindChildRecursive(hangarPanel.transform, "PreviewRoot").gameObject;
		if( mGOPreviewPart != null ) {
			mPreviewPanelPos = mGOPreviewPart.transform.localPosition;
		}
		
		mGOWeaponSlot = MwUtil.FindChildRecursive(hangarPanel.transform, "WeaponSlotRoot").gameObject;
		if( mGOWeaponSlot != null ) {
			mWeaponSlotPanelPos = mGOWeaponSlot.transform.localPosition;
		}
		mGOPowerSlot = MwUtil.FindChildRecursive(hangarPanel.transform, "PowerSlotRoot").gameObject;
		if( mGOPowerSlot != null ) {
			mPowerSlotPanelPos = mGOPowerSlot.transform.localPosition;
		}
		mGOFCSSlot = MwUtil.FindChildRecursive(hangarPanel.transform, "FCSSlotRoot").gameObject;
		if( mGOFCSSlot != null ) {
			mFCSSlotPanelPos = mGOFCSSlot.transform.localPosition;
		}
		mGOUtilSlot = MwUtil.FindChildRecursive(hangarPanel.transform, "UtilSlotRoot").gameObject;
		if( mGOUtilSlot != null ) {
			mUtilSlotPanelPos = mGOUtilSlot.transform.localPosition;
		}
		
		// On the narrow-screen path, all four slot panels get 80% width and full height so they
		// still fit beside the other panels.
		if( isHD )
		{
			Vector3 scale = new Vector3(0.8f, 1.0f, 1.0f);
			mGOWeaponSlot.transform.localScale = scale;
			mGOPowerSlot.transform.localScale = scale;
			mGOFCSSlot.transform.localScale = scale;
			mGOUtilSlot.transform.localScale = scale;
		}
		
		// The dashboard root also holds the two label groups read below.
		mGODashboard = MwUtil.FindChildRecursive(hangarPanel.transform, "DashboardRoot").gameObject;
		if( mGODashboard != null )
		{
			mDashboardPanelPos = mGODashboard.transform.localPosition;
			
			mTrDashboardFrame = MwUtil.FindChildRecursive(mGODashboard.transform, "DashboardFrame");
			if( mTrDashboardFrame != null )
			{
				// Taken before any preview opens, so this is the frame's resting width.
				mDashboardWidth = mTrDashboardFrame.localScale.x;
				// LOW
				if( MaterialImpactManager.Instance != null )
					if( MaterialImpactManager.Instance.currentQuality == EffQuality.Low )
					{
					    // On Low effect quality the frame sprite is replaced by the "white" sprite
					    // tinted black.
					    UISprite	UIspr = mTrDashboardFrame.gameObject.GetComponent<UISprite>();
					    UIspr.spriteName	= "white";
						UIspr.color			= new Color(0f,0f,0f);
					}
			}
		}
		// "Value" holds the current stats and "AdValue" holds the preview deltas. Both contain
		// children named AP, Speed, Weapon, Dexterity and Loadage, and the first UILabel under
		// each child is the one that gets written.
		Transform	trValue = MwUtil.FindChildRecursive(mGODashboard.transform, "Value");
		
		GameObject  goDashboardAP = MwUtil.FindChildRecursive(trValue, "AP").gameObject;
		mDashAP = goDashboardAP.GetComponentsInChildren<UILabel>(true)[0];
		GameObject  goDashboardSpeed = MwUtil.FindChildRecursive(trValue, "Speed").gameObject;
		mDashSpeed = goDashboardSpeed.GetComponentsInChildren<UILabel>(true)[0];
		GameObject  goDashboardWeaponSlots = MwUtil.FindChildRecursive(trValue, "Weapon").gameObject;
		mDashWeaponSlots = goDashboardWeaponSlots.GetComponentsInChildren<UILabel>(true)[0];
		GameObject  goDashboardDexterity = MwUtil.FindChildRecursive(trValue, "Dexterity").gameObject;
		mDashDexterity = goDashboardDexterity.GetComponentsInChildren<UILabel>(true)[0];
		GameObject  goDashboardLoadage = MwUtil.FindChildRecursive(trValue, "Loadage").gameObject;
		mDashLoadage = goDashboardLoadage.GetComponentsInChildren<UILabel>(true)[0];
		
		// These are the same five names as above, resolved under the delta group instead.
		Transform	trAdValue = MwUtil.FindChildRecursive(mGODashboard.transform, "AdValue");
		
		GameObject  goAdDashboardAP = MwUtil.FindChildRecursive(trAdValue, "AP").gameObject;
		mAdDashAP = goAdDashboardAP.GetComponentsInChildren<UILabel>(true)[0];
		GameObject  goAdDashboardSpeed = MwUtil.FindChildRecursive(trAdValue, "Speed").gameObject;
		mAdDashSpeed = goAdDashboardSpeed.GetComponentsInChildren<UILabel>(true)[0];
		GameObject  goAdDashboardWeaponSlots = MwUtil.FindChildRecursive(trAdValue, "Weapon").gameObject;
		mAdDashWeaponSlots = goAdDashboardWeaponSlots.GetComponentsInChildren<UILabel>(true)[0];
		GameObject  goAdDashboardDexterity = MwUtil.FindChildRecursive(trAdValue, "Dexterity").gameObject;
		mAdDashDexterity = goAdDashboardDexterity.GetComponentsInChildren<UILabel>(true)[0];
		GameObject  goAdDashboardLoadage = MwUtil.FindChildRecursive(trAdValue, "Loadage").gameObject;
		mAdDashLoadage = goAdDashboardLoadage.GetComponentsInChildren<UILabel>(true)[0];
		
		// Root Panel
		Transform	trAnchorMainBtns = MwUtil.FindChildRecursive(hangarPanel.transform, "AnchorMainBtns");
		// The three main buttons are cached so the Close methods can reset each one's selected
		// look through SetSelectedButton.
		if( trAnchorMainBtns != null )
		{
			Transform	trMainBtnShop = MwUtil.FindChildRecursive(trAnchorMainBtns, "MainBtnShop");
			if( trMainBtnShop != null )
			{
				mGOBtnShop = trMainBtnShop.gameObject;
			}
			
			Transform	trMainBtnAssemlby = MwUtil.FindChildRecursive(trAnchorMainBtns, "MainBtnAssembly");
			if( trMainBtnAssemlby != null )
			{
				mGOBtnAssembly = trMainBtnAssemlby.gameObject;
			}
			
			Transform	trMainBtnResearch = MwUtil.FindChildRecursive(trAnchorMainBtns, "MainBtnResearch");
			if( trMainBtnResearch != null )
			{
				mGOBtnResearch = trMainBtnResearch.gameObject;
			}
		}
		
		// The header root is looked up separately from the main buttons. SetCameraTargetPosBeside
		// moves it, and TeachChangeMachine searches under it.
		Transform	trChangeMachroot = MwUtil.FindChildRecursive(hangarPanel.transform, "ChangeMachRoot");
		if( trChangeMachroot != null )
		{
			mGOChangeMachRoot = trChangeMachroot.gameObject;
			
			Transform	trMachineName = MwUtil.FindChildRecursive(trChangeMachroot, "MachineName");
			if( trMachineName != null )
			{
				mTopMachineName = trMachineName.GetComponent<UILabel>();
			}
			
			Transform	trDescription = MwUtil.FindChildRecursive(trChangeMachroot, "Description");
			if( trDescription != null )
			{
				mTopMachDescription = trDescription.GetComponent<UILabel>();
			}
			
			// SetCurMachineName positions this icon relative to the name label's measured width.
			Transform	trIconChangeMach = MwUtil.FindChildRecursive(trChangeMachroot, "SprChangeMachine");
			if( trIconChangeMach != null )
			{
				mGOIconChangeMach = trIconChangeMach.gameObject;
			}
		}
		
		mGOMainBtnsRoot = MwUtil.FindChildRecursive(hangarPanel.transform, "MainBtnsRoot").gameObject;
		
		// The bar is hidden by moving it down by its frame's height. Example: a frame y scale of
		// 80 puts the hide position at y = -80, and StartShowUI later tweens it to y = 0.
		GameObject	goMainBtnsFrame = MwUtil.FindChildRecursive(mGOMainBtnsRoot.transform, "MainBtnsFrame").gameObject;
		mMainBtnsFrameHidePos = mGOMainBtnsRoot.transform.localPosition;
		mMainBtnsFrameHidePos.y = -1 * goMainBtnsFrame.transform.localScale.y;
		// The bar starts in the hidden position, so StartShowUI can slide it in.
		mGOMainBtnsRoot.transform.localPosition = mMainBtnsFrameHidePos;
		
		// Among the active NGUI roots, the first one whose first child camera is orthographic is
		// taken as the screen-space UI, and its TutorialRoot child is cached.
		List<UIRoot> roots = UIRoot.list;
		foreach (UIRoot r in roots) {
			Camera	cam = r.GetComponentsInChildren<Camera>(true)[0];
			if( cam != null && cam.orthographic == true )
			{
				mTRTurotialRoot	=	MwUtil.FindChildRecursive(r.transform, "TutorialRoot");
				break;
			}
		}
	}
	
	/// <summary>
	/// Sets an NGUI checkbox found by name under root. It does nothing when either the child or the
	/// UICheckbox is missing.
	/// </summary>
	void SetCheckbox(Transform root, string name, bool bCheck){
		Transform	trBtn = MwUtil.FindChildRecursive(root, name);
		if( trBtn != null )
		{
			UICheckbox  check = trBtn.gameObject.GetComponent<UICheckbox>();
			if( check != null )
				check.isChecked = bCheck;
		}
	}

	/// <summary>
	/// Writes cash, gold and points into the labels under the CurrentCash, CurrentGold and
	/// CurrentPoints children. Format N0 prints whole numbers with the current culture's group
	/// separators, for example 1234567 becomes "1,234,567" under an English culture.
	/// </summary>
	void RefreshInfoPanel() {
		if(hangarPanel == null) return;
		
		Transform	tr = MwUtil.FindChildRecursive(hangarPanel.transform, "CurrentCash");
		if(tr != null) {
			UILabel l = tr.gameObject.GetComponentInChildren<UILabel>();
			if(l != null) {
				l.text = SaveData.Instance.Cash.ToString("N0");
			}
		}
		tr = MwUtil.FindChildRecursive(hangarPanel.transform, "CurrentGold");
		if(tr != null) {
			UILabel l = tr.gameObject.GetComponentInChildren<UILabel>();
			if(l != null) {
				l.text = SaveData.Instance.Gold.ToString("N0");
			}
		}
		tr = MwUtil.FindChildRecursive(hangarPanel.transform, "CurrentPoints");
		if(tr != null) {
			UILabel l = tr.gameObject.GetComponentInChildren<UILabel>();
			if(l != null) {
				l.text = SaveData.Instance.Points.ToString("N0");
			}
		}
	}
	
	/// <summary>
	/// Refreshes the dashboard with no previewed part, so every delta label ends up blank.
	/// </summary>
	void RefreshDashboard() {
		RefreshDashboard(SItemData.none);
	}
	
	/// <summary>
	/// Rebuilds the dashboard from the current machine's equipped parts. AP is the upper AP plus
	/// the lower AP, possibly raised by ADD_ARMOR utilities. Speed and dexterity come from the
	/// lower part. Total loadage is the weight of the upper part, weapons, power, FCS and
	/// utilities. Current loadage is the lower part's support weight. When previewItemData names a
	/// part, the c-prefixed values hold the preview's value minus the equipped part of the same
	/// type, and these feed the delta labels. If CurMachine is null, no label is touched.
	/// </summary>
	void RefreshDashboard(SItemData previewItemData) {
		SMachine smachine = SaveData.Instance.CurMachine;
		if(smachine != null) {
			BasePartInfo	previewPartInfo = null;
			
			// SItemData.none stands for "no preview", so previewPartInfo stays null and no delta
			// is computed.
			if( previewItemData != SItemData.none )
			{
				previewPartInfo = ItemManager.Instance.GetItemByIndex(previewItemData.type, previewItemData.index);
			}
			
			// These accumulate the stats of the equipped parts. They start at zero, so an empty
			// slot simply adds nothing.
			float	ap = 0f;
			float	speed = 0f;
			int		weaponSlotCount = 0;
			float	dex = 0f;
			// Maximum Loadage is overall weight on entire mech body.
			float	maxLoadage = 0f;
			// Current Loadage refers to the current loadage of changing a specific class of attachments.
			float 	currentLoadage = 0f;
			
			// And, results
			float	cAP = 0f;
			// The c-prefixed values are the deltas. Each stays zero unless the previewed part's
			// type matches a branch below.
			float	cSpeed = 0f;
			int		cWeaponSlotCount = 0;
			float	cDex = 0f;
			float	cMaxLoadage = 0f;
			float 	cCurrentLoadage = 0f;
			
			// GetItemDataByInventoryIndex returns false for an empty or unknown inventory index,
			// and that whole part is then skipped.
			SItemData	haveItemData;
			SItemData	lowHave;
			if(SaveData.Instance.GetItemDataByInventoryIndex(smachine.upperPartIndex, out haveItemData) == true ) {
				HighPartInfo	highPartInfo = ItemManager.Instance.GetItemByIndex(haveItemData.type, haveItemData.index) as HighPartInfo;
				if(highPartInfo != null) {
					ap = highPartInfo.ap;
					maxLoadage = highPartInfo.weight;
					weaponSlotCount = highPartInfo.weaponJointNum;
					
					// The upper part's deltas are computed only when an upper part is equipped.
					// Example: an equipped AP of 300 and a preview AP of 350 give cAP = +50.
					if( previewPartInfo != null && previewItemData.type == SItemData.PART_TYPE.UPPER )
					{
						HighPartInfo	previewHighPartInfo = previewPartInfo as HighPartInfo;
						
						// Upper weight counts toward total loadage, so its difference goes into
						// cMaxLoadage.
						cAP = previewHighPartInfo.ap - highPartInfo.ap;
						cMaxLoadage = previewHighPartInfo.weight - highPartInfo.weight;
						cWeaponSlotCount = previewHighPartInfo.weaponJointNum - highPartInfo.weaponJointNum;
					}
				}
			}
			// The lower part adds to AP but replaces speed and dexterity outright, because no
			// other part sets them.
			if(SaveData.Instance.GetItemDataByInventoryIndex(smachine.lowerPartIndex, out lowHave) == true) {
				LowPartInfo	lowPartInfo = ItemManager.Instance.GetItemByIndex(lowHave.type, lowHave.index) as LowPartInfo;
				if(lowPartInfo != null) {
					ap += lowPartInfo.ap;
					speed = lowPartInfo.speed;
					dex = lowPartInfo.dex;
					// The support weight of the lower part is shown as the second loadage figure.
					currentLoadage = lowPartInfo.supportWeight;
					
					// A lower-part preview overwrites cAP, so only the delta of the previewed type
					// survives.
					if( previewPartInfo != null && previewItemData.type == SItemData.PART_TYPE.LOWER )
					{
						LowPartInfo	previewLowPartInfo = previewPartInfo as LowPartInfo;
						
						cAP = previewLowPartInfo.ap - lowPartInfo.ap;
						cSpeed = previewLowPartInfo.speed - lowPartInfo.speed;
						cDex = previewLowPartInfo.dex - lowPartInfo.dex;
						cCurrentLoadage = previewLowPartInfo.supportWeight - lowPartInfo.supportWeight;
					}
				}
			}
			// Add Weapon Weight
			for(int i = 0 ; i < 5 ; ++i) {
			    SItemData	itemData;
			    // The machine has five weapon slots. Each filled slot adds its weight, and
			    // arrWeaponIndices needs at least five entries.
			    if(SaveData.Instance.GetItemDataByInventoryIndex(smachine.arrWeaponIndices[i], out itemData) == true) {
                    BasePartInfo	baseInfo = ItemManager.Instance.GetItemByIndex(itemData.type, itemData.index);
                    if(baseInfo != null) {
                        maxLoadage += baseInfo.weight;
                    }
			    }
			}
			// A previewed weapon adds its full weight rather than a difference, because it is
			// treated as going into an extra slot instead of replacing a specific weapon.
			if( previewPartInfo != null && previewItemData.type == SItemData.PART_TYPE.WEAPON )
			{
				cMaxLoadage = previewPartInfo.weight;
			}
			
			// Add Power Weight
			SItemData   powerItem;
			// Power and FCS follow the same pattern: add the equipped weight, and if the preview
			// is the same type, use the weight difference.
			if(SaveData.Instance.GetItemDataByInventoryIndex(smachine.powerGenIndex, out powerItem) == true) {
				PowerPartInfo   powerPart = ItemManager.Instance.GetItemByIndex(powerItem.type, powerItem.index) as PowerPartInfo;
				if(powerPart != null) {
					maxLoadage += powerPart.weight;
					if( previewPartInfo != null && previewItemData.type == SItemData.PART_TYPE.POWER )
					{
						// Example: an equipped generator of weight 40 and a previewed one of
						// weight 55 give cMaxLoadage = +15.
						cMaxLoadage = previewPartInfo.weight - powerPart.weight;
					}
				}
			}
			
			// Add FCS Weight
			SItemData	fcsItem;
			if(SaveData.Instance.GetItemDataByInventoryIndex(smachine.fcsIndex, out fcsItem) == true) {
				FCSPartInfo	fcsPart = ItemManager.Instance.GetItemByIndex(fcsItem.type, fcsItem.index) as FCSPartInfo;
				if(fcsPart != null) {
					maxLoadage += fcsPart.weight;
					if( previewPartInfo != null && previewItemData.type == SItemData.PART_TYPE.FCS )
					{
						cMaxLoadage = previewPartInfo.weight - fcsPart.weight;
					}
				}
			}

			// Add UTIL
			float	tmpMechAP = ap;
			// tmpMechAP holds the AP of the upper and lower parts before utilities. Both the armor
			// preview and the equipped armor bonus are computed from it.
			float	previewMechAP = 0f;
			
			UtilPartInfo	previewUtilPartInfo;
			// For a util preview, ADD_ARMOR raises AP by info percent and rounds up. Example: base
			// 250 with info 10 gives Ceil(250 + 25) = 275, so cAP = 25. HOLOGRAM and JAMMER change
			// no stat here.
			if( previewPartInfo != null && previewItemData.type == SItemData.PART_TYPE.UTIL )
			{
				previewUtilPartInfo = previewPartInfo as UtilPartInfo;
				switch(previewUtilPartInfo.type)
				{
				case UtilPartInfo.CATEGORY.ADD_ARMOR:
					previewMechAP = Mathf.Ceil(tmpMechAP + (tmpMechAP * (previewUtilPartInfo.info / 100f)));
					cAP = previewMechAP - tmpMechAP;
					break;
				case UtilPartInfo.CATEGORY.HOLOGRAM:
					break;					
				case UtilPartInfo.CATEGORY.JAMMER:
					break;
				}
				// A previewed utility is first counted at full weight. If an equipped utility of
				// the same category exists, the loop below replaces this with the weight
				// difference.
				cMaxLoadage = previewPartInfo.weight;
			}
			// Iterates the current machine's utility list in order. Every utility's weight is
			// added to the total loadage.
			foreach(int utilIndex in SaveData.Instance.CurMachine.listUtilIndices)
			{
				SItemData		itemData;
				if(SaveData.Instance.GetItemDataByInventoryIndex(utilIndex, out itemData) == true)
				{
					BasePartInfo	baseInfo = ItemManager.Instance.GetItemByIndex(itemData.type, itemData.index);
					if(baseInfo != null)
					{
						UtilPartInfo	utilPartInfo = baseInfo as UtilPartInfo;
						switch(utilPartInfo.type)
						{
						case UtilPartInfo.CATEGORY.ADD_ARMOR:
							// Each ADD_ARMOR entry sets ap from tmpMechAP rather than adding to
							// ap. Two armor utilities therefore give the same AP as one, namely
							// the last one's percentage.
							ap = Mathf.Ceil(tmpMechAP + (tmpMechAP * (utilPartInfo.info / 100f)));
							break;
						case UtilPartInfo.CATEGORY.HOLOGRAM:
							// Currently NOT Available...
							break;					
						case UtilPartInfo.CATEGORY.JAMMER:
							// Currently NOT Available...
							break;
						}
						maxLoadage += baseInfo.weight;
						if( previewPartInfo != null && previewItemData.type == SItemData.PART_TYPE.UTIL )
						{
							UtilPartInfo	previewUtilPartInfo2 = previewPartInfo as UtilPartInfo;
							// A preview is compared against equipped utilities by category. The
							// difference is taken against each equipped utility of that category,
							// so the last match wins.
							if( utilPartInfo.type == previewUtilPartInfo2.type )
							{
								cMaxLoadage = previewPartInfo.weight - baseInfo.weight;
								
								if( utilPartInfo.type == UtilPartInfo.CATEGORY.ADD_ARMOR )
								{
									// Here ap already includes the equipped armor bonus, so the
									// delta is the preview's armored AP minus the current armored
									// AP.
									cAP = previewMechAP - ap;
								}
							}
						}
					}
				}
			}
			
			// Stats are truncated to int for display. Example: a speed of 12.9 shows as 12.
			mDashAP.text = ((int)ap).ToString();
			mDashSpeed.text = ((int)speed).ToString();
			mDashWeaponSlots.text = weaponSlotCount.ToString();
			mDashDexterity.text = ((int)dex).ToString();
			// The loadage label has two lines: total weight on top, then the lower part's support
			// weight.
			mDashLoadage.text = ((int)maxLoadage).ToString() + "  \n" + ((int)currentLoadage).ToString();
			
			// Green marks an improvement and red a loss. The loadage code below reverses this for
			// total weight, because more weight is worse.
			Color	green	= new Color(0.0f, 1f, 0.0f);
			Color	red		= new Color(1f, 0.0f, 0.0f);
			
			if( cAP != 0 )
			{
				mAdDashAP.color = (cAP > 0) ? green : red;
				// The format pattern prints an explicit sign with no decimals. Example: 12 becomes
				// "+12" and -3 becomes "-3". The zero section is never used, because this branch
				// runs only for non-zero values.
				mAdDashAP.text = cAP.ToString("+#;-#;0");
			}
			else
			{
				mAdDashAP.text = string.Empty;
			}
			
			if( cSpeed != 0 )
			{
				mAdDashSpeed.color = (cSpeed > 0) ? green : red;
				// Speed keeps one decimal, so a delta of 1.5 prints as "+1.5".
				mAdDashSpeed.text = cSpeed.ToString("+0.0;-0.0;");
			}
			else
			{
				mAdDashSpeed.text = string.Empty;
			}
			
			if( cWeaponSlotCount != 0 )
			{
				mAdDashWeaponSlots.color = (cWeaponSlotCount > 0) ? green : red;
				mAdDashWeaponSlots.text = cWeaponSlotCount.ToString("+#;-#;0");
			}
			else
			{
				mAdDashWeaponSlots.text = string.Empty;
			}
			
			if( cDex != 0 )
			{
				mAdDashDexterity.color = (cDex > 0) ? green : red;
				mAdDashDexterity.text = cDex.ToString("+#;-#;0");
			}
			else
			{
				mAdDashDexterity.text = string.Empty;
			}
			
			// The delta loadage label is built as one NGUI coloured string. The first line carries
			// the total-weight delta, the line break and "[FFFFFF]" reset the colour, and the
			// second line carries the support-weight delta.
			string	currentLoadageCombined = string.Empty;
			if( cMaxLoadage != 0 )
			{
				// A negative total-weight change is green, because a lighter machine is shown as
				// better.
				Color	textColor = (cMaxLoadage < 0) ? green : red;
				currentLoadageCombined = "[" + NGUITools.EncodeColor(textColor) + "]" + cMaxLoadage.ToString("+#;-#;");
			}
			// The line break is always appended, so the support-weight delta stays on the second
			// line even when the first line is empty.
			currentLoadageCombined = currentLoadageCombined + "  \n[FFFFFF]";
			
			// For support weight, a positive change is green, because more capacity is better.
			if( cCurrentLoadage != 0 )
			{
				Color	textColor = (cCurrentLoadage > 0) ? green : red;
				currentLoadageCombined = currentLoadageCombined + "[" + NGUITools.EncodeColor(textColor) + "]" + cCurrentLoadage.ToString("+#;-#;");
			}
			
			// The label is blanked when both loadage deltas are zero. Otherwise the combined
			// string would leave a bare line break and colour tag.
			if( cMaxLoadage != 0 || cCurrentLoadage != 0)
			{
				mAdDashLoadage.text = currentLoadageCombined;
			}
			else
			{
				mAdDashLoadage.text = string.Empty;
			}
			
		}
	}
	
	/// <summary>
	/// Start resolves the camera chain, prepares the UI and wires the background drag. It then
	/// builds the machine models, snaps the camera to the current machine and fills the labels
	/// before starting the intro animation. PrepareUIPosition has to come before the name and
	/// dashboard refreshes, because they write to labels it looks up.
	/// </summary>
	void Start() {
		if(mainCamera != null) {
			// This baseline is read before anything moves the camera. CheckBackCamera scales from
			// it.
			mMainCameraLocalPos = mainCamera.transform.localPosition;
			// The camera hangs under three proxies. Its parent is offset sideways for side panels,
			// the grandparent takes the drag rotation, and the great-grandparent moves between
			// machine positions. The methods below each animate only their own level.
			mCamUIPosProxy = mainCamera.transform.parent.gameObject;
			if(mCamUIPosProxy != null) {
				mCamRotProxy = mCamUIPosProxy.transform.parent.gameObject;
				if(mCamRotProxy != null) {
					mCamPosProxy = mCamRotProxy.transform.parent.gameObject;
				}
			}
		}
		
		// This must run before the background lookup below and before the refresh calls, which use
		// the panel fields it fills.
		PrepareUIPosition();
		
		// 뒷 배경을 잡아서 제어해준다.
		GameObject backgroundCollider = MwUtil.FindChildRecursive(hangarPanel.transform, "BackgroundCollider").gameObject;
		// Dragging on the background collider rotates the camera rotation proxy through
		// OnDragBackground.
		UIEventListener deviceDragListener = UIEventListener.Get(backgroundCollider);
		deviceDragListener.onDrag = OnDragBackground;
        
		// The models must exist before SetCameraTargetPos looks up "MACHINE:" plus the index to
		// measure the height for the camera distance.
		InitMachines();
		// Passing true snaps the proxies and the camera with no tween, so the scene opens already
		// framed on the current machine.
		SetCameraTargetPos(SaveData.Instance.CurMachineIndex, true);
		SetCurMachineName();
		
		// The labels are filled before the UI fades in, so no stale values are seen.
		RefreshInfoPanel();
		RefreshDashboard();
		
        // Started by name, so the coroutine method's name must not change.
        StartCoroutine("StartShowUI");
	}
	
	/// <summary>
	/// The intro sequence. It blocks input, fades the screen from black and brings in the dashboard
	/// and main buttons. It then lights the current machine, unblocks input and decides which
	/// tutorial tips to start.
	/// </summary>
	IEnumerator StartShowUI() {
		// Input stays blocked until the panels finish sliding in, which is timeToShow after they
		// start.
		BlockInput.Enable();
		float fadeTime = 0.3f;
		// Fades from fully covered (1) to clear (0) over fadeTime.
		FadeScreen.FadeTo(1.0f, 0.0f, fadeTime);

		float	camMoveStart = 0.1f;
		// The two waits add up to fadeTime (0.1 + 0.2 = 0.3 s), so the panels start moving only
		// after the fade ends.
		yield return new WaitForSeconds(camMoveStart);
		
		yield return new WaitForSeconds(fadeTime - camMoveStart);
		
		float timeToShow = 0.3f;
		OpenDashboard();
		// The main button bar slides from its hidden position to local zero.
		iTween.MoveTo(mGOMainBtnsRoot, iTween.Hash("position", Vector3.zero, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
		
		// Turn Lights Ignore Vertex Alpha
		Transform trCurBase = MwUtil.FindChildRecursive(machineRoot.transform, "MACHINE:" + SaveData.Instance.CurMachineIndex);
		// The current machine's model is looked up by the "MACHINE:" name that InitMachines gives
		// it, and its first MwEntityInfo is told the mech is on.
		if (trCurBase != null)
		{
			MwEntityInfo[] entityinfos = trCurBase.GetComponentsInChildren<MwEntityInfo>(true);
			if (entityinfos.Length > 0)
			{
				entityinfos[0].OnTurnOnMechInHangar();
			}
		}

		// Input is released only after the slide-in finishes.
		yield return new WaitForSeconds(timeToShow);
		BlockInput.Disable();
		
		// A gold total of 100000 or more reports full progress, 100, on the named achievement.
		if( SaveData.Instance.Gold >= 100000 )
		{
			if( SocialManager.Instance.ReportProgress("MW3_SCROOGE", 100) )
			{
			}
		}

		// The research tip appears while fewer than three parts are developed and at least 200
		// points are available.
		if( ItemManager.Instance.GetDevelopedPartsCount() < 3 && SaveData.Instance.Points >= 200 )
			StartCoroutine("TeachResearch");
		
		// The change-machine tip takes priority. That coroutine can also chain the
		// exchange-credits tip itself.
		if( SaveData.Instance.NeedTeachChangeMachine == true )
		{
			StartCoroutine("TeachChangeMachine");
		}
		else
		{
			// The exchange-credits tip is shown at most while the counter is below 4. It requires
			// zero cash and at least 24 hours since LastPlayTime, and each showing adds one to the
			// counter.
			if( SaveData.Instance.TeachExchangeCreditsCount < 4 )
			{
				if( SaveData.Instance.Cash == 0 )
				{
					TimeSpan	ts = DateTime.Now.Subtract(SaveData.Instance.LastPlayTime);
					if( ts.TotalHours >= 24 )
					{
						SaveData.Instance.TeachExchangeCreditsCount		+= 1;
						
						StartCoroutine("TeachExchangeCredits");
					}
				}
				else
				{
					// Any non-zero cash sets the counter straight to 4, which stops this tip from
					// ever being shown again.
					SaveData.Instance.TeachExchangeCreditsCount		= 4;
				}
			}
		}
	}
	
	/// <summary>
	/// The outro sequence. It slides the button bar out, closes the windows and the dashboard,
	/// fades to black and then invokes functionName by name, for example "LoadMainScene". Input is
	/// not unblocked afterwards, because the invoked loader leaves the scene.
	/// </summary>
	IEnumerator StartHideUI(string functionName) {
		BlockInput.Enable();
		float	timeToShow = 0.3f;
		// The bar slides back to the hide position computed in PrepareUIPosition.
		iTween.MoveTo(mGOMainBtnsRoot, iTween.Hash("position", mMainBtnsFrameHidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
		
		// CloseOpenedWindows closes only the first open window it finds, in the order shop,
		// inventory, research.
		CloseOpenedWindows();
		CloseDashboard();
		
		yield return new WaitForSeconds(timeToShow);
		
		float fadeTime = 0.3f;
		// Fades from clear to fully covered over 0.3 s, then waits for that fade before invoking
		// the loader.
		FadeScreen.FadeTo(0.0f, 1.0f, fadeTime);
		
		yield return new WaitForSeconds(fadeTime);
		// Invoke with a zero delay calls the named method on this component on a later frame.
		Invoke(functionName, 0f);
	}
	
	/// <summary>
	/// Switches between the player machine and the wingman and saves the result. It then moves the
	/// camera and refreshes every view that reads CurMachine. SaveData must switch first, because
	/// every refresh below reads the new current machine.
	/// </summary>
	void OnChangeCurMach(GameObject go) {
		// Using the switch once counts as learning it, so the change-machine tip is not shown
		// again.
		SaveData.Instance.NeedTeachChangeMachine	= false;
		SaveData.Instance.ChangeCurMachine();
		SaveData.Instance.Save();
		// Without bImmediately this tweens the camera and toggles the machines' lights.
		SetCameraTargetPos(SaveData.Instance.CurMachineIndex);
		SetCurMachineName();
		RefreshInfoPanel();
		RefreshDashboard();
		RefreshWeaponSlotPanel();
		RefreshPowerSlotPanel();
		RefreshFCSSlotPanel();
		RefreshUtilSlotPanel();
	}
	
	/// <summary>
	/// Moves the camera position proxy to the machine slot for machineIndex and resets the drag
	/// rotation. It also adjusts the camera distance for the machine's height. With bImmediately it
	/// snaps everything. Otherwise it tweens over 0.5 s and switches the lights on the target
	/// machine and off on the other.
	/// </summary>
	void SetCameraTargetPos(int machineIndex, bool bImmediately = false) {
		Vector3	camUIPosProxyPosition = Vector3.zero;
		// The target depends only on the sign of the index: negative goes to mInitPos, 0 to
		// mMyPos, and anything above 0 to mWingmanPos.
		if(machineIndex < 0) {
			camUIPosProxyPosition = mInitPos;
		} else if(machineIndex == 0) {
			camUIPosProxyPosition = mMyPos;
		} else {
			camUIPosProxyPosition = mWingmanPos;
		}
		
		// The camera distance is checked even when the proxy is already in place, because a part
		// change can alter the height.
		Transform trCurBase = MwUtil.FindChildRecursive(machineRoot.transform, "MACHINE:" + machineIndex);
		if (trCurBase != null)
			CheckBackCamera(trCurBase.gameObject, bImmediately);
		
		if(bImmediately == false) {
			// Within 0.1 units of the target, nothing is tweened and the lights are not toggled.
			Vector3	gap = (mCamPosProxy.transform.localPosition - camUIPosProxyPosition);
			if(gap.magnitude > 0.1f) { // 이미 해당 위치이면 반응하지 않는다.
				// Running tweens are stopped first, so a new switch does not fight an unfinished
				// one.
				iTween.Stop(mCamPosProxy);
				iTween.Stop(mCamRotProxy);
				
				float	time = 0.5f;
				
				// The drag orientation is captured before the tween, so the slerp eases from
				// wherever the user left the view back to identity.
				Quaternion	startRot = mCamRotProxy.transform.localRotation;
				
				iTween.MoveTo(mCamPosProxy, iTween.Hash("position", camUIPosProxyPosition, "islocal", true, "time", time, "easetype", iTween.EaseType.easeOutQuint));
				// ValueTo drives a 0 to 1 parameter. The rotation is slerped by hand in onupdate,
				// and oncomplete sets identity exactly and turns the target machine's lights on.
				iTween.ValueTo(mCamRotProxy, iTween.Hash("from", 0f, "to", 1f, "time", time, 
						"onupdate", (Action<float>)((x) => {
							mCamRotProxy.transform.localRotation = Quaternion.Slerp(startRot, Quaternion.identity, x);
						}), "oncomplete", (Action<float>)((x) => {
							mCamRotProxy.transform.localRotation = Quaternion.identity;
							
							// Turn Lights Ignore Vertex Alpha
							if (trCurBase != null)
							{
								MwEntityInfo[] entityinfos = trCurBase.GetComponentsInChildren<MwEntityInfo>(true);
								if (entityinfos.Length > 0)
								{
									entityinfos[0].OnTurnOnMechInHangar();
								}
							}
						}), "easetype", iTween.EaseType.easeOutQuint));
				
				// Turn Off Another Machine
				Transform	trTarget = MwUtil.FindChildRecursive(machineRoot.transform, "MACHINE:" + ((machineIndex + 1) % 2));
				// The other machine is chosen as (machineIndex + 1) % 2. Index 0 gives 1 and index
				// 1 gives 0, so this pairs exactly two machines.
				if (trTarget != null)
				{
					MwEntityInfo[] entityinfos = trTarget.GetComponentsInChildren<MwEntityInfo>(true);
					if (entityinfos.Length > 0)
					{
						entityinfos[0].OnTurnOffMechInHangar();
					}
				}
			}
		} else {
			// The snap path moves and resets without touching either machine's lights.
			mCamPosProxy.transform.localPosition = camUIPosProxyPosition;
			mCamRotProxy.transform.localRotation = Quaternion.identity;
		}
	}
	
	/// <summary>
	/// Shifts the camera UI proxy aside while a side panel is open, or recentres it when flag is
	/// false. The change-machine header moves with it.
	/// </summary>
	void SetCameraTargetPosBeside(bool flag = true) {
		Vector3	camUIPosProxyPosition = Vector3.zero;
		// The header position is copied, edited and written back, because a transform's
		// localPosition cannot be edited one component at a time.
		Vector3	changeMechPos = mGOChangeMachRoot.transform.localPosition;
		// On recentring, the camera proxy returns to zero and the header returns to x = 0.
		if(flag == false) {
			camUIPosProxyPosition = Vector3.zero;
			changeMechPos.x = 0;
			mGOChangeMachRoot.transform.localPosition = changeMechPos;
		} else {
			// The side view offsets the camera by -3 on x. The header moves left by half the shop
			// frame width, so a frame 400 wide puts it at x = -200.
			camUIPosProxyPosition = new Vector3(-3, 0, 0);
			
			if(mGOShop != null) {
				float	shopFrameWidth = 0;
				Transform	shopFrameTR = MwUtil.FindChildRecursive(mGOShop.transform, "ShopFrame");
				if( shopFrameTR != null )
				{
					// The shop frame's x scale serves as the width. When the frame is missing the
					// width stays 0 and the header stays at x = 0.
					shopFrameWidth = shopFrameTR.localScale.x;
				}
				changeMechPos.x = -shopFrameWidth / 2;
				mGOChangeMachRoot.transform.localPosition = changeMechPos;
			}
		}
		
		float	time = 0.5f;
		
		// The previous UI proxy tween is stopped, so rapid open and close calls end at the latest
		// target.
		iTween.Stop(mCamUIPosProxy);
		iTween.MoveTo(mCamUIPosProxy, iTween.Hash("position", camUIPosProxyPosition, "islocal", true, "time", time, "easetype", iTween.EaseType.easeOutQuint));
	}
	
	/// <summary>
	/// Writes the current machine's name into the named label and the header, and sets the
	/// description from the machine index. It then re-places the change icon and resizes the name
	/// collider to the new text width.
	/// </summary>
	void SetCurMachineName() {
		if(hangarPanel != null && SaveData.Instance.CurMachine != null) {
			GameObject	changeMachLabel = null;
			
			// The label is reached through a "MachineName" child of hangarPanel and its "Label"
			// child, separately from the cached header label.
			Transform	machName = MwUtil.FindChildRecursive(hangarPanel.transform, "MachineName");
					
			if( machName != null )
			{
				Transform	changeMachineLabel = machName.Find("Label");
				if( changeMachineLabel != null )
				{
					changeMachLabel = changeMachineLabel.gameObject;
					
					UILabel l = changeMachLabel.GetComponent<UILabel>();
					if(l != null) {
						l.text = SaveData.Instance.CurMachine.name;
					}
				}
			}
			mTopMachineName.text = SaveData.Instance.CurMachine.name;
			// Index 0 is the player's machine and every other index is labelled as the wingman.
			if( SaveData.Instance.CurMachineIndex == 0 )
			{
				mTopMachDescription.text = "YOUR MECH";
			}
			else
			{
				mTopMachDescription.text = "WINGMAN";
			}
				
			// relativeSize is the text size in the label's own units. Multiplying by the label's x
			// scale gives its on-screen width.
			Vector2	textSize = mTopMachineName.relativeSize;
			Vector3	iconPos = mGOIconChangeMach.transform.localPosition;
			// The icon goes just left of the centred text: x = -(text width / 2) - (icon width /
			// 2). Example: a relative width of 5 at scale 20 is 100 wide, so with an icon 30 wide
			// x = -50 - 15 = -65.
			iconPos.x = -((textSize.x * mTopMachineName.transform.localScale.x) / 2.0f) - (mGOIconChangeMach.transform.localScale.x / 2.0f);
			mGOIconChangeMach.transform.localPosition = iconPos;
			
			BoxCollider	collider = mTopMachineName.GetComponent<BoxCollider>();
			if( collider != null )
			{
				// The collider lives in the label's local space, so its width is set to the
				// unscaled relative text width and keeps its y and z.
				collider.size = new Vector3(textSize.x, collider.size.y, collider.size.z);
			}
		}
	}
	
	/// <summary>
	/// Loads a part prefab and attaches it to a machine model that has "high" and "low" children.
	/// The MIN case builds the upper body from a HighPartInfo, LOWER builds the legs, and WEAPON
	/// mounts on hardpoint weaponSlot. The method is static, so any caller can build models, and it
	/// does nothing when the item index is unknown.
	/// </summary>
	public static void LoadModel(GameObject baseObj, SItemData.PART_TYPE pt, int itemIndex, int weaponSlot = 0) {
		BasePartInfo	itemInfo = ItemManager.Instance.GetItemByIndex(pt, itemIndex);
		if(itemInfo != null) {
			switch(pt) {
			// The upper body needs legs already loaded under "low" and silently skips otherwise.
			// This is why InitMachines loads the lower part before the upper part.
			case SItemData.PART_TYPE.MIN:
				{
					Transform loadTransform = baseObj.transform.Find("low");
					if (loadTransform.childCount == 0)
						break;

					// The old upper body carries the weapon hardpoints, so the controller's weapon
					// list is cleared to an empty array before the children are replaced.
					BaseWeaponController	weaponController = baseObj.GetComponent<BaseWeaponController>();
					if(weaponController) {
						weaponController.weaponSet	= null;
						System.GC.Collect();
						weaponController.weaponSet	= new BaseWeapon[0];
					}
					
					HighPartInfo	highPartInfo = itemInfo as HighPartInfo;
					// Prefabs are loaded from Resources by prefabName, under a folder chosen by
					// part type.
					GameObject		prefab = Resources.Load("parts/high/" + highPartInfo.prefabName) as GameObject;
					GameObject		instantiated = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as GameObject;
					Transform		tr = baseObj.transform.Find("high");
					// Existing children under "high" are removed before the new upper body is
					// attached.
					MwUtil.DestroyAllChildren(tr, false);
					
					// AttachKeepLocal parents the instance under "high" while keeping its
					// prefab-local transform.
					MwUtil.AttachKeepLocal(tr.transform, instantiated.transform);
					
					// startGimicList is rebuilt from every StartGimic under the whole model,
					// because replacing the upper body changes that set.
					MwEntityInfo	entity = baseObj.GetComponent<MwEntityInfo>();
					if(entity) {
						entity.startGimicList.Clear();
						foreach(StartGimic gimic in baseObj.GetComponentsInChildren<StartGimic>()) {
							entity.startGimicList.Add(gimic);
						}
						entity.highPartAnimation	= instantiated.GetComponent<HighPartAnimation>();
					}
					// The movement script on "high" is linked to the legs and asked to rebuild its
					// joint store. It is dereferenced without a check on this path.
					highPartMovement hpm = tr.GetComponent<highPartMovement>();
					hpm.lowPartTransform = loadTransform;
					hpm.MakeStoreLowPartJoint();
				}
				break;
			case SItemData.PART_TYPE.LOWER:
				{
					LowPartInfo	lowPartInfo = itemInfo as LowPartInfo;
					GameObject		prefab = Resources.Load("parts/low/" + lowPartInfo.prefabName) as GameObject;
					GameObject		instantiated = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as GameObject;
					
					Transform		trHeigh = baseObj.transform.Find("high");
					Transform		trLow = baseObj.transform.Find("low");

					// The old legs are removed first, so only one lower part exists under "low".
					MwUtil.DestroyAllChildren(trLow, false);
					MwUtil.AttachKeepLocal(trLow.transform, instantiated.transform);

					List<Transform> boot = new List<Transform>();
					// Every transform named Booster or DashFire in the new legs is switched off
					// through the legacy active flag.
					MwUtil.FindAllTransform(instantiated.transform, "Booster", ref boot);
					foreach (Transform tr in boot)
						tr.active = false;
					
					List<Transform> dash = new List<Transform>();
					MwUtil.FindAllTransform(instantiated.transform, "DashFire", ref dash);
					foreach (Transform tr in dash)
						tr.active = false;
					
					// The animation and footstep components are removed with DestroyImmediate, so
					// they are gone before this frame's updates.
					LowPartAnimation destroy = instantiated.GetComponent<LowPartAnimation>();	
					GameObject.DestroyImmediate(destroy);
					
					MwFootStamp	destroy2 = instantiated.GetComponent<MwFootStamp>();
					GameObject.DestroyImmediate(destroy2);
					
					MwEntityInfo	entity = baseObj.GetComponent<MwEntityInfo>();
					if(entity) {
						entity.startGimicList.Clear();
						foreach(StartGimic gimic in baseObj.GetComponentsInChildren<StartGimic>()) {
							entity.startGimicList.Add(gimic);
						}
					}

					// When an upper body is already present, its movement script is re-linked to
					// the new legs. Otherwise the MIN case does this link later.
					highPartMovement	hpm = trHeigh.GetComponent<highPartMovement>();
					if(hpm != null) {
						hpm.lowPartTransform = trLow;
						hpm.MakeStoreLowPartJoint();
					}
				}
				break;
			// A weapon needs an upper body, which carries the hardpoints.
			case SItemData.PART_TYPE.WEAPON:
				{
					Transform	baseOne = baseObj.transform.Find("high");
					// Without an upper body the weapon is skipped, leaving the weapon list
					// untouched.
					if (baseOne.childCount == 0)
						break;
					
					// Hardpoints are named WA_ with a two-digit, one-based number, so weaponSlot 0
					// looks for "WA_01" and slot 4 looks for "WA_05".
					Transform	hardpoint = MwUtil.FindChildRecursive(baseOne, string.Format("WA_{0:D2}", weaponSlot + 1));
					if(hardpoint == null)
						break;
					
					WeaponPartInfo	weaponPartInfo = itemInfo as WeaponPartInfo;
					
					GameObject		prefab = Resources.Load("parts/weapon/" + weaponPartInfo.prefabName) as GameObject;
					GameObject		instantiated = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as GameObject;
					
					JointsSet		jointSet = new JointsSet();
					// The number after the underscore is parsed back out of the hardpoint name.
					// Example: "WA_03" gives index 3, which chooses the joint prefab through
					// JointsSet.
					string[] str = hardpoint.name.Split('_');
					int index = int.Parse(str[1]);
					
					// A joint prefab sits between hardpoint and weapon. It gets the
					// entityNotCollision layer on itself and all children.
					GameObject		joint = Resources.Load("parts/joint/" + jointSet.GetJointName(index)) as GameObject;
					GameObject		jointInstantiated = Instantiate(joint, joint.transform.position, joint.transform.rotation) as GameObject;
					MwUtil.SetLayerRecursively(jointInstantiated.transform, LayerMask.NameToLayer("entityNotCollision"));

					Transform		jointbase = MwUtil.FindChildRecursive(jointInstantiated.transform, "joint");
					// The weapon goes under the joint's "joint" child, and the joint goes under
					// the hardpoint. The weapon's BaseWeapon keeps a reference to its joint.
					MwUtil.AttachKeepLocal(jointbase, instantiated.transform);

					MwUtil.AttachKeepLocal(hardpoint, jointInstantiated.transform);
					instantiated.GetComponent<BaseWeapon>().joint = jointInstantiated;
					
					BaseWeaponController	weaponController = baseObj.GetComponent<BaseWeaponController>();
					if(weaponController) {
                        // The weapon list is grown by copying into an array one element longer and
                        // appending the new weapon. Example: an existing list of 2 becomes 3, with
                        // the new weapon at index 2.
                        BaseWeapon[]	newweaponArray = new BaseWeapon[(weaponController.weaponSet.Length + 1)];
                        int i = 0;
                        foreach(BaseWeapon weapon in weaponController.weaponSet) {
                            newweaponArray[i] = weapon;
                            i += 1;
                        }
                        newweaponArray[i]	= instantiated.GetComponent<BaseWeapon>();
                        
                        weaponController.weaponSet	= newweaponArray;
					}
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Estimates the machine's height for camera framing. It adds the y size of the first collider
	/// under "high" to the z size of the combined mesh bounds under "low". A missing child
	/// contributes 0.
	/// </summary>
	public static float CheckMachineHeight(GameObject baseObj) {
		float	height = 0.0f;		// All Height
        float	lowHeight = 0.0f;	// Low
		
		Transform	trHigh = baseObj.transform.Find("high");
		if(trHigh != null)
		{
			Collider[]	colls = trHigh.GetComponentsInChildren<Collider>(true);
			if( colls.Length > 0 )
			{
				// Only the first collider found, inactive ones included, is measured.
				height = colls[0].bounds.size.y;
			}
		}
		
		Transform trLow = baseObj.transform.Find("low");
		if (trLow != null) {
			// The legs are measured on z rather than y, from mesh bounds rather than colliders.
			Bounds totalBB = MwUtil.RecursiveMeshBB(trLow.gameObject);
            lowHeight = totalBB.size.z;
		}
		
		return height + lowHeight;
	}
	
	/// <summary>
	/// Pushes the camera out to 110% of its resting local position when the machine is taller than
	/// MACH_HEIGHT_4_BACK_CAM, and back to the resting position otherwise.
	/// </summary>
	void CheckBackCamera(GameObject baseObj, bool bImmediately = false) {
		float	height = CheckMachineHeight(baseObj);

		Vector3	camPosition = Vector3.zero;
		if(height > MACH_HEIGHT_4_BACK_CAM) {
			// Scaling the local position keeps the direction to the parent and lengthens the
			// distance by 10%. Example: a resting position of (0, 2, -10) becomes (0, 2.2, -11).
			camPosition = mMainCameraLocalPos * 1.1f;
		} else {
			camPosition = mMainCameraLocalPos;
		}
		
		if(bImmediately == false) {
			// The camera is tweened only when it is more than 0.05 units from the target, so an
			// unchanged height causes no movement.
			if((mainCamera.transform.localPosition - camPosition).magnitude > 0.05f) {
				float	time = 0.5f;
				iTween.MoveTo(mainCamera, iTween.Hash("position", camPosition, "islocal", true, "time", time, "easetype", iTween.EaseType.easeOutQuint));	
			}
		} else {
			// The snap path is used at startup, so the first frame is framed correctly.
			mainCamera.transform.localPosition = camPosition;
		}
	}
	
	/// <summary>
	/// Removes the weapon on one hardpoint of a model. Its entry in the controller's weapon array
	/// is set to null instead of removed, so the array keeps its length. Then everything under the
	/// hardpoint, joint included, is destroyed.
	/// </summary>
	void DestroyWeaponModel(GameObject baseObj, int weaponSlot) {
		Transform	trBase = baseObj.transform.Find("high");
		// Without an upper body there are no hardpoints, so there is nothing to remove.
		if (trBase.childCount == 0)
			return;
		
		// The hardpoint is named the same way as in LoadModel, with a one-based two-digit slot
		// number.
		Transform	hardpoint = MwUtil.FindChildRecursive(trBase, string.Format("WA_{0:D2}", weaponSlot + 1));
		if (hardpoint == null)
			return;
		
		Transform	trJoint = MwUtil.FindChildRecursive(hardpoint, "joint");
		if (trJoint != null)
		{
			Transform trWeapon = trJoint.GetChild(0);
			if (trWeapon && trWeapon.gameObject)
			{
				BaseWeaponController weaponController = baseObj.GetComponent<BaseWeaponController>();
				if (weaponController)
				{
					// Every array entry that refers to this weapon's BaseWeapon is nulled.
					for (int i = 0; i < weaponController.weaponSet.Length; ++i)
						if (weaponController.weaponSet[i] == trWeapon.gameObject.GetComponent<BaseWeapon>())
							weaponController.weaponSet[i] = null;
				}
			}
		}
		// Destroying the hardpoint's children removes both the joint and the weapon under it.
		MwUtil.DestroyAllChildren(hardpoint, false);		
	}
	
	/// <summary>
	/// Removes the upper body. The weapon array is reset to empty first, because the weapons hang
	/// from hardpoints on this body and are destroyed with it.
	/// </summary>
	void DestroyUpperModel(GameObject baseObj) {
        Transform	trHigh = baseObj.transform.Find("high");
		if (trHigh == null)
			return;
		
		BaseWeaponController	weaponController = baseObj.GetComponent<BaseWeaponController>();
		if(weaponController) {
			weaponController.weaponSet	= null;
			System.GC.Collect();
			weaponController.weaponSet	= new BaseWeapon[0];
		}
		// All children of "high" are removed, and the "high" transform itself stays for later
		// loads.
		MwUtil.DestroyAllChildren(trHigh, false);
	}
	
	/// <summary>
	/// Removes the legs under "low" and keeps the "low" container.
	/// </summary>
	void DestroyLowerModel(GameObject baseObj) {
		Transform	trLow = baseObj.transform.Find("low");
		if (trLow == null)
			return;
		MwUtil.DestroyAllChildren(trLow, false);
	}
	
	/// <summary>
	/// Rebuilds every machine model from save data. It clears machineRoot, instantiates the base
	/// model for each machine and names it "MACHINE:" plus its index, which every other lookup
	/// relies on. It loads legs, then the upper body, then weapons, and finally parents and
	/// positions the model.
	/// </summary>
	public void InitMachines() {
		if(machineRoot != null) {
			// Old models are cleared, so calling this again does not duplicate machines.
			MwUtil.DestroyAllChildren(machineRoot.transform, false);
			
			// A null machine entry is skipped, which leaves a gap in the "MACHINE:" numbering.
			for(int i = 0 ; i < SaveData.Instance.MachineCount ; ++i) {
				SMachine	smachine = SaveData.Instance.GetMachineDataByIndex(i);
				if(smachine != null) {
					// Every machine starts from the same base prefab, whose "high" and "low"
					// children LoadModel fills.
					GameObject	loaded = Resources.Load("mechPreset/BasePlayerModel") as GameObject;
					GameObject	instantiated = Instantiate(loaded, Vector3.zero, Quaternion.identity) as GameObject;
					
					// Index 0 goes to the player position and every other index shares the wingman
					// position.
					Vector3	pos = (i == 0) ? mMyPos : mWingmanPos;
					
					Quaternion	qRot = new Quaternion();
					// A -90 degree turn about Vector3.left, which equals +90 degrees about the x
					// axis, is applied as the model's local rotation.
					qRot = Quaternion.AngleAxis(-90f, Vector3.left);
					
					// This name is the key that SetCameraTargetPos, StartShowUI and every
					// OnDestroy or OnLoad handler use to find the model.
					instantiated.name = "MACHINE:" + i;
					MwUtil.SetLayerRecursively(instantiated.transform, LayerMask.NameToLayer("Default"));
					
					SItemData	data;
					// The legs load first, because the upper-body branch of LoadModel skips when
					// "low" is empty.
					if(SaveData.Instance.GetItemDataByInventoryIndex(smachine.lowerPartIndex, out data) == true) {
						LoadModel(instantiated, data.type, data.index);
					}
					SItemData	data2;
					if(SaveData.Instance.GetItemDataByInventoryIndex(smachine.upperPartIndex, out data2) == true) {
						LoadModel(instantiated, data2.type, data2.index);
						
						// Weapons are loaded only after an upper body, since they need its
						// hardpoints. Each of the five slots passes its index as the hardpoint
						// slot.
						for(int j = 0; j < 5 ; ++j) {
							SItemData	weaponItemData;
							if(SaveData.Instance.GetItemDataByInventoryIndex(smachine.arrWeaponIndices[j], out weaponItemData) == true) {
								LoadModel(instantiated, weaponItemData.type, weaponItemData.index, j);
							}
						}
					}
					// The model is parented after it is built. Its position and rotation are then
					// set in machineRoot's local space.
					instantiated.transform.parent = machineRoot.transform;
					instantiated.transform.localPosition = pos;
					instantiated.transform.localRotation = qRot;
				}
			}
		}
	}
	
	/// <summary>
	/// Loads one part onto the current machine's model from an ArrayList. Element 0 is the
	/// SItemData, and for weapons element 1 is the boxed int slot index.
	/// </summary>
	public void OnLoadModel(object obj) {
		if(machineRoot != null && machineRoot.transform.childCount != 0) {
			Transform trCurBase = MwUtil.FindChildRecursive(machineRoot.transform, "MACHINE:" + SaveData.Instance.CurMachineIndex);
			if(trCurBase != null) {
				// Arguments that are not an ArrayList are ignored.
				ArrayList	arrayList = obj as ArrayList;
				if(arrayList != null) {
					// Unboxing casts require element 0 to be an SItemData and, for weapons,
					// element 1 to be an int.
					SItemData			itemData = (SItemData)arrayList[0];
					
					switch(itemData.type)
					{
                        case SItemData.PART_TYPE.MIN:
					    case SItemData.PART_TYPE.LOWER:
							LoadModel(trCurBase.gameObject, itemData.type, itemData.index);
							// Body and leg changes alter the height, so the camera distance is
							// rechecked. A weapon change does not trigger this.
							CheckBackCamera(trCurBase.gameObject);
							break;
						case SItemData.PART_TYPE.WEAPON:
							LoadModel(trCurBase.gameObject, itemData.type, itemData.index, (int)arrayList[1]);
							break;					
					}
				}
			}
		}
	}

	/// <summary>
	/// Removes the weapon model at a given slot of the current machine.
	/// </summary>
	public void OnDestroyCurMachineWeaponModelBySlotIndex(int weaponSlot) {
		if(machineRoot != null && machineRoot.transform.childCount != 0) {
			Transform trCurBase = MwUtil.FindChildRecursive(machineRoot.transform, "MACHINE:" + SaveData.Instance.CurMachineIndex);
			if(trCurBase != null) {
				DestroyWeaponModel(trCurBase.gameObject, weaponSlot);
			}
		}
	}

	/// <summary>
	/// Removes the model of the weapon whose inventory index is weaponInvenIndex, from the given
	/// machine or the current one when the index is negative.
	/// </summary>
	public void OnDestroyWeaponModel(int weaponInvenIndex, int machineIndex = -1) {
		if(machineRoot != null && machineRoot.transform.childCount != 0) {
			if(machineIndex < 0)
				machineIndex	= SaveData.Instance.CurMachineIndex;

			SMachine smachine = SaveData.Instance.GetMachineByIndex(machineIndex);
			// The slot is found by searching the machine's weapon indices for the inventory index.
			// When it is not found, IndexOf returns -1 and the hardpoint looked up is "WA_00".
			int	weaponSlotIndex = (Array.IndexOf(smachine.arrWeaponIndices, weaponInvenIndex));				
			
			Transform trCurBase = MwUtil.FindChildRecursive(machineRoot.transform, "MACHINE:" + machineIndex);
			if(trCurBase != null) {
				DestroyWeaponModel(trCurBase.gameObject, weaponSlotIndex);
			}
		}
	}
	
	/// <summary>
	/// This public overload picks a machine by index, using the current one when negative, and
	/// delegates to the private GameObject overload.
	/// </summary>
	public void DestroyUpperModel(int machineIndex = -1)
	{
		if(machineRoot != null && machineRoot.transform.childCount != 0) {
			if(machineIndex < 0)
				machineIndex	= SaveData.Instance.CurMachineIndex;
			Transform	trCurBase = MwUtil.FindChildRecursive(machineRoot.transform, "MACHINE:" + machineIndex);
			if(trCurBase != null) {
				DestroyUpperModel(trCurBase.gameObject);
			}
		}
	}
	
	/// <summary>
	/// The same lookup as the upper overload, for the legs.
	/// </summary>
	public void DestroyLowerModel(int machineIndex = -1)
	{
		if(machineRoot != null && machineRoot.transform.childCount != 0) {
			if(machineIndex < 0)
				machineIndex	= SaveData.Instance.CurMachineIndex;
			Transform	trCurBase = MwUtil.FindChildRecursive(machineRoot.transform, "MACHINE:" + machineIndex);
			if(trCurBase != null) {
				DestroyLowerModel(trCurBase.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Brings the model in line with the save data after parts are removed. It destroys the legs or
	/// the upper body of the chosen machine wherever that slot's inventory index is now negative,
	/// meaning empty.
	/// </summary>
	public void OnDestroyModel(int machineIndex = -1) {
		if(machineRoot != null && machineRoot.transform.childCount != 0) {
			if(machineIndex < 0)
				machineIndex	= SaveData.Instance.CurMachineIndex;
			Transform	trCurBase = MwUtil.FindChildRecursive(machineRoot.transform, "MACHINE:" + machineIndex);
			if(trCurBase != null) {
				SMachine	smachine = SaveData.Instance.GetMachineByIndex(machineIndex);
				if( smachine != null )
				{
					// The legs are checked before the upper body. Each destroy method looks the
					// model up again by machine index.
					if(smachine.lowerPartIndex < 0) {
						DestroyLowerModel(machineIndex);
					}
					if(smachine.upperPartIndex < 0) {
						DestroyUpperModel(machineIndex);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Removes the weapon model from each of the five slots whose inventory index is negative in
	/// the save data. It never loads weapons.
	/// </summary>
	public void OnRefreshWeaponModel(int machineIndex = -1) {
		if(machineRoot != null && machineRoot.transform.childCount != 0) {
			if(machineIndex < 0)
				machineIndex	= SaveData.Instance.CurMachineIndex;
			
			SMachine	smachine = SaveData.Instance.GetMachineByIndex(machineIndex);
			if( smachine != null )
			{
				Transform	trCurBase = MwUtil.FindChildRecursive(machineRoot.transform, "MACHINE:" + machineIndex);
				if(trCurBase != null) {
					for(int i = 0 ; i < 5 ; ++i) {
						// A negative entry in arrWeaponIndices marks an empty slot.
						if(smachine.arrWeaponIndices[i] < 0) {
							DestroyWeaponModel(trCurBase.gameObject, i);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Closes the first open window, checked in the order shop, inventory, research, and returns
	/// true. It returns false when all three have alpha 0. Only one window closes per call, so
	/// repeated Escape presses close windows one by one before leaving.
	/// </summary>
	private bool CloseOpenedWindows() {
		if(mGOShop != null) {
			UIPanelAlphaEx	alphaControl = mGOShop.GetComponent<UIPanelAlphaEx>();
			float a = alphaControl.alpha;
			if(a != 0.0f) {
				// OnCloseShopPanel is used instead of CloseShopPanel, so the camera recentres and
				// the preview closes too.
				OnCloseShopPanel();
				return true;
			}
		}
		
		if(mGOInventory != null) {
			UIPanelAlphaEx	alphaControl = mGOInventory.GetComponent<UIPanelAlphaEx>();
			float a = alphaControl.alpha;
			if(a != 0.0f) {
				OnCloseInventoryPanel();
				return true;
			}
		}
		
		if(mGOResearch != null) {
			UIPanelAlphaEx alphaControl = mGOResearch.GetComponent<UIPanelAlphaEx>();
			float	a = alphaControl.alpha;
			if(a != 0.0f) {
				CloseResearchPanel();
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// The back and Escape action. If any window was open, that window is closed and nothing else
	/// happens. Otherwise the outro runs and then LoadMainScene.
	/// </summary>
	void OnClickToSelectSaveData(GameObject go) {
		if(CloseOpenedWindows() == false) {
			if(SaveData.Instance.CurMachine == null && main.bDebugInstantiated == false && bDebugInstantiated == true)
				return;
			
			// StartHideUI receives the loader's method name as a string and later calls Invoke
			// with it.
			StartCoroutine("StartHideUI", "LoadMainScene");
		}
	}
	
	/// <summary>
	/// Checks every machine with CheckReadyToDeploy. It stops at the first failure and remembers
	/// that machine's name. With no failure it runs the outro into the map scene, otherwise it
	/// shows a localized message naming the missing part.
	/// </summary>
	void OnClickDeploy(GameObject go) {
		SaveData.ITEM_ERROR_CODE	errCode = SaveData.ITEM_ERROR_CODE.SUCCESS;
		string						machineName = string.Empty;
		string						msg = string.Empty;
		
		// An error from any machine, player or wingman, blocks deployment.
		for(int i = 0 ; i < SaveData.Instance.MachineCount ; ++i)
		{
			SMachine	smachine = SaveData.Instance.GetMachineDataByIndex(i);
			if( smachine != null )
			{
				errCode = SaveData.Instance.CheckReadyToDeploy(smachine);
				if( errCode != SaveData.ITEM_ERROR_CODE.SUCCESS )
				{
					machineName = smachine.name;
					break;
				}
			}
		}
		
		// The map scene is loaded only when every non-null machine passed the check.
		if( errCode == SaveData.ITEM_ERROR_CODE.SUCCESS )
		{
			StartCoroutine("StartHideUI", "LoadMapScene");
		}
		else
		{
			// Each error code maps to a localization key whose text takes the machine name as its
			// {0} argument.
			switch(errCode)
			{
			case SaveData.ITEM_ERROR_CODE.DONT_EXIST_UPPER_PART:
				msg = "MSG_ERROR_NOT_READY_UPPER";
				break;
			case SaveData.ITEM_ERROR_CODE.DONT_EXIST_LOWER_PART:
				msg = "MSG_ERROR_NOT_READY_LOWER";
				break;
			case SaveData.ITEM_ERROR_CODE.DONT_EXIST_WEAPON_PART:
				msg = "MSG_ERROR_NOT_READY_WEAPON";
				break;
			case SaveData.ITEM_ERROR_CODE.DONT_EXIST_POWER_PART:
				msg = "MSG_ERROR_NOT_READY_POWER";
				break;
			case SaveData.ITEM_ERROR_CODE.DONT_EXIST_FCS_PART:
				msg = "MSG_ERROR_NOT_READY_FCS";
				break;
			}
			
			// The dialog's callback is empty, so the OK button only dismisses it.
			UIMessageBox.Show(Localization.instance.Get("MSG_NOT_READY_TO_DEPLOY_TITLE"),
				Localization.instance.Get("MSG_NOT_READY_TO_DEPLOY_BODY") + "\n" + string.Format(Localization.instance.Get(msg), machineName), "OK",
				delegate(bool response) 
				{
				});
		}
	}
	
	/// <summary>
	/// Shows either the "Label" or the "LabelSelected" child of a button, never both. Missing
	/// children are skipped.
	/// </summary>
	void SetSelectedButton(GameObject go, bool bSelected)
	{
		Transform	trLabel = MwUtil.FindChildRecursive(go.transform, "Label");
		if(trLabel != null)
		{
			NGUITools.SetActive(trLabel.gameObject, !bSelected);
		}
		Transform	trLabelSelected = MwUtil.FindChildRecursive(go.transform, "LabelSelected");
		if(trLabelSelected != null)
		{
			NGUITools.SetActive(trLabelSelected.gameObject, bSelected);
		}
	}
	
	/// <summary>
	/// Closes the other panels before opening research, so only one main window is shown at a time.
	/// </summary>
	void OnClickResearch(GameObject go) {
		CloseShopPanel();
		CloseAssemblyPanel();
		ClosePreviewPanel(true);

		// The button is marked selected after the panel opens. CloseResearchPanel clears the mark.
		OpenResearchPanel();
		
		SetSelectedButton(go, true);
	}

	/// <summary>
	/// Opens the research panel by sliding it down 20 units into place while fading it in over 0.3
	/// s. When fully shown, the 3D main camera is deactivated. If the panel was mid-tween, it snaps
	/// open and the camera is deactivated at once.
	/// </summary>
	void OpenResearchPanel() {
		if(mGOResearch != null) {
			UIPanelAlphaEx	alphaControl = mGOResearch.GetComponent<UIPanelAlphaEx>();
			float a = alphaControl.alpha;
			// An alpha of 1 means already open, so the method returns.
			if(a == 1.0f) return;
			
			// The camera UI proxy is recentred for research, unlike shop and assembly, which shift
			// it aside.
			SetCameraTargetPosBeside(false);
			// A value between 0 and 1 means a tween is running. The tween is stopped and the panel
			// is forced to the open state instead of restarting.
			if(a != 0.0f) {
				iTween.Stop(mGOResearch);
				mGOResearch.GetComponent<UIPanelAlphaEx>().alpha = 1.0f;
				mGOResearch.transform.localPosition = mResearchPanelPos;
				
				// The main camera is turned off while research is open. CloseResearchPanel turns
				// it back on.
				if( mainCamera )
					mainCamera.SetActive(false);

				return;
			}
			
			NGUITools.PlaySound(openPanelSound);
			
			// Widgets are refreshed before the fade, so UIPanelAlphaEx covers any widgets added
			// since the last refresh.
			alphaControl.RefreshWidgetsInChildren();
			
			float timeToShow = 0.3f;
			Vector3 destPos = mResearchPanelPos;
			Vector3 startPos = destPos;
			// The panel starts 20 units above its open position and slides down.
			startPos.y += 20f;
			mGOResearch.transform.localPosition = startPos;
			
			iTween.MoveTo(mGOResearch, iTween.Hash("position", destPos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			// The fade is driven by hand through ValueTo's onupdate. The camera is disabled only
			// in oncomplete, so the 3D view stays visible during the slide.
			iTween.ValueTo(mGOResearch, iTween.Hash("from", 0f, "to", 1f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGOResearch.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "oncomplete", (Action<float>)((x) => {
				if( mainCamera )
					mainCamera.SetActive(false);
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// Closes the research panel by sliding it up 20 units and fading it out over 0.5 s. A
	/// mid-tween panel is snapped shut instead, and the dashboard is reopened. The research info
	/// panel is closed only on the animated path, since both early returns leave the method.
	/// </summary>
	void CloseResearchPanel() {
		if(mGOResearch != null) {
			UIPanelAlphaEx	alphaControl = mGOResearch.GetComponent<UIPanelAlphaEx>();
			// Widgets are refreshed before reading alpha, so the alpha applies to the current
			// widget set.
			alphaControl.RefreshWidgetsInChildren();
			float a = alphaControl.alpha;
			// An already closed panel returns at once, so the button state and the camera are left
			// alone.
			if(a == 0.0f) return;
			
			// The main camera comes back as soon as closing starts, so the 3D view shows during
			// the fade.
			if( mainCamera )
				mainCamera.SetActive(true);
			
			SetSelectedButton(mGOBtnResearch, false);
			
			Vector3 hidePos = mResearchPanelPos;
			hidePos.y += 20;
			// On the snap path the dashboard is reopened, since StartShowUI's dashboard may have
			// been hidden while research was shown.
			if(a != 1.0f) {
				iTween.Stop(mGOResearch);
				mGOResearch.GetComponent<UIPanelAlphaEx>().alpha = 0.0f;
				mGOResearch.transform.localPosition = hidePos;
				
				// OpenDashboard returns early when the dashboard is already fully shown.
				OpenDashboard();
				return;
			}
			
			// ClearSelectedItem is sent to the research root by SendMessage, which calls any
			// matching method on its components.
			mGOResearch.SendMessage("ClearSelectedItem");
			
			NGUITools.PlaySound(closePanelSound);
			
			// The close tween takes 0.5 s, longer than the 0.3 s open.
			float timeToShow = 0.5f;
			Vector3 orgPos = mResearchPanelPos;
			mGOResearch.transform.localPosition = orgPos;
			
			iTween.MoveTo(mGOResearch, iTween.Hash("position", hidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOResearch, iTween.Hash("from", 1f, "to", 0f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGOResearch.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
		// The research info panel is closed together with research.
		CloseResearchInfoPanel();
	}
	
	/// <summary>
	/// Opens the shop on its lower-part tab after closing the assembly panel, the research panel
	/// and the preview.
	/// </summary>
	void OnClickShop(GameObject go) {
		CloseAssemblyPanel();
		CloseResearchPanel();
		ClosePreviewPanel(true);

		SetSelectedButton(go, true);
		
		if(mGOShop != null) {
			// The lower tab's checkbox is checked and the shop's lower-part list is loaded before
			// the panel opens, so it appears already filled.
			SetCheckbox(mGOShop.transform, "ShopBtnLower", true);
			if(mUIShop != null) {
				mUIShop.OnClickLowerPart();
			}
			
			OpenShopPanel();
		}
	}
	
	/// <summary>
	/// Slides the shop in from 20 units to the right while fading it in over 0.5 s, and shifts the
	/// camera aside. A mid-tween panel is snapped open instead.
	/// </summary>
	void OpenShopPanel() {
		if(mGOShop != null) {
			UIPanelAlphaEx	alphaControl = mGOShop.GetComponent<UIPanelAlphaEx>();
			float a = alphaControl.alpha;
			if(a == 1.0f) return;
			
			// The camera is moved aside even on the snap path, so the machine stays visible next
			// to the panel.
			SetCameraTargetPosBeside(true);
			if(a != 0.0f) {
				iTween.Stop(mGOShop);
				mGOShop.GetComponent<UIPanelAlphaEx>().alpha = 1.0f;
				mGOShop.transform.localPosition = mShopPanelPos;
				
				return;
			}
			
			NGUITools.PlaySound(openPanelSound);
			
			alphaControl.RefreshWidgetsInChildren();
			
			float timeToShow = 0.5f;
			Vector3 destPos = mShopPanelPos;
			Vector3	startPos = destPos;
			// The panel starts 20 units right of its open position.
			startPos.x += 20f;
			mGOShop.transform.localPosition = startPos;
			
			iTween.MoveTo(mGOShop, iTween.Hash("position", destPos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOShop, iTween.Hash("from", 0f, "to", 1f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGOShop.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// Slides the shop out to the right while fading it out over 0.5 s, and clears its item list
	/// once hidden. A mid-tween panel is snapped shut without clearing the list. The camera is not
	/// recentred here, which OnCloseShopPanel adds.
	/// </summary>
	void CloseShopPanel() {
		if(mGOShop != null) {
			UIPanelAlphaEx	alphaControl = mGOShop.GetComponent<UIPanelAlphaEx>();	
			float a = alphaControl.alpha;
			if(a == 0.0f) return;

			SetSelectedButton(mGOBtnShop, false);
			
			// The hide position is the open position plus 20 on x, matching where OpenShopPanel
			// starts.
			Vector3 hidePos = mShopPanelPos;
			hidePos.x += 20f;
			if(a != 1.0f) {
				iTween.Stop(mGOShop);
				mGOShop.GetComponent<UIPanelAlphaEx>().alpha = 0.0f;
				mGOShop.transform.localPosition = hidePos;
				return;
			}
			
			NGUITools.PlaySound(closePanelSound);
			
			alphaControl.RefreshWidgetsInChildren();
			
			float timeToShow = 0.5f;
			Vector3 orgPos = mShopPanelPos;
			mGOShop.transform.localPosition = orgPos;
			
			iTween.MoveTo(mGOShop, iTween.Hash("position", hidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOShop, iTween.Hash("from", 1f, "to", 0f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGOShop.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "oncomplete", (Action<float>)((x) => {
				// The list is cleared only after the fade finishes, so items do not vanish while
				// still visible.
				mUIShop.ClearList();
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// Opens the assembly (inventory) panel on its lower-part tab after closing shop, research and
	/// preview. This mirrors OnClickShop.
	/// </summary>
	void OnClickAssembly(GameObject go) {
		CloseShopPanel();
		CloseResearchPanel();
		ClosePreviewPanel(true);
		
		SetSelectedButton(go, true);
		
		if(mGOInventory != null) {
			// The "InvenBtnLower" checkbox selects the lower-part tab before the panel appears.
			SetCheckbox(mGOInventory.transform, "InvenBtnLower", true);
			if(mUIInventory != null) {
				mUIInventory.OnClickLowerPart();
			}
			
			OpenAssemblyPanel();
		}
	}
	
	/// <summary>
	/// The inventory counterpart of OpenShopPanel, with the same 20-unit slide from the right, 0.5
	/// s fade and camera shift aside.
	/// </summary>
	void OpenAssemblyPanel() {
		if(mGOInventory != null) {
			UIPanelAlphaEx	alphaControl = mGOInventory.GetComponent<UIPanelAlphaEx>();
			float a = alphaControl.alpha;
			if(a == 1.0f) return;
			
			SetCameraTargetPosBeside(true);
			if(a != 0.0f) {
				iTween.Stop(mGOInventory);
				mGOInventory.GetComponent<UIPanelAlphaEx>().alpha = 1.0f;
				mGOInventory.transform.localPosition = mInventoryPanelPos;
				
				return;
			}
			
			NGUITools.PlaySound(openPanelSound);
			
			alphaControl.RefreshWidgetsInChildren();
			
			float timeToShow = 0.5f;
			Vector3 destPos = mInventoryPanelPos;
			Vector3	startPos = destPos;
			startPos.x += 20f;
			mGOInventory.transform.localPosition = startPos;
			
			iTween.MoveTo(mGOInventory, iTween.Hash("position", destPos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOInventory, iTween.Hash("from", 0f, "to", 1f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGOInventory.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// Slides the inventory out and clears its list when hidden. On the animated path it also
	/// closes the four slot panels, which belong to assembly. A mid-tween panel is snapped shut and
	/// the slot panels are left alone.
	/// </summary>
	void CloseAssemblyPanel() {
		if(mGOInventory != null) {
			UIPanelAlphaEx	alphaControl = mGOInventory.GetComponent<UIPanelAlphaEx>();	
			float a = alphaControl.alpha;
			if(a == 0.0f) return;

			SetSelectedButton(mGOBtnAssembly, false);
			
			Vector3 hidePos = mInventoryPanelPos;
			hidePos.x += 20f;

			if(a != 1.0f) {
				iTween.Stop(mGOInventory);
				mGOInventory.GetComponent<UIPanelAlphaEx>().alpha = 0.0f;
				mGOInventory.transform.localPosition = hidePos;
				
				return;
			}
			
			NGUITools.PlaySound(closePanelSound);
			
			alphaControl.RefreshWidgetsInChildren();
			
			float timeToShow = 0.5f;
			Vector3 orgPos = mInventoryPanelPos;
			mGOInventory.transform.localPosition = orgPos;
			
			iTween.MoveTo(mGOInventory, iTween.Hash("position", hidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOInventory, iTween.Hash("from", 1f, "to", 0f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGOInventory.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "oncomplete", (Action<float>)((x) => {
				mUIInventory.ClearList();
			}), "easetype", iTween.EaseType.easeOutQuint));
			
			
			// The slot panels are closed only after a full close begins, through their On
			// wrappers.
			CloseWeaponSlotPanel();
			OnClosePowerSlotPanel();
			OnCloseFCSSlotPanel();
			OnCloseUtilSlotPanel();
		}
	}
	
	/// <summary>
	/// Closes assembly and also recentres the camera and hides the preview. CloseOpenedWindows uses
	/// this full close.
	/// </summary>
	void OnCloseInventoryPanel()	{
		SetCameraTargetPosBeside(false);
		CloseAssemblyPanel();
		ClosePreviewPanel(true);
	}
	
	/// <summary>
	/// The same full close for the shop: recentre the camera, close the panel and close the
	/// preview.
	/// </summary>
	void OnCloseShopPanel()	{
		SetCameraTargetPosBeside(false);
		CloseShopPanel();
		ClosePreviewPanel(true);
	}
	
	/// <summary>
	/// Points the preview panel's buttons at the shop. Button2 becomes a BUY button that calls
	/// OnClickBuy on the shop object, and Button1 is parked off screen at y = -10000. Every button
	/// found is re-enabled.
	/// </summary>
	void OnSetupShopButtons() {
		// Just Hard-coded...
		// Setup preview buttons. {{
		if(mGOPreviewPart != null) {
			UIButtonMessage[] btnMessages = mGOPreviewPart.transform.GetComponentsInChildren<UIButtonMessage>(true);
			if(btnMessages != null ) {
				foreach(UIButtonMessage btnMessage in btnMessages) {
					// Buttons are matched by object name, so the prefab must keep the names
					// Button1 and Button2.
					if(btnMessage.name == "Button2") {
						{
							// The authored position is recorded the first time, so it can be
							// restored after another mode has moved the button off screen.
							if(mPreviewBtn2Pos == Vector3.zero)
							{
								mPreviewBtn2Pos = btnMessage.transform.localPosition;
							}
							btnMessage.transform.localPosition = mPreviewBtn2Pos;
							// UIButtonMessage sends functionName to target on the given trigger,
							// so the click goes to the shop component.
							btnMessage.target = mUIShop.gameObject;
							btnMessage.trigger = UIButtonMessage.Trigger.OnClick;
							btnMessage.functionName = "OnClickBuy";
							
							UILabel[] labels = btnMessage.GetComponentsInChildren<UILabel>(true);
							if(labels.Length > 0 && labels[0] != null)
							{
								labels[0].text	= "BUY";
							}
						}
					} else if(btnMessage.name == "Button1") {
						{
							if(mPreviewBtn1Pos == Vector3.zero)
							{
								mPreviewBtn1Pos = btnMessage.transform.localPosition;
							}
							// Moving the button to y = -10000 hides it without deactivating it,
							// and its cached position allows it to return.
							btnMessage.transform.localPosition = new Vector3(mPreviewBtn1Pos.x, -10000, mPreviewBtn1Pos.z);
						}
					}
					
					// Every button is re-enabled, including the parked one, in case an earlier
					// state disabled it.
					UIButton[] buttons = btnMessage.GetComponentsInChildren<UIButton>(true);
					if(buttons.Length > 0 && buttons[0] != null)
					{
						buttons[0].isEnabled = true;
					}
				}
			}
		}
		// }} Setup preview buttons.
	}
	
	/// <summary>
	/// Points the preview buttons at the inventory. equip 1 makes Button1 MOUNT, any other value
	/// except 3 makes it UNMOUNT, and Button2 is always SELL. equip 3 parks both buttons off
	/// screen.
	/// </summary>
	void OnSetupAssemblyButtons(int equip) {
		// Just Hard-coded...
		// Setup preview buttons. {{
		if(mGOPreviewPart != null) {
			UIButtonMessage[] btnMessages = mGOPreviewPart.transform.GetComponentsInChildren<UIButtonMessage>(true);
			if(btnMessages != null ) {
				foreach(UIButtonMessage btnMessage in btnMessages) {
					// As in shop mode, the authored position is cached before any move, so the
					// button can be restored later.
					if(btnMessage.name == "Button1") {
						if(mPreviewBtn1Pos == Vector3.zero)
						{
							mPreviewBtn1Pos = btnMessage.transform.localPosition;
						}
						// Only equip 3 hides the mount button. Every other value shows it.
						if( equip != 3 ) {
							btnMessage.transform.localPosition = mPreviewBtn1Pos;
							btnMessage.target = mUIInventory.gameObject;
							btnMessage.trigger = UIButtonMessage.Trigger.OnClick;
							// The message name and the caption change together. Example: equip 1
							// sends OnClickMount with caption MOUNT, and equip 2 sends
							// OnClickUnmount with caption UNMOUNT.
							btnMessage.functionName = (equip == 1) ? "OnClickMount" : "OnClickUnmount";
							
							UILabel[] labels = btnMessage.GetComponentsInChildren<UILabel>(true);
							if(labels.Length > 0 && labels[0] != null)
							{
								labels[0].text	= (equip == 1) ? "MOUNT" : "UNMOUNT";
							}
						} else {
							// Parked at y = -10000, keeping the original x and z.
							btnMessage.transform.localPosition = new Vector3(mPreviewBtn1Pos.x, -10000, mPreviewBtn1Pos.z);
						}
						
					} else if(btnMessage.name == "Button2") {
						if(mPreviewBtn2Pos == Vector3.zero)
						{
							mPreviewBtn2Pos = btnMessage.transform.localPosition;
						}
						if( equip != 3 ) {
							btnMessage.transform.localPosition = mPreviewBtn2Pos;
							btnMessage.target = mUIInventory.gameObject;
							btnMessage.trigger = UIButtonMessage.Trigger.OnClick;
							// The sell button sends OnClickSell to the inventory component.
							btnMessage.functionName = "OnClickSell";

							UILabel[] labels = btnMessage.GetComponentsInChildren<UILabel>(true);
							if(labels.Length > 0 && labels[0] != null)
							{
								labels[0].text	= "SELL";
							}
						} else {
							btnMessage.transform.localPosition = new Vector3(mPreviewBtn2Pos.x, -10000, mPreviewBtn2Pos.z);
						}
					}
					
					UIButton[] buttons = btnMessage.GetComponentsInChildren<UIButton>(true);
					if(buttons.Length > 0 && buttons[0] != null)
					{
						buttons[0].isEnabled = true;
					}
				}
			}
		}
		// }} Setup preview buttons.
	}
	
	/// <summary>
	/// OnOpenResearchInfo and OnCloseResearchInfo only forward to the panel methods below.
	/// </summary>
	void OnOpenResearchInfo() {
		OpenResearchInfoPanel();
	}
	
	void OnCloseResearchInfo() {
		CloseResearchInfoPanel();
	}

	/// <summary>
	/// Slides the research info panel in from 20 units right while fading it in over 0.5 s. It
	/// returns at once when already open, and snaps open when mid-tween.
	/// </summary>
	void OpenResearchInfoPanel() {
		if(mGOResearchInfo != null) {
			UIPanelAlphaEx	alphaControl = mGOResearchInfo.GetComponent<UIPanelAlphaEx>();
			float a = alphaControl.alpha;
			if(a == 1.0f) return;

			if(a != 0.0f) {
				iTween.Stop(mGOResearchInfo);
				mGOResearchInfo.GetComponent<UIPanelAlphaEx>().alpha = 1.0f;
				mGOResearchInfo.transform.localPosition = mResearchInfoPanelPos;
				
				return;
			}
			
			alphaControl.RefreshWidgetsInChildren();
			
			NGUITools.PlaySound(openPanelSound);
			
			float timeToShow = 0.5f;
			Vector3 destPos = mResearchInfoPanelPos;
			Vector3	startPos = destPos;
			startPos.x += 20f;
			mGOResearchInfo.transform.localPosition = startPos;
			
			iTween.MoveTo(mGOResearchInfo, iTween.Hash("position", destPos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOResearchInfo, iTween.Hash("from", 0f, "to", 1f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGOResearchInfo.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	/// <summary>
	/// Closes the research info panel quickly, over 0.2 s. The research preview part is cleared on
	/// both the snap path and when the fade completes, so a half-closed panel leaves no preview
	/// behind.
	/// </summary>
	void CloseResearchInfoPanel() {
		if(mGOResearchInfo != null) {
			float a = mGOResearchInfo.GetComponent<UIPanelAlphaEx>().alpha;
			if(a == 0.0f) return;

			Vector3 hidePos = mResearchInfoPanelPos;
			hidePos.x += 20;

			if(a != 1.0f) {
				iTween.Stop(mGOResearchInfo);
				mGOResearchInfo.GetComponent<UIPanelAlphaEx>().alpha = 0.0f;
				mGOResearchInfo.transform.localPosition = hidePos;

				// On the snap path the preview is cleared immediately, since no completion
				// callback will run.
				if(mUIResearch != null) {
					mUIResearch.ClearPreviewPart();
				}
				return;
			}
			
			NGUITools.PlaySound(closePanelSound);
			
			float timeToShow = 0.2f;
			Vector3 orgPos = mResearchInfoPanelPos;
			mGOResearchInfo.transform.localPosition = orgPos;
			
			iTween.MoveTo(mGOResearchInfo, iTween.Hash("position", hidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOResearchInfo, iTween.Hash("from", 1f, "to", 0f, "time", timeToShow,
			"onupdate", (Action<float>)((x) => {
				mGOResearchInfo.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "oncomplete", (Action<float>)((x) => {
				if(mUIResearch != null) {
					mUIResearch.ClearPreviewPart();
				}
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// OnOpenPreviewPanel and OnClosePreviewPanel forward to the panel methods below.
	/// </summary>
	void OnOpenPreviewPanel() {
		OpenPreviewPanel();
	}
	
	/// <summary>
	/// The caller decides whether the close sound plays.
	/// </summary>
	void OnClosePreviewPanel(bool playSound) {
		ClosePreviewPanel(playSound);
	}
	
	/// <summary>
	/// Widens the dashboard frame by 40 to make room for the preview, then slides the preview panel
	/// in from 20 units right while fading it in over 0.5 s.
	/// </summary>
	void OpenPreviewPanel() {
		if( mTrDashboardFrame != null )
		{
			// Example: a resting width of 300 makes the target 340.
			float	width = mDashboardWidth + 40;
			// A tween runs only when the frame is exactly at its resting width. Any other width
			// means it is mid-tween or already wide, so the tween is stopped and the frame snaps
			// to the target.
			if( mTrDashboardFrame.localScale.x == mDashboardWidth )
			{
				iTween.ScaleTo(mTrDashboardFrame.gameObject, iTween.Hash("x", width, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuint));
			}
			else
			{
				// Stopping before the snap keeps a running shrink tween from undoing the new
				// width.
				iTween.Stop(mTrDashboardFrame.gameObject);
				
				Vector3	scale = mTrDashboardFrame.transform.localScale;
				scale.x = width;
				mTrDashboardFrame.transform.localScale = scale;
			}
		}
		
		// The preview panel follows the usual pattern of open returns, mid-tween snaps and closed
		// animates.
		if( mGOPreviewPart != null ) {
			float	alpha = mGOPreviewPart.GetComponent<UIPanelAlphaEx>().alpha;
			if(alpha == 1.0f) return;

			if(alpha != 0.0f) {
				iTween.Stop(mGOPreviewPart);
				mGOPreviewPart.GetComponent<UIPanelAlphaEx>().alpha = 1.0f;
				mGOPreviewPart.transform.localPosition = mPreviewPanelPos;
				
				return;
			}
			
			NGUITools.PlaySound(openPanelSound);
			
			float timeToShow = 0.5f;
			Vector3 destPos = mPreviewPanelPos;
			Vector3	startPos = destPos;
			startPos.x += 20f;
			mGOPreviewPart.transform.localPosition = startPos;
			
			iTween.MoveTo(mGOPreviewPart, iTween.Hash("position", destPos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOPreviewPart, iTween.Hash("from", 0f, "to", 1f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGOPreviewPart.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	/// <summary>
	/// Shrinks the dashboard frame back to its resting width and hides the preview panel to the
	/// right over 0.2 s. On the animated path it also refreshes the dashboard, which clears the
	/// preview deltas. The shop's preview part is cleared on both paths.
	/// </summary>
	void ClosePreviewPanel(bool playSound = true) {
		

		if( mTrDashboardFrame != null )
		{
			// When the frame is wider than rest, it tweens back. When it is already at rest, any
			// running widen tween is stopped and the width is forced.
			if( mTrDashboardFrame.localScale.x != mDashboardWidth )
			{
				iTween.ScaleTo(mTrDashboardFrame.gameObject, iTween.Hash("x", mDashboardWidth, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuint));
			}
			else
			{
				iTween.Stop(mTrDashboardFrame.gameObject);
				
				Vector3	scale = mTrDashboardFrame.transform.localScale;
				scale.x = mDashboardWidth;
				mTrDashboardFrame.transform.localScale = scale;
			}
		}
		
		if(mGOPreviewPart != null) {
			float a = mGOPreviewPart.GetComponent<UIPanelAlphaEx>().alpha;
			// An already closed preview returns here, after the frame width has been fixed.
			if(a == 0.0f) return;

			Vector3 hidePos = mPreviewPanelPos;
			hidePos.x += 20;
			// The snap path clears the shop preview at once and skips RefreshDashboard, so delta
			// labels from the last preview are left on the dashboard.
			if(a != 1.0f) {
				iTween.Stop(mGOPreviewPart);
				mGOPreviewPart.GetComponent<UIPanelAlphaEx>().alpha = 0.0f;
				mGOPreviewPart.transform.localPosition = hidePos;
				
				if( mUIShop != null ) {
					mUIShop.ClearPreviewPart();
				}
				
				return;
			}
			
			// Recomputing without a preview blanks every delta label before the panel fades out.
			RefreshDashboard();
			if(playSound == true)
				NGUITools.PlaySound(closePanelSound);
			
			float timeToShow = 0.2f;
			Vector3 orgPos = mPreviewPanelPos;
			mGOPreviewPart.transform.localPosition = orgPos;
			
			iTween.MoveTo(mGOPreviewPart, iTween.Hash("position", hidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOPreviewPart, iTween.Hash("from", 1f, "to", 0f, "time", timeToShow,
			"onupdate", (Action<float>)((x) => {
				mGOPreviewPart.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "oncomplete", (Action<float>)((x) => {
				if( mUIShop != null ) {
					mUIShop.ClearPreviewPart();
				}
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// These On wrappers only forward to the matching slot panel Open, Close or Refresh methods.
	/// </summary>
	void OnOpenWeaponSlotPanel()		{
		OpenWeaponSlotPanel();
	}
	
	void OnCloseWeaponSlotPanel()	{
		CloseWeaponSlotPanel();
	}
	
	void OnRefreshWeaponSlotPanel()	{
		RefreshWeaponSlotPanel();
	}
	
	void OnOpenPowerSlotPanel()		{
		OpenPowerSlotPanel();
	}
	
	void OnClosePowerSlotPanel()	{
		ClosePowerSlotPanel();
	}

	void OnRefreshPowerSlotPanel()	{
		RefreshPowerSlotPanel();
	}

	void OnOpenFCSSlotPanel()		{
		OpenFCSSlotPanel();
	}
	
	void OnCloseFCSSlotPanel()	{
		CloseFCSSlotPanel();
	}

	void OnRefreshFCSSlotPanel()	{
		RefreshFCSSlotPanel();
	}
	void OnOpenUtilSlotPanel()		{
		OpenUtilSlotPanel();
	}
	
	void OnCloseUtilSlotPanel()	{
		CloseUtilSlotPanel();
	}
	
	void OnRefreshUtilSlotPanel()	{
		RefreshUtilSlotPanel();
	}
	
	/// <summary>
	/// Shows weapon slots 1 to 5 up to the upper part's weaponJointNum and hides the rest. Each
	/// visible slot shows the equipped weapon's image, or hides its image when the slot is empty.
	/// Example: 3 joints show Slot1 to Slot3 and hide Slot4 and Slot5. With no upper part, every
	/// slot is hidden.
	/// </summary>
	void RefreshWeaponSlotPanel() {
		if(mGOWeaponSlot != null) {
			int		weaponJointNum = 0;
			SItemData	itemData;
			// The joint count comes from the current machine's upper part. A missing part leaves
			// the count at 0.
			if(SaveData.Instance.GetItemDataByInventoryIndex(SaveData.Instance.CurMachine.upperPartIndex, out itemData) == true) {
				HighPartInfo    hpinfo = ItemManager.Instance.GetItemByIndex(itemData.type, itemData.index) as HighPartInfo;
				if(hpinfo != null)
					weaponJointNum = hpinfo.weaponJointNum;
			}
			// Slot objects are named Slot1 to Slot5, with a one-based number.
			for(int i = 0 ; i < 5 ; ++i) {
				Transform	tr = MwUtil.FindChildRecursive(mGOWeaponSlot.transform, string.Format("Slot{0}", i + 1));
				if(tr != null) {
					// Slots beyond the joint count are deactivated rather than emptied.
					if(i < weaponJointNum) {
						NGUITools.SetActive(tr.gameObject, true);
						
						Transform	trSlotImg = MwUtil.FindChildRecursive(tr, "SlotImg");
						UITexture	texture = trSlotImg.GetComponent<UITexture>();
						
						SItemData	weaponItemData;
						// The image is filled only when the slot's inventory index resolves to an
						// item.
						if(SaveData.Instance.GetItemDataByInventoryIndex(SaveData.Instance.CurMachine.arrWeaponIndices[i], out weaponItemData)  == true) {
							BasePartInfo	part = ItemManager.Instance.GetItemByIndex(weaponItemData.type, weaponItemData.index);
							NGUITools.SetActive(trSlotImg.gameObject, true);
							
							// The texture is loaded by imageName from GUI/ItemImages, which Awake
							// preloaded. The depth is set to 2 on every fill.
							texture.mainTexture	= Resources.Load("GUI/ItemImages/" + part.imageName, typeof(Texture2D)) as Texture2D;
							texture.depth = 2;
						} else {
							NGUITools.SetActive(trSlotImg.gameObject, false);
						}
					} else {
						NGUITools.SetActive(tr.gameObject, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the contents first, even when the panel is already open, so reopening shows the
	/// current loadout. It then slides the panel in from the right like the other panels.
	/// </summary>
	void OpenWeaponSlotPanel() {
		if(mGOWeaponSlot != null) {
			RefreshWeaponSlotPanel();
			
			float a = mGOWeaponSlot.GetComponent<UIPanelAlphaEx>().alpha;
			if(a == 1.0f)
				return;
			if(a != 0.0f) {
				iTween.Stop(mGOWeaponSlot);
				mGOWeaponSlot.GetComponent<UIPanelAlphaEx>().alpha = 1.0f;
				mGOWeaponSlot.transform.localPosition = mWeaponSlotPanelPos;
				
				return;
			}
			
			float timeToShow = 0.5f;
			Vector3 destPos = mWeaponSlotPanelPos;
			Vector3 startPos = destPos;
			startPos.x += 20f;
			mGOWeaponSlot.transform.localPosition = startPos;
			
			iTween.MoveTo(mGOWeaponSlot, iTween.Hash("position", destPos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOWeaponSlot, iTween.Hash("from", 0f, "to", 1f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGOWeaponSlot.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// Hides the weapon slot panel to the right with the shared close pattern, with no sound.
	/// </summary>
	void CloseWeaponSlotPanel() {
		if(mGOWeaponSlot != null) {
			float a = mGOWeaponSlot.GetComponent<UIPanelAlphaEx>().alpha;
			if(a == 0.0f)
				return;
			
			Vector3 hidePos = mWeaponSlotPanelPos;
			hidePos.x += 20;
			if(a != 1.0f) {
				iTween.Stop(mGOWeaponSlot);
				mGOWeaponSlot.GetComponent<UIPanelAlphaEx>().alpha = 0.0f;
				mGOWeaponSlot.transform.localPosition = hidePos;

				return;
			}
			
			float timeToShow = 0.5f;
			Vector3 orgPos = mWeaponSlotPanelPos;
			mGOWeaponSlot.transform.localPosition = orgPos;
			
			iTween.MoveTo(mGOWeaponSlot, iTween.Hash("position", hidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOWeaponSlot, iTween.Hash("from", 1f, "to", 0f, "time", timeToShow,
			"onupdate", (Action<float>)((x) => {
				mGOWeaponSlot.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}

	/// <summary>
	/// Fills the power slot panel from the equipped generator: image, name and six value labels.
	/// When no generator is equipped, the panel is left unchanged and keeps whatever it last
	/// showed.
	/// </summary>
	void RefreshPowerSlotPanel() {
		if(mGOPowerSlot != null) {
			
			SItemData	itemData;
			// Only the current machine's powerGenIndex is shown.
			if(SaveData.Instance.GetItemDataByInventoryIndex(SaveData.Instance.CurMachine.powerGenIndex, out itemData) == true) {
				Transform	trSlotImg = MwUtil.FindChildRecursive(mGOPowerSlot.transform, string.Format("SlotImg{0}", 1));
				UITexture	texture = trSlotImg.gameObject.GetComponentsInChildren<UITexture>(true)[0];
				
				PowerPartInfo	part = ItemManager.Instance.GetItemByIndex(itemData.type, itemData.index) as PowerPartInfo;
				texture.mainTexture	= Resources.Load("GUI/ItemImages/" + part.imageName, typeof(Texture2D)) as Texture2D;
				
				Transform   trName = MwUtil.FindChildRecursive(mGOPowerSlot.transform, "Name");
				UILabel		labelName = trName.gameObject.GetComponentsInChildren<UILabel>(true)[0];
				labelName.text = part.partName;
				
				List<UILabel>   infos = new List<UILabel>();
				// The six labels Value1 to Value6 are gathered in order before any is written. A
				// missing child stops the refresh partway through.
				for(int i = 0 ; i < 6 ; ++i) {
					Transform	trInfo = MwUtil.FindChildRecursive(mGOPowerSlot.transform, string.Format("Value{0}", i + 1));
					infos.Add(trInfo.gameObject.GetComponentsInChildren<UILabel>(true)[0]);

				}
				// The label order is fixed: boost power, booster usage threshold, boost recharge
				// time, weapon power, weapon recharge time, weight.
				infos[0].text = part.boostPower.ToString();
				infos[1].text = part.boosterUsageThreshold.ToString();
				infos[2].text = part.boostRechargeTime.ToString();
				infos[3].text = part.weaponPower.ToString();
				infos[4].text = part.weaponRechargeTime.ToString();
				infos[5].text = part.weight.ToString();
			}
		}
	}
	
	/// <summary>
	/// Refreshes the power panel, then opens it with the shared slide-in pattern from the right.
	/// </summary>
	void OpenPowerSlotPanel() {
		if(mGOPowerSlot != null) {
			RefreshPowerSlotPanel();
			
			float a = mGOPowerSlot.GetComponent<UIPanelAlphaEx>().alpha;
			if(a == 1.0f)
				return;
			if(a != 0.0f) {
				iTween.Stop(mGOPowerSlot);
				mGOPowerSlot.GetComponent<UIPanelAlphaEx>().alpha = 1.0f;
				mGOPowerSlot.transform.localPosition = mPowerSlotPanelPos;
				
				return;
			}
			
			float timeToShow = 0.5f;
			Vector3 destPos = mPowerSlotPanelPos;
			Vector3 startPos = destPos;
			startPos.x += 20f;
			mGOPowerSlot.transform.localPosition = startPos;
			
			iTween.MoveTo(mGOPowerSlot, iTween.Hash("position", destPos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOPowerSlot, iTween.Hash("from", 0f, "to", 1f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGOPowerSlot.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// Hides the power panel with the shared close pattern.
	/// </summary>
	void ClosePowerSlotPanel() {
		if(mGOPowerSlot != null) {
			float a = mGOPowerSlot.GetComponent<UIPanelAlphaEx>().alpha;
			if(a == 0.0f)
				return;
			
			Vector3 hidePos = mPowerSlotPanelPos;
			hidePos.x += 20;
			if(a != 1.0f) {
				iTween.Stop(mGOPowerSlot);
				mGOPowerSlot.GetComponent<UIPanelAlphaEx>().alpha = 0.0f;
				mGOPowerSlot.transform.localPosition = hidePos;

				return;
			}
			
			float timeToShow = 0.5f;
			Vector3 orgPos = mPowerSlotPanelPos;
			mGOPowerSlot.transform.localPosition = orgPos;
			
			iTween.MoveTo(mGOPowerSlot, iTween.Hash("position", hidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOPowerSlot, iTween.Hash("from", 1f, "to", 0f, "time", timeToShow,
			"onupdate", (Action<float>)((x) => {
				mGOPowerSlot.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}

	/// <summary>
	/// Fills the FCS slot panel with the part image, name and four values. It is left unchanged
	/// when no FCS part is equipped.
	/// </summary>
	void RefreshFCSSlotPanel() {
		if(mGOFCSSlot != null) {
			
			SItemData	itemData;
			if(SaveData.Instance.GetItemDataByInventoryIndex(SaveData.Instance.CurMachine.fcsIndex, out itemData) == true) {
				Transform	trSlotImg = MwUtil.FindChildRecursive(mGOFCSSlot.transform, string.Format("SlotImg{0}", 1));
				UITexture	texture = trSlotImg.gameObject.GetComponentsInChildren<UITexture>(true)[0];
				
				FCSPartInfo	part = ItemManager.Instance.GetItemByIndex(itemData.type, itemData.index) as FCSPartInfo;
				texture.mainTexture	= Resources.Load("GUI/ItemImages/" + part.imageName, typeof(Texture2D)) as Texture2D;
				
				Transform   trName = MwUtil.FindChildRecursive(mGOFCSSlot.transform, "Name");
				UILabel		labelName = trName.gameObject.GetComponentsInChildren<UILabel>(true)[0];
				labelName.text = part.partName;
				
				List<UILabel>   infos = new List<UILabel>();
				// There are four labels, Value1 to Value4, holding search range, aiming range, HUD
				// size and weight in that order.
				for(int i = 0 ; i < 4 ; ++i) {
					Transform	trInfo = MwUtil.FindChildRecursive(mGOFCSSlot.transform, string.Format("Value{0}", i + 1));
					infos.Add(trInfo.gameObject.GetComponentsInChildren<UILabel>(true)[0]);
					
				}
				infos[0].text = part.searchRange.ToString();
				infos[1].text = part.aimingRange.ToString();
				infos[2].text = part.hudSize.ToString();
				infos[3].text = part.weight.ToString();
			}
		}
	}
	
	/// <summary>
	/// Refreshes the FCS panel, then opens it like the other slot panels.
	/// </summary>
	void OpenFCSSlotPanel() {
		if(mGOFCSSlot != null) {
			RefreshFCSSlotPanel();
			
			float a = mGOFCSSlot.GetComponent<UIPanelAlphaEx>().alpha;
			if(a == 1.0f)
				return;
			if(a != 0.0f) {
				iTween.Stop(mGOFCSSlot);
				mGOFCSSlot.GetComponent<UIPanelAlphaEx>().alpha = 1.0f;
				mGOFCSSlot.transform.localPosition = mFCSSlotPanelPos;
				
				return;
			}
			
			float timeToShow = 0.5f;
			Vector3 destPos = mFCSSlotPanelPos;
			Vector3 startPos = destPos;
			startPos.x += 20f;
			mGOFCSSlot.transform.localPosition = startPos;
			
			iTween.MoveTo(mGOFCSSlot, iTween.Hash("position", destPos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOFCSSlot, iTween.Hash("from", 0f, "to", 1f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGOFCSSlot.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// Hides the FCS panel with the shared close pattern.
	/// </summary>
	void CloseFCSSlotPanel() {
		if(mGOFCSSlot != null) {
			float a = mGOFCSSlot.GetComponent<UIPanelAlphaEx>().alpha;
			if(a == 0.0f)
				return;
			
			Vector3 hidePos = mFCSSlotPanelPos;
			hidePos.x += 20;
			if(a != 1.0f) {
				iTween.Stop(mGOFCSSlot);
				mGOFCSSlot.GetComponent<UIPanelAlphaEx>().alpha = 0.0f;
				mGOFCSSlot.transform.localPosition = hidePos;

				return;
			}
			
			float timeToShow = 0.5f;
			Vector3 orgPos = mFCSSlotPanelPos;
			mGOFCSSlot.transform.localPosition = orgPos;
			
			iTween.MoveTo(mGOFCSSlot, iTween.Hash("position", hidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOFCSSlot, iTween.Hash("from", 1f, "to", 0f, "time", timeToShow,
			"onupdate", (Action<float>)((x) => {
				mGOFCSSlot.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// Refreshes the utility panel, then opens it with the shared slide-in pattern.
	/// </summary>
	void OpenUtilSlotPanel() {
		if(mGOUtilSlot != null) {
			RefreshUtilSlotPanel();
			
			float a = mGOUtilSlot.GetComponent<UIPanelAlphaEx>().alpha;
			if(a == 1.0f)
				return;
			if(a != 0.0f) {
				iTween.Stop(mGOUtilSlot);
				mGOUtilSlot.GetComponent<UIPanelAlphaEx>().alpha = 1.0f;
				mGOUtilSlot.transform.localPosition = mUtilSlotPanelPos;
				
				return;
			}
			
			float timeToShow = 0.5f;
			Vector3 destPos = mUtilSlotPanelPos;
			Vector3 startPos = destPos;
			startPos.x += 20f;
			mGOUtilSlot.transform.localPosition = startPos;
			
			iTween.MoveTo(mGOUtilSlot, iTween.Hash("position", destPos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOUtilSlot, iTween.Hash("from", 0f, "to", 1f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGOUtilSlot.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// Hides the utility panel with the shared close pattern.
	/// </summary>
	void CloseUtilSlotPanel() {
		if(mGOUtilSlot != null) {
			float a = mGOUtilSlot.GetComponent<UIPanelAlphaEx>().alpha;
			if(a == 0.0f)
				return;
			
			Vector3 hidePos = mUtilSlotPanelPos;
			hidePos.x += 20;
			if(a != 1.0f) {
				iTween.Stop(mGOUtilSlot);
				mGOUtilSlot.GetComponent<UIPanelAlphaEx>().alpha = 0.0f;
				mGOUtilSlot.transform.localPosition = hidePos;
				
				return;
			}
			
			float timeToShow = 0.5f;
			Vector3 orgPos = mUtilSlotPanelPos;
			mGOUtilSlot.transform.localPosition = orgPos;
			
			iTween.MoveTo(mGOUtilSlot, iTween.Hash("position", hidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGOUtilSlot, iTween.Hash("from", 1f, "to", 0f, "time", timeToShow,
			"onupdate", (Action<float>)((x) => {
				mGOUtilSlot.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// Shows one image per entry in the current machine's utility list, in SlotImg1, SlotImg2 and
	/// so on, then hides the remaining images up to three. Example: one utility fills SlotImg1 and
	/// hides SlotImg2 and SlotImg3. An entry whose item cannot be resolved still uses up a slot
	/// number, and that image keeps its previous state.
	/// </summary>
	void RefreshUtilSlotPanel() {
		if(mGOUtilSlot != null) {
			int index = 0;
			// A list longer than three entries would look for SlotImg4 and above.
			foreach(int utilIndex in SaveData.Instance.CurMachine.listUtilIndices)
			{
				Transform	trSlotImg = MwUtil.FindChildRecursive(mGOUtilSlot.transform, string.Format("SlotImg{0}", index + 1));
				UITexture	texture = trSlotImg.gameObject.GetComponent<UITexture>();
				
				SItemData		itemData;
				if(SaveData.Instance.GetItemDataByInventoryIndex(utilIndex, out itemData) == true)
				{
					BasePartInfo	part = ItemManager.Instance.GetItemByIndex(itemData.type, itemData.index);
					NGUITools.SetActive(trSlotImg.gameObject, true);
					texture.mainTexture	= Resources.Load("GUI/ItemImages/" + part.imageName, typeof(Texture2D)) as Texture2D;
				}
				index += 1;
			}
			
			// Starting at the first unused slot, every image up to the third is deactivated.
			for(int i = index ; i < 3 ; ++i)
			{
				Transform	trSlotImg = MwUtil.FindChildRecursive(mGOUtilSlot.transform, string.Format("SlotImg{0}", i + 1));
				UITexture	texture = trSlotImg.gameObject.GetComponent<UITexture>();
			NGUITools.SetActive(texture.gameObject, false);
			}
		}
	}
	
	/// <summary>
	/// The message entry points for refreshing the dashboard, without and with a previewed part.
	/// </summary>
	void OnRefreshDashboard() {
		RefreshDashboard();
	}
	
	/// <summary>
	/// Other components pass the part being previewed, so the dashboard shows deltas against the
	/// equipped part.
	/// </summary>
	void OnRefreshDashboardWithPreview(SItemData previewItemData) {
		RefreshDashboard(previewItemData);
	}
	
	/// <summary>
	/// Slides the dashboard in from 20 units left while fading it in over 0.5 s. It returns when
	/// already open and snaps open when mid-tween.
	/// </summary>
	void OpenDashboard() {
		if(mGODashboard != null) {
			UIPanelAlphaEx	alphaControl = mGODashboard.GetComponent<UIPanelAlphaEx>();
			float a = alphaControl.alpha;
			if(a == 1.0f) return;
			
			if(a != 0.0f) {
				iTween.Stop(mGODashboard);
				mGODashboard.GetComponent<UIPanelAlphaEx>().alpha = 1.0f;
				mGODashboard.transform.localPosition = mDashboardPanelPos;
				
				return;
			}
			alphaControl.RefreshWidgetsInChildren();
			
			float timeToShow = 0.5f;
			Vector3 destPos = mDashboardPanelPos;
			Vector3	startPos = destPos;
			// The dashboard enters from the left, the opposite side from the right-hand panels.
			startPos.x -= 20f;
			mGODashboard.transform.localPosition = startPos;
			
			iTween.MoveTo(mGODashboard, iTween.Hash("position", destPos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGODashboard, iTween.Hash("from", 0f, "to", 1f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGODashboard.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// Slides the dashboard out to the left and fades it, or snaps it shut when mid-tween.
	/// </summary>
	void CloseDashboard() {
		if(mGODashboard != null) {
			UIPanelAlphaEx	alphaControl = mGODashboard.GetComponent<UIPanelAlphaEx>();	
			float a = alphaControl.alpha;
			if(a == 0.0f) return;
			
			Vector3 hidePos = mDashboardPanelPos;
			// The hide position is 20 units left of the open position, matching OpenDashboard's
			// start.
			hidePos.x -= 20f;
			
			if(a != 1.0f) {
				iTween.Stop(mGODashboard);
				mGODashboard.GetComponent<UIPanelAlphaEx>().alpha = 0.0f;
				mGODashboard.transform.localPosition = hidePos;
				
				return;
			}
			
			alphaControl.RefreshWidgetsInChildren();
			
			float timeToShow = 0.5f;
			Vector3 orgPos = mDashboardPanelPos;
			mGODashboard.transform.localPosition = orgPos;
			
			iTween.MoveTo(mGODashboard, iTween.Hash("position", hidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
			iTween.ValueTo(mGODashboard, iTween.Hash("from", 1f, "to", 0f, "time", timeToShow,
			                                        "onupdate", (Action<float>)((x) => {
				mGODashboard.GetComponent<UIPanelAlphaEx>().alpha = x;
			}), "easetype", iTween.EaseType.easeOutQuint));
		}
	}
	
	/// <summary>
	/// Renames the current machine in memory only. The name is written to disk by the next
	/// SaveData.Save call, such as in OnChangeCurMach or the scene loaders.
	/// </summary>
	void OnSubmitChangeMachName(string inputString) {
		SMachine	smachine = SaveData.Instance.CurMachine;
		if(smachine != null) {
			smachine.name = inputString;
		}
	}
	
	/// <summary>
	/// The exchange dialog receives this hangar's game object, and the open sound plays alongside
	/// it.
	/// </summary>
	void OnClickExchangeCash(GameObject go) {
		UIExchangeCash.Instance.Show(base.gameObject);
		NGUITools.PlaySound(openPanelSound);
	}
	
	/// <summary>
	/// The in-app store and the options dialog also receive this game object when shown.
	/// </summary>
	void OnClickOpenStore(GameObject go) {
		UIInAppStore.Instance.Show(gameObject);
	}
	
	/// <summary>
	/// Adds 1000 cash and updates the currency labels. The dashboard is not affected.
	/// </summary>
	void OnClickDebugAddCash(GameObject go) {
		SaveData.Instance.AddCash(1000);
		
		RefreshInfoPanel();
	}
	
	void OnClickOptions(GameObject go) {
		UIOptions.Instance.Show(gameObject);
	}
	
	/// <summary>
	/// Saves before loading, so equipment and name changes reach the map scene. The load starts
	/// asynchronously without the loading screen.
	/// </summary>
	public void LoadMapScene() {
		SaveData.Instance.Save();
		
		// mIsShowLoadingScreen stays false here, so Update keeps taking the Escape branch during
		// this load.
		mIsLoading = true;
		mAsync = Application.LoadLevelAsync("mapselect");
	}
	
	/// <summary>
	/// Saves, then loads the main scene asynchronously. Update shows the loading screen and its
	/// progress for this load.
	/// </summary>
	public void LoadMainScene() {
		SaveData.Instance.Save();

		mIsShowLoadingScreen = true;
		mIsLoading = true;
		mAsync = Application.LoadLevelAsync("main");
	}
	
	/// <summary>
	/// Rotates the camera rotation proxy from a drag on the background. A drag across the full
	/// screen width yaws 180 degrees, and across the full height pitches 15 degrees. Pitch is then
	/// clamped between -15 and 5 degrees and roll is removed.
	/// </summary>
	void OnDragBackground(GameObject go, Vector2 delta) {
		// The drag is normalised by screen size, so the feel does not depend on resolution.
		// Example: 100 pixels on a 1000-pixel-wide screen yaws 18 degrees.
		float amountX = delta.x / Screen.width;
		float rotY = amountX * 180.0f;

		// Example: 40 pixels on an 800-pixel-tall screen pitches 0.75 degrees.
		float amountY = delta.y / Screen.height;
		float rotX = amountY * 15.0f;
		
		// Yaw is multiplied in on the left, so it turns about the parent's up axis and not the
		// already-pitched local axis.
		mCamRotProxy.transform.localRotation = Quaternion.AngleAxis(rotY, Vector3.up) * mCamRotProxy.transform.localRotation;
		// Pitch is applied after yaw, also on the left, about the parent's right axis.
		mCamRotProxy.transform.localRotation = Quaternion.AngleAxis(rotX, Vector3.right) * mCamRotProxy.transform.localRotation;

		// eulerAngles returns x in the range 0 to 360. The loops below remap it to -180 to 180, so
		// 350 becomes -10 before clamping.
		Vector3	r = mCamRotProxy.transform.localRotation.eulerAngles;
		while (r.x >= 180f) r.x -= 360f;
		while (r.x < -180f) r.x += 360f;
		r.z = 0f;
		// Pitch is limited to between -15 and 5 degrees, and the rotation is rebuilt from the
		// adjusted Euler angles.
		r.x = Mathf.Clamp(r.x, -15f, 5f);
		mCamRotProxy.transform.localRotation = Quaternion.Euler(r);
	}
	
	/// <summary>
	/// Shows the research tip: a 1 s wait, a 0.5 s fade-in, 10 s on screen, then a fade-out. The
	/// tip is found under the cached tutorial root.
	/// </summary>
	IEnumerator TeachResearch() {
		// Waits a moment after the UI becomes usable before showing the tip.
		yield return new WaitForSeconds(1.0f);
		
		float	frameOpenTime = 0.5f;
		// Looked up by name under mTRTurotialRoot, which PrepareUIPosition set from the
		// orthographic UI root.
		Transform	trResearch = MwUtil.FindChildRecursive(mTRTurotialRoot, "TeachResearch");
		iTween.ValueTo(trResearch.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", frameOpenTime,
				"onupdate", (Action<float>)((x) => {
			trResearch.GetComponent<UIPanelAlphaEx>().alpha = x;
		}), "easetype", iTween.EaseType.easeOutQuint));
		
		// The tip stays fully visible for 10 seconds before fading out.
		yield return new WaitForSeconds(10.0f);
		
		iTween.ValueTo(trResearch.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", frameOpenTime,
				"onupdate", (Action<float>)((x) => {
			trResearch.GetComponent<UIPanelAlphaEx>().alpha = x;
		}), "easetype", iTween.EaseType.easeOutQuint));
	}
	
	/// <summary>
	/// The same timeline as TeachResearch, for the exchange-credits tip. Callers increase
	/// TeachExchangeCreditsCount before starting it.
	/// </summary>
	IEnumerator TeachExchangeCredits() {
		yield return new WaitForSeconds(1.0f);
		
		float	frameOpenTime = 0.5f;
		Transform	trExchangeCredits = MwUtil.FindChildRecursive(mTRTurotialRoot, "TeachExchangeCredits");
		iTween.ValueTo(trExchangeCredits.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", frameOpenTime,
				"onupdate", (Action<float>)((x) => {
			trExchangeCredits.GetComponent<UIPanelAlphaEx>().alpha = x;
		}), "easetype", iTween.EaseType.easeOutQuint));
		
		yield return new WaitForSeconds(10.0f);
		
		iTween.ValueTo(trExchangeCredits.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", frameOpenTime,
				"onupdate", (Action<float>)((x) => {
			trExchangeCredits.GetComponent<UIPanelAlphaEx>().alpha = x;
		}), "easetype", iTween.EaseType.easeOutQuint));
	}
	
	/// <summary>
	/// Shows the change-machine tip under the header for 5 s, with a 1 s delay and 0.5 s fades. If
	/// the exchange-credits tip has never been shown, it is started afterwards.
	/// </summary>
	IEnumerator TeachChangeMachine() {
		yield return new WaitForSeconds(1.0f);

		float	frameOpenTime = 0.5f;
		// This tip lives under the change-machine header, not under the tutorial root.
		Transform	trChangeMech = MwUtil.FindChildRecursive(mGOChangeMachRoot.transform, "TeachChangeTargetMech");
		iTween.ValueTo(trChangeMech.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", frameOpenTime,
				"onupdate", (Action<float>)((x) => {
			trChangeMech.GetComponent<UIPanelAlphaEx>().alpha = x;
		}), "easetype", iTween.EaseType.easeOutQuint));
		
		// This tip stays 5 s, half as long as the other tips.
		yield return new WaitForSeconds(5.0f);
		
		iTween.ValueTo(trChangeMech.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", frameOpenTime,
				"onupdate", (Action<float>)((x) => {
			trChangeMech.GetComponent<UIPanelAlphaEx>().alpha = x;
		}), "easetype", iTween.EaseType.easeOutQuint));

		// Chaining happens only when the counter is 0, and the counter is raised before the start,
		// so the tip is queued once.
		if( SaveData.Instance.TeachExchangeCreditsCount == 0 )
		{
			SaveData.Instance.TeachExchangeCreditsCount		+= 1;
			
			StartCoroutine("TeachExchangeCredits");
		}
	}
	
	/// <summary>
	/// Each frame, it either drives the loading screen for a main-scene load or watches for Escape.
	/// </summary>
	void Update() {
		// Both flags are needed, so only LoadMainScene's load drives the loading screen.
		if(mIsLoading && mIsShowLoadingScreen) {
			float	progress = Mathf.Max(mAsync.progress, 0.01f);
			
			if(UILoadingScreen.Instance != null) {
				// The loading screen is shown once with empty texts, then fed progress values.
				if(UILoadingScreen.Instance.IsShow == false) {
					UILoadingScreen.Instance.Show(string.Empty, string.Empty);
				}
				
				// When the load reports done, progress is set to 1 and mIsLoading is cleared,
				// which hands later frames back to the Escape branch.
				if(mAsync.isDone == true) {
					UILoadingScreen.Instance.Progress(1.0f);
					mIsLoading = false;
				} else {
					UILoadingScreen.Instance.Progress(mAsync.progress);
				}
			}
		} else {
			// Escape acts like the back button, closing one open window or leaving for the main
			// scene.
			if(Input.GetKeyDown(KeyCode.Escape)) {
				OnClickToSelectSaveData(null);
			}
		}
	}
}
