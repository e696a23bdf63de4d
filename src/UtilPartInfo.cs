using System;

[Serializable]
public class UtilPartInfo : BasePartInfo
{
	// A machine mounts at most one util of each category.
	public enum CATEGORY
	{
		ADD_ARMOR,
		HOLOGRAM,
		JAMMER,
	}

	public CATEGORY type;
	public float info;			// ADD_ARMOR: AP bonus in percent; 0 for the others

	public string prefabName;	// loaded as parts/util/<prefabName>; its BaseUtilPart does the work

	public UtilPartInfo(string name, int weight, int price, CATEGORY type, float info, string prefabName, string previewPrefabName, string imageName, string description = "")
		: base(name, weight, price, previewPrefabName, imageName, description)
	{
		this.type = type;
		this.info = info;
		this.prefabName = prefabName;
	}
}
