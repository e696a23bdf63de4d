/// <summary>
/// Names an item by part category and index, and converts between category values, lowercase names
/// and part-info classes. Equality compares both fields, and none yields the pair (NONE, -1).
/// </summary>
public struct SItemData
{
	public enum PART_TYPE
	{
		NONE = -1,
		MIN = 0,
		/// <summary>
		/// UPPER shares value 0 with MIN, so methods returning MIN return UPPER; MAX is 8, one past
		/// PAINT.
		/// </summary>
		UPPER = 0,
		LOWER,
		POWER,
		FCS,
		WEAPON,
		UTIL,
		PILOT,
		PAINT,
		MAX,
	};

	public PART_TYPE type;
	public int index;

	public SItemData(PART_TYPE pt, int index)
	{
		type = pt;
		this.index = index;
	}

	/// <summary>
	/// Matching is exact and case-sensitive, so "Upper" or null gives NONE; no name maps to PILOT
	/// or PAINT.
	/// </summary>
	public static PART_TYPE GetPartEnumByName(string name)
	{
		PART_TYPE type = PART_TYPE.NONE;

		if ("upper" == name)
		{
			type = PART_TYPE.MIN;
		}
		else if ("lower" == name)
		{
			type = PART_TYPE.LOWER;
		}
		else if ("power" == name)
		{
			type = PART_TYPE.POWER;
		}
		else if ("fcs" == name)
		{
			type = PART_TYPE.FCS;
		}
		else if ("weapon" == name)
		{
			type = PART_TYPE.WEAPON;
		}
		else if ("util" == name)
		{
			type = PART_TYPE.UTIL;
		}

		return type;
	}

	/// <summary>
	/// GetType equality matches only the exact class, so a subclass of a listed type gives NONE; a
	/// null bp throws NullReferenceException.
	/// </summary>
	public static PART_TYPE GetPartEnum(BasePartInfo bp)
	{
		PART_TYPE type = PART_TYPE.NONE;

		if (bp.GetType() == typeof(HighPartInfo))
		{
			type = PART_TYPE.MIN;
		}
		else if (bp.GetType() == typeof(LowPartInfo))
		{
			type = PART_TYPE.LOWER;
		}
		else if (bp.GetType() == typeof(PowerPartInfo))
		{
			type = PART_TYPE.POWER;
		}
		else if (bp.GetType() == typeof(FCSPartInfo))
		{
			type = PART_TYPE.FCS;
		}
		else if (bp.GetType() == typeof(WeaponPartInfo))
		{
			type = PART_TYPE.WEAPON;
		}
		else if (bp.GetType() == typeof(UtilPartInfo))
		{
			type = PART_TYPE.UTIL;
		}

		return type;
	}
	
	/// <summary>
	/// Decides the same mapping from the type argument, without needing an instance.
	/// </summary>
	public static PART_TYPE GetPartEnum<T>() where T : BasePartInfo
	{
		PART_TYPE type = PART_TYPE.NONE;
		
		if (typeof(T) == typeof(HighPartInfo))
		{
			type = PART_TYPE.MIN;
		}
		else if (typeof(T) == typeof(LowPartInfo))
		{
			type = PART_TYPE.LOWER;
		}
		else if (typeof(T) == typeof(PowerPartInfo))
		{
			type = PART_TYPE.POWER;
		}
		else if (typeof(T) == typeof(FCSPartInfo))
		{
			type = PART_TYPE.FCS;
		}
		else if (typeof(T) == typeof(WeaponPartInfo))
		{
			type = PART_TYPE.WEAPON;
		}
		else if (typeof(T) == typeof(UtilPartInfo))
		{
			type = PART_TYPE.UTIL;
		}
		
		return type;
	}

	/// <summary>
	/// NONE, PILOT, PAINT and MAX fall through to BasePartInfo.
	/// </summary>
	public static System.Type GetClassTypeByPartEnum(PART_TYPE pt)
	{
		switch (pt)
		{
		case PART_TYPE.MIN:
			return typeof(HighPartInfo);
		case PART_TYPE.LOWER:
			return typeof(LowPartInfo);
		case PART_TYPE.POWER:
			return typeof(PowerPartInfo);
		case PART_TYPE.FCS:
			return typeof(FCSPartInfo);
		case PART_TYPE.WEAPON:
			return typeof(WeaponPartInfo);
		case PART_TYPE.UTIL:
			return typeof(UtilPartInfo);
		}

		return typeof(BasePartInfo);
	}

	public static SItemData none
	{
		get { return new SItemData(PART_TYPE.NONE, -1); }
	}

	/// <summary>
	/// Both fields must match, e.g. (WEAPON, 3) differs from (WEAPON, 4).
	/// </summary>
	public static bool operator ==(SItemData lhs, SItemData rhs)
	{
		return lhs.type == rhs.type && lhs.index == rhs.index;
	}

	public static bool operator !=(SItemData lhs, SItemData rhs)
	{
		return !(lhs == rhs);
	}
};
