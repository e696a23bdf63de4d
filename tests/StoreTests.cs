using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : HangarTest
{
	GameObject Menu { get { return UI.transform.Find("Camera/Exchange").GetChild(0).gameObject; } }
	void Tap(string name) { SceneKit.Click(MwUtil.FindChildRecursive(Menu.transform, name).gameObject); SceneKit.Frames(1); }
	string Value(string name) { return C<UILabel>(Menu, name).text; }

	void OpenExchange(int cash)
	{
		SaveData.Instance.Load();
		SaveData.Instance.Cash = cash;
		GameObject menu = SceneKit.Prefab("ExchangeMenu", "ValueMC", "ValueMC4Exc", "ValueGold", "ValueXP", "Description",
			"BtnClose", "BtnGoldExchange", "BtnXPExchange", "BtnBuyMC", "BtnMCReset", "BtnMCUnit", "BtnMCUnit5x", "BtnMCUnit10x");
		menu.AddComponent<UIPanelAlphaEx>();
		foreach (Transform t in menu.transform) t.gameObject.AddComponent<UILabel>();
		Open(ui => At(ui, "Camera/Exchange", typeof(UIExchangeCash)).GetComponent<UIExchangeCash>().prefabExchangeCash = menu);
		Press("OnClickExchangeCash");
	}

	[Fact]
	public void ExchangeTurnsMcIntoGoldAtItsRateAfterAskingAndSaves()
	{
		OpenExchange(100);
		Tap("BtnMCUnit5x");
		Assert.Equal(new[] { "50", "50", "1,000", "500" }, new[] { "ValueMC", "ValueMC4Exc", "ValueGold", "ValueXP" }.Select(Value));
		Tap("BtnGoldExchange");
		Assert.Equal("MSG_EXCHANGE_GOLD_BODY", Box());
		SceneKit.Answer(true);
		Assert.Equal("1,300", Text("CurrentGold/Label"));
		SaveData.Instance.Load();
		Assert.Equal(50, SaveData.Instance.Cash);
		Assert.Equal(1300, SaveData.Instance.Gold);
	}

	[Fact]
	public void ExchangeForXpAtItsRateAndNothingWithTooLittleMc()
	{
		OpenExchange(15);
		Tap("BtnMCUnit5x");
		Tap("BtnXPExchange");
		Assert.Null(Box());
		Tap("BtnMCUnit");
		Assert.Equal(new[] { "5", "10", "200", "100" }, new[] { "ValueMC", "ValueMC4Exc", "ValueGold", "ValueXP" }.Select(Value));
		Tap("BtnXPExchange");
		Assert.Equal("MSG_EXCHANGE_XP_BODY", Box());
		SceneKit.Answer(true);
		SaveData.Instance.Load();
		Assert.Equal(new[] { 5, 100, 300 }, new[] { SaveData.Instance.Cash, SaveData.Instance.Points, SaveData.Instance.Gold });
	}

	[Fact]
	public void StoreListsTheShippedMcPacksAndAnUnpaidPurchaseCreditsNothing()
	{
		SaveData.Instance.Load();
		SaveData.Instance.Cash = 7;
		Open(AddStore);
		Press("OnClickOpenStore");
		Transform grid = MwUtil.FindChildRecursive(UI.transform, "StoreGrid");
		Assert.Equal("7", C<UILabel>(grid.parent.parent.gameObject, "Cats/MCRoot/MCValue").text);
		Assert.Equal(7, grid.childCount);
		GameObject pack = grid.Find("MC_000280").gameObject;
		Assert.Equal(new[] { "280 MC", "$4.99" }, new[] { "ProductName", "ProductPrice" }.Select(n => C<UILabel>(pack, n).text));
		Assert.Equal("icon_mc3", C<UISprite>(pack, "ProductImage").spriteName);

		SceneKit.Click(pack.transform.Find("BtnBuy").gameObject);
		Assert.Equal("MSG_WAITING_FOR_STORE_BODY", Box());
		SceneKit.Frames(2);
		Assert.Null(Box());
		Assert.Equal(7, SaveData.Instance.Cash);
		Assert.Equal("7", Text("CurrentCash/Label"));
	}
}
