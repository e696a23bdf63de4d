/*
 * Holds fixed lookup tables for leg parts and power parts keyed by integer ID, and builds
 * research-tree entries from loosely typed dictionaries. The two set classes fill their
 * dictionaries once in their constructors, so each new instance rebuilds the whole table.
 * ResearchTreeItem reads its name, parent, costs and item list from a parsed dictionary. It then
 * looks each item up through ItemManager to total the item prices into Gold, so ItemManager must
 * be able to resolve items when a research item is constructed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LowPartSet
{
	/// <summary>
	/// Keys are part IDs grouped by region: 1 and 10-12, 20-22, 30-32, 50, 60, the turret at 1005,
	/// and the speed legs at 2001 and 2012. Dictionary.Add throws ArgumentException on a repeated
	/// key, so a new entry needs an unused ID.
	/// </summary>
	public Dictionary<int, LowPartInfo> dataSet = new Dictionary<int, LowPartInfo>();
	public LowPartSet()
	{
		#region strike robot
		dataSet.Add (1, new LowPartInfo ("Strike Legs", 100, 200, 7.5f, 40.0f, 500, 100, false, "strike_l", "strike1_l"));
		dataSet.Add (10, new LowPartInfo ("Strike2 Legs", 250, 600, 7.5f, 40.0f, 650, 150, false, "strike2_l", "strike2_l"));
		dataSet.Add (11, new LowPartInfo ("Strike Custom Legs", 250, 1000, 7.8f, 40.0f, 730, 170, false, "strike_custom_l", "strikecustom_l"));
		dataSet.Add (12, new LowPartInfo ("Spider Legs", 250, 1400, 8.0f, 50.0f, 950, 300, false, "beetle_l", "spider_l"));
		#endregion

		#region blitz robot
		//blitz robot
		dataSet.Add (20, new LowPartInfo ("Blitz Legs", 150, 600, 7f, 30.0f, 700, 200, false, "blitz_l", "blitz_l"));
		dataSet.Add (21, new LowPartInfo ("HX32 Legs", 180, 1000, 7f, 35.0f, 840, 250, false, "hx32_l", "hx32_l"));
		dataSet.Add (22, new LowPartInfo ("HX35 Legs", 250, 1600, 7, 40.0f, 1100, 300, false, "hx35_l", "hx35_l"));
		#endregion

		#region impulse robot
		//impulse robot
		dataSet.Add (30,new LowPartInfo ("Impulse Legs",150,800, 6.5f, 30.0f,850,200,false,"impulse_l","impulse1_l"));
		dataSet.Add (31,new LowPartInfo ("Challenger Legs",200,1000, 6.0f, 30.0f,1000,300,false,"challenger_l","challenge_l"));
		dataSet.Add (32,new LowPartInfo ("Impulse2 Legs",250,1700, 6.5f, 30.0f,1400,400,false,"impulse2_l","impulse2_l"));

		#endregion

		#region cheyenne
		dataSet.Add(50, new LowPartInfo("Cheyenne Prototype Legs", 200, 1600, 7.3f, 50.0f, 1000, 220, false, "cash_robot1_l", "icon_cheyenne_proto_l"));
		#endregion

		#region rhino
		dataSet.Add(60, new LowPartInfo("Rhino Legs", 200, 2000, 6.0f, 40.0f, 1400, 420, false, "cash_robot2_l", "icon_rhino_l"));
		#endregion

		#region turret
		//cda turret
		dataSet.Add (1005,new LowPartInfo ("turret01_l",100,100,0.0f,0.0f,500,150,true,"turret01_l","turret01_l"));
		#endregion

		#region speed legs
		dataSet.Add (2001, new LowPartInfo ("striker spd_leg", 100, 200, 9.0f, 70.0f, 500, 100, false, "strike_spd_l", "strike1_l"));
		dataSet.Add (2012, new LowPartInfo ("beetle spd  leg", 250, 1400, 10.0f, 70.0f, 950, 300, false, "beetle_spd_l", "spider_l"));
		#endregion
	}
}
/// <summary>
/// Marked Serializable so Unity can show and store its public fields; the shared name, weight,
/// price, prefab, image and description values go to BasePartInfo.
/// </summary>
[System.Serializable]
public class PowerPartInfo : BasePartInfo
{
	public float boostPower = 100;
	public float boosterUsageThreshold = 20;
	public float boostRechargeTime = 5;

	public float weaponPower = 100;
	public float weaponRechargeTime = 5;

	/// <summary>
	/// The description defaults to "Power" when omitted, which is what the turret entry in PowerSet
	/// receives.
	/// </summary>
	public PowerPartInfo (string name, int weight, int price, float boostPower, float boosterUsageThreshold, float boostRechargeTime, float weaponPower, float weaponRechargeTime, string previewPrefabName, string imageName, string description = "Power")
		: base (name, weight, price, previewPrefabName, imageName, description)
	{
		this.boostPower = boostPower;
		this.boosterUsageThreshold = boosterUsageThreshold;
		this.boostRechargeTime = boostRechargeTime;

		this.weaponPower = weaponPower;
		this.weaponRechargeTime = weaponRechargeTime;
	}
}

public class PowerSet
{
	public Dictionary<int, PowerPartInfo> dataSet = new Dictionary<int, PowerPartInfo>();
	/// <summary>
	/// Three descriptions are read from Localization.instance while the table is built, so the
	/// localization instance must exist before a PowerSet is created, and the text is fixed at that
	/// moment.
	/// </summary>
	public PowerSet()
	{
		//power part
		dataSet.Add (1, new PowerPartInfo ("Gen Mk I", 100, 200, 30.0f, 20.0f, 5, 60, 5, "gen_mkI", "gen_mk1", Localization.instance.Get ("POWER_GEN_1")));
		dataSet.Add (2, new PowerPartInfo ("Gen Mk II", 120, 400, 35.0f, 20.0f, 5, 100, 5, "gen_mkII", "gen_mk2", Localization.instance.Get ("POWER_GEN_2")));
		dataSet.Add (3, new PowerPartInfo ("Gen Mk III", 140, 900, 40.0f, 20.0f, 5, 170, 5, "gen_mkIII", "gen_mk3", Localization.instance.Get ("POWER_GEN_3")));

		#region turret
		// This entry passes no description argument, so it keeps the default "Power".
		dataSet.Add (1000, new PowerPartInfo ("Turret power", 100, 0, 0.0f, 0.0f, 5, 100, 5, "test", "strike_h"));
		#endregion
	}

}

public class ResearchTreeItem
{
	/// <summary>
	/// The info object must be a Dictionary&lt;string, object&gt; with "parent" and "items" keys,
	/// or the indexer throws KeyNotFoundException. "desc-id", "points" and "cash" are optional and
	/// default to empty or 0. Points and cash must be boxed ints, or the cast throws
	/// InvalidCastException.
	/// </summary>
	public ResearchTreeItem(string name, object obj)
	{
		Name = name;
		IsDeveloped = false;

		Dictionary<string, object> info = obj as Dictionary<string, object>;
		ParentName = info["parent"] as string;
		DescriptionID = (info.ContainsKey("desc-id")) ? info["desc-id"] as string : string.Empty;
		Points = (info.ContainsKey("points")) ? (int)info["points"] : 0;
		Cash = (info.ContainsKey("cash")) ? (int)info["cash"] : 0;

		// "items" may be an object[] of item dictionaries or one dictionary on its own; both paths
		// drop entries that ParseItem returns as SItemData.none.
		object objectItems = info["items"];
		System.Type type = objectItems.GetType();
		if (type.IsArray)
		{
			object[] arrItems = objectItems as object[];
			foreach (object objItem in arrItems)
			{
				SItemData item = ParseItem(objItem);
				if (item != SItemData.none)
					mListItems.Add(item);
			}
		}
		else
		{
			SItemData item = ParseItem(objectItems);
			if (item != SItemData.none)
				mListItems.Add(item);
		}

		// Gold is the sum of the prices of the listed items that ItemManager resolves; items it
		// returns null for add nothing. For example, items priced 200 and 400 give Gold 600.
		Gold = 0;
		foreach (SItemData curItem in Items)
		{
			BasePartInfo tempPartInfo = ItemManager.Instance.GetItemByIndex(curItem.type, curItem.index);
			if (tempPartInfo != null)
				Gold += tempPartInfo.price;
		}
	}

	public string Name { get; private set; }
	public string ParentName { get; private set; }
	public string DescriptionID { get; private set; }
	public int Points { get; private set; }
	public int Cash { get; private set; }
	public int Gold { get; private set; }
	public bool IsDeveloped { get; set; }
	public List<SItemData> Items
	{ 
		get { return mListItems; }
	}

	private List<SItemData> mListItems = new List<SItemData>();

	/// <summary>
	/// Scans every key/value pair, and only int values whose key GetPartEnumByName recognises build
	/// an item. If several pairs qualify, each overwrites the last, so the final one enumerated
	/// wins. A dictionary with no qualifying pair yields SItemData.none.
	/// </summary>
	private SItemData ParseItem(object objItem)
	{
		SItemData item = SItemData.none;

		Dictionary<string, object> dicItem = objItem as Dictionary<string, object>;
		foreach (KeyValuePair<string, object> pair in dicItem)
		{
			if (pair.Value is int)
			{
				string name = pair.Key;
				int index = (int)pair.Value;
				var type = SItemData.GetPartEnumByName(name);
				if (type != SItemData.PART_TYPE.NONE)
					item = new SItemData(type, index);
			}
		}
		return item;
	}
}
