/*
 * Drives the hangar's research tree panel. Each test reloads the save, sets balances, opens the
 * hangar and presses the research button. It then selects tree nodes, presses the info panel's
 * action button and answers the message box that appears. Results are checked on screen, in the
 * SaveData balances and inventory, and in ItemManager's shop list. The price prefix names the
 * currency: XP spends Points, G spends Gold and MC spends Cash.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ResearchTests : HangarTest
{
	/// <summary>
	/// The tree root is looked up on every access, so it always belongs to the panel that is open
	/// now. If the path is wrong, Find returns null and reading gameObject throws.
	/// </summary>
	GameObject Tree { get { return Panel.transform.Find("ResearchRoot/ResearchTreePanel/ResearchTreeRoot").gameObject; } }
	string Cost(string node) { return C<UILabel>(Item(Tree, node), "Cost").text; }
	string Info(string path) { return Text("ResearchInfoRoot/" + path); }

	/// <summary>
	/// The balances are set after Load, so the panel opens with exactly these amounts. extra is
	/// passed unchanged to Open.
	/// </summary>
	void OpenResearch(int points, int gold = 300, int cash = 0, System.Action<GameObject> extra = null)
	{
		SaveData.Instance.Load();
		SaveData.Instance.Points = points; SaveData.Instance.Gold = gold; SaveData.Instance.Cash = cash;
		Open(extra);
		Press("OnClickResearch");
	}

	void Node(string name) { Select(Item(Tree, name)); }
	/// <summary>
	/// This button reads DEVELOP or BUY, depending on the node. One frame is stepped so that the
	/// message box it raises is on screen before Box reads it.
	/// </summary>
	void Act() { SceneKit.Click(Panel.transform.Find("ResearchInfoRoot/Button").gameObject); SceneKit.Frames(1); }

	[Fact]
	public void LaysOutTheTreeDevelopsForXpThenBuysForGold()
	{
		OpenResearch(1000, 1000);
		Assert.Equal(39, Tree.transform.childCount);
		Assert.True(Item(Tree, "MG M01").transform.localPosition.x > Item(Tree, "Strike").transform.localPosition.x);
		Assert.Equal(new[] { "G 400", "XP 300", "MC 150" }, new[] { "Strike", "Shotgun SH01", "Cheyenne Prototype" }.Select(Cost));

		Node("Shotgun SH01");
		Assert.Equal(new[] { "Shotgun SH01", "DEVELOP", "XP", "300" }, new[] { "Name", "Button/Label", "CostDescRoot/CostLabel", "CostDescRoot/CostValue" }.Select(Info));
		Act();
		Assert.Equal("MSG_RESEARCH_BODY", Box());
		SceneKit.Answer(true);
		// 1000 points minus the 300 XP development cost.
		Assert.Equal(700, SaveData.Instance.Points);
		// Once the node is developed, it shows its gold purchase price and the button becomes BUY.
		Assert.Equal("G 400", Cost("Shotgun SH01"));
		Assert.Equal(new[] { "BUY", "GOLD", "400" }, new[] { "Button/Label", "CostDescRoot/CostLabel", "CostDescRoot/CostValue" }.Select(Info));
		Assert.Equal("700", Text("CurrentPoints/Label"));

		Act();
		Assert.Equal("MSG_BUY_GOLD_ITEM_BODY", Box());
		SceneKit.Answer(true);
		// Reloading shows the purchase was saved. Gold is 1000 - 400 = 600, points are untouched,
		// and there is exactly one weapon part with index 3.
		SaveData.Instance.Load();
		Assert.Equal(700, SaveData.Instance.Points);
		Assert.Equal(600, SaveData.Instance.Gold);
		Assert.True(ItemManager.Instance.IsItemInShopList(SItemData.PART_TYPE.WEAPON, 3));
		Assert.Single(SaveData.Instance.GetInventory<WeaponPartInfo>().Values, d => d.index == 3);
	}

	[Fact]
	public void DevelopNeedsTheParentAndEnoughXpAndBuyEnoughGold()
	{
		// 299 is one point short of the 300 XP Shotgun cost. 100 gold is too little for MG M01.
		OpenResearch(299, 100);
		Node("Strike 2");
		Act();
		Assert.Equal("MSG_RESEARCH_PREREQUISITE_BODY", Box());
		SceneKit.Answer(true);
		Node("Shotgun SH01");
		Act();
		Assert.Equal("MSG_NOT_ENOUGH_XP_BODY", Box());
		SceneKit.Answer(false);
		Node("MG M01");
		Act();
		Assert.Equal("MSG_NOT_ENOUGH_GOLD_BODY", Box());
		SceneKit.Answer(true);
		// None of the three refusals changed a balance or added the weapon.
		Assert.Equal(new[] { 299, 100 }, new[] { SaveData.Instance.Points, SaveData.Instance.Gold });
		Assert.False(ItemManager.Instance.IsItemInShopList(SItemData.PART_TYPE.WEAPON, 3));
	}

	[Fact]
	public void DevelopForMcOffersTheStoreWhenShortThenTakesCashAndAddsThePartsToShopAndInventory()
	{
		// 149 cash is one short of the 150 MC cost.
		OpenResearch(0, 300, 149, AddStore);
		Node("Cheyenne Prototype");
		Assert.Equal(new[] { "DEVELOP", "MC", "150" }, new[] { "Button/Label", "CostDescRoot/CostLabel", "CostDescRoot/CostValue" }.Select(Info));
		Act();
		Assert.Equal("MSG_NOT_ENOUGH_MC_BODY", Box());
		// Accepting the shortage message opens the store, whose grid holds 7 entries.
		SceneKit.Answer(true);
		Assert.Equal(7, MwUtil.FindChildRecursive(UI.transform, "StoreGrid").childCount);
		// Cash is raised directly and the same node is acted on again, so 200 - 150 leaves 50.
		SaveData.Instance.Cash = 200;
		Act();
		Assert.Equal("MSG_BUY_MC_ITEM_BODY", Box());
		SceneKit.Answer(true);
		SaveData.Instance.Load();
		Assert.Equal(50, SaveData.Instance.Cash);
		// A single MC node yields both an upper and a lower part with index 50.
		Assert.True(ItemManager.Instance.IsItemInShopList(SItemData.PART_TYPE.UPPER, 50));
		Assert.Single(SaveData.Instance.GetInventory<HighPartInfo>().Values, d => d.index == 50);
		Assert.Single(SaveData.Instance.GetInventory<LowPartInfo>().Values, d => d.index == 50);
	}

	[Fact]
	public void BodyPreviewShowsUpperPlusLowerApAndTheirFigures()
	{
		OpenResearch(0);
		Node("Strike 2");
		// The first figure is upper AP plus lower AP: 115 + 150 = 265, the Strike2 Chassis and
		// Strike2 Legs values from the shop tests. Then 2 and 130 come from the upper part, and
		// 7.5, 40 and 650 from the lower part.
		Assert.Equal(new[] { "265", "2", "130", "7.5", "40", "650" }, Enumerable.Range(1, 6).Select(i => Info("PreviewDescRoot/DescLabel" + i)));
		Transform model = GameObject.Find("/PreviewRoot/researchPreview").transform;
		Assert.Equal("strike2_h(Clone)", model.Find("high").GetChild(0).name);
		Assert.Equal("strike2_l(Clone)", model.Find("low").GetChild(0).name);
	}

	[Fact]
	public void DevelopedStateComesBackFromTheSavedShopListAndMcNodesDoNotCount()
	{
		SaveData.Instance.Load();
		// For each node with no cash cost, taken depth first, all of its items are added to the
		// shop list.
		var nodes = ItemManager.Instance.ResearchTree.Root.GetEnumerable(System.Collections.Generic.TreeTraversalType.DepthFirst,
			System.Collections.Generic.TreeTraversalDirection.TopDown).Select(n => (ResearchTreeItem)n.Value).Where(n => n.Cash == 0).ToList();
		foreach (var n in nodes) foreach (var d in n.Items) ItemManager.Instance.AddItemToShopList(d.type, d.index);
		// This stays false until a save and reload. After that round trip, all parts count as
		// developed, giving 36, even though the MC nodes were skipped.
		Assert.False(ItemManager.Instance.IsDevelopedAllParts());
		SaveData.Instance.Save();
		SaveData.Instance.Load();
		Assert.True(ItemManager.Instance.IsDevelopedAllParts());
		Assert.Equal(36, ItemManager.Instance.GetDevelopedPartsCount());
	}
}
