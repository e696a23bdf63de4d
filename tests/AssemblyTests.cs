/*
 * Drives the hangar's assembly panel against the saved game. Each test loads SaveData, opens the
 * panel and presses its assembly button. It then selects inventory rows, presses the preview
 * buttons and answers message boxes. It checks the machines' part indices, the rows' in-use
 * labels, the dashboard texts and the models under MACHINE:0 and MACHINE:1. Own registers an item
 * in the shop list and then in the inventory, and returns the inventory index that selects its
 * row. Mount switches category, waits 0.6 s, selects the row and presses the first button.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AssemblyTests : HangarTest
{
	GameObject Table { get { return Panel.transform.Find("InventoryRoot/Inventory/InvenTable").gameObject; } }
	/// <summary>
	/// The first UIInventory among the panel's children is used, counting inactive ones too.
	/// </summary>
	GameObject Inv { get { return Panel.GetComponentsInChildren<UIInventory>(true)[0].gameObject; } }
	/// <summary>
	/// The machine name on the row at this inventory index; an empty string means no machine holds
	/// the item.
	/// </summary>
	string InUse(int index) { return C<UILabel>(Listed(Table, index), "InUse").text; }
	static SMachine M(int i) { return SaveData.Instance.GetMachineByIndex(i); }

	void OpenAssembly()
	{
		Open();
		Press("OnClickAssembly");
	}

	[Fact]
	public void ListsOwnersMountsFromTheOtherMachineUnmountsBySlotAndSellsForATenth()
	{
		SaveData.Instance.Load();
		OpenAssembly();
		// Rows 0 and 6 hold parts of machine 0 (STRIKER) and machine 1 (PHANTOM).
		Assert.Equal(new[] { "STRIKER", "PHANTOM" }, new[] { 0, 6 }.Select(InUse));
		Inv.SendMessage("OnClickWeaponPart");
		// Clicking the first weapon slot unmounts it: machine 0's first weapon index becomes -1
		// and row 2 is no longer in use.
		Inv.SendMessage("OnClickWeaponSlot1");
		Assert.Equal(-1, M(0).arrWeaponIndices[0]);
		Assert.Equal("", InUse(2));
		Transform wa1 = H.machineRoot.transform.Find("MACHINE:0/high").GetChild(0).Find("WA_01");
		// Destroyed objects go at the end of the frame, so a frame passes before checking that
		// WA_01 is empty.
		SceneKit.Frames(1);
		Assert.Equal(0, wa1.childCount);

		// Row 8 is mounted on machine 1. Mounting it asks first, then moves it to machine 0's
		// first weapon slot, leaves machine 1's slot at -1, and puts the gun model under WA_01.
		Select(Listed(Table, 8));
		Button(1);
		Assert.Equal("MSG_PART_IS_IN_USE_BODY", Box());
		SceneKit.Answer(true);
		Assert.Equal(8, M(0).arrWeaponIndices[0]);
		Assert.Equal(-1, M(1).arrWeaponIndices[0]);
		Assert.Equal("STRIKER", InUse(8));
		Assert.NotNull(MwUtil.FindChildRecursive(wa1, "MG_M01(Clone)"));

		int gold = SaveData.Instance.Gold;
		Select(Listed(Table, 2));
		Button(2);
		Assert.Equal("MSG_SELL_PART_BODY", Box());
		SceneKit.Answer(true);
		// Reloading checks what was saved, not just what is in memory.
		SaveData.Instance.Load();
		Assert.Equal(gold + 20, SaveData.Instance.Gold);
		Assert.False(SaveData.Instance.GetItemDataByInventoryIndex(2, out _));
		// Selling row 2, which is no longer in use, pays 20 gold and leaves the weapon mounted in
		// the previous step untouched.
		Assert.Equal(8, M(0).arrWeaponIndices[0]);
	}

	static int Own(SItemData.PART_TYPE t, int index)
	{
		// The item is registered in the shop list before it is added to the inventory.
		ItemManager.Instance.AddItemToShopList(t, index);
		return SaveData.Instance.AddItemToInventory(t, index);
	}

	void Mount(string category, int index)
	{
		Inv.SendMessage(category);
		SceneKit.Seconds(0.6f);
		Select(Listed(Table, index));
		Button(1);
	}

	[Fact]
	public void MountIsRefusedOverTheSupportWeightAndPastTheWeaponJoints()
	{
		SaveData.Instance.Load();
		// Upper part 12 must be refused as OVERWEIGHT and weapon 2 as TOO MANY WEAPONS. The
		// machine keeps upper part 1 and weapons 2 and 3 with three empty slots.
		int spider = Own(SItemData.PART_TYPE.UPPER, 12), cannon = Own(SItemData.PART_TYPE.WEAPON, 2);
		OpenAssembly();
		Mount("OnClickUpperPart", spider);
		Assert.Equal("OVERWEIGHT", Box());
		SceneKit.Answer(true);
		Mount("OnClickWeaponPart", cannon);
		Assert.Equal("TOO MANY WEAPONS", Box());
		SceneKit.Answer(true);
		Assert.Equal(1, M(0).upperPartIndex);
		Assert.Equal(new[] { 2, 3, -1, -1, -1 }, M(0).arrWeaponIndices);
	}

	[Fact]
	public void OneUtilPerTypeReplacedOnlyAfterAskingAndArmourRaisesTheAp()
	{
		SaveData.Instance.Load();
		// A lower part is mounted through SaveData before the panel opens, and the panel then
		// shows it. Three utils of different types mount without a box, giving AP 480.
		SaveData.Instance.MountItem(Own(SItemData.PART_TYPE.LOWER, 12));
		int jammer = Own(SItemData.PART_TYPE.UTIL, 1), holo = Own(SItemData.PART_TYPE.UTIL, 30), armor = Own(SItemData.PART_TYPE.UTIL, 20), shield = Own(SItemData.PART_TYPE.UTIL, 10);
		OpenAssembly();
		foreach (int u in new[] { jammer, holo, armor }) Mount("OnClickUtilPart", u);
		Assert.Null(Box());
		Assert.Equal(new[] { jammer, holo, armor }, M(0).listUtilIndices);
		Assert.Equal("480", Text("DashboardRoot/Value/AP"));
		Assert.Equal("550  \n950", Text("DashboardRoot/Value/Loadage"));

		// The shield shares the jammer's type, so it asks first. No keeps the jammer; asking again
		// and answering yes puts the shield in the jammer's place.
		Mount("OnClickUtilPart", shield);
		Assert.Equal("MSG_SAME_TYPE_UTIL_BODY", Box());
		SceneKit.Answer(false);
		Assert.Equal(jammer, M(0).listUtilIndices[0]);
		Button(1);
		SceneKit.Answer(true);
		SaveData.Instance.Load();
		Assert.Equal(new[] { shield, holo, armor }, M(0).listUtilIndices);
		Assert.Equal("STRIKER", InUse(shield));
		Assert.Equal("", InUse(jammer));

		// The selected mounted util offers UNMOUNT. After that button and a click on util slot 2,
		// only the shield remains, and AP falls from 480 to 400.
		Select(Listed(Table, holo));
		Assert.Equal("UNMOUNT", Text("PreviewRoot/Button1/Label"));
		Button(1);
		Inv.SendMessage("OnClickUtilSlot2");
		Assert.Equal(new[] { shield }, M(0).listUtilIndices);
		Assert.Equal("", InUse(holo));
		Assert.Equal("", InUse(armor));
		Assert.Equal("400", Text("DashboardRoot/Value/AP"));
	}

	[Fact]
	public void UnmountingTheLegsStripsTheMachineMountingRebuildsItAndAPowerInUseHasNoButtons()
	{
		SaveData.Instance.Load();
		OpenAssembly();
		Transform mach = H.machineRoot.transform.Find("MACHINE:0");
		// Unmounting the legs in row 0 also clears the upper part, empties both model nodes, and
		// zeroes AP and loadage.
		Select(Listed(Table, 0));
		Button(1);
		SceneKit.Frames(1);
		Assert.Equal(-1, M(0).upperPartIndex);
		Assert.Equal(new[] { 0, 0 }, new[] { "low", "high" }.Select(n => mach.Find(n).childCount));
		Assert.Equal(new[] { "0", "0  \n0" }, new[] { "AP", "Loadage" }.Select(n => Text("DashboardRoot/Value/" + n)));
		// Mounting lower part 0 and then upper part 1 rebuilds both models and brings AP to 200.
		Mount("OnClickLowerPart", 0);
		Mount("OnClickUpperPart", 1);
		SceneKit.Frames(1);
		Assert.Equal("strike_l(Clone)", mach.Find("low").GetChild(0).name);
		Assert.Equal("strike_h(Clone)", mach.Find("high").GetChild(0).name);
		Assert.Equal("200", Text("DashboardRoot/Value/AP"));
		Inv.SendMessage("OnClickPowerPart");
		SceneKit.Seconds(0.6f);
		Select(Listed(Table, 10));
		// For the in-use power part in row 10, both preview buttons sit at local y -10000.
		Assert.Equal(new[] { -10000f, -10000f }, new[] { 1, 2 }.Select(n => Panel.transform.Find("PreviewRoot/Button" + n).localPosition.y));
	}

	[Fact]
	public void ABodyTakenFromTheOtherMachineCarriesTheWeaponsOverAndStripsItThere()
	{
		SaveData.Instance.Load();
		OpenAssembly();
		Inv.SendMessage("OnClickUpperPart");
		SceneKit.Seconds(0.6f);
		// Row 7 is machine 1's body. Taking it brings its two weapons onto machine 0, empties
		// machine 1's upper node, and clears the in-use label of row 1, the body it replaced.
		Select(Listed(Table, 7));
		Button(1);
		SceneKit.Answer(true);
		SceneKit.Frames(1);
		Assert.Equal(7, M(0).upperPartIndex);
		Assert.Equal(new[] { -1, -1 }, new[] { M(1).upperPartIndex, M(1).arrWeaponIndices[0] });
		Assert.Equal(0, H.machineRoot.transform.Find("MACHINE:1/high").childCount);
		Transform high = H.machineRoot.transform.Find("MACHINE:0/high");
		Assert.Equal(1, high.childCount);
		Assert.Equal(2, high.GetComponentsInChildren<BaseWeapon>(true).Length);
		Assert.Equal(new[] { "STRIKER", "" }, new[] { 7, 1 }.Select(InUse));
	}
}
