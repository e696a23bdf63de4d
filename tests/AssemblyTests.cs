using System.Linq;
using UnityEngine;
using Xunit;

public class AssemblyTests : HangarTest
{
	GameObject Table { get { return Panel.transform.Find("InventoryRoot/Inventory/InvenTable").gameObject; } }
	GameObject Inv { get { return Panel.GetComponentsInChildren<UIInventory>(true)[0].gameObject; } }
	string InUse(int index) { return C<UILabel>(Listed(Table, index), "InUse").text; }
	static SMachine M(int i) { return SaveData.Instance.GetMachineByIndex(i); }

	void OpenAssembly()
	{
		Row("GUI/TableItems/InvenItem", "Name", "InUse");
		Open();
		Press("OnClickAssembly");
	}

	[Fact]
	public void ListsOwnersMountsFromTheOtherMachineUnmountsBySlotAndSellsForATenth()
	{
		SaveData.Instance.Load();
		OpenAssembly();
		Assert.Equal(new[] { "STRIKER", "PHANTOM" }, new[] { 0, 6 }.Select(InUse));
		Inv.SendMessage("OnClickWeaponPart");
		Inv.SendMessage("OnClickWeaponSlot1");
		Assert.Equal(-1, M(0).arrWeaponIndices[0]);
		Assert.Equal("", InUse(2));
		Transform wa1 = H.machineRoot.transform.Find("MACHINE:0/high").GetChild(0).Find("WA_01");
		SceneKit.Frames(1);
		Assert.Equal(0, wa1.childCount);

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
		SaveData.Instance.Load();
		Assert.Equal(gold + 20, SaveData.Instance.Gold);
		Assert.False(SaveData.Instance.GetItemDataByInventoryIndex(2, out _));
		Assert.Equal(8, M(0).arrWeaponIndices[0]);
	}
}
