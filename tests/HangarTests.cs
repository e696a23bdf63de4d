/*
 * Drives the hangar screen end to end. HangarTest rebuilds the object paths the hangar scripts
 * look up, with At as the create-or-reuse walker behind every helper. Open loads the scene, builds
 * the inactive UI tree, wires the shop, inventory, research and parts panels to the hangar script,
 * then wakes the UI and runs time. Helpers such as Text, Press, Select, Button and Box read labels
 * or click through SceneKit and wait, and they rely on H, UI or the hangar panel, so Open must run
 * first. Each test loads SaveData before Open, changes it, acts through presses, keys or messages,
 * and often reloads the save to prove what was written.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The hangar scene as its scripts look it up: the UI under a UI root (built inactive, woken at once like a
// loaded scene), the camera rig, the machine root, the 3D preview roots and the part models in Resources.
public abstract class HangarTest : GameTest
{
	/// <summary>
	/// Set by Open to the hangar script found after the scene loads; null until then.
	/// </summary>
	protected hangar H;
	protected GameObject UI;

	/// <summary>
	/// Walks the slash-separated path from root, creating each missing child, and adds each listed
	/// component the final object lacks, so repeated calls reuse objects; an empty path yields root
	/// itself. Example: At(UI, "Camera/Panel") makes Camera under UI and Panel under it the first
	/// time, then finds both.
	/// </summary>
	protected static GameObject At(GameObject root, string path, params Type[] comps)
	{
		Transform t = root.transform;
		foreach (string p in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
		{
			Transform n = t.Find(p);
			if (n == null) { n = new GameObject(p).transform; n.parent = t; }
			t = n;
		}
		foreach (Type c in comps) if (t.GetComponent(c) == null) t.gameObject.AddComponent(c);
		return t.gameObject;
	}

	/// <summary>
	/// Adds T when absent, so reading a path that was never built gives a fresh component rather
	/// than failing.
	/// </summary>
	protected static T C<T>(GameObject root, string path) where T : Component { return At(root, path, typeof(T)).GetComponent<T>(); }
	/// <summary>
	/// Paths are relative to Camera/Panel under the UI root.
	/// </summary>
	protected string Text(string path) { return C<UILabel>(UI, "Camera/Panel/" + path).text; }

	/// <summary>
	/// Makes one prefab per item in each part set: high parts carry mounts WA_01 to WA_03, low
	/// parts a high_joint child, weapons a BaseWeapon, and each joint a joint child. The body model
	/// gets high and low children.
	/// </summary>
	static void Parts()
	{
		var im = ItemManager.Instance;
		GameObject model = SceneKit.Prefab("mechPreset/BasePlayerModel", "high", "low");
		model.transform.Find("high").gameObject.AddComponent<highPartMovement>();
		foreach (var p in im.highSet.dataSet.Values) SceneKit.Prefab("parts/high/" + p.prefabName, "WA_01", "WA_02", "WA_03");
		foreach (var p in im.lowSet.dataSet.Values) SceneKit.Prefab("parts/low/" + p.prefabName, "high_joint");
		foreach (var p in im.weaponSet.dataSet.Values) SceneKit.Prefab("parts/weapon/" + p.prefabName).AddComponent<BaseWeapon>();
		foreach (string j in new JointsSet().dataSet.Values) SceneKit.Prefab("parts/joint/" + j, "joint");
	}

	/// <summary>
	/// The path is joined to each name with no separator, so callers pass a trailing slash or an
	/// empty string.
	/// </summary>
	static void Labels(GameObject root, string path, params string[] names)
	{
		foreach (string n in names) At(root, path + n, typeof(UILabel));
	}

	// Loads the hangar with the save as it is now; extra sets up more before the UI wakes.
	protected void Open(Action<GameObject> extra = null, float seconds = 1f)
	{
		Parts();
		Row("GUI/TableItems/ShopItem", "Name", "Desc", "Price");
		Row("GUI/TableItems/InvenItem", "Name", "InUse");
		Row("GUI/TableItems/ResearchTreeItem", "Name", "Part", "Cost", "Desc");
		Row("GUI/TableItems/StoreItem", "ProductName", "ProductPrice");
		// The hangar script is looked up right after the scene loads, before any UI is built.
		EngineHost.LoadScene("hangar");
		H = (hangar)UnityEngine.Object.FindObjectOfType(typeof(hangar));
		UI = new GameObject("UI Root");
		// Built inactive so that none of the UI components added afterwards wake before the hangar
		// fields and extra are in place.
		UI.SetActive(false);
		UI.AddComponent<UIRoot>();
		At(UI, "Camera", typeof(Camera)).GetComponent<Camera>().orthographic = true;
		GameObject p = At(UI, "Camera/Panel");
		string[] panels = { "ShopRoot", "InventoryRoot", "ResearchRoot", "ResearchInfoRoot", "PreviewRoot", "WeaponSlotRoot", "PowerSlotRoot", "FCSSlotRoot", "UtilSlotRoot", "DashboardRoot" };
		// Every panel starts hidden at alpha 0; only the dashboard is then shown.
		foreach (string n in panels) { At(p, n, typeof(UIPanelAlphaEx), typeof(UILabel)).GetComponent<UIPanelAlphaEx>().alpha = 0f; }
		C<UIPanelAlphaEx>(p, "DashboardRoot").alpha = 1f;
		At(p, "ShopRoot/Shop/ShopTable", typeof(UITable));
		At(p, "ShopRoot/ShopBtnLower", typeof(UICheckbox));
		At(p, "InventoryRoot/Inventory/InvenTable", typeof(UITable));
		At(p, "ResearchRoot/ResearchTreePanel", typeof(UIPanel), typeof(UIDraggablePanel));
		At(p, "ResearchRoot/ResearchTreePanel/ResearchTreeRoot", typeof(BoxCollider));
		GameObject info = At(p, "ResearchInfoRoot");
		Labels(info, "", "Name", "Description", "CostDescRoot/CostLabel", "CostDescRoot/CostValue", "Button/Label", "LabelDeveloped");
		At(info, "ResearchPreviewImage"); At(info, "ResearchInfoFrame");
		GameObject parts = At(p, "PreviewRoot");
		Labels(parts, "", "Name", "Description", "Button1/Label", "Button2/Label");
		At(parts, "Frame/PreviewImage"); At(parts, "Labels");
		At(parts, "Button1", typeof(UIButtonMessage), typeof(UIButton)); At(parts, "Button2", typeof(UIButtonMessage), typeof(UIButton));
		At(info, "Button", typeof(UIButtonMessage));
		// Over i = 1 to 6 it makes six description rows and power values, four FCS values and
		// three utility slots; Math.Min caps weapon slots at Slot5, so At simply reuses Slot5 on
		// the sixth pass.
		for (int i = 1; i <= 6; i++)
		{
			Labels(parts, "PreviewDescRoot/", "DescLabel" + i, "AdDescLabel" + i, "DescLabelHeader" + i);
			Labels(info, "PreviewDescRoot/", "DescLabel" + i, "DescLabelHeader" + i);
			At(p, "WeaponSlotRoot/Slot" + Math.Min(i, 5) + "/SlotImg", typeof(UITexture));
			Labels(p, "PowerSlotRoot/", "Value" + i);
			if (i <= 4) Labels(p, "FCSSlotRoot/", "Value" + i);
			if (i <= 3) At(p, "UtilSlotRoot/SlotImg" + i, typeof(UITexture));
		}
		At(p, "PowerSlotRoot/SlotImg1", typeof(UITexture)); At(p, "FCSSlotRoot/SlotImg1", typeof(UITexture));
		Labels(p, "", "PowerSlotRoot/Name", "FCSSlotRoot/Name", "CurrentCash/Label", "CurrentGold/Label", "CurrentPoints/Label");
		At(p, "DashboardRoot/DashboardFrame", typeof(UISprite));
		foreach (string n in new[] { "AP", "Speed", "Weapon", "Dexterity", "Loadage" }) Labels(p, "DashboardRoot/", "Value/" + n, "AdValue/" + n);
		foreach (string n in new[] { "MainBtnShop", "MainBtnAssembly", "MainBtnResearch" }) Labels(p, "AnchorMainBtns/" + n + "/", "Label", "LabelSelected");
		Labels(p, "ChangeMachRoot/", "MachineName", "Description");
		At(p, "ChangeMachRoot/MachineName", typeof(BoxCollider)); At(p, "ChangeMachRoot/SprChangeMachine");
		At(p, "ChangeMachRoot/TeachChangeTargetMech", typeof(UIPanelAlphaEx), typeof(UILabel));
		At(p, "MainBtnsRoot/MainBtnsFrame"); At(p, "BackgroundCollider");
		foreach (string n in new[] { "TeachResearch", "TeachExchangeCredits" }) At(UI, "TutorialRoot/" + n, typeof(UIPanelAlphaEx), typeof(UILabel)).GetComponent<UIPanelAlphaEx>().alpha = 0f;
		C<UIPanelAlphaEx>(p, "ChangeMachRoot/TeachChangeTargetMech").alpha = 0f;
		GameObject cam = SceneKit.Make("CamPos/CamRot/CamUI/Main Camera");
		SceneKit.Make("PreviewRoot"); SceneKit.Make("PreviewCamera");
		SceneKit.Add<BlockInput>("BlockInput"); SceneKit.Add<FadeScreen>("FadeScreen");

		// An empty path puts each script on the panel object itself.
		var shop = C<UIShop>(At(p, "ShopRoot/Shop", typeof(UIDraggablePanel)), "");
		shop.sceneScriptContainer = H.gameObject; shop.previewRoot = parts;
		var inv = C<UIInventory>(At(p, "InventoryRoot/Inventory", typeof(UIDraggablePanel)), "");
		inv.sceneScriptContainer = H.gameObject; inv.previewRoot = parts;
		var res = C<UIResearch>(At(p, "ResearchRoot", typeof(UIDraggablePanel)), "");
		res.sceneScriptContainer = H.gameObject; res.researchInfoRoot = info;
		var ri = C<UIResearchInfo>(info, ""); ri.sceneScriptContainer = H.gameObject; ri.researchRoot = res.gameObject;
		C<UIPartsInfo>(parts, "").sceneScriptContainer = H.gameObject;
		// Runs after the panel scripts are wired but while the UI is still inactive.
		extra?.Invoke(UI);
		H.hangarPanel = p; H.mainCamera = cam; H.machineRoot = SceneKit.Make("Machines");
		UI.SetActive(true);
		// Runs time so start-up work can finish; callers pass more when they need longer.
		SceneKit.Seconds(seconds);
	}

	// A UI table item prefab: the drag contents on the root, labels, Image (UITexture) and Border.
	protected static void Row(string path, params string[] labels)
	{
		// Besides the given labels, every row gets the same six fixed children whichever table it
		// serves; Frame and ProductImage also get sprites.
		GameObject r = SceneKit.Prefab(path, labels.Concat(new[] { "Image", "Border", "Frame", "FrameInnerCover", "ProductImage", "BtnBuy" }).ToArray());
		r.AddComponent<UIDragPanelContents>();
		foreach (string l in labels) r.transform.Find(l).gameObject.AddComponent<UILabel>();
		r.transform.Find("Image").gameObject.AddComponent<UITexture>();
		r.transform.Find("Frame").gameObject.AddComponent<UISprite>();
		r.transform.Find("ProductImage").gameObject.AddComponent<UISprite>();
	}

	// The in-app store under the UI root, with its panel prefab.
	protected static void AddStore(GameObject ui)
	{
		GameObject store = SceneKit.Prefab("StoreMenu", "StorePanel/StoreGrid", "Loading", "BtnClose", "Btns/BtnMC/Label", "Btns/BtnMC/LabelSelected",
			"Btns/BtnAddons", "Cats/MCRoot/MCValue", "Cats/AddonsRoot");
		store.transform.Find("StorePanel").gameObject.AddComponent<UIDraggablePanel>();
		store.transform.Find("StorePanel/StoreGrid").gameObject.AddComponent<UIGrid>();
		store.transform.Find("Cats/MCRoot/MCValue").gameObject.AddComponent<UILabel>();
		// Takes the UI root, so it fits Open's extra callback before the UI wakes.
		At(ui, "Camera/Store", typeof(UIInAppStore)).GetComponent<UIInAppStore>().prefabStore = store;
	}

	// The message box's body while it is up, else null.
	protected static string Box()
	{
		// Null when the message box path is not present.
		GameObject b = GameObject.Find("UIMessageBoxContainer/MessageBox/Body");
		return b == null ? null : b.GetComponent<UILabel>().text;
	}

	protected GameObject Panel { get { return H.hangarPanel; } }

	// A main button wired as in the scene: a UIButtonMessage to the hangar script.
	protected void Press(string function)
	{
		// Builds or reuses a button under the panel's Buttons, named after the message and aimed
		// at the hangar script, then clicks it and waits 0.6 seconds.
		GameObject b = At(Panel, "Buttons/" + function, typeof(UIButtonMessage));
		var m = b.GetComponent<UIButtonMessage>(); m.target = H.gameObject; m.functionName = function;
		SceneKit.Click(b);
		SceneKit.Seconds(0.6f);
	}

	// The listed item whose listener carries the inventory index.
	protected static GameObject Listed(GameObject table, int index)
	{
		// Matches on the SItemData index carried by each listener, inactive rows included; First
		// throws when none matches.
		return table.GetComponentsInChildren<UIEventListener>(true).First(l => ((SItemData)l.parameter).index == index).gameObject;
	}

	protected void Select(GameObject item) { SceneKit.Click(item); SceneKit.Seconds(0.6f); }
	/// <summary>
	/// n picks PreviewRoot/Button1 or Button2; only one frame passes after the click.
	/// </summary>
	protected void Button(int n) { SceneKit.Click(Panel.transform.Find("PreviewRoot/Button" + n).gameObject); SceneKit.Frames(1); }

	protected static GameObject Item(GameObject table, string name)
	{
		// Returns the row, the parent of the Name label whose text matches; throws when no label
		// matches.
		return table.GetComponentsInChildren<UILabel>(true).First(l => l.name == "Name" && l.text == name).transform.parent.gameObject;
	}
}

public class HangarTests : HangarTest
{
	[Fact]
	public void EnteringBuildsBothMachinesFromTheSaveAndFillsBalancesAndDashboard()
	{
		// Balances are changed after Load so that Open shows them.
		SaveData.Instance.Load();
		SaveData.Instance.Cash = 12; SaveData.Instance.Gold = 3456; SaveData.Instance.Points = 78;
		Open();
		Assert.Empty(EngineHost.Exceptions);
		foreach (string m in new[] { "MACHINE:0", "MACHINE:1" })
		{
			Transform mach = H.machineRoot.transform.Find(m);
			Assert.Equal("strike_l(Clone)", mach.Find("low").GetChild(0).name);
			Transform high = mach.Find("high").GetChild(0);
			Assert.Equal("strike_h(Clone)", high.name);
			Assert.NotNull(MwUtil.FindChildRecursive(high.Find("WA_01"), "MG_M01(Clone)"));
			Assert.NotNull(MwUtil.FindChildRecursive(high.Find("WA_02"), "MG_M01(Clone)"));
		}
		// 3456 is shown with a thousands separator as 3,456.
		Assert.Equal(new[] { "12", "3,456", "78" }, new[] { "CurrentCash", "CurrentGold", "CurrentPoints" }.Select(n => Text(n + "/Label")));
		Assert.Equal("200", Text("DashboardRoot/Value/AP"));
		Assert.Equal("7", Text("DashboardRoot/Value/Speed"));
		Assert.Equal("2", Text("DashboardRoot/Value/Weapon"));
		Assert.Equal("40", Text("DashboardRoot/Value/Dexterity"));
		// Two lines: 370, then 500.
		Assert.Equal("370  \n500", Text("DashboardRoot/Value/Loadage"));
		Assert.Equal("STRIKER", Text("ChangeMachRoot/MachineName"));
	}

	[Fact]
	public void SwitchingMachineSavesAndARenameSurvivesSaveAndLoad()
	{
		SaveData.Instance.Load();
		Open();
		Press("OnChangeCurMach");
		Assert.Equal("PHANTOM", Text("ChangeMachRoot/MachineName"));
		Assert.Equal("WINGMAN", Text("ChangeMachRoot/Description"));
		// Reloading proves the switch was saved: machine index 1, and the change-machine hint
		// cleared.
		SaveData.Instance.Load();
		Assert.Equal(1, SaveData.Instance.CurMachineIndex);
		Assert.False(SaveData.Instance.NeedTeachChangeMachine);
		// The rename goes in as a message carrying its argument; Save then Load confirms that
		// machine 1 alone changed.
		H.gameObject.SendMessage("OnSubmitChangeMachName", "ACE");
		SaveData.Instance.Save();
		SaveData.Instance.Load();
		Assert.Equal(new[] { "STRIKER", "ACE" }, new[] { 0, 1 }.Select(i => SaveData.Instance.GetMachineByIndex(i).name));
	}

	/// <summary>
	/// Holds escape for one frame, releases it, then waits a second.
	/// </summary>
	void Escape() { EngineHost.SetKey("escape", true); SceneKit.Frames(1); EngineHost.SetKey("escape", false); SceneKit.Seconds(1f); }

	[Fact]
	public void DeployWithBothMachinesReadySavesAndGoesToTheMapSelect()
	{
		SaveData.Instance.Load();
		Open();
		// Gold is changed after Open, so reading 999 after the reload shows that deploy saved.
		SaveData.Instance.Gold = 999;
		Press("OnClickDeploy");
		SceneKit.Seconds(1f);
		Assert.Equal("mapselect", Application.loadedLevelName);
		SaveData.Instance.Load();
		Assert.Equal(999, SaveData.Instance.Gold);
	}

	[Fact]
	public void DeployWithAPartMissingNamesWhatIsMissingAndStays()
	{
		SaveData.Instance.Load();
		// Clearing machine 1's FCS leaves it unready, so deploy shows a two-line box naming the
		// FCS and the scene stays.
		SaveData.Instance.GetMachineByIndex(1).fcsIndex = -1;
		Open();
		Press("OnClickDeploy");
		Assert.Equal("MSG_NOT_READY_TO_DEPLOY_BODY\nMSG_ERROR_NOT_READY_FCS", Box());
		SceneKit.Seconds(1f);
		Assert.Equal("hangar", Application.loadedLevelName);
	}

	[Fact]
	public void BackClosesAnOpenPanelFirstThenSavesAndGoesToMain()
	{
		SaveData.Instance.Load();
		Open();
		Press("OnClickShop");
		// The first escape only closes the open shop; the second, after Points changes, saves and
		// leaves for main.
		Escape();
		Assert.Equal(0f, C<UIPanelAlphaEx>(Panel, "ShopRoot").alpha);
		Assert.Equal("hangar", Application.loadedLevelName);
		SaveData.Instance.Points = 5;
		Escape();
		Assert.Equal("main", Application.loadedLevelName);
		SaveData.Instance.Load();
		Assert.Equal(5, SaveData.Instance.Points);
	}

	float Hint(string path) { return C<UIPanelAlphaEx>(UI, path).alpha; }

	[Fact]
	public void ResearchAndChangeMachineHintsFollowTheSave()
	{
		SaveData.Instance.Load();
		SaveData.Instance.Points = 200;
		// Waits three seconds instead of one; with 200 points, the research and change-machine
		// hints show and the exchange hint does not.
		Open(null, 3f);
		Assert.Equal(1f, Hint("TutorialRoot/TeachResearch"));
		Assert.Equal(1f, Hint("Camera/Panel/ChangeMachRoot/TeachChangeTargetMech"));
		Assert.Equal(0f, Hint("TutorialRoot/TeachExchangeCredits"));
	}

	[Fact]
	public void ExchangeHintComesAfterADayWithoutMc()
	{
		SaveData.Instance.Load();
		SaveData.Instance.NeedTeachChangeMachine = false;
		// Two days since the last play, with the change-machine hint cleared, shows only the
		// exchange hint and counts it once.
		SaveData.Instance.LastPlayTime = DateTime.Now.AddDays(-2);
		Open(null, 3f);
		Assert.Equal(1f, Hint("TutorialRoot/TeachExchangeCredits"));
		Assert.Equal(0f, Hint("TutorialRoot/TeachResearch"));
		Assert.Equal(0f, Hint("Camera/Panel/ChangeMachRoot/TeachChangeTargetMech"));
		Assert.Equal(1, SaveData.Instance.TeachExchangeCreditsCount);
	}
}
