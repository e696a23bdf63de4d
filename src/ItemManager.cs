/*
 * Builds one flat catalogue of part definitions from six typed part sets, together with a shop
 * list of parts the player can currently buy and a research tree of unlockable parts. The
 * catalogue and shop list both key parts by a per-set index, so every lookup pairs the index with
 * a part type. The shop list is built from the catalogue when the instance is created.
 * InitResearchTree must run after the shop list is filled, because it marks a node developed when
 * one of its items is already in the shop. The instance is a lazily created singleton reached
 * through Instance.
 */
using System.Collections.Generic;
using UnityEngine;


public sealed class ItemManager
{
	/// <summary>
	/// The constructor is private, so the only instance is the one Nested creates. Field
	/// initializers run before this body, so the six sets and both lists already exist when Init
	/// reads them.
	/// </summary>
	private ItemManager()
	{
		Init();
	}

    /// <summary>
    /// Each set exposes a dataSet of index to part info; Init copies these entries into
    /// mPartInfoList.
    /// </summary>
    public HighPartSet highSet = new HighPartSet();
    public LowPartSet lowSet = new LowPartSet();
    public PowerSet powerSet = new PowerSet();
    public FCSSet fcsSet = new FCSSet();
    public WeaponPartSet weaponSet = new WeaponPartSet();
    public UtilPartSet utilSet = new UtilPartSet();

    /// <summary>
    /// A list of pairs rather than a dictionary, because the same index can occur in several sets;
    /// a pair is identified by its key together with the runtime type of its value.
    /// </summary>
    private List<KeyValuePair<int, BasePartInfo>> mPartInfoList = new List<KeyValuePair<int, BasePartInfo>>();

    /// <summary>
    /// Parts currently offered for sale, holding the same key and part objects as the catalogue
    /// entries they were copied from.
    /// </summary>
    private List<KeyValuePair<int, BasePartInfo>> mShopList = new List<KeyValuePair<int, BasePartInfo>>();

    /// <summary>
    /// Stays empty until InitResearchTree fills it.
    /// </summary>
    private SimpleTreeNode mResearchTree = new SimpleTreeNode();

    public SimpleTreeNode ResearchTree
    {
        get { return mResearchTree; }
    }

    /// <summary>
    /// Appends the sets in a fixed order: high, low, power, FCS, weapon, util. Name and index
    /// lookups return the first match in this order.
    /// </summary>
    private void Init()
    {
        foreach (var pair in highSet.dataSet)
        {
            mPartInfoList.Add(new KeyValuePair<int, BasePartInfo>(pair.Key, pair.Value));
        }

        foreach (var pair in lowSet.dataSet)
        {
            mPartInfoList.Add(new KeyValuePair<int, BasePartInfo>(pair.Key, pair.Value));
        }

        foreach (var pair in powerSet.dataSet)
        {
            mPartInfoList.Add(new KeyValuePair<int, BasePartInfo>(pair.Key, pair.Value));
        }

        foreach (var pair in fcsSet.dataSet)
        {
            mPartInfoList.Add(new KeyValuePair<int, BasePartInfo>(pair.Key, pair.Value));
        }

        foreach (var pair in weaponSet.dataSet)
        {
            mPartInfoList.Add(new KeyValuePair<int, BasePartInfo>(pair.Key, pair.Value));
        }

        foreach (var pair in utilSet.dataSet)
        {
            mPartInfoList.Add(new KeyValuePair<int, BasePartInfo>(pair.Key, pair.Value));
        }

        // Must come after the copies above, because shop entries are looked up in mPartInfoList.
        InitDefaultShopList();
    }

    /// <summary>
    /// Rebuilds the shop list from scratch, so calling it again drops any parts added since the
    /// last call.
    /// </summary>
    public void InitDefaultShopList()
    {
        mShopList.Clear();
        // With no current machine, main's debug flag off and hangar's debug flag on, every
        // catalogued part is offered instead of the starter set.
        if(SaveData.Instance.CurMachine == null && !main.bDebugInstantiated && hangar.bDebugInstantiated)
        {
            AddAllItemsToShopList();
            return;
        }
        // The starter shop holds index 1 of five part types; util parts are not included. An index
        // missing from its set is skipped, because AddItemToShopList returns false.
        AddItemToShopList<HighPartInfo>(1);
        AddItemToShopList<LowPartInfo>(1);
        AddItemToShopList<PowerPartInfo>(1);
        AddItemToShopList<FCSPartInfo>(1);
        AddItemToShopList<WeaponPartInfo>(1);
    }

    /// <summary>
    /// Rebuilds the research tree from the embedded JSON and marks nodes as developed from the
    /// current shop list, so it reflects the shop at the time of the call.
    /// </summary>
    public void InitResearchTree()
    {
        // Only the children are cleared; the root value is replaced when the root entry is read
        // below.
        if (mResearchTree.Children.Count > 0)
        {
            mResearchTree.Children.Clear();
        }

        // Each key is a node name. Each node gives its parent node name, a cost as points or cash,
        // an optional desc-id, and items, either one object or an array of objects mapping a
        // part-type word to a part index.
        string jsonData = @"
		{

			""Strike"":
			{
				""parent""	: ""root"",
				""desc-id"" : ""DESC_STRIKE1"",
				""points""	: 0,
				""items""	: [{ ""upper"" : 1 }, { ""lower"" : 1 }]
			},
			""MG M01"":
			{
				""parent""	: ""Strike"",
				""points""	: 0,
				""items""	: { ""weapon"" : 1 }
			},

			""Shotgun SH01"":
			{
				""parent""	: ""MG M01"",
				""points""	: 300,
				""items""	: { ""weapon"" : 3 }
			},

			""Strike 2"":
			{
				""parent""	: ""Shotgun SH01"",
				""desc-id"" : ""DESC_STRIKE2"",
				""points""	: 550,
				""items""	: [{ ""upper"" : 10 }, { ""lower"" : 10 }]
			},
			""AssultRifle"":
			{
				""parent""	: ""MG M01"",
				""points""	: 320,
				""items""	: { ""weapon"" : 4 }
			},
			""Cannon 100mm"":
			{
				""parent""	: ""MG M01"",
				""points""	: 330,
				""items""	: { ""weapon"" : 2 }
			},


			""Cheyenne Prototype"":
			{
				""parent""	: ""MG M01"",
				""desc-id"" : ""DESC_CHEYENNE_PROTO"",
				""cash""	: 150,
				""items""	: [{ ""upper"" : 50 }, { ""lower"" : 50 }]
			},

	

			""HornetMissile"":
			{
				""parent""	: ""Strike 2"",
				""points""	: 500,
				""items""	: { ""weapon"" : 15 }
			},


			""Blitz"":
			{
				""parent""	: ""AssultRifle"",
				""desc-id"" : ""DESC_BLITZ"",
				""points""	: 530,
				""items""	: [{ ""upper"" : 20 }, { ""lower"" : 20 }]
			},
			""Impulse"":
			{
				""parent""	: ""Cannon 100mm"",
				""desc-id"" : ""DESC_IMPULSE"",
				""points""	: 560,
				""items""	: [{ ""upper"" : 30 }, { ""lower"" : 30 }]
			},

			""GEN Mk II"":
			{
				""parent""	: ""MG M01"",
				""points""	: 200,
				""items""	: { ""power"" : 2 }
			},
			""ATL FCS II"":
			{
				""parent""	: ""MG M01"",
				""points""	: 200,
				""items""	: { ""fcs"" : 2 }
			},
			""Defenser I"":
			{
				""parent""	: ""MG M01"",
				""points""	: 200,
				""items""	: { ""util"" : 1 }
			},

			""Strike Custom"":
			{
				""parent""	: ""HornetMissile"",
				""desc-id"" : ""DESC_STRIKE_CUSTOM"",
				""points""	: 600,
				""items""	: [{ ""upper"" : 11 }, { ""lower"" : 11 }]
			},

			""HornetMissileEx"":
			{
				""parent""	: ""HornetMissile"",
				""points""	: 600,
				""items""	: { ""weapon"" : 16 }
			},


			""SpearMissile"":
			{
				""parent""	: ""Blitz"",
				""points""	: 460,
				""items""	: { ""weapon"" : 17 }
			},

			""Thor"":
			{
				""parent""	: ""Impulse"",				
				""points""	: 500,
				""items""	: { ""weapon"" : 21 }
			},


			""Booster Charger I"":
			{
				""parent""	: ""GEN Mk II"",
				""points""	: 300,
				""items""	: { ""util"" : 40 }
			},
			
			""Weapon Charger I"":
			{
				""parent""	: ""ATL FCS II"",
				""points""	: 300,
				""items""	: { ""util"" : 30 }
			},
			""Defenser II"":
			{
				""parent""	: ""Defenser I"",
				""points""	: 400,
				""items""	: { ""util"" : 2 }
			},
			""Beam Shield I"":
			{
				""parent""	: ""Defenser I"",
				""points""	: 400,
				""items""	: { ""util"" : 10 }
			},

			""Beam Rifle"":
			{
				""parent""	: ""Strike Custom"",
				""points""	: 700,
				""items""	: { ""weapon"" : 19 }
			},
			""HX-32"":
			{
				""parent""	: ""SpearMissile"",
				""desc-id"" : ""DESC_HX32"",
				""points""	: 600,
				""items""	: [{ ""upper"" : 21 }, { ""lower"" : 21 }]
			},

			""SpearMissileEx"":
			{
				""parent""	: ""SpearMissile"",
				""points""	: 650,
				""items""	: { ""weapon"" : 20 }
			},

			""Challenge"":
			{
				""parent""	: ""Thor"",
				""desc-id"" : ""DESC_CHALLENGE"",
				""points""	: 700,
				""items""	: [{ ""upper"" : 31 }, { ""lower"" : 31 }]
			},

			""Skybot"":
			{
				""parent""	: ""Thor"",
				""points""	: 600,
				""items""	: { ""weapon"" : 11 }
			},

			""GEN Mk III"":
			{
				""parent""	: ""Booster Charger I"",
				""points""	: 400,
				""items""	: { ""power"" : 3 }
			},
			""ATL FCS III"":
			{
				""parent""	: ""Weapon Charger I"",
				""points""	: 400,
				""items""	: { ""fcs"" : 3 }
			},
			""Beam Shield II"":
			{
				""parent""	: ""Beam Shield I"",
				""points""	: 400,
				""items""	: { ""util"" : 11 }
			},
			""Spider"":
			{
				""parent""	: ""Beam Rifle"",
				""desc-id"" : ""DESC_SPIDER"",
				""points""	: 1000,
				""items""	: [{ ""upper"" : 12 }, { ""lower"" : 12 }]
			},


			""Reactive Armor"":
			{
				""parent""	: ""Challenge"",
				""points""	: 400,
				""items""	: { ""util"" : 20 }
			},

			""Beam Launcher"":
			{
				""parent""	: ""Challenge"",
				""points""	: 500,
				""items""	: { ""weapon"" : 9 }
			},

			""Plasma Cannon"":
			{
				""parent""	: ""HX-32"",
				""points""	: 500,
				""items""	: { ""weapon"" : 18 }
			},
			""Booster Charger II"":
			{
				""parent""	: ""GEN Mk III"",
				""points""	: 400,
				""items""	: { ""util"" : 41 }
			},
			""Weapon Charger II"":
			{
				""parent""	: ""ATL FCS III"",
				""points""	: 400,
				""items""	: { ""util"" : 31 }
			},

			""HX-35"":
			{
				""parent""	: ""Plasma Cannon"",
				""desc-id"" : ""DESC_HX35"",
				""points""	: 1000,
				""items""	: [{ ""upper"" : 22 }, { ""lower"" : 22 }]
			},



			""MG M10"":
			{
				""parent""	: ""Cheyenne Prototype"",
				""cash""	: 150,
				""items""	: { ""weapon"" : 100 }
			},


			""Rhino"":
			{
				""parent""	: ""Beam Launcher"",
				""desc-id"" : ""DESC_RHINO"",
				""cash""	: 300,
				""items""	: [{ ""upper"" : 60 }, { ""lower"" : 60 }]
			},

			""Impulse II"":
			{
				""parent""	: ""Reactive Armor"",
				""desc-id"" : ""DESC_IMPULSE2"",
				""points""	: 1200,
				""items""	: [{ ""upper"" : 32 }, { ""lower"" : 32 }]
			}

		}";

        // Each value is passed on to ResearchTreeItem still in its deserialized form.
        var result = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(jsonData);

        foreach (var pair in result)
        {
            ResearchTreeItem newItem = new ResearchTreeItem(pair.Key, pair.Value);

            // A node counts as developed as soon as any one of its items is already in the shop
            // list; for example, a node with an upper and a lower part is developed if either is
            // in the shop.
            foreach (var itemData in newItem.Items)
            {
                if (IsItemInShopList(itemData.type, itemData.index))
                {
                    newItem.IsDeveloped = true;
                    break;
                }
            }

            // no parent, then root
            if (newItem.ParentName == "root")
            {
                // If more than one entry named root as its parent, the last one read would replace
                // the tree's root value.
                mResearchTree.Value = newItem;
            }
            else
            {
                // Searches the nodes already placed for the parent name, and the first match wins.
                // An entry is attached only if its parent was read earlier in the dictionary's
                // order; otherwise it is left out of the tree without any error.
                foreach (var node in mResearchTree.Root.GetEnumerable(TreeTraversalType.DepthFirst, TreeTraversalDirection.TopDown))
                {
                    if ((node.Value as ResearchTreeItem).Name == newItem.ParentName)
                    {
                        node.Children.Add(new SimpleTreeNode(newItem));
                        break;
                    }
                }
            }

        }

    }
    
    public bool IsDevelopedAllParts()
    {
        bool result = true;

        foreach (var node in mResearchTree.Root.GetEnumerable(TreeTraversalType.DepthFirst, TreeTraversalDirection.TopDown))
        {
            ResearchTreeItem cur = (node.Value as ResearchTreeItem);
            // Nodes with a nonzero Cash cost are ignored, so only point-cost nodes decide the
            // result, and a single undeveloped one returns false.
            if (cur.Cash == 0 && !cur.IsDeveloped)
            {
                return false;
            }
        }
        return result;
    }

    public int GetDevelopedPartsCount()
    {
        int cnt = 0;
        // Counts the same set of nodes that IsDevelopedAllParts checks, namely those with zero
        // Cash, keeping only the developed ones.
        foreach (var node in mResearchTree.Root.GetEnumerable(TreeTraversalType.DepthFirst, TreeTraversalDirection.TopDown))
        {
            ResearchTreeItem cur = (node.Value as ResearchTreeItem);
            if (cur.Cash == 0 && cur.IsDeveloped)
            {
                cnt++;
            }
        }
        return cnt;
    }

    /// <summary>
    /// Adds every catalogue entry without a duplicate check; it relies on its caller having cleared
    /// mShopList first.
    /// </summary>
    private void AddAllItemsToShopList()
    {
        foreach (var item in mPartInfoList)
        {
            mShopList.Add(new KeyValuePair<int, BasePartInfo>(item.Key, item.Value));
        }
    }

    /// <summary>
    /// Returns false when the part does not exist or is already listed, so repeated calls never add
    /// duplicates. The match uses `is T`, so a subclass of T also matches.
    /// </summary>
    public bool AddItemToShopList<T>(int index) where T : BasePartInfo
    {
        var partInfo = GetItemByIndex<T>(index);
        if (partInfo == null)
        {
            return false;
        }

        if (IsItemInShopList<T>(index))
        {
            return false;
        }

        mShopList.Add(new KeyValuePair<int, BasePartInfo>(index, partInfo));

        return true;
    }

    /// <summary>
    /// Same flow as the generic overload, but the type test is an exact GetType match against the
    /// class that SItemData maps the enum to, so subclasses do not match.
    /// </summary>
    public bool AddItemToShopList(SItemData.PART_TYPE pt, int index)
    {
        var partInfo = GetItemByIndex(pt, index);
        if (partInfo == null)
        {
            return false;
        }

        if (IsItemInShopList(pt, index))
        {
            return false;
        }

        mShopList.Add(new KeyValuePair<int, BasePartInfo>(index, partInfo));

        return true;
    }

    /// <summary>
    /// Linear scan of the catalogue; it returns null when no entry has this index with a value of
    /// type T or a subclass of it.
    /// </summary>
    public BasePartInfo GetItemByIndex<T>(int index) where T : BasePartInfo
    {
        foreach (var item in mPartInfoList)
        {
            if (item.Key == index && item.Value is T)
            {
                return item.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches only the exact class mapped from pt, and returns null when there is no such part.
    /// </summary>
    public BasePartInfo GetItemByIndex(SItemData.PART_TYPE pt, int index)
    {
        foreach (var item in mPartInfoList)
        {
            if (item.Key == index && item.Value.GetType() == SItemData.GetClassTypeByPartEnum(pt))
            {
                return item.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// find item by name
    /// </summary>
    /// <param name="name"></param>
    /// <returns>index num</returns>
    public int GetItemByName<T>(string name, out BasePartInfo partInfo) where T : BasePartInfo
    {
        // Returns the key of the first part of type T whose partName equals name; if none matches,
        // it returns -1 and sets partInfo to null.
        foreach (var item in mPartInfoList)
        {
            if (item.Value is T && item.Value.partName == name)
            {
                partInfo = item.Value;
                return item.Key;
            }
        }

        partInfo = null;
        return -1;
    }


    /// <summary>
    /// order by part type
    /// </summary>
    /// <returns></returns>
    public List<KeyValuePair<int, BasePartInfo>> GetShopListAll()
    {
        // Groups the shop list by type in a fixed order; shop entries of any other class are left
        // out.
        List<KeyValuePair<int, BasePartInfo>> ret = new List<KeyValuePair<int, BasePartInfo>>();

        ret.AddRange(Instance.GetShopList<HighPartInfo>());
        ret.AddRange(Instance.GetShopList<LowPartInfo>());
        ret.AddRange(Instance.GetShopList<PowerPartInfo>());
        ret.AddRange(Instance.GetShopList<FCSPartInfo>());
        ret.AddRange(Instance.GetShopList<WeaponPartInfo>());
        ret.AddRange(Instance.GetShopList<UtilPartInfo>());

        return ret;
    }

    /// <summary>
    /// Filters with `is T`, so asking for BasePartInfo returns the whole shop list in insertion
    /// order.
    /// </summary>
    public List<KeyValuePair<int, BasePartInfo>> GetShopList<T>() where T : BasePartInfo
    {
        List<KeyValuePair<int, BasePartInfo>> ret = new List<KeyValuePair<int, BasePartInfo>>();

        foreach (var item in mShopList)
        {
            if (item.Value is T)
            {
                ret.Add(item);
            }
        }

        return ret;
    }

    /// <summary>
    /// Generic check that uses `is T`, the same rule AddItemToShopList&lt;T&gt; applies.
    /// </summary>
    public bool IsItemInShopList<T>(int index) where T : BasePartInfo
    {
        foreach (var data in mShopList)
        {
            if (data.Key == index && data.Value is T)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Enum check that uses an exact type match, the same rule the enum overloads use.
    /// </summary>
    public bool IsItemInShopList(SItemData.PART_TYPE pt, int index)
    {
        foreach (var data in mShopList)
        {
            if (data.Key == index && data.Value.GetType() == SItemData.GetClassTypeByPartEnum(pt))
            {
                return true;
            }
        }

        return false;
    }

    public static ItemManager Instance
    {
        get
        {
            return Nested.instance;
        }
    }
    /// <summary>
    /// The static field is initialized when Nested is first used, which happens on the first read
    /// of Instance. Creating the manager there reads SaveData.Instance, so that must be usable by
    /// then.
    /// </summary>
    class Nested
    {
        internal static readonly ItemManager instance = new ItemManager();
    }

}
