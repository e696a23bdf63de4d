using System.IO;
using System.Text;
using Xunit;

public class ProfileTests : GameTest
{
	string Save0 { get { return Path.Combine(DataPath, "save0"); } }

	static void Campaign()
	{
		CommonData.Instance.StageMode = CommonData.STAGE_TYPE.CAMPAIGN;
		SaveData.Instance.Load();
	}

	// The first load gives the defaults and writes an encrypted save0; what the player earns loads back.
	[Fact]
	public void FirstLoadWritesEncryptedDefaultsAndProgressLoadsBack()
	{
		Campaign();
		SaveData data = SaveData.Instance;
		Assert.Equal(300, data.Gold);
		Assert.Equal(new[] { "STRIKER", "PHANTOM" }, new[] { data.GetMachineByIndex(0).name, data.GetMachineByIndex(1).name });
		Assert.Equal(0, data.CurMachineIndex);
		Assert.Equal(SaveData.ITEM_ERROR_CODE.SUCCESS, data.CheckReadyToDeploy(data.CurMachine));
		byte[] file = File.ReadAllBytes(Save0);
		Assert.DoesNotContain(CommonData.NEW_HEADER, Encoding.UTF8.GetString(file));
		Assert.Equal(CommonData.NEW_HEADER, Encoding.UTF8.GetString(CommonData.Instance.Decrypt(file), 1, 5));

		data.Gold = 1234;
		data.AddCash(56);
		data.Points = 78;
		ItemManager.Instance.AddItemToShopList<UtilPartInfo>(30);
		int util = data.AddItemToInventory<UtilPartInfo>(30);
		Assert.Equal(SaveData.ITEM_ERROR_CODE.SUCCESS, data.MountItem(util));
		int spare = data.AddItemToInventory<LowPartInfo>(1);
		data.SetStageRank(3, "A", 2);
		data.SetInfinityScore(1, 4500);
		for (int i = 0; i < 50; i++) Assert.False(data.IncreaseDestroyCount()); // signed out: no achievement goes through
		data.Save();
		data.Gold = 0;
		data.Load();

		Assert.Equal(1234, data.Gold);
		Assert.Equal(56, data.Cash);
		Assert.Equal(78, data.Points);
		Assert.Equal(50, data.DestroyCount);
		Assert.Equal(new[] { util }, data.CurMachine.listUtilIndices);
		Assert.True(data.GetItemDataByInventoryIndex(spare, out SItemData item));
		Assert.Equal(SItemData.PART_TYPE.LOWER, item.type);
		Assert.False(data.IsInUse(spare));
		Assert.True(ItemManager.Instance.IsItemInShopList<UtilPartInfo>(30));
		Assert.Equal("A", data.GetStageRank(3, 2));
		Assert.Equal("", data.GetStageRank(3, 1));
		Assert.Equal(4500, data.GetInfinityScore(1));
	}

	// A save0 whose header does not decrypt, one from a newer version, or one cut short gives the defaults again.
	[Fact]
	public void DamagedOrNewerSaveFallsBackToDefaults()
	{
		Campaign();
		SaveData.Instance.Gold = 5000;
		SaveData.Instance.Save();
		byte[] file = File.ReadAllBytes(Save0);
		file[3] ^= 0xFF;
		File.WriteAllBytes(Save0, file);
		SaveData.Instance.Load();
		Assert.Equal(300, SaveData.Instance.Gold);
		Assert.Equal(2, SaveData.Instance.MachineCount);

		// A save of the given version that ends after its 5000 gold.
		void LoadsDefaults(int version)
		{
			var ms = new MemoryStream();
			var bw = new BinaryWriter(ms);
			bw.Write(CommonData.NEW_HEADER);
			bw.Write(version);
			bw.Write(5000);
			File.WriteAllBytes(Save0, CommonData.Instance.Encrypt(ms.ToArray()));
			SaveData.Instance.Load();
			Assert.Equal(300, SaveData.Instance.Gold);
			Assert.Equal(2, SaveData.Instance.MachineCount);
		}
		LoadsDefaults(0x8001);

		// Cut short: the data ends after the gold, or the encrypted file in its middle.
		LoadsDefaults(1);
		file = File.ReadAllBytes(Save0);
		File.WriteAllBytes(Save0, file[..(file.Length / 2 + 3)]);
		SaveData.Instance.Load();
		Assert.Equal(2, SaveData.Instance.MachineCount);
	}

	// The best rank stays, per difficulty; a level out of 1-3 means the current difficulty; an unknown grade is not kept.
	[Fact]
	public void StageRankKeepsTheBestPerDifficulty()
	{
		Campaign();
		SaveData d = SaveData.Instance;
		d.SetStageRank(5, "B", 1);
		d.SetStageRank(5, "D", 1);
		Assert.Equal("B", d.GetStageRank(5, 1));
		d.SetStageRank(5, "S", 1);
		Assert.Equal("S", d.GetStageRank(5, 1));
		Assert.False(d.IsClearedStage(5, 3));
		d.CurDifficultyLevel = 3;
		d.SetStageRank(7, "C", 9);
		Assert.Equal("C", d.GetStageRank(7, 3));
		Assert.Equal(7, d.GetMaxClearedStage());
		Assert.True(d.IsClearedStageInAllDiffLevels(5));
		d.SetStageRank(8, "X", 1);
		Assert.False(d.IsClearedStage(8, 1));
	}
}
