using System.Linq;
using UnityEngine;
using Xunit;

public class ResearchTests : HangarTest
{
	GameObject Tree { get { return Panel.transform.Find("ResearchRoot/Research/ResearchTreePanel/ResearchTreeRoot").gameObject; } }
	string Cost(string node) { return C<UILabel>(Item(Tree, node), "Cost").text; }
	string Info(string path) { return Text("ResearchInfoRoot/" + path); }

	void OpenResearch(int points, int gold = 300, int cash = 0)
	{
		SaveData.Instance.Load();
		SaveData.Instance.Points = points; SaveData.Instance.Gold = gold; SaveData.Instance.Cash = cash;
		Row("GUI/TableItems/ResearchTreeItem", "Name", "Part", "Cost", "Desc");
		Open();
		Press("OnClickResearch");
	}

	void Node(string name) { Select(Item(Tree, name)); }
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
		Assert.Equal(700, SaveData.Instance.Points);
		Assert.Equal("G 400", Cost("Shotgun SH01"));
		Assert.Equal(new[] { "BUY", "GOLD", "400" }, new[] { "Button/Label", "CostDescRoot/CostLabel", "CostDescRoot/CostValue" }.Select(Info));
		Assert.Equal("700", Text("CurrentPoints/Label"));

		Act();
		Assert.Equal("MSG_BUY_GOLD_ITEM_BODY", Box());
		SceneKit.Answer(true);
		SaveData.Instance.Load();
		Assert.Equal(700, SaveData.Instance.Points);
		Assert.Equal(600, SaveData.Instance.Gold);
		Assert.True(ItemManager.Instance.IsItemInShopList(SItemData.PART_TYPE.WEAPON, 3));
		Assert.Single(SaveData.Instance.GetInventory<WeaponPartInfo>().Values, d => d.index == 3);
	}
}
