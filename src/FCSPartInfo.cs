/*
 * Adds three fire-control values to the common part data passed to BasePartInfo.
 */
using System;

[Serializable]
public class FCSPartInfo : BasePartInfo
{
	/// <summary>
	/// The constructor overwrites these initial values with its arguments.
	/// </summary>
	public float searchRange = 100f;
	public float aimingRange = 200f;
	public float hudSize = 0.5f;

	public FCSPartInfo(string name, int weight, int price, float searchRange, float aimingRange, float hudSize, string previewPrefabName, string imageName, string description = "")
        : base(name, weight, price, previewPrefabName, imageName, description)
    {
		this.searchRange = searchRange;
		this.aimingRange = aimingRange;
		this.hudSize = hudSize;
    }
}
