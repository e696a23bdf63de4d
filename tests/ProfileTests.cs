using System.IO;
using Xunit;

public class ProfileTests : GameTest
{
	[Fact]
	public void FirstLoadGivesTheDefaultsAndWritesASaveThatLoadsBack()
	{
		SaveData.Instance.Load();
		Assert.Equal(300, SaveData.Instance.Gold);
		Assert.Equal(2, SaveData.Instance.MachineCount);
		Assert.True(File.Exists(Path.Combine(DataPath, "save0")));

		SaveData.Instance.Gold = 1234;
		SaveData.Instance.Save();
		SaveData.Instance.Load();
		Assert.Equal(1234, SaveData.Instance.Gold);
	}
}
