/*
 * Builds small scene setups for the in-game currency exchange and the MC store, drives them
 * through their UI, and checks the labels and the save data after each action. The exchange tests
 * make an ExchangeMenu prefab of labelled children, give it to a UIExchangeCash component, open
 * the exchange, then tap buttons and read the labels back. The purchase test reaches the store
 * kit's non-public static events by reflection and raises them with objects it builds itself. It
 * clears those events afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StoreTests : HangarTest
{
	/// <summary>
	/// The menu is read as the first child under Camera/Exchange, where the opened copy of the
	/// prefab is placed.
	/// </summary>
	GameObject Menu { get { return UI.transform.Find("Camera/Exchange").GetChild(0).gameObject; } }
	/// <summary>
	/// Each tap steps one frame so the menu has updated its labels before they are read.
	/// </summary>
	void Tap(string name) { SceneKit.Click(MwUtil.FindChildRecursive(Menu.transform, name).gameObject); SceneKit.Frames(1); }
	string Value(string name) { return C<UILabel>(Menu, name).text; }

	void OpenExchange(int cash)
	{
		// The save is loaded first so the cash set next replaces the loaded value instead of being
		// overwritten by it.
		SaveData.Instance.Load();
		SaveData.Instance.Cash = cash;
		GameObject menu = SceneKit.Prefab("ExchangeMenu", "ValueMC", "ValueMC4Exc", "ValueGold", "ValueXP", "Description",
			"BtnClose", "BtnGoldExchange", "BtnXPExchange", "BtnBuyMC", "BtnMCReset", "BtnMCUnit", "BtnMCUnit5x", "BtnMCUnit10x");
		menu.AddComponent<UIPanelAlphaEx>();
		// Every direct child gets a UILabel, the buttons included.
		foreach (Transform t in menu.transform) t.gameObject.AddComponent<UILabel>();
		Open(ui => At(ui, "Camera/Exchange", typeof(UIExchangeCash)).GetComponent<UIExchangeCash>().prefabExchangeCash = menu);
		Press("OnClickExchangeCash");
	}

	[Fact]
	public void ExchangeTurnsMcIntoGoldAtItsRateAfterAskingAndSaves()
	{
		OpenExchange(100);
		Tap("BtnMCUnit5x");
		// With 100 MC, the 5x button stages 50 MC and leaves 50. At 20 gold and 10 XP per MC, that
		// reads as 1,000 gold and 500 XP.
		Assert.Equal(new[] { "50", "50", "1,000", "500" }, new[] { "ValueMC", "ValueMC4Exc", "ValueGold", "ValueXP" }.Select(Value));
		Tap("BtnGoldExchange");
		Assert.Equal("MSG_EXCHANGE_GOLD_BODY", Box());
		SceneKit.Answer(true);
		// Gold starts at 300, so the accepted exchange gives 300 + 1,000 = 1,300. This shows both
		// on screen and in the reloaded save.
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
		// With only 15 MC the 5x step stages nothing, so the XP button asks no question.
		Assert.Null(Box());
		Tap("BtnMCUnit");
		// A single unit then stages 10 MC and leaves 5, which is worth 200 gold or 100 XP.
		Assert.Equal(new[] { "5", "10", "200", "100" }, new[] { "ValueMC", "ValueMC4Exc", "ValueGold", "ValueXP" }.Select(Value));
		Tap("BtnXPExchange");
		Assert.Equal("MSG_EXCHANGE_XP_BODY", Box());
		SceneKit.Answer(true);
		SaveData.Instance.Load();
		// Only the points move: cash 5, points 100, and gold still at its starting 300.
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
		// Two frames after the waiting box appears, the purchase ends unpaid: the box is gone and
		// the 7 MC are unchanged.
		SceneKit.Frames(2);
		Assert.Null(Box());
		Assert.Equal(7, SaveData.Instance.Cash);
		Assert.Equal("7", Text("CurrentCash/Label"));
	}

	// A store that answers, played by the test alone: the stand-in never raises its events.
	static FieldInfo Event(string name) { return typeof(MKStoreKit).GetField(name, BindingFlags.NonPublic | BindingFlags.Static); }
	/// <summary>
	/// Passing true lets Activator use a non-public parameterless constructor.
	/// </summary>
	static T Made<T>() { return (T)Activator.CreateInstance(typeof(T), true); }

	// The example keeps the products the store names and marks the one it reports bought, with its log.
	[Fact]
	public void PurchasesExampleMarksTheProductTheStoreReportsBought()
	{
		UILabel debug = SceneKit.Add<UILabel>("LabelDebug");
		SceneKit.Make("Example", typeof(InAppPurchasesExample));
		SceneKit.Frames(1);
		var pack = Made<MKStoreKit.Product>();
		var bought = Made<MKStoreKit.Purchase>();
		bought.productId = "pack1";
		bought.status = true;
		try
		{
			((Delegate)Event("productInfoEvent").GetValue(null)).DynamicInvoke(new Dictionary<string, MKStoreKit.Product> { { "pack1", pack } });
			((Delegate)Event("PurchaseEvent").GetValue(null)).DynamicInvoke(bought);
		}
		finally
		{
			Event("productInfoEvent").SetValue(null, null);
			Event("PurchaseEvent").SetValue(null, null);
		}
		Assert.Contains("ExampleMKStore PurchaseCompleted pack1 : True", EngineHost.Log);
		Assert.Equal("ExampleMKStore PurchaseCompleted pack1 : True", debug.text);
		Assert.True(pack.purchased);
	}
}
