/*
 * Keeps the player's saved progress: currency, two combat machines and their mounted parts, a
 * parts inventory, per-difficulty stage ranks, infinity-mode scores, tutorial flags and the shop
 * list. All of it is written as one encrypted binary file named save0 under
 * Application.persistentDataPath. Load resets everything through Init, decrypts the file and
 * parses it with LoadStream; on any failure it rebuilds the two default machines and writes a
 * fresh file. Save serializes with SaveStream, whose field order must match LoadStream exactly.
 * Machines refer to parts only through integer inventory keys, so MountItem checks weight and slot
 * rules against the inventory before it changes a machine. The cloud methods only move the save0
 * bytes to or from Google Play Games snapshots, and the instance is a lazily created singleton
 * that survives scene loads.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Collections;

/// <summary>
/// An empty menu path hides the component from Unity's Add Component menu, so it is only created
/// through Instance.
/// </summary>
[AddComponentMenu("")]
public class SaveData : MonoBehaviour
{
    /// <summary>
    /// Unity runs this when Instance calls AddComponent; Init fills the per-difficulty dictionary
    /// list before any getter indexes into it.
    /// </summary>
    private SaveData()
    {
        Init();
    }

	/// <summary>
	/// Results of MountItem and CheckReadyToDeploy; SUCCESS is 0 and each later member counts up
	/// from it.
	/// </summary>
	public enum ITEM_ERROR_CODE
	{
		SUCCESS		= 0x0,
		FAIL,
		WRONG_INVENTORY_INDEX,
		WRONG_ITEM_INDEX,
		WRONG_ITEM_TYPE,
		DONT_EXIST_UPPER_PART,
		DONT_EXIST_LOWER_PART,
		DONT_EXIST_WEAPON_PART,
		DONT_EXIST_POWER_PART,
		DONT_EXIST_FCS_PART,
        TOO_MANY_WEAPONS,
		TOO_MANY_UTIL_PARTS,
		ALREADY_MOUNTED_SAME_TYPE_UTIL_PART,
		OVERWEIGHT_PARTS
	};
	
	/// <summary>
	/// Written into every save; LoadStream rejects files with a larger number and reads the cash
	/// field only when the stored number is at least this value.
	/// </summary>
	static private readonly int VERSION = 0x8000;
	static private readonly string OLD_HEADER = "CLMETAL3";
	protected static SaveData instance = null;
    protected static object checkLock = new object();

    private int testCount;
    private bool mbGSOperationFinished;
    private bool mbGSOperationSucceed;
    private string FILENAME_WITH_PATH;
    private string FILENAME;
    private DateTime mbCloudDataModificationDate = DateTime.MinValue;

	private const int STAGE_INFO_DIVIDER = 100;
	private const int MAX_DIFFICULTY_LEVEL = 3;
	public int CurStage { get; set; } //최신 클리어 한 난이도 Stage number(Default = 1)
	public int CurDifficultyLevel { get; set; } //최신 클리어한 난이도(Default = 1)
    /// <summary>
    /// Maps any level outside 1..MAX_DIFFICULTY_LEVEL, including the default -1, to
    /// CurDifficultyLevel; e.g. level -1 with CurDifficultyLevel 2 gives 2, which callers turn into
    /// list index 1.
    /// </summary>
    private int GetNormalizedLevel(int level)
    {
        if (level < 1 || level > MAX_DIFFICULTY_LEVEL)
            return CurDifficultyLevel;

        return level;
    }

	//각 난이도별 클리어 관리
	private List<Dictionary<int, int>> mListStageClearInfoDic = new List<Dictionary<int, int>>();
	/// <summary>
	/// Stage-to-score map for infinity mode; campaign results live in the list above, which Init
	/// always fills with exactly MAX_DIFFICULTY_LEVEL dictionaries so index level-1 is valid.
	/// </summary>
	private Dictionary<int, int> mInfinityScoreInfoDic = new Dictionary<int, int>();

	/// <summary>
	/// Picks the dictionary for the current CommonData StageMode: campaign uses the difficulty's
	/// dictionary, infinity the single score map, and any other mode yields null, which every
	/// caller here treats as no data.
	/// </summary>
	private Dictionary<int, int> GetClearInfoDic(int level = -1)
	{
		if (CommonData.Instance.StageMode == CommonData.STAGE_TYPE.CAMPAIGN)
		{
            return mListStageClearInfoDic[GetNormalizedLevel(level) - 1];
		}
		else if (CommonData.Instance.StageMode == CommonData.STAGE_TYPE.INFINITY)
		{
			return mInfinityScoreInfoDic;
		}
		
		return null;
	}

	/// <summary>
	/// A stage counts as cleared when it has any entry in the selected dictionary, whatever its
	/// value.
	/// </summary>
	public bool IsClearedStage(int stage, int level = -1)
	{
        // level 이 -1인경우 현재 난이도에 대한 Stage 정보를 가져옴
        var dic = GetClearInfoDic(level);
        if (dic != null)
            return dic.ContainsKey(stage);
		return false;
	}

	/// <summary>
	/// 모든 난이도 중에 하나라도 해당 Stage 를 완료 했으면 true로  리턴함.
	/// </summary>
	public bool IsClearedStageInAllDiffLevels(int stage)
	{
		// Ignores StageMode and scans only the three campaign dictionaries, difficulty 1 first.
		for (int level = 1; level <= MAX_DIFFICULTY_LEVEL; ++level)
		{
			var dic = mListStageClearInfoDic[level - 1];
			if(dic.ContainsKey(stage))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Unlike SetStageInfo, this always writes a campaign dictionary whatever StageMode is active,
	/// so LoadStream can restore every difficulty.
	/// </summary>
	private void SetCampaignStageInfo(int stage, int info, int level = -1)
    {
        // level 을 배열 인덱스로 바꾸어 줌
        var dic = mListStageClearInfoDic[GetNormalizedLevel(level) - 1];

        // 별 &rank 정보 갱신
        dic[stage] = info;
    }

	private void SetStageInfo(int stage, int info, int level = -1)
    {
        var dic = GetClearInfoDic(level);
        if (dic != null)
            dic[stage] = info;
    }

	/// <summary>
	/// Returns -1 when the mode has no dictionary or the stage has no entry.
	/// </summary>
	public int GetStageInfo(int stage, int level = -1)
	{
		int starInfo;
        var dic = GetClearInfoDic(level);

        if (dic != null && dic.TryGetValue(stage,out starInfo))
			return starInfo;

		return -1;
	}

    public void SetStageRank(int stage, string rank, int level = -1)
	{
		// A missing stage gives -1, and the C# remainder keeps the sign, so -1 % 100 stays -1 and
		// any valid rank beats it; e.g. stored 8 (A) then rank "S" gives 10 > 8 and is written,
		// while "B" (6) is not.
		int starInfo = GetStageInfo(stage, level) % STAGE_INFO_DIVIDER;

        // An unrecognized rank string leaves -1, which never exceeds starInfo, so nothing is
        // written.
        int rankVal = -1;
        if (rank == "S")
            rankVal = 10;
        else if (rank == "A")
            rankVal = 8;
        else if (rank == "B")
            rankVal = 6;
        else if (rank == "C")
            rankVal = 4;
        else if (rank == "D")
            rankVal = 2;

        // Only upgrades are stored, and the stored value becomes the rank value alone.
        if (rankVal > starInfo)
        {
            SetStageInfo(stage, rankVal, level);
			return;
		}
	}

	public string GetStageRank(int stage, int level = -1)
	{
        int starInfo = GetStageInfo(stage, level) % STAGE_INFO_DIVIDER;

		string rank = string.Empty;

        // Any value other than 10, 8, 6, 4 or 2, including -1 for an unplayed stage, returns an
        // empty string.
        switch (starInfo)
        {
            case 10: rank = "S"; break;
            case 8: rank = "A"; break;
            case 6: rank = "B"; break;
            case 4: rank = "C"; break;
            case 2: rank = "D"; break;
        }

		return rank;
	}

    /// <summary>
    /// Highest stage key in the selected dictionary, or 0 when it is empty or the mode has none; in
    /// infinity mode it reads the score keys.
    /// </summary>
    public int GetMaxClearedStage(int level = -1)
    {
		int maxStage = 0;

        var dic = GetClearInfoDic(level);
        if (dic != null)
        {            
			foreach (var itr in dic)
			{
				if (itr.Key > maxStage)
					maxStage = itr.Key;
			}
		}

		return maxStage;
    }

    public bool IsPlayedInfinityStage(int stage)
    {
        return mInfinityScoreInfoDic.ContainsKey(stage);
    }

    /// <summary>
    /// Overwrites unconditionally, so a lower score replaces a higher one.
    /// </summary>
    public void SetInfinityScore(int stage, int score)
    {
        mInfinityScoreInfoDic[stage] = score;
    }

    /// <summary>
    /// Returns 0 both for an unplayed stage and for a real zero score; IsPlayedInfinityStage tells
    /// the two apart.
    /// </summary>
    public int GetInfinityScore(int stage)
    {
        int ret;
        if (mInfinityScoreInfoDic.TryGetValue(stage, out ret))
        {
            return ret;
        }

        return 0;
    }
    //-------------------
	// Data
	//-------------------

	public int Cash { get; set; }		// 현재 소지한 Cash 양
	public int Gold { get; set; }		// 현재 소지한 Gold 양
	public int Points { get; set; }		// 챌린지 포인트
	public int CurMachineIndex { get; set; }	//현재 장착하고 있는 병기 Data Index
	public int CurWingmanIndex { get; set; }	//현재 장착하고 있는 지원병기 Data Index
	/// <summary>
	/// Cycles over two machines: current 0 gives 1, 1 gives 0, and the unset value -1 gives 0.
	/// </summary>
	public int NextMachineIndex
    {
		get
		{
			int nextMachineIndex = CurMachineIndex;
			nextMachineIndex++;
			nextMachineIndex %= 2;	//병기는 2개까지만.

			return nextMachineIndex;
		}
	}
	public int MachineCount
	{
		get
		{
			return mListMachines.Count;
		}
	}
	/// <summary>
	/// null while CurMachineIndex is -1 or past the list, as right after Init; Save writes nothing
	/// in that state.
	/// </summary>
	public SMachine CurMachine
    {
		get
		{
			return GetMachineByIndex(CurMachineIndex);
		}
	}
	public SMachine NextMachine
    {
		get
		{
			return GetMachineByIndex(NextMachineIndex);
		}
	}

	public DateTime CreationTime
	{
		get; set;
	}

	public DateTime LastPlayTime
	{
		get; set;
	}

	private List<SMachine> mListMachines = new List<SMachine>();
	/// <summary>
	/// Returns null instead of throwing for an out-of-range index.
	/// </summary>
	public SMachine GetMachineByIndex(int index)
	{
		if(index<0 || index >= mListMachines.Count)
		{
			return null;
		}

		return mListMachines[index];
	}
    
    //-------------------------
    // Cash 관리
    //-------------------------

    public bool CanConsumeCash(int quantity)
    {
        return Cash >= quantity;
    }

    /// <summary>
    /// Deducts only when the balance covers the amount; otherwise returns false and leaves Cash
    /// unchanged.
    /// </summary>
    public bool ConsumeCash(int quantity)
    {
        if (CanConsumeCash(quantity))
        {
            Cash -= quantity;

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Always returns true; no upper limit is applied.
    /// </summary>
    public bool AddCash(int quantity)
    {
        Cash += quantity;

        return true;
    }

	// 파괴하는 탱크 수 (Destroy Count)
    private int mDestroyCount;
    public int DestroyCount { get { return mDestroyCount; } }
    /// <summary>
    /// 파괴 카운트 증가, 업적에 변화를 가져왔으면 true, 아니면 false
    /// </summary>
    public bool IncreaseDestroyCount()
    {
        mDestroyCount++;
        bool newAchivement = false;

        // The ranges 50–499, 500–999 and 1000 up are disjoint, so at most one achievement is
        // reported per call. It is reported again on every call within its range, not only on
        // crossing the threshold, and the result is whatever ReportProgress returns.
        if (mDestroyCount >= 50 && mDestroyCount < 500)
        {
            newAchivement = SocialManager.Instance.ReportProgress("MW3_T800", 100.0);
        }
        if (mDestroyCount >= 500 && mDestroyCount < 1000 )
        {
            newAchivement = SocialManager.Instance.ReportProgress("MW3_T1000", 100.0);
        }
        if (mDestroyCount >= 1000 )
        {
            newAchivement = SocialManager.Instance.ReportProgress("MW3_TX", 100.0);
        }

        return newAchivement;
    }
    //-------------------------
    // 튜토리얼을 위한 변수들
    //-------------------------
    public bool NeedTeachChangeMachine { get; set; }    // 병기 변경 튜토리얼 (전투 끝까지 갔는가?)
    public int TeachExchangeCreditsCount { get; set; }    // 크레딧 구매 튜토리얼
	//-------------------------
	
	public void Init()
	{
		// Resets every field to new-game defaults, 300 gold and no current machine (-1); the
		// machine list stays empty until InitDefaultMachineSet or LoadStream fills it.
		Cash = 0;
		Gold = 300;
		Points = 0;
 		CurMachineIndex = -1;
		CurWingmanIndex = -1;
		CurStage = 1;
        CurDifficultyLevel = 1;
        mDestroyCount = 0;
        NeedTeachChangeMachine = true;
        TeachExchangeCreditsCount = 0;

        mListMachines.Clear();
		mDicInventory.Clear();
		mInfinityScoreInfoDic.Clear();
	    mListStageClearInfoDic.Clear();

		// Recreates exactly MAX_DIFFICULTY_LEVEL dictionaries, since every campaign lookup indexes
		// this list by level-1 without a bounds check.
		for (int i = 0; i < MAX_DIFFICULTY_LEVEL; ++i)
		{
			mListStageClearInfoDic.Add(new Dictionary<int, int>());
		}
	}

	private bool LoadStream(BinaryReader br)
	{
		// Reads fields in exactly the order SaveStream writes them, and adds to lists and
		// dictionaries rather than replacing them, so state must have just been reset by Init.
		// Both false returns happen before any field is set, so a false result leaves Init's state
		// untouched. A truncated or corrupt stream throws, and Load catches it.
		string header = br.ReadString();

		//예전 버그 수정된 헤더로 된 파일.
        if (header != CommonData.HEADER)
        {
            return false;
        }

		int version = br.ReadInt32();

		if(version > VERSION)
		{
			return false;
		}

		Gold = br.ReadInt32();
		Points = br.ReadInt32();

		CurMachineIndex = br.ReadInt32();
		CurWingmanIndex = br.ReadInt32();
		CurDifficultyLevel = br.ReadInt32();

		// 병기
		int machineNum = br.ReadInt32();
		
		SMachine machine;
		for(int i = 0 ; i < machineNum ; i++ )
		{
			machine = SMachine.Read( br );
			mListMachines.Add( machine );
		}
		
		int inventoryNum = br.ReadInt32();
		for(int i = 0 ; i < inventoryNum ; i++ )
		{
			int inventroyIndex = br.ReadInt32();
			
			SItemData actInfo;
			actInfo.type = (SItemData.PART_TYPE)br.ReadInt32();
			actInfo.index = br.ReadInt32();

			// Dictionary.Add throws on a duplicate inventory key, which makes Load treat the whole
			// file as failed.
			mDicInventory.Add(inventroyIndex, actInfo );
		}
		//-------------

		// stage info
        int levelDataNum = 1;
        levelDataNum = br.ReadInt32();

        // Each block's position becomes its difficulty, so block 0 is level 1.
        for(int levelIdx = 0 ; levelIdx < levelDataNum ; levelIdx++)
        {
			// Dictionary count
            int count = br.ReadInt32();

            // Dictionary
            for (int i = 0; i < count; i++)
            {
				// 스테이지, 스타정보.
                int stage = br.ReadInt32();
                int info = br.ReadInt32();

				SetCampaignStageInfo(stage, info, levelIdx+1);
            }
        }

        // First copy of the infinity scores; SaveStream writes the same map again below, and the
        // second read overwrites identical keys.
        int infDataNum = br.ReadInt32();

        for (int i = 0; i < infDataNum; ++i)
        {
            int key = br.ReadInt32();
            int score = br.ReadInt32();
            SetInfinityScore(key, score);
        }

		mDestroyCount = br.ReadInt32();

        // Stored as an int; any positive value means true.
        NeedTeachChangeMachine = br.ReadInt32() > 0 ? true : false;
        TeachExchangeCreditsCount = br.ReadInt32();

        // Cash exists only in files whose version reached VERSION; older files keep Init's 0.
        if (version >= VERSION)
        {
            int cash = br.ReadInt32();
            Cash = cash;
        }

        int infDataNum2 = br.ReadInt32();

        for (int i = 0; i < infDataNum2; ++i)
        {
            int key = br.ReadInt32();
            int score = br.ReadInt32();
            SetInfinityScore(key, score);
        }

        // The shop list is restored into ItemManager, not into this object, and adds to the
        // default list that Load set up beforehand.
        int shopListNum = br.ReadInt32();
        for (int i = 0; i < shopListNum; ++i)
        {
            int partType = br.ReadInt32();
            int index = br.ReadInt32();

            ItemManager.Instance.AddItemToShopList((SItemData.PART_TYPE)partType, index);
        }

        return true;
	}

    /// <summary>
    /// Writes the downloaded bytes over the local save0 file but does not parse them, so Load must
    /// run afterwards to apply them. Reports hasDataAvailable through the stored callback, then
    /// detaches both handlers so the next LoadFromGPGS starts with a single subscription.
    /// </summary>
    void loadSnapshotSucceededEvent(Prime31.GPGSnapshot snapshot)
    {
        Debug.Log("loadSnapshotSucceededEvent");

        if (snapshot.hasDataAvailable)
        {
            string localFile = Application.persistentDataPath + "/" + "save0";
            File.WriteAllBytes(localFile, snapshot.snapshotData);
        }

        if (cloudLoadCompleteCallback != null)
            cloudLoadCompleteCallback(snapshot.hasDataAvailable);

        Prime31.GPGManager.loadSnapshotSucceededEvent -= loadSnapshotSucceededEvent;
        Prime31.GPGManager.loadSnapshotFailedEvent -= loadSnapshotFailedEvent;
    }

    /// <summary>
    /// Reports false and detaches both load handlers; the local file is left untouched.
    /// </summary>
    void loadSnapshotFailedEvent(string error)
    {
        if (cloudLoadCompleteCallback != null)
            cloudLoadCompleteCallback(false);

        Prime31.GPGManager.loadSnapshotSucceededEvent -= loadSnapshotSucceededEvent;
        Prime31.GPGManager.loadSnapshotFailedEvent -= loadSnapshotFailedEvent;
    }

    /// <summary>
    /// Reports success, then detaches both save handlers, as the failure path also does.
    /// </summary>
    void saveSnapshotSucceededEvent()
    {
        if (cloudSaveCompleteCallback != null)
            cloudSaveCompleteCallback(true);

        Debug.Log("saveSnapshotSucceededEvent");
        Prime31.GPGManager.saveSnapshotSucceededEvent -= saveSnapshotSucceededEvent;
        Prime31.GPGManager.saveSnapshotFailedEvent -= saveSnapshotFailedEvent;
    }

    void saveSnapshotFailedEvent(string error)
    {
        if (cloudSaveCompleteCallback != null)
            cloudSaveCompleteCallback(false);

        NGUIDebug.Log("saveSnapshotFailedEvent: " + error);

        Prime31.GPGManager.saveSnapshotSucceededEvent -= saveSnapshotSucceededEvent;
        Prime31.GPGManager.saveSnapshotFailedEvent -= saveSnapshotFailedEvent;
    }
	
	public void Load()
	{
		// Order matters: Init and the default shop list come first because LoadStream only adds to
		// them, and the research tree is built last from the resulting machines and inventory. Any
		// failure ends with the default machines and a freshly written save: missing file,
		// decryption error, header mismatch, parse exception, or a rejected header or version.
		Init();

        ItemManager.Instance.InitDefaultShopList();

		bool bLoadFail = false;
        FILENAME = "save0";
        FILENAME_WITH_PATH = Application.persistentDataPath + "/" + FILENAME;

        if (System.IO.File.Exists(FILENAME_WITH_PATH))
        {
            byte[] saveData = System.IO.File.ReadAllBytes(FILENAME_WITH_PATH);

            byte[] decryptedData = null;
            bool isOldHeader = false;
            BinaryReader br = null;

			try
			{
				decryptedData = CommonData.Instance.Decrypt( saveData );

				// The copy starts at offset 1 because BinaryWriter.Write(string) puts a length
				// prefix before the characters, and for a header shorter than 128 bytes that
				// prefix is one byte. A short or undecryptable buffer throws here and is caught
				// below.
				byte[] headersave = new byte[CommonData.NEW_HEADER.Length];
				byte[] header = System.Text.Encoding.UTF8.GetBytes(CommonData.NEW_HEADER);

				System.Array.Copy(decryptedData, 1, headersave, 0, CommonData.NEW_HEADER.Length );
			
				if(headersave.SequenceEqual(header))
				{
					br = new BinaryReader( new MemoryStream( decryptedData ) );
					isOldHeader = false;
				}
			}
			catch (Exception)
			{
				br = null;
			}
		
            if (br != null)
            {
                if (isOldHeader)
                {
                    CommonData.HEADER = SaveData.OLD_HEADER;
                }

                // 파일 읽기 실패시 초기화 후 다시 생성
                try
                {
                    // On a false return the state is still what Init left, so no reset is needed.
                    if (!LoadStream(br))
                    {
                        bLoadFail = true;
                    }
                }
                catch (Exception)
                {
                    // A throw can leave half-read machines and inventory behind, so state and shop
                    // list are reset before the defaults are rebuilt.
                    Init();
                    ItemManager.Instance.InitDefaultShopList();
                    bLoadFail = true;
                }

                if (isOldHeader)
                {
                    CommonData.HEADER = CommonData.NEW_HEADER;
                }

                // 로드 끝.
                br.Close();
            }
            else
            {
                // 헤더가 맞지 않으면 초기화시킬 ㅇㅕ
                bLoadFail = true;
            }
        }
        else
        {
            // 파일 자체가 없음.
            bLoadFail = true;
        }

        // InitDefaultMachineSet sets a current machine, which lets Save actually write the file.
        if (bLoadFail)
        {
            InitDefaultMachineSet();
            Save();
        }

        // 테크 트리 정보 초기화.
        ItemManager.Instance.InitResearchTree();

		// Timestamps are read after any rewrite above; CreationTime takes the last access time,
		// not a creation time.
		LastPlayTime = System.IO.File.GetLastWriteTime( FILENAME_WITH_PATH );
		CreationTime = System.IO.File.GetLastAccessTime( FILENAME_WITH_PATH );
	}

    public bool IsCloudAvailable()
    {
        bool ret = false;

        ret = Prime31.PlayGameServices.isSignedIn();

        return ret;
    }

    public delegate void CloudDataModificationDate(DateTime dt);
    /// <summary>
    /// Stores the callback and invokes it at once with DateTime.MinValue, so callers always receive
    /// no cloud date; a null callback throws.
    /// </summary>
    public void QueryCloudDataModificationDate( CloudDataModificationDate callback )
    {
        this.cloudModCallback = callback;
        cloudModCallback(DateTime.MinValue);
    }
    
    /// <summary>
    /// Coroutine that polls a JCloudDocument operation once per frame until it finishes, then
    /// reports its date, or DateTime.MinValue on failure; it does nothing when no callback is
    /// stored.
    /// </summary>
    IEnumerator GetiCloudDataModificationDate(string filename)
    {
        if (cloudModCallback != null)
        {
            JCloudDocumentOperation operation = JCloudDocument.FileModificationDate(filename);

            while (!operation.finished)
                yield return null;

            if (operation.success)
            {
                cloudModCallback((DateTime)operation.result);
            }
            else
            {
                cloudModCallback(DateTime.MinValue);
            }
        }

        yield return null;
    }

	CloudDataModificationDate cloudModCallback = null;

    public delegate void CloudDataLoadComplete(bool success);
    /// <summary>
    /// The return value says only whether the player is signed in; the outcome of the download
    /// arrives later through the callback.
    /// </summary>
    public bool LoadFromCloud(CloudDataLoadComplete callback = null)
    {
        bool ret = false;

        cloudLoadCompleteCallback = callback;

        ret = Prime31.PlayGameServices.isSignedIn();

        if (ret == true)
            LoadFromGPGS("save0");

        return ret;
    }

    /// <summary>
    /// Handlers are attached before loadSnapshot is called so an immediate response is not missed;
    /// each handler removes both.
    /// </summary>
    private void LoadFromGPGS(string filename)
    {

        if (Prime31.PlayGameServices.isSignedIn())
        {
            Prime31.GPGManager.loadSnapshotSucceededEvent += loadSnapshotSucceededEvent;
            Prime31.GPGManager.loadSnapshotFailedEvent += loadSnapshotFailedEvent;

            Prime31.PlayGameServices.loadSnapshot(filename);
        }
        else
        {
            if (cloudLoadCompleteCallback != null)
                cloudLoadCompleteCallback(false);
        }
    }

	CloudDataLoadComplete cloudLoadCompleteCallback = null;
    
    /// <summary>
    /// Writes the unencrypted stream to a separate testsave file; save0 is not touched.
    /// </summary>
    public void SaveTestFile()
    {
        BinaryWriter bw = new BinaryWriter
            (
                new FileStream(Application.persistentDataPath + "/" + "testsave", FileMode.Create)
            );
        SaveStream(bw);
        bw.Close();
    }

    /// <summary>
    /// FileMode.Create truncates any existing file, and BinaryWriter.Write(byte[]) writes raw bytes
    /// with no length prefix, so the file is exactly the given buffer.
    /// </summary>
    void SaveRawData(string filename, byte[] rawData)
    {
        BinaryWriter bw = new BinaryWriter
            (
                new FileStream(Application.persistentDataPath + "/" + filename, FileMode.Create)
            );

        bw.Write(rawData);
        bw.Close();
    }

	public void Save()
	{
		// Nothing is written while there is no current machine, so a bare post-Init state never
		// replaces the file. The stream is encrypted through CommonData before it reaches disk.
		if(CurMachine != null)
		{
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            SaveStream(bw);

            byte[] enc = CommonData.Instance.Encrypt(ms.ToArray());

            SaveRawData("save0", enc);
        }
	}

    public delegate void CloudDataSaveComplete(bool success);
    /// <summary>
    /// Uploads whatever save0 holds on disk, so Save should run first. When the local file is
    /// missing, no handlers are attached and the callback is never invoked, though the method still
    /// returns true when signed in.
    /// </summary>
    public bool SaveToCloud( CloudDataSaveComplete callback )
    {
        bool ret = false;

        cloudSaveCompleteCallback = callback;

        ret = Prime31.PlayGameServices.isSignedIn();

        if (ret == true)
            SaveFileToGPGS("save0", 0);
        
        return ret;
    }

    CloudDataSaveComplete cloudSaveCompleteCallback = null;
	private void SaveStream(BinaryWriter bw)
	{
		// The field order here is the file format, and every change must be mirrored in
		// LoadStream.
		bw.Write(CommonData.HEADER);					//헤더
		bw.Write(VERSION);						//버전.
		
		bw.Write(Gold);
		bw.Write(Points);
		
		bw.Write(CurMachineIndex);
		bw.Write(CurWingmanIndex);
		bw.Write(CurDifficultyLevel);
		
		//병기
		int machineCount = mListMachines.Count;
		bw.Write(machineCount);
		
		for(int i = 0 ; i < machineCount ; i++ )
		{
			mListMachines[i].Write( bw );
		}
		
		//보유 부품
		int inventoryCount = mDicInventory.Count;
		bw.Write(inventoryCount);

		foreach(var inven in mDicInventory)
		{
			//인벤토리 인덱스
			bw.Write(inven.Key);
			//파츠 타입.
			bw.Write((int)inven.Value.type);
			//파츠 번호.
			bw.Write(inven.Value.index);
		}
		//----------------

		//stage 정보
		bw.Write(MAX_DIFFICULTY_LEVEL);

        // Writes one count-prefixed stage/info block per difficulty in level order, which
        // LoadStream relies on to assign difficulties.
        for (int levelIdx = 0; levelIdx < MAX_DIFFICULTY_LEVEL; ++levelIdx)
        {
            var dic = mListStageClearInfoDic[levelIdx];

			// Dictionary count
            var count = dic.Count;
            bw.Write(count);

			// Dictionary
            foreach (var itr in dic)
            {
                bw.Write(itr.Key);
                bw.Write(itr.Value);
            }
        }

        int infinityDataCnt = mInfinityScoreInfoDic.Count;
        bw.Write(infinityDataCnt);
        foreach (var itr in mInfinityScoreInfoDic)
        {
            bw.Write(itr.Key);
            bw.Write(itr.Value);
        }
		//-------------

		bw.Write( mDestroyCount );

        bw.Write(NeedTeachChangeMachine ? 1 : 0);
        bw.Write(TeachExchangeCreditsCount);
        // Cash is always written, and it is read back because the VERSION written above is not
        // below VERSION.
        bw.Write(Cash);

        // Second copy of the infinity scores, read back by LoadStream's second infinity loop.
        int infinityDataCnt2 = mInfinityScoreInfoDic.Count;
        bw.Write(infinityDataCnt2);
        foreach (var itr in mInfinityScoreInfoDic)
        {
            bw.Write(itr.Key);
            bw.Write(itr.Value);
        }

		//-------------

        var shopListAll = ItemManager.Instance.GetShopListAll();
        int shopListNum = shopListAll.Count;
        bw.Write(shopListNum);
        foreach (var itr in shopListAll)
        {
            SItemData data;
            // Shop list keys are item indices and the values are converted to a part type through
            // GetPartEnum; they are written as type then index, the order LoadStream passes to
            // AddItemToShopList.
            data.type = SItemData.GetPartEnum(itr.Value);
            data.index = itr.Key;

            bw.Write((int)data.type);
            bw.Write((int)data.index);
        }
        //-------------
    }

    void SaveFileToGPGS(string filename, int key = 0)
    {
        var localFile = Application.persistentDataPath + "/" + filename;

        // Reads the local file and uploads it as a snapshot with the same name; conflicts resolve
        // to the most recently modified copy.
        if (System.IO.File.Exists(localFile))
        {
            Prime31.GPGManager.saveSnapshotSucceededEvent += saveSnapshotSucceededEvent;
            Prime31.GPGManager.saveSnapshotFailedEvent += saveSnapshotFailedEvent;

            var data = System.IO.File.ReadAllBytes(localFile);
            Prime31.PlayGameServices.saveSnapshot(
                filename, true, data, string.Empty,
                Prime31.GPGSnapshotConflictPolicy.MostRecentlyModified);
        }
    }
    

	public void ChangeCurMachine()
	{
		// Toggles between 0 and 1; from -1 it becomes 0.
		CurMachineIndex ++;
		CurMachineIndex %= 2;
	}
	
//--------------------------------------------------------------------------
//병기 
	private bool IsAlreadyExistMachineName(string name)
	{
		foreach(SMachine mach in mListMachines)
		{
			if (mach.name == name)
			{
				return true;
			}
		}
		
		return false;
	}
	
	private SMachine AddNewMachine(string name)
	{
		// A duplicate name returns null and leaves the list unchanged. The new machine becomes
		// current, and InitDefaultMachineSet relies on that so MountItem's default target is the
		// new machine.
		if(IsAlreadyExistMachineName(name))
		{
			return null;
		}
		SMachine newMachine = new SMachine();
		newMachine.name = name;
		
		mListMachines.Add(newMachine);
		CurMachineIndex = MachineCount - 1;
		
		return newMachine;
	}
	
	public SMachine GetMachineDataByName(string name)
	{
		for(int i = 0 ; i < mListMachines.Count ; i++ )
		{
			if(mListMachines[i].name == name)
			{
				return mListMachines[i];
			}
		}
		
		return null;
	}
	
	public SMachine GetMachineDataByIndex(int index)
	{
		if( index < 0 || index >= mListMachines.Count)
		{
			return null;
		}
		
		return mListMachines[index];
	}

    public SMachine GetMachineDataByInventoryIndexInUse(int inventoryIndex)
    {
        foreach (SMachine mach in mListMachines)
        {
            if (mach.IsInUse(inventoryIndex))
            {
                return mach;
            }
        }

        return null;
    }


	public void InitDefaultMachineSet()
	{
		// The lower part is mounted first because upper and weapon mounts fail without it, and
		// weapons need the upper's free joints; the two weapon calls fill two joints. Each
		// AddItemToInventory makes a fresh entry, and the -1 returned for an item missing from the
		// shop list makes MountItem return WRONG_INVENTORY_INDEX, which is ignored here.
		SMachine mach = AddNewMachine("STRIKER");
		if(mach != null)
		{
			MountItem( AddItemToInventory<LowPartInfo>(1) );
			MountItem( AddItemToInventory<HighPartInfo>(1) );
			MountItem( AddItemToInventory<WeaponPartInfo>(1) );
			MountItem( AddItemToInventory<WeaponPartInfo>(1) );
			MountItem( AddItemToInventory<PowerPartInfo>(1) );
			MountItem( AddItemToInventory<FCSPartInfo>(1) );
		}
		
		SMachine mach2 = AddNewMachine("PHANTOM");
		
		if(mach2 != null)
		{
			MountItem( AddItemToInventory<LowPartInfo>(1) );
			MountItem( AddItemToInventory<HighPartInfo>(1) );
			MountItem( AddItemToInventory<WeaponPartInfo>(1) );
			MountItem( AddItemToInventory<WeaponPartInfo>(1) );
			MountItem( AddItemToInventory<PowerPartInfo>(1) );
			MountItem( AddItemToInventory<FCSPartInfo>(1) );
			
			// Adding PHANTOM made index 1 current, so the first machine is selected again.
			CurMachineIndex = 0;
		}
	}
	
	
	//--------------------
	//인벤토리 ( 보유 부품 )
	public int AddItemToInventory<T>(int itemIndex) where T : BasePartInfo
	{
		// Converts the part class to its PART_TYPE and delegates.
		return AddItemToInventory( SItemData.GetPartEnum<T>(), itemIndex);
	}

    public int AddItemToInventory(SItemData.PART_TYPE pt, int itemIndex)
    {
		// Returns the new inventory key, or -1 when the item is not in ItemManager's shop list.
		if(ItemManager.Instance.IsItemInShopList( pt, itemIndex ))
		{
			int inventoryIndex = GetFreeInventoryIndex();
			if(inventoryIndex >= 0)
			{
				SItemData actInfo;
				actInfo.type = pt;
				actInfo.index = itemIndex;
				
				mDicInventory.Add(inventoryIndex, actInfo);
				
				return inventoryIndex;
			}
		}
		
		return -1;
    }
	
	public bool EraseItemFromInventory(int inventoryIndex)
	{
		return mDicInventory.Remove(inventoryIndex);
	}

	Dictionary<int, SItemData> mDicInventory = new Dictionary<int, SItemData>();

	public int GetFreeInventoryIndex()
	{
		// Key 0 is handed out only to an empty inventory; otherwise the search starts at 1 and
		// returns the first unused key. E.g. keys {0,1,2} give 3, keys {0,2} give 1, keys {5} give
		// 1.
		if(mDicInventory.Count == 0)
		{
			return 0;
		}
		
		SItemData actData;
		int inventoryIndex = 0;
		
		while( mDicInventory.TryGetValue(++inventoryIndex, out actData) );
		
		return inventoryIndex;
	}

	public bool GetItemDataByInventoryIndex(int inventoryIndex, out SItemData item)
    {
        item.type = SItemData.PART_TYPE.NONE;
        item.index = -1;

		// On a miss TryGetValue overwrites item with the default struct, so the presets above do
		// not survive; callers must rely on the return value.
		return mDicInventory.TryGetValue(inventoryIndex, out item);
    }
    
    public Dictionary<int, SItemData> GetInventory<T>() where T : BasePartInfo
    {
        // Builds a new dictionary of copied entries keyed by inventory index; changing it does not
        // change the inventory.
        Dictionary<int, SItemData> retDic = new Dictionary<int, SItemData>();

		SItemData.PART_TYPE pt = SItemData.GetPartEnum<T>();
        
        foreach(var it in mDicInventory)
        {
			if(it.Value.type == pt)
			{
				retDic.Add(it.Key, it.Value);
			}
        }

        return retDic;
    }
	//--------------------	
	


    public ITEM_ERROR_CODE MountItem(int inventoryIndex, int machineIndex = -1, bool bForceReplaceUtilPart = false)
	{
		// Mounts an inventory part on the current machine (machineIndex < 0) or on the given one.
		// It first totals the weight the lower part must carry, then applies type-specific rules
		// and changes the machine only when they pass. Finally it removes the same entry from the
		// other machine, so each inventory entry stays on at most one machine.
		SItemData selInven;
		
		if(!GetItemDataByInventoryIndex(inventoryIndex, out selInven) )
		{
			return ITEM_ERROR_CODE.WRONG_INVENTORY_INDEX;
		}
		
		// An entry pointing at an item ItemManager does not know returns WRONG_ITEM_INDEX.
		BasePartInfo newItem = ItemManager.Instance.GetItemByIndex(selInven.type, selInven.index);

		if(newItem == null)
		{
			return ITEM_ERROR_CODE.WRONG_ITEM_INDEX;
		}
		SMachine machine = null;
		
		if(machineIndex < 0)
		{ 
			machine = CurMachine;
		} else
		{
			machine = GetMachineByIndex(machineIndex);
		}
		SItemData currItemData;
		
		// The current upper is resolved through its entry's own type and the lower through
		// LowPartInfo directly; either stays null when its slot is empty.
		HighPartInfo upperInfo = null;
		
		if( GetItemDataByInventoryIndex(machine.upperPartIndex, out currItemData) )
		{
			upperInfo = ItemManager.Instance.GetItemByIndex(currItemData.type, currItemData.index) as HighPartInfo;
		}
		
		LowPartInfo lowerInfo = null;
		
		if( GetItemDataByInventoryIndex(machine.lowerPartIndex, out currItemData) )
		{
            lowerInfo = ItemManager.Instance.GetItemByIndex<LowPartInfo>(currItemData.index) as LowPartInfo;
		}
		
		float currWeight = 0;
		// emptyWeaponIndex records only the first free joint among those the current upper
		// provides; the weights of the others are summed.
		int emptyWeaponIndex = -1;
		if(upperInfo != null)
		{
			currWeight = upperInfo.weight;
		
			for( int index = 0 ; index < upperInfo.weaponJointNum ; index++ )
			{
				if(emptyWeaponIndex < 0 && machine.arrWeaponIndices[index] == -1)
				{
					emptyWeaponIndex = index;
				}
				else
				{
				    if( GetItemDataByInventoryIndex(machine.arrWeaponIndices[index], out currItemData) ) 
				    {
					    BasePartInfo weaponInfo = ItemManager.Instance.GetItemByIndex(currItemData.type, currItemData.index);
					    if(weaponInfo != null)
					    {	
						    currWeight += weaponInfo.weight;
					    }
				    }
				}
			}
		}
		
		float powerWeight = 0;
		float fcsWeight = 0;
		SItemData tempData;
		// Existing power and FCS weights are left out when the new part is of that type, because
		// mounting it replaces them; e.g. with power 10 mounted and a new power of 12, the check
		// uses 12, not 22.
		if(Instance.GetItemDataByInventoryIndex( machine.powerGenIndex, out tempData) )
		{
			var powerInfo = ItemManager.Instance.GetItemByIndex(tempData.type, tempData.index) as PowerPartInfo;
			if(powerInfo != null && selInven.type != SItemData.PART_TYPE.POWER )
			{
				powerWeight = powerInfo.weight;
			}
		}
		
		if(Instance.GetItemDataByInventoryIndex( machine.fcsIndex, out tempData) )
		{
			var fcsInfo = ItemManager.Instance.GetItemByIndex(tempData.type, tempData.index) as FCSPartInfo;
			if(fcsInfo != null && selInven.type != SItemData.PART_TYPE.FCS)
			{
				fcsWeight = fcsInfo.weight;
			}
		}
		
	    float utilWeight = 0f;
	    foreach(int utilIndex in machine.listUtilIndices)
	    {
		    if(GetItemDataByInventoryIndex(utilIndex, out currItemData))
		    {
				BasePartInfo utilInfo = ItemManager.Instance.GetItemByIndex(currItemData.type, currItemData.index);
				if(utilInfo != null)
				{
				    utilWeight += utilInfo.weight;
				}
		    }
	    }

		// currWeight now covers everything except the lower part, which only supplies
		// supportWeight.
		currWeight += powerWeight + fcsWeight + utilWeight;
		
		switch(selInven.type)
		{
		// The MIN case handles upper parts: it needs an existing lower part and a HighPartInfo
		// item, and it rebuilds the load with the new upper's weight in place of the current one.
		case SItemData.PART_TYPE.MIN:
			
			if(lowerInfo == null)
			{
				return ITEM_ERROR_CODE.DONT_EXIST_LOWER_PART;
			}
			
			HighPartInfo newHighPart = newItem as HighPartInfo;
			if(newHighPart == null )
			{
				return ITEM_ERROR_CODE.DONT_EXIST_UPPER_PART;
			}
			
			float newWeight = newItem.weight + powerWeight + fcsWeight + utilWeight;
			// Only weapons on joints the new upper still has are counted, since the rest are
			// cleared below.
			for( int index = 0 ; index < newHighPart.weaponJointNum ; index++ )
			{
				if(machine.arrWeaponIndices[index] == -1)
				{
					continue;
				}
			    if( GetItemDataByInventoryIndex(machine.arrWeaponIndices[index], out currItemData) ) 
			    {
				    BasePartInfo weaponInfo = ItemManager.Instance.GetItemByIndex(currItemData.type, currItemData.index);
				    if(weaponInfo != null)
				    {	
					    newWeight += weaponInfo.weight;
				    }
			    }
			}
			
			if(lowerInfo.supportWeight < newWeight)
			{
				return ITEM_ERROR_CODE.OVERWEIGHT_PARTS;
			}
			
			if( upperInfo != null && newHighPart.weaponJointNum < upperInfo.weaponJointNum )
			{
				// A smaller joint count clears the surplus slots through index 4 of the five-slot
				// weapon array; e.g. going from 4 joints to 2 clears slots 2 to 4.
				for( int index = newHighPart.weaponJointNum ; index < 5  ; index++)
				{
					machine.arrWeaponIndices[index] = -1;
				}
			}
			
			machine.upperPartIndex = inventoryIndex;
			break;
		case SItemData.PART_TYPE.LOWER:
			
			LowPartInfo newLowPart = newItem as LowPartInfo;
			if(newLowPart == null )
			{
				return ITEM_ERROR_CODE.DONT_EXIST_LOWER_PART;
			}
			
			// A lower part may be fitted even without an upper; it must carry everything now
			// mounted, and equal weight is allowed.
			if(newLowPart.supportWeight >= currWeight)
			{
				machine.lowerPartIndex = inventoryIndex;
			}
			else
			{
				return ITEM_ERROR_CODE.OVERWEIGHT_PARTS;
			}
			break;
		case SItemData.PART_TYPE.POWER:
		case SItemData.PART_TYPE.FCS:
		case SItemData.PART_TYPE.WEAPON:
			// Checks run lower, then upper (for weapons only), then weight, so an overweight
			// weapon reports OVERWEIGHT_PARTS even when no joint is free.
			if(lowerInfo == null)
			{
				return ITEM_ERROR_CODE.DONT_EXIST_LOWER_PART;
			}
			else if(upperInfo == null && selInven.type == SItemData.PART_TYPE.WEAPON)
			{
				return ITEM_ERROR_CODE.DONT_EXIST_UPPER_PART;
			}
			else if(lowerInfo.supportWeight < currWeight + newItem.weight )
			{
				return ITEM_ERROR_CODE.OVERWEIGHT_PARTS;
			}
			else
			{
				if( selInven.type == SItemData.PART_TYPE.POWER )
				{	
					machine.powerGenIndex = inventoryIndex;
				}
				else if( selInven.type == SItemData.PART_TYPE.FCS )
				{
					machine.fcsIndex = inventoryIndex;
				}
				else if( selInven.type == SItemData.PART_TYPE.WEAPON)
				{
                    // With every joint taken the machine is left unchanged.
                    if (emptyWeaponIndex < 0)
                    {
                        return ITEM_ERROR_CODE.TOO_MANY_WEAPONS;
                    }
					machine.arrWeaponIndices[emptyWeaponIndex] = inventoryIndex;
				}
			}
			break;
		case SItemData.PART_TYPE.UTIL:
			if(lowerInfo == null)
			{
				return ITEM_ERROR_CODE.DONT_EXIST_LOWER_PART;
			}
			
			UtilPartInfo newUtilInfo = newItem as UtilPartInfo;
			// Only one utility part per UtilPartInfo type is allowed. A match is replaced in place
			// when the weight fits and bForceReplaceUtilPart is set; otherwise the caller gets the
			// clash or overweight code. The replace path returns at once, so the other-machine
			// step at the end does not run for it.
			foreach(int utilIndex in machine.listUtilIndices)
			{
				if(GetItemDataByInventoryIndex(utilIndex, out currItemData))
				{
					UtilPartInfo currUtilInfo = ItemManager.Instance.GetItemByIndex(currItemData.type, currItemData.index) as UtilPartInfo;
					
					if( currUtilInfo != null && currUtilInfo.type == newUtilInfo.type )
					{
						float currUtilWeight = 0;
						BasePartInfo item = ItemManager.Instance.GetItemByIndex(currItemData.type, currItemData.index);
						if(item != null)
						{
							currUtilWeight = item.weight;
						}
						
						// The old part's weight is swapped for the new one; e.g. a load of 90 that
						// includes a utility weighing 5, a new one of 8 and support 95 gives
						// 90-5+8 = 93, which fits.
						if(lowerInfo.supportWeight >= (currWeight - currUtilWeight) + newItem.weight )
						{
							if(bForceReplaceUtilPart)
							{
								int lstIndex = machine.listUtilIndices.IndexOf(utilIndex);
								
								machine.listUtilIndices[lstIndex] = inventoryIndex;
								
								return ITEM_ERROR_CODE.SUCCESS;
							}
							return ITEM_ERROR_CODE.ALREADY_MOUNTED_SAME_TYPE_UTIL_PART;
						}
						else
						{
							return ITEM_ERROR_CODE.OVERWEIGHT_PARTS;
						}
					}
				}
			}
			
			// At most three utility parts per machine.
			if(machine.listUtilIndices.Count >= 3)
			{
				return ITEM_ERROR_CODE.TOO_MANY_UTIL_PARTS;
			}
			else if(lowerInfo.supportWeight >= (currWeight + (newItem.weight)) )
			{
				machine.listUtilIndices.Add(inventoryIndex);
			}
			else
			{
				return ITEM_ERROR_CODE.OVERWEIGHT_PARTS;
			}
			break;
		default:
			return ITEM_ERROR_CODE.FAIL;
		}
		
		
		// The other machine is found with the same (index+1)%2 rule as NextMachineIndex. If it
		// also holds this entry, the entry is unmounted there, which clears more than one slot
		// when it was that machine's upper or lower part.
		if(machineIndex < 0)
		{
            if (NextMachine != null && NextMachine.IsInUse(inventoryIndex))
            {
                UnmountItem(inventoryIndex, NextMachine);
            }
        }
		else
		{
			int nextidx = machineIndex;
			nextidx++;
			nextidx %= 2;	// 최대 2대

            SMachine nextMachine = GetMachineByIndex(nextidx);
            if (nextMachine != null && nextMachine.IsInUse(inventoryIndex))
            {
                UnmountItem(inventoryIndex, nextMachine);
            }
		}

		return ITEM_ERROR_CODE.SUCCESS;
	}    


    public bool UnmountItem( int inventoryIndex , SMachine machine )
	{        
        // Checks slots in a fixed order and clears only the first match: upper (its weapons go
        // too), lower (ClearAllParts empties the whole machine), power, FCS, the five weapon
        // slots, then utilities. Returns false when the entry is not mounted.
        if (inventoryIndex == machine.upperPartIndex)
		{
			machine.upperPartIndex = -1;
			machine.ClearWeapons();

            return true;
		}

        if (inventoryIndex == machine.lowerPartIndex)
		{
			machine.ClearAllParts();

            return true;
		}

        if (inventoryIndex == machine.powerGenIndex)
		{
			machine.powerGenIndex = -1;

            return true;
		}

        if (inventoryIndex == machine.fcsIndex)
		{
			machine.fcsIndex = -1;

            return true;
		}
		
		for(int index = 0 ; index < 5 ; index++)
		{
			if(machine.arrWeaponIndices[index] == inventoryIndex)
			{
				machine.arrWeaponIndices[index] = -1;
				return true;
			}
		}

        if (machine.listUtilIndices.Remove(inventoryIndex))
        {
            return true;
        }

        return false;
	}   

    public bool UnmountItem( int inventoryIndex , int machineIndex = -1)
	{
		// Picks the target like MountItem and returns false when no machine exists at that index.
		SMachine machine = null;
		
		if(machineIndex < 0)
		{ 
			machine = CurMachine;
		} else
		{
			machine = GetMachineByIndex(machineIndex);
		}
		
        if (machine == null)
        {
            return false;
        }

        return UnmountItem(inventoryIndex, machine);
	}


	public void UnmountAllItems(int machineIndex = -1)
	{
		// Clears every part of the chosen machine; the inventory entries remain.
		SMachine machine = null;
		
		if(machineIndex < 0)
		{ 
			machine = CurMachine;
		} else
		{
			machine = GetMachineByIndex(machineIndex);
		}

		machine.ClearAllParts();
	}
	
	public bool IsInUse(int inventoryIndex)
	{
		// True when any machine mounts the entry.
		foreach(SMachine m in mListMachines)
		{
			if(m.IsInUse(inventoryIndex))
			{
				return true;
			}
		}
		
		return false;
	}
	
	public ITEM_ERROR_CODE CheckReadyToDeploy(SMachine mach)
	{
		// Checks run in a fixed order and the first missing part is returned: lower, upper (also
		// resolved to a HighPartInfo), at least one weapon on the upper's joints, power, then FCS.
		// The lower, power and FCS indices are only tested for being negative, not looked up.
		if(mach.lowerPartIndex < 0)
		{
			return ITEM_ERROR_CODE.DONT_EXIST_LOWER_PART;
		}
		
		if(mach.upperPartIndex < 0)
		{
			return ITEM_ERROR_CODE.DONT_EXIST_UPPER_PART;
		}
		
		SItemData item;
		
		HighPartInfo highIdx = null;
		
		
		if( GetItemDataByInventoryIndex(mach.upperPartIndex, out item ))
		{
			highIdx = ItemManager.Instance.GetItemByIndex(item.type, item.index) as HighPartInfo;
		}
		
		if(highIdx == null)
		{
			return ITEM_ERROR_CODE.DONT_EXIST_UPPER_PART;
		}
		
		bool bExistWeapon = false;
		
		for(int wi = 0 ; wi < highIdx.weaponJointNum ; wi++ )
		{
			if(mach.arrWeaponIndices[wi] >= 0)
			{
				bExistWeapon = true;
				break;
			}
		}
		
		if(!bExistWeapon)
		{
			return ITEM_ERROR_CODE.DONT_EXIST_WEAPON_PART;
		}
		
		if(mach.powerGenIndex < 0)
		{
			return ITEM_ERROR_CODE.DONT_EXIST_POWER_PART;
		}
		
		if(mach.fcsIndex < 0)
		{
			return ITEM_ERROR_CODE.DONT_EXIST_FCS_PART;
		}
		
		return ITEM_ERROR_CODE.SUCCESS;
	}
	
    public static IEnumerator IsExist(string filename, bool result)
    {
        // Coroutine that polls JCloudDocument.FileExists once per frame until done, then stores
        // the result in its own parameter.
        var operation = JCloudDocument.FileExists(filename);

        while (!operation.finished)
            yield return null;

        result = (bool)operation.result;
    }

    public static bool Delete(string filename)
    {
        var localFile = Application.persistentDataPath + "/" + filename;
        // File.Delete does not throw for a missing file; an invalid path or denied access still
        // throws, so true is returned whenever the call completes.
        System.IO.File.Delete(localFile);

        return true;
    }

    void OnApplicationPause(bool pause)
    {
        // Unity calls this on pause and on resume; saving on pause keeps progress if the process
        // is then killed, though Save still writes nothing without a current machine.
        if (pause)
        {
            Save();
        }
    }


    public static SaveData Instance
    {
        get
        {
            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the inner test stops two threads from each creating an object. AddComponent runs the
            // constructor and so Init, and DontDestroyOnLoad keeps the object and its data across
            // scene loads.
            if (instance == null)
            {
                lock (checkLock)
                {
                    if (instance == null)
                    {
                        var so = new GameObject("__SaveData");
                        so.AddComponent(typeof(SaveData));

                        DontDestroyOnLoad(so);
                        instance = so.GetComponent<SaveData>();
                    }
                }
            }

            return instance;
        }
    }
}
