/*
 * Runs the stage-selection screen, where the player picks a mode tab (campaign, arena or
 * infinity), a difficulty and a stage, then leaves for the game scene or the hangar. Start
 * stretches the centre frame to the screen width, then PrepareUIPosition records off-screen
 * positions for five panel roots and snaps the roots there, and StartShowUI slides them in. Tab,
 * difficulty and item clicks rebuild or re-highlight the stage list. The chosen stage is kept in
 * mSelectedStageIndex, while mode and difficulty live in the shared CommonData and SaveData
 * singletons. Leaving goes through StartHideUI, which slides the panels out, fades to black and
 * invokes a scene loader whose progress Update feeds to the loading screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("MW Scripts/Scene/map")]
public class mapselect : MonoBehaviour
{
    /// <summary>
    /// Period in seconds after which the scanline timer wraps on devices flagged in Awake, which
    /// keeps _scanlinesDifference below 3 × 360 = 1080.
    /// </summary>
    private static readonly float MAX_EFF_TIME = 3.0f;
    private static GameObject mLoadingUIObj = null;
    private static Texture2D mLoadingTexture = null;
    private static UITexture mLoadingUITex = null;

    /// <summary>
    /// Parent of the stage list items. RefreshStageList destroys and recreates its children, and
    /// Awake reads its UITable, so it must be assigned in the inspector.
    /// </summary>
    public GameObject mapListTable;

    UITable mTable = null;

    GameObject mGOStageDescText = null;
    GameObject mGOMissionDescText = null;

    UITexture mPreviewImage = null;

    GameObject mGOMainBtnsRoot = null;
    GameObject mGOSelectMissionRoot = null;
    GameObject mGOStagePreviewRoot = null;
    GameObject mGOStageDescRoot = null;
    GameObject mGOMissionDescRoot = null;

    /// <summary>
    /// Local positions, computed in PrepareUIPosition, that StartHideUI tweens each panel root back
    /// to; the shown position of every root is the local origin.
    /// </summary>
    Vector3 mMainBtnsFrameHidePos = Vector3.zero;
    Vector3 mSelectMissionHidePos = Vector3.zero;
    Vector3 mStagePreviewHidePos = Vector3.zero;
    Vector3 mStageDescHidePos = Vector3.zero;
    Vector3 mMissionDescHidePos = Vector3.zero;

    Transform mTRCampaignLabelsRoot = null;
	Transform mTRArenaLabelsRoot = null;
    Transform mTRInfLabelsRoot = null;

    Transform mTRPreviewImage = null;
    Transform mTRPreviewImageBg = null;
	Transform mTRDiffLevelRoot = null;
    /// <summary>
    /// Preview widths per mode, captured once in PrepareUIPosition and written by the
    /// SetPreviewImage*Size methods on each tab click, so switching tabs restores fixed values
    /// instead of compounding changes.
    /// </summary>
    float mPreviewImageWidthCampaign = 0.0f;
    float mPreviewImageBgWidthCampaign = 0.0f;
    float mPreviewImageWidthArena = 0.0f;
    float mPreviewImageBgWidthArena = 0.0f;
	float mPreviewImageWidthInf = 0.0f;
	float mPreviewImageBgWidthInf = 0.0f;
    
    Transform mTRBtnAchievements = null;
    Transform mTRBtnLeaderboard = null;
    Transform mTRBtnBuyFull = null;
	
	Transform mTRBtnCampaign = null;
	Transform mTRBtnArena = null;
	Transform mTRBtnInf = null;

    Transform mTRTurotialRoot = null;

    /// <summary>
    /// Image and text handed to the loading screen once loading starts: empty for the hangar,
    /// filled from LoadingScreenData for a stage.
    /// </summary>
    string mLoadingImageName = string.Empty;
    string mLoadingText = string.Empty;
    /// <summary>
    /// mAccumTime drives the shader phase and grows without bound; mAccumTimeForTVEffect feeds the
    /// scanline offset and wraps only on flagged devices.
    /// </summary>
    float mAccumTime = 0.0f;
    float mAccumTimeForTVEffect = 0.0f;
    bool mIsTVEffLimitedDevice = false;

    /// <summary>
    /// Pending scene load. Both loaders assign it in the same call that sets mIsLoading, so Update
    /// never sees the flag without an operation.
    /// </summary>
    AsyncOperation mAsync = null;

    bool mIsLoading = false;

    /// <summary>
    /// Set once hiding starts and not cleared here, so Escape cannot restart the hide coroutine
    /// while the scene is leaving.
    /// </summary>
    bool mIsHiding = false;

    /// <summary>
    /// Key of the selected stage, parsed from the item name. A value of -1 means none, and
    /// OnClickStartGame refuses any value of 0 or below.
    /// </summary>
    int mSelectedStageIndex = -1;

    /// <summary>
    /// Stage list clip width after Start resized the list for a screen not 960 wide. It stays -1 on
    /// a 960-wide screen, and RefreshStageList stretches item frames only when it is positive.
    /// </summary>
    float mListClipWidth = -1.0f;

    /// <summary>
    /// Caches the table and the labels and preview texture found by name. The check marks GPUs
    /// whose device name contains "Mali-", so Update wraps the scanline timer on them.
    /// </summary>
    void Awake()
    {
        mTable = mapListTable.GetComponent<UITable>();
        mGOStageDescText = GameObject.Find("StageDescText");
        mGOMissionDescText = GameObject.Find("MissionDescText");
        GameObject go = GameObject.Find("PreviewImage");
        mPreviewImage = go.GetComponent<UITexture>();
        mIsTVEffLimitedDevice = SystemInfo.graphicsDeviceName.Contains("Mali-");
    }

    /// <summary>
    /// For each of the five panel roots, records a hidden local position just outside its frame and
    /// moves the root there at once, so StartShowUI can tween every root to the origin. It runs
    /// after Start's width adjustment, so the hidden offsets use the resized frame scale. It also
    /// caches the buttons, label roots and preview transforms that the tab handlers use.
    /// </summary>
    void PrepareUIPosition()
    {
        // 좌표 체크.
        // MainBtnsRoot
        mGOMainBtnsRoot = GameObject.Find("MainBtnsRoot");
        GameObject go = MwUtil.FindChildRecursive(mGOMainBtnsRoot.transform, "MainBtnsFrame").gameObject;
        mMainBtnsFrameHidePos = mGOMainBtnsRoot.transform.localPosition;
        // Main buttons hide downward by the frame's height, taken from its local scale; e.g. a
        // frame 80 high hides at y = -80.
        mMainBtnsFrameHidePos.y = -go.transform.localScale.y;
        mGOMainBtnsRoot.transform.localPosition = mMainBtnsFrameHidePos;
        mTRBtnAchievements = MwUtil.FindChildRecursive(mGOMainBtnsRoot.transform, "BtnAchievements");
        mTRBtnLeaderboard = MwUtil.FindChildRecursive(mGOMainBtnsRoot.transform, "BtnLeaderboard");
        mTRBtnBuyFull = MwUtil.FindChildRecursive(mGOMainBtnsRoot.transform, "BtnBuyFull");
        RefreshGCButtons();
        
        // SelectMissionRoot
        mGOSelectMissionRoot = GameObject.Find("SelectMissionRoot");
        go = MwUtil.FindChildRecursive(mGOSelectMissionRoot.transform, "SelectMissionFrame").gameObject;
        mSelectMissionHidePos = mGOSelectMissionRoot.transform.localPosition;
        // The mission panel hides to the left: a frame 600 wide at x = 20 moves the root to x =
        // -620, past the frame's right edge.
        mSelectMissionHidePos.x = -(go.transform.localScale.x + go.transform.localPosition.x);
        mGOSelectMissionRoot.transform.localPosition = mSelectMissionHidePos;
		
		mTRBtnCampaign = MwUtil.FindChildRecursive(mGOSelectMissionRoot.transform, "BtnCampaign");
		mTRBtnArena = MwUtil.FindChildRecursive(mGOSelectMissionRoot.transform, "BtnArena");
		mTRBtnInf = MwUtil.FindChildRecursive(mGOSelectMissionRoot.transform, "BtnInf");	

        // StagePreviewRoot
        mGOStagePreviewRoot = GameObject.Find("StagePreviewRoot");
        go = MwUtil.FindChildRecursive(mGOStagePreviewRoot.transform, "StagePreviewFrame").gameObject;
        mStagePreviewHidePos = mGOStagePreviewRoot.transform.localPosition;
        // The preview panel hides to the right by width minus offset; e.g. width 400 at x = -20
        // gives x = 420. The next two panels use the same rule.
        mStagePreviewHidePos.x = go.transform.localScale.x - go.transform.localPosition.x;
        mGOStagePreviewRoot.transform.localPosition = mStagePreviewHidePos;
        GameObject goPreviewFrame = go;

        // StageDescRoot
        mGOStageDescRoot = GameObject.Find("StageDescRoot");
        go = MwUtil.FindChildRecursive(mGOStageDescRoot.transform, "StageDescFrame").gameObject;
        mStageDescHidePos = mGOStageDescRoot.transform.localPosition;
        mStageDescHidePos.x = go.transform.localScale.x - go.transform.localPosition.x;
        mGOStageDescRoot.transform.localPosition = mStageDescHidePos;

        // MissionDescRoot
        mGOMissionDescRoot = GameObject.Find("MissionDescRoot");
        go = MwUtil.FindChildRecursive(mGOMissionDescRoot.transform, "MissionDescFrame").gameObject;
        mMissionDescHidePos = mGOMissionDescRoot.transform.localPosition;
        mMissionDescHidePos.x = go.transform.localScale.x - go.transform.localPosition.x;
        mGOMissionDescRoot.transform.localPosition = mMissionDescHidePos;
        
        mTRCampaignLabelsRoot = MwUtil.FindChildRecursive(mGOSelectMissionRoot.transform, "CampaignLabelsRoot");
		mTRArenaLabelsRoot = MwUtil.FindChildRecursive(mGOSelectMissionRoot.transform, "ArenaLabelsRoot");
        mTRInfLabelsRoot = MwUtil.FindChildRecursive(mGOSelectMissionRoot.transform, "InfLabelsRoot");
		
        mTRPreviewImage = MwUtil.FindChildRecursive(mGOStagePreviewRoot.transform, "PreviewImage");
        mTRPreviewImageBg = MwUtil.FindChildRecursive(mGOStagePreviewRoot.transform, "PreviewImageBg");
        mTRDiffLevelRoot = MwUtil.FindChildRecursive(mGOStagePreviewRoot.transform, "AnchorLevel");
		
		// Campaign keeps the authored preview widths. Arena and infinity fill the whole preview
		// frame minus the left margin taken on both sides; e.g. a 400-wide frame with the image at
		// x = 10 gives 380. Infinity shares the arena widths.
		mPreviewImageWidthCampaign = mTRPreviewImage.localScale.x;
        mPreviewImageBgWidthCampaign = mTRPreviewImageBg.localScale.x;
        mPreviewImageWidthArena = goPreviewFrame.transform.localScale.x - (mTRPreviewImage.localPosition.x * 2.0f);
        mPreviewImageBgWidthArena = goPreviewFrame.transform.localScale.x - (mTRPreviewImageBg.localPosition.x * 2.0f);
		mPreviewImageWidthInf = mPreviewImageWidthArena;
        mPreviewImageBgWidthInf = mPreviewImageBgWidthArena;
    }

    /// <summary>
    /// Shows the leaderboard button only in infinity mode and the achievements button in every
    /// other mode, unknown modes included. The buy-full button is destroyed on the first call and
    /// its field nulled, so later calls skip it.
    /// </summary>
    void RefreshGCButtons()
    {
        switch (CommonData.Instance.StageMode)
        {
            case CommonData.STAGE_TYPE.INFINITY:
                NGUITools.SetActive(mTRBtnAchievements.gameObject, false);
                NGUITools.SetActive(mTRBtnLeaderboard.gameObject, true);
                break;
		    case CommonData.STAGE_TYPE.ARENA:
			case CommonData.STAGE_TYPE.CAMPAIGN:
            default:
                NGUITools.SetActive(mTRBtnAchievements.gameObject, true);
                NGUITools.SetActive(mTRBtnLeaderboard.gameObject, false);
                break;
        }
        if (mTRBtnBuyFull != null)
        {
            NGUITools.Destroy(mTRBtnBuyFull.gameObject);
            mTRBtnBuyFull = null;
        }
    }

    /// <summary>
    /// Starts the menu music unless it is already playing, finds the tutorial root and adapts the
    /// centre frame to widths other than 960. Only then does it prepare the hide positions and
    /// start the show coroutine.
    /// </summary>
    void Start ()
    {
        if (! AudioController.IsPlaying("mainBGM"))
        {
            AudioController.SetCategoryVolume("Music", Options.Instance.MusicVolume);
            AudioController.PlayMusic("mainBGM");
        }

        // Tutorial Setup.
        foreach (UIRoot r in UIRoot.list)
        {
            // The tutorial root is searched only under the first UIRoot whose first camera is
            // orthographic; mTRTurotialRoot stays null if no root qualifies.
            Camera cam = r.GetComponentsInChildren<Camera>(true)[0];
            if (cam != null && cam.orthographic)
            {
                mTRTurotialRoot = MwUtil.FindChildRecursive(r.transform, "TutorialRoot");
                break;
            }
        }

        // 장치 width 해상도 또는 480으로 고정한 아이폰용 width 해상도가 기준 해상도(960)가 아니면 UI 가변.
        // 높이는 기준이 아닌 값이라도 기준에서 작아지는 경우는 없으므로 가변으로 적용할 필요 없음.

        int hudWidth = UITools.Instance.ScreenWidth;
        // Resizing happens only when the screen width differs from 960, the width the layout was
        // built for.
        if (hudWidth != 960)
        {
            float listFrameHiddenPos = 0.0f;
            float previewFrameWidth = 0.0f;
            GameObject goPreviewFrame = GameObject.Find("StagePreviewFrame");
            if (goPreviewFrame != null)
            {
                // The preview frame's horizontal offset doubles as the margin between frames.
                listFrameHiddenPos = Mathf.Abs(goPreviewFrame.transform.localPosition.x);
                previewFrameWidth = goPreviewFrame.transform.localScale.x;
            }

            // 중앙 프레임 폭 계산.
            GameObject goMissionFrame = GameObject.Find("SelectMissionFrame");
            if (goMissionFrame != null)
            {
                Vector3 scale = goMissionFrame.transform.localScale;
                float prev = goMissionFrame.transform.localScale.x;
                // The centre frame takes the width left after the preview frame and three margins;
                // e.g. a 1136-wide screen, a 400-wide preview frame and a margin of 20 give 1136 -
                // 400 - 60 = 676.
                scale.x = hudWidth - previewFrameWidth - (listFrameHiddenPos * 3);
                goMissionFrame.transform.localScale = scale;

                // 중앙 프레임 내측 scale 조정.
                GameObject goMissionFrameInner = GameObject.Find("SelectMissionFrameInner");
                if (goMissionFrameInner != null)
                {
                    float frameGap = Mathf.Abs(goMissionFrameInner.transform.localPosition.x);
                    Vector3 innerScale = goMissionFrameInner.transform.localScale;
                    // The inner frame stays narrower than the outer one by its own offset, so the
                    // visible border keeps its width.
                    innerScale.x = goMissionFrame.transform.localScale.x - frameGap;
                    goMissionFrameInner.transform.localScale = innerScale;
                }

                // SelectMissionFrame 폭 변동에 따른 StageList의 width 변동폭만큼
                // list box의 clipping width 크기를 조절.
                GameObject goStageList = GameObject.Find("StageListPanel");
                if (goStageList != null)
                {
                    UIPanel stageListPanel = goStageList.GetComponentsInChildren<UIPanel>(true)[0];
                    // Keeps the old gap between frame width and clip width; e.g. an old width of
                    // 500 and a clip of 460 give a gap of 40, so a 676 frame gets a 636 clip.
                    float widthDiff = prev - stageListPanel.clipRange.z;
                    Vector4 newClipping = stageListPanel.clipRange;
                    newClipping.z = goMissionFrame.transform.localScale.x - widthDiff;
                    stageListPanel.clipRange = newClipping;

                    // 기준이 되게 갱신.
                    mListClipWidth = newClipping.z;
                }

                // MainTab BaseTab width 조절.
                GameObject goSelectMissionRoot = GameObject.Find("SelectMissionRoot");
                Transform tabBase = MwUtil.FindChildRecursive(goSelectMissionRoot.transform, "TabBase");
                if (tabBase != null)
                {
                    Vector3 baseScale = tabBase.localScale;
                    // The tab base is stretched to the same width as the centre frame.
                    baseScale.x = goMissionFrame.transform.localScale.x;
                    tabBase.localScale = baseScale;
                }
            }
        }

        // Must follow the resize block, because the hidden positions are derived from the frames'
        // final scale.
        PrepareUIPosition();
        
        StartCoroutine("StartShowUI");
    }

    /// <summary>
    /// Blocks input, fades the screen in and opens the tab that matches the stored StageMode with
    /// its checkbox ticked. It then reapplies the saved difficulty, slides all panels in and
    /// re-enables input. Afterwards it announces a newly unlocked infinity stage if one is
    /// recorded.
    /// </summary>
    IEnumerator StartShowUI()
    {
        BlockInput.Enable();
        float fadeTime = 0.3f;
        FadeScreen.FadeTo(1.0f, 0.0f, fadeTime);
        yield return new WaitForSeconds(fadeTime);
        // The handler sets the labels, preview size and list; the checkbox is then set so the tab
        // button matches the opened mode.
        switch(CommonData.Instance.StageMode)
        {
            case CommonData.STAGE_TYPE.ARENA:
                OnClickArena();
                {
                    UICheckbox cb = mTRBtnArena.GetComponent<UICheckbox>();
                    cb.isChecked = true;
                }
                break;
            case CommonData.STAGE_TYPE.INFINITY:
                OnClickInfinity();
                {
                    UICheckbox cb = mTRBtnInf.GetComponent<UICheckbox>();
                    cb.isChecked = true;
                }
                break;
            default:
                OnClickCampaign();
                {
                    UICheckbox cb = mTRBtnCampaign.GetComponent<UICheckbox>();
                    cb.isChecked = true;
                }
                break;
        }
        
		// CurDifficultyLevel is 1-based and HighlightLevel takes a 0-based index; e.g. level 2
		// selects NormalPanel. The call also saves the difficulty again and rebuilds the stage
		// list.
		HighlightLevel (SaveData.Instance.CurDifficultyLevel - 1);
        
        // Waits one frame so the items created above exist before the table is told to lay them
        // out.
        yield return null;
        mTable.repositionNow = true;

        float timeToShow = 0.3f;
        iTween.MoveTo(mGOMainBtnsRoot, iTween.Hash("position", Vector3.zero, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
        iTween.MoveTo(mGOSelectMissionRoot, iTween.Hash("position", Vector3.zero, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
        iTween.MoveTo(mGOStagePreviewRoot, iTween.Hash("position", Vector3.zero, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
        iTween.MoveTo(mGOStageDescRoot, iTween.Hash("position", Vector3.zero, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
        iTween.MoveTo(mGOMissionDescRoot, iTween.Hash("position", Vector3.zero, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
        // The extra 0.1 s lets the tweens finish before input is unblocked.
        yield return new WaitForSeconds(timeToShow + 0.1f);
        BlockInput.Disable();

        StageInfo info;
        // UnlockedInfinityStage above zero marks a newly unlocked stage; the notice shows only if
        // that key is in the infinity list.
        if (CommonData.Instance.UnlockedInfinityStage > 0 && CommonData.Instance.GetInfinityList().TryGetValue(CommonData.Instance.UnlockedInfinityStage, out info))
        {
            UIMessageBox.Show("NOTICE", string.Format(Localization.instance.Get("MSG_INFINITY_MODE_UNLOCKED_BODY"), info.stageName), "OK", delegate(bool response)
            {
                // Unlocking stage 1 triggers the tab tutorial. The value is then set to -1 so the
                // notice does not repeat.
                if (CommonData.Instance.UnlockedInfinityStage == 1)
                {
                    StartCoroutine("TeachInfinityMode");
                }
                CommonData.Instance.UnlockedInfinityStage = -1;
            });
        }
    }

	#region tutorial
    /// <summary>
    /// After a second, fades the infinity-tab tutorial panel in over 0.5 s and keeps it for the
    /// rest of a 5 s wait, so it is fully visible for about 4.5 s; then it fades out. It needs
    /// mTRTurotialRoot, found in Start.
    /// </summary>
    IEnumerator TeachInfinityMode()
    {
        yield return new WaitForSeconds(1.0f);
        float frameOpenTime = 0.5f;
        Transform trInfinityTab = MwUtil.FindChildRecursive(mTRTurotialRoot, "TeachInfinityTab");
        iTween.ValueTo(trInfinityTab.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", frameOpenTime, 
            "onupdate", (System.Action<float>)((x) =>
            {
                trInfinityTab.GetComponent<UIPanelAlphaEx>().alpha = x;
            }), "easetype", iTween.EaseType.easeOutQuint));
        yield return new WaitForSeconds(5.0f);
        iTween.ValueTo(trInfinityTab.gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", frameOpenTime,
            "onupdate", (System.Action<float>)((x) =>
            {
                trInfinityTab.GetComponent<UIPanelAlphaEx>().alpha = x;
            }), "easetype", iTween.EaseType.easeOutQuint));
    }
	#endregion

    /// <summary>
    /// Mirrors StartShowUI: slides each root to its hidden position, fades to black, then calls the
    /// named loader through Invoke and unblocks input. The loader is named by a string, so renaming
    /// LoadHangarScene or LoadGameScene means changing the callers' strings too.
    /// </summary>
    IEnumerator StartHideUI(string functionName)
    {
        mIsHiding = true;
        BlockInput.Enable();
        float timeToShow = 0.3f;
        iTween.MoveTo(mGOMainBtnsRoot, iTween.Hash("position", mMainBtnsFrameHidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
        iTween.MoveTo(mGOSelectMissionRoot, iTween.Hash("position", mSelectMissionHidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
        iTween.MoveTo(mGOStagePreviewRoot, iTween.Hash("position", mStagePreviewHidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
        iTween.MoveTo(mGOStageDescRoot, iTween.Hash("position", mStageDescHidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
        iTween.MoveTo(mGOMissionDescRoot, iTween.Hash("position", mMissionDescHidePos, "islocal", true, "time", timeToShow, "easetype", iTween.EaseType.easeOutQuint));
        yield return new WaitForSeconds(timeToShow);
        float fadeTime = 0.3f;
        FadeScreen.FadeTo(0.0f, 1.0f, fadeTime);
        yield return new WaitForSeconds(fadeTime);
        Invoke(functionName, 0.0f);
        BlockInput.Disable();
    }

    // Update is called once per frame
    void Update ()
    {
        // While a scene loads, shows the loading screen once and forwards the load progress,
        // sending 1 when done and clearing mIsLoading. Without a loading screen instance nothing
        // is forwarded and the flag stays set.
        if (mIsLoading)
        {
            float curProgress = Mathf.Max(mAsync.progress, 0.01f);
            if (UILoadingScreen.Instance != null)
            {
                if (! UILoadingScreen.Instance.IsShow)
                {
                    UILoadingScreen.Instance.Show(mLoadingImageName, mLoadingText);
                }
                if (mAsync.isDone)
                {
                    UILoadingScreen.Instance.Progress(1.0f);
                    mIsLoading = false;
                }
                else
                {
                    UILoadingScreen.Instance.Progress(mAsync.progress);
                }
            }
        }
        else
        {
            // Otherwise animates the preview shader each frame. Only _phase and
            // _scanlinesDifference change over time; e.g. 1.5 s into a cycle the scanline offset
            // is 540.
            if (mPreviewImage.material != null)
            {
                mAccumTime += Time.deltaTime;
                mAccumTimeForTVEffect += Time.deltaTime;
                // On flagged devices the scanline timer wraps every 3 s, so the offset cycles from
                // 0 to 1080 instead of growing.
                if (mIsTVEffLimitedDevice && mAccumTimeForTVEffect > MAX_EFF_TIME)
                {
                    mAccumTimeForTVEffect = 0.0f;
                }
                mPreviewImage.material.SetFloat("_phase", mAccumTime);
                mPreviewImage.material.SetFloat("_noiseIntensity", 1.0f);
                mPreviewImage.material.SetFloat("_scanlinesIntensity", 0.5f);
                mPreviewImage.material.SetFloat("_scanlinesCount", 100.0f);
                mPreviewImage.material.SetFloat("_scanlinesDifference", mAccumTimeForTVEffect * 360.0f);
                mPreviewImage.material.SetFloat("_distortion", -0.37f);
                mPreviewImage.material.SetFloat("_cubicDistortion", 0.5f);
                mPreviewImage.material.SetFloat("_scale", 1.0f);
                mPreviewImage.material.SetFloat("_alpha", 1.0f);
            }

            // Escape works as a back button to the hangar and is ignored once hiding has begun.
            if (!mIsHiding && Input.GetKeyDown(KeyCode.Escape))
            {
                OnToHangarClick(null);
            }
        }
    }

    /// <summary>
    /// Rebuilds the list for the current mode. It finds the highest stage key and the highest
    /// cleared one, decides how far the player may go, creates one item per stage up to that point
    /// and selects the furthest stage.
    /// </summary>
    void RefreshStageList()
    {
        // 스테이지 리스트를 가져와서 갱신해 준다.        
        if (mapListTable == null) return;

        MwUtil.DestroyAllChildren(mapListTable.transform, false);

        Dictionary<int, StageInfo> stageList = CommonData.Instance.GetStageList();
        bool bFixedClear = false;

        int progressStage = 0;
        int lastStage = 0;
        int ClearedLastStage = 0;
        foreach (KeyValuePair<int, StageInfo> e in stageList)
        {
            if (lastStage < e.Key)
                lastStage = e.Key;

            if (SaveData.Instance.IsClearedStage(e.Key) == true)
            {
                if (ClearedLastStage < e.Key)
                {
                    ClearedLastStage = e.Key;
                }
            }
        }

        if (((int)CommonData.Instance.StageMode == (int)CommonData.STAGE_TYPE.CAMPAIGN 
		     || CommonData.Instance.StageMode == CommonData.STAGE_TYPE.ARENA ) 
            && SaveData.Instance.CurMachine != null)
        {
            // In campaign and arena with a machine chosen, the list reaches one past the last
            // cleared stage but not past the last stage. For keys 1 to 10, 4 cleared gives 5, none
            // cleared gives 1 and all cleared gives 10. Infinity lists every stage.
            progressStage = System.Math.Min(ClearedLastStage + 1, lastStage);
        }
        else
        {
            progressStage = lastStage;
        }
        
        GameObject selectedItem = null;
        foreach (KeyValuePair<int, StageInfo> e in stageList)
        {
            if (e.Key > progressStage)
                continue;

            GameObject newItem = NGUITools.AddChild(mapListTable, Resources.Load("GUI/TableItems/MapItem") as GameObject);
            // Names look like "002:stage:3" (stage 3 when progress is 5). The zero-padded distance
            // from the progress stage comes first, so the progress stage's name starts with "000".
            // The key after the second colon is what GetStageIndexByGameObject reads back.
            newItem.name = string.Format("{0:D3}:stage:{1}", System.Math.Abs(e.Key - progressStage), e.Key);

            if (progressStage == e.Key)
                selectedItem = newItem;

            Transform trFrame = MwUtil.FindChildRecursive(newItem.transform, "Frame");
            // Items are stretched to the clip width only when Start resized the list. Frame,
            // collider and border get the same width so the clickable area matches the drawn item.
            if (mListClipWidth > 0.0f)
            {
                Vector3 frameScale = Vector3.zero;
                if (trFrame != null)
                {
                    frameScale = trFrame.localScale;
                    frameScale.x = mListClipWidth;
                    trFrame.localScale = frameScale;
                }
                BoxCollider[] lstBc = newItem.GetComponentsInChildren<BoxCollider>(true);
                if (lstBc.Length > 0)
                {
                    lstBc[0].size = frameScale;
                }
                Transform trBorder = MwUtil.FindChildRecursive(newItem.transform, "Border");
                if (trBorder != null)
                {
                    frameScale = trBorder.localScale;
                    frameScale.x = mListClipWidth;
                    trBorder.localScale = frameScale;
                }
            }
            float itemFrameScaleWidth = 0;
            if (trFrame != null)
            {
                itemFrameScaleWidth = trFrame.localScale.x;
            }
            
            UIEventListener uel = UIEventListener.Get(newItem);
            // Each item reports clicks to OnMapItemClick, which finds the stage from the item's
            // name.
            uel.onClick = OnMapItemClick;

            Transform trTitle = MwUtil.FindChildRecursive(newItem.transform, "StageTitle");
            if (trTitle != null)
            {
                UILabel label = trTitle.gameObject.GetComponent<UILabel>();
                if (label != null)
                {
                    label.text = e.Value.stageName;
                    // The title wraps at the frame width less 60, so wider frames allow longer
                    // lines.
                    label.lineWidth = (int)itemFrameScaleWidth - 60;
                }
                // 해상도 800*480인 경우 대응.
                if (UITools.Instance.ScreenWidth < 960)
                {
                    trTitle.localScale = trTitle.localScale * 0.8f;
                }
            }

            Transform trRank = MwUtil.FindChildRecursive(newItem.transform, "StageRank");
            if (trRank != null)
            {
                UILabel label = trRank.gameObject.GetComponent<UILabel>();
                if (label != null && SaveData.Instance.CurMachine != null)
                {
                    Vector3 scale = label.transform.localScale;
                    // Campaign and arena show the saved rank with a "::" prefix, or nothing if
                    // there is none. Infinity shows the best score once the required stage is
                    // cleared on all difficulties, otherwise a lock marker, and uses a label
                    // height of 48 instead of 56.
                    if ((int)CommonData.Instance.StageMode == (int)CommonData.STAGE_TYPE.CAMPAIGN)
                    {
                        scale.y = 56;
                        string rankLabel = SaveData.Instance.GetStageRank(e.Key);
                        label.text = string.IsNullOrEmpty(rankLabel) ? string.Empty : "::" + rankLabel;
                    }
                    else if (CommonData.Instance.StageMode == CommonData.STAGE_TYPE.ARENA)
                    {
                        scale.y = 56;
                        string rankLabel = SaveData.Instance.GetStageRank(e.Key);
                        label.text = string.IsNullOrEmpty(rankLabel) ? string.Empty : "::" + rankLabel;
                    }
                    else if (CommonData.Instance.StageMode == CommonData.STAGE_TYPE.INFINITY)
                    {
                        scale.y = 48;
                        if (SaveData.Instance.IsClearedStageInAllDiffLevels(e.Value.stageRequirement))
                        {
                            label.text = SaveData.Instance.GetInfinityScore(e.Key).ToString();
                        }
                        else
                        {
                            label.text = "::lock";
                        }
                    }
                    label.transform.localScale = scale;
                }
            }
        }

        // The furthest reachable stage is selected automatically, which also fills the description
        // panels. OnMapItemClick returns when the index is unchanged, so callers reset
        // mSelectedStageIndex to -1 first.
        if (selectedItem != null)
        {
            OnMapItemClick(selectedItem);
        }

        mTable.repositionNow = true;
    }

    /// <summary>
    /// Each of the three size methods writes only the x scale of the preview image and its
    /// background, using the values captured in PrepareUIPosition.
    /// </summary>
    void SetPreviewImageCampaignSize()
    {
        Vector3 scale = mTRPreviewImage.localScale;
        scale.x = mPreviewImageWidthCampaign;
        mTRPreviewImage.localScale = scale;
        scale = mTRPreviewImageBg.localScale;
        scale.x = mPreviewImageBgWidthCampaign;
        mTRPreviewImageBg.localScale = scale;
    }

    void SetPreviewImageArenaSize()
    {
        Vector3 scale = mTRPreviewImage.localScale;
        scale.x = mPreviewImageWidthArena;
        mTRPreviewImage.localScale = scale;
        scale = mTRPreviewImageBg.localScale;
        scale.x = mPreviewImageBgWidthArena;
        mTRPreviewImageBg.localScale = scale;
    }

    void SetPreviewImageInfinitySize()
    {
        Vector3 scale = mTRPreviewImage.localScale;
        scale.x = mPreviewImageWidthInf;
        mTRPreviewImage.localScale = scale;
        scale = mTRPreviewImageBg.localScale;
        scale.x = mPreviewImageBgWidthInf;
        mTRPreviewImageBg.localScale = scale;
    }

    /// <summary>
    /// Each tab handler clears the selection and shows only its own mode's labels; only campaign
    /// shows the difficulty panels. It then resizes the preview, stores the mode and rebuilds the
    /// list and buttons. StageMode must be set before RefreshStageList, which reads it.
    /// </summary>
    void OnClickCampaign()
    {
        mSelectedStageIndex = -1;
        NGUITools.SetActive(mTRCampaignLabelsRoot.gameObject, true);
		NGUITools.SetActive(mTRArenaLabelsRoot.gameObject, false);
        NGUITools.SetActive(mTRInfLabelsRoot.gameObject, false);
        NGUITools.SetActive(mTRDiffLevelRoot.gameObject, true);
        SetPreviewImageCampaignSize();

        CommonData.Instance.StageMode = CommonData.STAGE_TYPE.CAMPAIGN;
        RefreshStageList();
        RefreshGCButtons();
    }
	
    void OnClickArena()
    {
        mSelectedStageIndex = -1;
        NGUITools.SetActive(mTRCampaignLabelsRoot.gameObject, false);
        NGUITools.SetActive(mTRArenaLabelsRoot.gameObject, true);
		NGUITools.SetActive(mTRInfLabelsRoot.gameObject, false);
		NGUITools.SetActive(mTRDiffLevelRoot.gameObject, false);
		SetPreviewImageArenaSize();

        CommonData.Instance.StageMode = CommonData.STAGE_TYPE.ARENA;
        RefreshStageList();
        RefreshGCButtons();
    }

    void OnClickInfinity()
    {
        mSelectedStageIndex = -1;
        NGUITools.SetActive(mTRCampaignLabelsRoot.gameObject, false);
		NGUITools.SetActive(mTRArenaLabelsRoot.gameObject, false);
		NGUITools.SetActive(mTRInfLabelsRoot.gameObject, true);
		NGUITools.SetActive(mTRDiffLevelRoot.gameObject, false);
        SetPreviewImageInfinitySize();

        CommonData.Instance.StageMode = CommonData.STAGE_TYPE.INFINITY;
        RefreshStageList();
        RefreshGCButtons();
    }

    /// <summary>
    /// Button handler; the scene change itself happens in LoadHangarScene after the hide animation.
    /// </summary>
    public void OnToHangarClick(GameObject go)
    {
        StartCoroutine("StartHideUI", "LoadHangarScene");
    }

    /// <summary>
    /// Starts loading the hangar with no loading image or text. The preview texture is unloaded and
    /// a collection forced to free memory during the load.
    /// </summary>
    public void LoadHangarScene()
    {
        mLoadingImageName = string.Empty;
        mLoadingText = string.Empty;
        mIsLoading = true;
        mAsync = Application.LoadLevelAsync("hangar");
        Resources.UnloadAsset(mPreviewImage.mainTexture);
        System.GC.Collect();
    }

    /// <summary>
    /// Reads the stage key from the third ':'-separated part of an item name; e.g. "002:stage:3"
    /// gives 3. Names that RefreshStageList did not create would not parse.
    /// </summary>
    int GetStageIndexByGameObject(GameObject go)
    {
        int idx = -1;
        string goname = go.name;
        string[] toks = goname.Split(':');
        idx = int.Parse(toks[2]);

        return idx;
    }
    
    public void OnMapItemClick(GameObject go)
    {
        int idx = GetStageIndexByGameObject(go);
        // Clicking the item already selected does nothing, so the typewriter text is not
        // restarted.
        if (mSelectedStageIndex == idx) return;

        // The index must be stored before HighlightItem runs, because HighlightItem reads
        // mSelectedStageIndex to fetch the description.
        mSelectedStageIndex = idx;
        UIEventListener[] lstItem= mapListTable.GetComponentsInChildren<UIEventListener>();
        foreach (UIEventListener e in lstItem)
        {
            HighlightItem(e.gameObject, e.gameObject == go);
        }
    }

    /// <summary>
    /// Starts the selected stage after the hide animation and returns if nothing is selected. In
    /// infinity mode with a machine chosen, a stage whose required stage is not cleared on every
    /// difficulty shows a notice instead.
    /// </summary>
    public void OnClickStartGame()
    {
        if (mSelectedStageIndex <= 0)
        {
            return;
        }

        if (CommonData.Instance.StageMode == CommonData.STAGE_TYPE.INFINITY)
        {
            if (SaveData.Instance.CurMachine != null)
            {
                StageInfo info = CommonData.Instance.GetStageData(mSelectedStageIndex);
                if (info != null && !SaveData.Instance.IsClearedStageInAllDiffLevels(info.stageRequirement))
                {

                    UIMessageBox.Show("NOTICE", string.Format(Localization.instance.Get("MSG_INFINITY_MODE_LIMITATION_BODY"), info.stageRequirement.ToString()), "OK", delegate(bool response)
                    {
                    });
                    return;
                }
            }
        }

        Debug.Log("_______________________---------------");
        AudioController.StopMusic(0.5f);
        // LoadGameScene later reads CurStage to find the scene.
        SaveData.Instance.CurStage = mSelectedStageIndex;
        StartCoroutine("StartHideUI", "LoadGameScene");
    }

    /// <summary>
    /// Shows or hides the item's border. For the selected item it also fills the stage description
    /// and, in campaign, the mission objectives, restarts each with a new typewriter effect and
    /// swaps the preview texture.
    /// </summary>
    void HighlightItem(GameObject go, bool flag)
    {
        UISlicedSprite[] lstSprites = go.GetComponentsInChildren<UISlicedSprite>();
        if (flag)
        {
            StageInfo info = CommonData.Instance.GetStageData(mSelectedStageIndex);
            if (info != null)
            {
                if (mGOStageDescText != null)
                {
                    // The old effect is removed and a new one added so the typewriter animation
                    // restarts on the new text.
                    LabelTypewriterEffect effect = mGOStageDescText.GetComponent<LabelTypewriterEffect>();
                    if (effect != null)
                    {
                        Destroy(effect);
                    }
                    UILabel label = mGOStageDescText.GetComponent<UILabel>();
                    if (label != null)
                    {
                        label.text = info.desc;
                        mGOStageDescText.AddComponent<LabelTypewriterEffect>();
                    }
                }
                if (mGOMissionDescText != null)
                {
                    LabelTypewriterEffect effect = mGOMissionDescText.GetComponent<LabelTypewriterEffect>();
                    if (effect != null)
                    {
                        Destroy(effect);
                    }
                    UILabel label = mGOMissionDescText.GetComponent<UILabel>();
                    if (label != null)
                    {
                        string lkey = string.Empty;
                        string text = string.Empty;
                        if ((int)CommonData.Instance.StageMode == (int)CommonData.STAGE_TYPE.CAMPAIGN)
                        {
                            // Collects objectives under keys MISSION05_OBJECTIVE1,
                            // MISSION05_OBJECTIVE2 and so on for stage 5, stopping at the first
                            // key that Localization returns unchanged. Two found objectives become
                            // "first\nsecond". Other modes leave the text empty.
                            int findCnt = 1;
                            while (true)
                            {
                                string o = string.Empty;
                                lkey = string.Format("MISSION{0:D2}_OBJECTIVE{1}", mSelectedStageIndex, findCnt);
                                o = Localization.instance.Get(lkey);
                                if (o == lkey) break;
                                text = text + ((findCnt != 1) ? "\n" : string.Empty) + o;
                                ++findCnt;
                            }
                        }
                        label.text = text;
                        mGOMissionDescText.AddComponent<LabelTypewriterEffect>();
                    }
                }
                // The previous preview texture is unloaded before the next one is loaded from
                // GUI/Images.
                Resources.UnloadAsset(mPreviewImage.mainTexture);
                mPreviewImage.mainTexture = Resources.Load("GUI/Images/" + info.previewImageName, typeof(Texture2D)) as Texture2D;
            }
        }
        Transform trBorder = MwUtil.FindChildRecursive(go.transform, "Border");
        if (trBorder != null)
        {
            NGUITools.SetActive(trBorder.gameObject, flag);
        }
    }

    /// <summary>
    /// Colours the panel at the 0-based index as selected and the other two as unselected. It then
    /// clears the selection, saves the 1-based difficulty and rebuilds the list, which reselects
    /// the furthest stage. An index outside 0 to 2 leaves every panel unselected but is still
    /// saved.
    /// </summary>
    void HighlightLevel(int index)
    {
		string[] panelName = {"EasyPanel", "NormalPanel", "HardPanel"};

		int indx = index;
		for( int i = 0; i < panelName.Length; ++i )
		{
			Transform panel = MwUtil.FindChildRecursive(mGOStagePreviewRoot.transform, panelName[i]);
            if (panel != null)
			{
				UISprite frame = MwUtil.FindChildRecursive(panel, "Frame").GetComponentsInChildren<UISprite>(true)[0];
				if(i == indx)
				{
					frame.color = new Color(0.890f, 0.349f, 0.325f);
				}
				else
				{
					frame.color = new Color(0.067f, 0.200f, 0.294f);
				}
			}
		}        

        mSelectedStageIndex = -1;
        SaveData.Instance.CurDifficultyLevel = index + 1;
        SaveData.Instance.Save();
        RefreshStageList();
    }

    /// <summary>
    /// Each difficulty button ignores a click on the level already active, which avoids a needless
    /// save and list rebuild.
    /// </summary>
    void OnClickEasy(GameObject go)
    {
        if (SaveData.Instance.CurDifficultyLevel == 1)
        {
             return;
        }
        HighlightLevel(0);
    }
    void OnClickNormal(GameObject go)
    {
        if (SaveData.Instance.CurDifficultyLevel == 2)
        {
            return;
        }
        HighlightLevel(1);
    }
    void OnClickHard(GameObject go)
    {
        if (SaveData.Instance.CurDifficultyLevel == 3)
        {
            return;
        }
        HighlightLevel(2);
    }

    void OnClickAchievements(GameObject go)
    {
        SocialManager.Instance.ShowAchievementsUI();
    }

    void OnClickLeaderboard(GameObject go)
    {
        SocialManager.Instance.ShowLeaderboardUI();
    }

    void OnClickBuyFull(GameObject go)
    {
        CommonData.Instance.OpenFullVersion();
    }

    /// <summary>
    /// Saves, takes a loading image and text, and starts loading the current stage's scene. On low
    /// effect quality it uses a scene with "_low" appended when that scene can be loaded, e.g. "X"
    /// becomes "X_low"; otherwise it keeps the normal scene.
    /// </summary>
    public void LoadGameScene()
    {
        SaveData.Instance.Save();
        string loadingImageName = string.Empty;
        string loadingText = string.Empty;
        LoadingScreenData.Instance.Get(out loadingImageName, out loadingText);
        mLoadingImageName = loadingImageName;
        mLoadingText = loadingText;
        mIsLoading = true;

        {
            string sceneToLoad = string.Empty;
            StageInfo stageInfo = CommonData.Instance.GetStageData(SaveData.Instance.CurStage);
            if (stageInfo != null)
            {
                sceneToLoad = stageInfo.sceneName;
            }
            EffQuality eff = MwQualityCheck.GetQuality();
            bool isNeededLevelForLowSpec = (eff == EffQuality.Low);
            
            if (isNeededLevelForLowSpec)
            {
                string lowSceneName = sceneToLoad + "_low";
                if (Application.CanStreamedLevelBeLoaded(lowSceneName))
                {
                    sceneToLoad = lowSceneName;
                }
            }
            
            Debug.Log("isNeededLevelForLowSpec " + isNeededLevelForLowSpec);
            mAsync = Application.LoadLevelAsync(sceneToLoad);
            // As with the hangar, the preview texture is released and a collection forced while
            // the scene loads.
            Resources.UnloadAsset(mPreviewImage.mainTexture);
            System.GC.Collect();
        }
    }
}
