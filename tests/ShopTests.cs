/*
 * Exercises the hangar shop. OpenShop reloads the save, sets gold and adds lower part 10 to the
 * shop list before opening the hangar and pressing the shop button, so that part is offered. Tests
 * click an entry and wait 0.6 seconds for the preview to fill. They then read its figures and
 * deltas and buy through the preview's second button.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : HangarTest
{
	GameObject Table { get { return Panel.transform.Find("ShopRoot/Shop/ShopTable").gameObject; } }
	UIShop Shop { get { return Panel.GetComponentInChildren<UIShop>(); } }
	string Desc(string n) { return C<UILabel>(Panel, "PreviewRoot/PreviewDescRoot/" + n).text; }

	void OpenShop(int gold)
	{
		SaveData.Instance.Load();
		SaveData.Instance.Gold = gold;
		ItemManager.Instance.AddItemToShopList(SItemData.PART_TYPE.LOWER, 10);
		Open();
		Press("OnClickShop");
	}

	[Fact]
	public void ListsPreviewsWithDeltasAndBuysForGoldAfterAsking()
	{
		OpenShop(1000);
		Assert.Equal(new[] { "Strike Legs", "Strike2 Legs" }, Table.GetComponentsInChildren<UILabel>(true).Where(l => l.name == "Name").Select(l => l.text));
		// The price is 600 gold, so buying from 1000 leaves 400, and 500 is refused.
		Assert.Equal("G 600", C<UILabel>(Item(Table, "Strike2 Legs"), "Price").text);
		SceneKit.Click(Item(Table, "Strike2 Legs"));
		SceneKit.Seconds(0.6f);
		Assert.Equal("Strike2 Legs", Text("PreviewRoot/Name"));
		Assert.Equal(new[] { "150", "7.5", "40", "650" }, new[] { 1, 2, 3, 4 }.Select(i => Desc("DescLabel" + i)));
		// A delta label is blank where the figure does not change. The +50 AP delta is also shown
		// on the dashboard.
		Assert.Equal(new[] { "+50", "", "", "+150" }, new[] { 1, 2, 3, 4 }.Select(i => Desc("AdDescLabel" + i)));
		Assert.Equal("+50", Text("DashboardRoot/AdValue/AP"));

		SceneKit.Click(Panel.transform.Find("PreviewRoot/Button2").gameObject);
		Assert.Equal("MSG_BUY_GOLD_ITEM_BODY", Box());
		SceneKit.Answer(true);
		Assert.Equal(400, SaveData.Instance.Gold);
		// The gold label updates at once. A reload then confirms the saved gold and the single new
		// lower part.
		Assert.Equal("400", Text("CurrentGold/Label"));
		SaveData.Instance.Load();
		Assert.Equal(400, SaveData.Instance.Gold);
		Assert.Single(SaveData.Instance.GetInventory<LowPartInfo>().Values, d => d.index == 10);
	}

	[Fact]
	public void TooLittleGoldIsRefusedWithItsMessage()
	{
		OpenShop(500);
		SceneKit.Click(Item(Table, "Strike2 Legs"));
		SceneKit.Seconds(0.6f);
		SceneKit.Click(Panel.transform.Find("PreviewRoot/Button2").gameObject);
		Assert.Equal("MSG_NOT_ENOUGH_GOLD_BODY", Box());
		SceneKit.Answer(true);
		Assert.Equal(500, SaveData.Instance.Gold);
		Assert.DoesNotContain(SaveData.Instance.GetInventory<LowPartInfo>().Values, d => d.index == 10);
	}

	[Fact]
	public void UpperPreviewShowsApSlotsAndWeightDeltasWithMoreWeightInRed()
	{
		OpenShop(0);
		// This part is added after the panel opened. Switching to the upper tab makes it appear in
		// the list.
		ItemManager.Instance.AddItemToShopList(SItemData.PART_TYPE.UPPER, 10);
		Shop.gameObject.SendMessage("OnClickUpperPart");
		SceneKit.Seconds(0.6f);
		Assert.Equal(new[] { "Strike Chassis", "Strike2 Chassis" }, Table.GetComponentsInChildren<UILabel>(true).Where(l => l.name == "Name").Select(l => l.text));
		SceneKit.Click(Item(Table, "Strike2 Chassis"));
		SceneKit.Seconds(0.6f);
		Assert.Equal(new[] { "115", "2", "130" }, new[] { 1, 2, 3 }.Select(i => Desc("DescLabel" + i)));
		Assert.Equal(new[] { "+15", "", "+40" }, new[] { 1, 2, 3 }.Select(i => Desc("AdDescLabel" + i)));
		// The +40 weight delta is drawn in pure red.
		Assert.Equal(new Color(1f, 0f, 0f), C<UILabel>(Panel, "PreviewRoot/PreviewDescRoot/AdDescLabel3").color);
		Assert.Equal("+15", Text("DashboardRoot/AdValue/AP"));
	}
}
