using System;

[Serializable]
public class WeaponPartInfo : BasePartInfo
{
	public string prefabName;		// loaded as parts/weapon/<prefabName>; its BaseWeapon holds the weapon's figures

	public WeaponPartInfo(string name, int weight, int price, string prefabName, string imageName, string description = "")
		: base(name, weight, price, string.Empty, imageName, description)
	{
		this.prefabName = prefabName;
	}
}
