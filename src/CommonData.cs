/*
 * Keeps game-wide settings in one lazily created singleton: text colors, a header string, display
 * and cloud flags, the three stage tables and a SimpleAES helper. Setting StageMode picks which
 * stage dictionary GetStageData, GetStageList and StagesCount read. Init selects campaign mode
 * before any caller can reach those lookups.
 */
using System.Collections.Generic;

using UnityEngine;

public sealed class CommonData {
	#region constants & variables

	public static readonly string NEW_HEADER = "E3WMC";
	/// <summary>
	/// Mutable static that starts equal to NEW_HEADER, so callers can replace it at run time.
	/// </summary>
	public static string HEADER = NEW_HEADER;

	/// <summary>
	/// Channels are divided by 255 to fit Unity's 0 to 1 range, e.g. 223f / 255f is about 0.875.
	/// </summary>
	public static readonly Color MC_TEXT_COLOR = new Color(255f / 255f, 223f / 255f, 223f / 255f);
	public static readonly Color MC_TEXT_OUTER_COLOR = new Color(255f / 255f, 43f / 255f, 0f);

	public static readonly Color GOLD_TEXT_COLOR = new Color(255f / 255f, 255f / 255f, 210f / 255f);
	/// <summary>
	/// The fourth argument is alpha, 96 / 255 or about 0.38; the three-argument colors get alpha 1.
	/// </summary>
	public static readonly Color GOLD_TEXT_OUTER_COLOR = new Color(255f / 255f, 255f / 255f, 0f, 96f / 255f);

	public static readonly Color XP_TEXT_COLOR = new Color(196f / 255f, 1f, 1f);
	public static readonly Color XP_TEXT_OUTER_COLOR = new Color(0f, 0f, 1f);

	private SimpleAES mAES;

	private StageSet mStageList = new StageSet();
	/// <summary>
	/// Holds a reference to one of mStageList's dictionaries, so changes made through GetStageList
	/// reach that set.
	/// </summary>
	private Dictionary<int, StageInfo> mDicStageInfo; // current list

	private STAGE_TYPE mStageMode;

	public enum STAGE_TYPE {
		CAMPAIGN = 0,
		ARENA,
		INFINITY,
	}

	#endregion
	#region properties
	public bool ShowLogo { get; set; }

	public bool IsCloudAvailable { get; set; }

	public STAGE_TYPE StageMode {
		get {
			return mStageMode;
		}

		set {
			mStageMode = value;
			switch (mStageMode) {
			case STAGE_TYPE.ARENA:
				mDicStageInfo = mStageList.arenaSet;
				break;
			case STAGE_TYPE.INFINITY:
				mDicStageInfo = mStageList.infinitySet;
				break;
			case STAGE_TYPE.CAMPAIGN:
			// Any value outside the three named members falls back to the campaign table.
			default:
				mDicStageInfo = mStageList.campaignSet;
				break;
			}
		}
	}

	public int UnlockedInfinityStage { get; set; }
	#endregion
	#region public functions
	public StageInfo GetStageData( int index )
	{
		StageInfo si = null;
		// A missing index leaves si null, so callers get null instead of an exception.
		mDicStageInfo.TryGetValue( index, out si );
		
		return si;
	}

	public Dictionary<int, StageInfo> GetStageList()
	{
		return mDicStageInfo;
	}

	public Dictionary<int, StageInfo> GetCampaignList()
	{
		return mStageList.campaignSet;
	}

	public Dictionary<int, StageInfo> GetArenaList()
	{
		return mStageList.arenaSet;
	}

	public Dictionary<int, StageInfo> GetInfinityList()
	{
		return mStageList.infinitySet;
	}

	public int StagesCount {
		get {
			return mDicStageInfo.Count;
		}
	}

	public string Encrypt( string unencrypted )
	{
		return mAES.Encrypt( unencrypted );
	}

	public string Decrypt( string encrypted )
	{
		return mAES.Decrypt( encrypted );
	}

	public byte[] Encrypt( byte[] buffer )
	{
		return mAES.Encrypt(buffer);
	}

	public byte[] Decrypt( byte[] buffer )
	{
		return mAES.Decrypt(buffer);
	}
	#endregion
	#region purcahse and ads
	public void OpenRateMW3() {
		Application.OpenURL("market://details?id=com.melteto.MetalWars3");
	}

	public void OpenFullVersion() {
		Application.OpenURL("market://details?id=com.melteto.MetalWars3");
	}
	
	#endregion
	#region singleton
	public static CommonData Instance {
		get {
			return Nested.instance;
		}
	}
	
	private class Nested {
		/// <summary>
		/// The static constructor runs once, on the first read of Instance, and the runtime
		/// guarantees that run is thread-safe.
		/// </summary>
		internal static readonly CommonData instance;
		static Nested() {
			instance = new CommonData();
		}
	}
	
	private CommonData() {
		Init();
	}
	
	private void Init() {
		ShowLogo = true;
		// Must run before any lookup, because mDicStageInfo is null until StageMode is set.
		StageMode = STAGE_TYPE.CAMPAIGN;
		UnlockedInfinityStage = -1;
		mAES = new SimpleAES();
		
		IsCloudAvailable = false;
	}
	#endregion
}
