/*
 * Runs one stage of a mech action game as a Unity MonoBehaviour whose latest instance is kept in a
 * static field. Start binds the NGUI HUD and result-screen objects by name. The protected spawn
 * helpers then create the player, wingmen, bots and squads, and StartStage starts the clock.
 * During play, DestroyAtHealth turns each death into a mission failure, a kill count or a wingman
 * loss, while AddDestroyRewardScore adds up score. MissionSuccess, MissionFail or InfinityEnded
 * closes the stage: each hides the game UI, plays a result panel through iTween and named Invoke
 * calls, writes rewards to SaveData and finally loads the map select scene.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BaseStage : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened stage; other scripts reach the
    /// stage through it.
    /// </summary>
    public static BaseStage instance;

    /// <summary>
    /// Lower-part index that replaces the saved or spawner lower part whenever a player or wingman
    /// is spawned in turret mode.
    /// </summary>
    private int turretLowPartIndex = 1005;
    private int turretPowerPartIndex = 1000;

    /// <summary>
    /// Set by MissionSuccess when the last stage is cleared for the first time across difficulty
    /// levels; HideDetailedResults then plays the ending instead of returning straight to map
    /// select.
    /// </summary>
    private bool mNeedShowEnding = false;

    /// <summary>
    /// Reward totals that are shown on every result screen and added to SaveData when the stage
    /// ends; Start resets them to zero and this class does not increase them, so they must be
    /// filled in from outside during play.
    /// </summary>
    [HideInInspector] public int destroyRewardGold;
    [HideInInspector] public int destroyRewardExp;

    /// <summary>
    /// Running score added to by AddDestroyRewardScore; InfinityEnded shows it, stores it as the
    /// stage's infinity score and reports it only when it beats the saved value.
    /// </summary>
    private int _destroyRewardScore;

    /// <summary>
    /// The score is added in every stage mode, but the floating score popup at pos appears only in
    /// infinity mode, where UIScore is shown by StartStage.
    /// </summary>
    public void AddDestroyRewardScore(int val, Vector3 pos)
    {
        _destroyRewardScore += val;

        if (CommonData.Instance.StageMode == CommonData.STAGE_TYPE.INFINITY)
        {
            UIScore.Instance.AddScore(val, pos);
        }
    }
    /// <summary>
    /// Set to true at the start of MissionSuccess, before any results are shown; Start clears it.
    /// </summary>
    [HideInInspector] public bool isMissionSuccess;

    /// <summary>
    /// Base complete-reward values for CalculateRewardGoldAndExp; rewardGoldExp is the experience
    /// base despite its name, scaled by difficulty and then by grade.
    /// </summary>
    protected float rewardGoldBase = 100;
    protected float rewardGoldExp = 50;

    /// <summary>
    /// Filled by SetupUI by searching the scene by name; most are never checked for null
    /// afterwards, so the scene must contain every named object.
    /// </summary>
    private UIPanel hudPanel;
    private UILabel clearTimeUI;
    private UILabel remainApUI;
    private UILabel destroyTargetUI;
    private UILabel secondMissionUI;
    private UILabel gradeUI;
    private UILabel clearTimeBonusUI;
    private UILabel remainAPBonusUI;
    private UILabel destroyTargetBonusUI;

    // UI Roots
    private GameObject mDashBoardRoot;
    /// <summary>
    /// Roots toggled as a group by ActiveGameUI and the cinema-mode property to switch between play
    /// controls and cutscene controls.
    /// </summary>
    private GameObject mButtonsRoot;
    private GameObject mControlButtonsRoot;
    private GameObject mWeaponButtonsRoot;
    private GameObject mCinematicButtonsRoot;
    private GameObject mMenuRoot;
    private GameObject mMissionResultTextFrameRoot;
    private GameObject mMissionCompleteTextRoot;
    private GameObject mMissionFailedTextRoot;
    private GameObject mInfinityEndedTextRoot;
    private GameObject mMissionDetailedResultsFrameRoot;
    private GameObject mMissionDetailedResultsRoot;
    private GameObject mMissionFailedResultsFrameRoot;
    private GameObject mMissionFailedResultsRoot;
    private GameObject mInfinityEndedResultsFrameRoot;
    private GameObject mInfinityEndedResultsRoot;

    private GameObject mHeaderClearedTime;
    private GameObject mHeaderRemainAP;
    private GameObject mHeaderDestroyedTargets;
    private GameObject mValueClearedTime;
    private GameObject mValueRemainAP;
    private GameObject mValueDestroyedTargets;

    private GameObject mBonusClearedTime;
    private GameObject mBonusRemainAP;
    private GameObject mBonusDestroyedTargets;
    private GameObject mSecondaryMissionCleared;

    private GameObject mRankLabel;
    private GameObject mRankValue;

    private GameObject mDestroyRewardLabel;
    private GameObject mDestroyRewardGold;
    private GameObject mDestroyRewardPoints;

    private GameObject mCompleteRewardLabel;
    private GameObject mCompleteRewardGold;
    private GameObject mCompleteRewardPoints;

    /// <summary>
    /// Bonus flags written by CalculateGrade; ShowDetailedResults flickers only the bonus labels
    /// whose flag is true, and HideDetailedResults slides out only those same labels.
    /// </summary>
    private bool mIsBonusClearedTime;
    private bool mIsBonusRemainAP;
    private bool mIsBonusDestroyedTartgets;

    private GameObject mFailedHeaderPlayTime;
    private GameObject mFailedHeaderDestroyedTargets;

    private GameObject mFailedValuePlayTime;
    private GameObject mFailedValueDestroyedTargets;

    private GameObject mFailedDestroyRewardLabel;
    private GameObject mFailedDestroyRewardGold;
    private GameObject mFailedDestroyRewardPoints;

    private GameObject mInfinityHeaderPlayTime;
    private GameObject mInfinityHeaderDestroyedTargets;

    private GameObject mInfinityValuePlayTime;
    private GameObject mInfinityValueDestroyedTargets;

    private GameObject mInfinityDestroyRewardLabel;
    private GameObject mInfinityDestroyRewardGold;
    private GameObject mInfinityDestroyRewardPoints;

    private GameObject mScoreLabel;
    private GameObject mScoreValue;

    private GameObject mJoystickRoot;

    private GameObject mMinimapRoot;
    private GameObject mDamageIndicatorsRoot;

    private GameObject mEnemyInfoRoot;

    private GameObject mEndingRoot;

    private Transform mMessageRoot;
    private UILabel mLblMessage;

    /// <summary>
    /// Time.time captured by StartStage; every result screen shows the whole seconds elapsed since
    /// then.
    /// </summary>
    private float startTime;

    /// <summary>
    /// Enemy kill count: DestroyAtHealth increments it for each dying object whose team is not 0,
    /// and it feeds both the result labels and the destroy-count share of CalculateGrade.
    /// </summary>
    protected int desroyTargetCount = 0;
    /// <summary>
    /// Clear time in seconds that earns the full 35 time points in CalculateGrade; a slower clear
    /// earns 35 scaled by this value over the actual time.
    /// </summary>
    protected float rewardFastClearTime = 60;
    /// <summary>
    /// Number of kills that earns the full 35 kill points in CalculateGrade; with the default 4,
    /// two kills earn 17.5.
    /// </summary>
    protected int rewardBestDestroyCount = 4;
    /// <summary>
    /// When true, CalculateGrade adds 20 points and the secondary-mission bonus label flickers and
    /// slides out on the success screen.
    /// </summary>
    private bool isClearSecondMission = false;

    private GameObject controlPlayer;

    /// <summary>
    /// Wingmen created by the spawn helpers; DestroyAtHealth removes dead ones, and the wingman
    /// move enable/disable pair walks this list during squad cutscenes.
    /// </summary>
    private List<GameObject> wingmanList = new List<GameObject>();

    /// <summary>
    /// Used as the divisor of the remaining-AP share in CalculateGrade; stays 100 until the
    /// ControlPlayer setter copies the player's maxHealth into it.
    /// </summary>
    private float playerMaxAP = 100;     // Control Player's Max AP

    /// <summary>
    /// Cinema mode marks a scripted cutscene: the Escape key shows a "cannot go back" message
    /// instead of the menu, and the fast-forward button only works while it is set.
    /// </summary>
    public bool IsCinemaMode
    {
        get
        {
            return isCinemaMode;
        }

        // Leaving cinema mode also ends fast-forward and reapplies the player's first-person
        // setting that the cutscene camera work may have overridden.
        set
        {
            isCinemaMode = value;
            if (mCinematicButtonsRoot != null)
            {
                NGUITools.SetActive(mCinematicButtonsRoot, isCinemaMode);
            }

            if (!IsCinemaMode)
            {
                IsFastForward = false;
                ControlplayerAdaptFpsMode();
            }
        }
    }

    /// <summary>
    /// Fast-forward changes Unity's global Time.timeScale, so all scaled timers, tweens and
    /// WaitForSeconds delays run ten times faster while it is on.
    /// </summary>
    public bool IsFastForward
    {
        get
        {
            return isFastForward;
        }

        set
        {
            isFastForward = value;
            if (isFastForward)
            {
                Time.timeScale = 10.0f;
            }
            else
            {
                Time.timeScale = 1.0f;
            }
        }
    }

    /// <summary>
    /// Assign through this property rather than the field so the HUD learns about the player and
    /// playerMaxAP follows the player's health; a null value throws when maxHealth is read.
    /// </summary>
    public GameObject ControlPlayer
    {
        get
        {
            return controlPlayer;
        }
        set
        {
            controlPlayer = value;
            MwHUD mHUD = mainCamera.GetComponent<MwHUD>();
            if (mHUD)
            {
                mHUD.SetControlPlayer(controlPlayer);
            }
            // Without this copy, CalculateGrade would divide remaining AP by the default 100; a
            // mech with 250 max health and 200 left would score 70 instead of 28 before clamping.
            playerMaxAP = controlPlayer.GetComponent<MwHealth>().maxHealth;
        }
    }

    protected Camera mainCamera;
    protected Camera pathCamera;
    protected CameraPathBezierAnimator aircraftPath;
    protected CameraPathBezierAnimator squadBossFollowCameraPath;
    protected string curSquadSpawnerName;
    protected string addSquadSpawnMissionString;
    protected string squadInvokeFunctionName;

    private bool isCinemaMode = false;
    private bool isFastForward = false;

    protected Camera curCamera = null;
    protected Camera oldCamera = null;
    /// <summary>
    /// Switches the active rendering camera, moving the audio listener, the HUD and the shake
    /// manager's camera with it so only one camera renders and listens at a time.
    /// </summary>
    protected void SetCamera(Camera camera)
    {
        if (camera == null)
        {
            Debug.LogError("Camera is null.");
            return;
        }

        // Re-selecting the current camera would otherwise set oldCamera to the same camera and
        // disable the one just enabled.
        if (curCamera == camera)
        {
            return;
        }

        // Remembers the previous camera so its components can be switched off below; oldCamera is
        // null only on the very first switch.
        oldCamera = curCamera;

        curCamera = camera;
        curCamera.enabled = true;
        if (oldCamera)
        {
            oldCamera.enabled = false;
        }

        // Keeps screen-shake effects applied to whichever camera is now rendering.
        TrembleManager.instance.cameraTransform = curCamera.transform;

        // Enabling the new listener and disabling the old one keeps a single active AudioListener
        // after each switch.
        if (curCamera)
        {
            AudioListener listener = curCamera.GetComponent<AudioListener>();
            if (listener)
            {
                listener.enabled = true;
            }

            MwHUD mHUD = curCamera.GetComponent<MwHUD>();
            if (mHUD)
            {
                mHUD.enabled = true;
            }
        }

        if (oldCamera)
        {
            AudioListener listener = oldCamera.GetComponent<AudioListener>();
            if (listener)
            {
                listener.enabled = false;
            }

            MwHUD mHUD = oldCamera.GetComponent<MwHUD>();
            if (mHUD)
            {
                mHUD.enabled = false;
            }
        }
    }

    /// <summary>
    /// Publishes this stage before any Start method runs, so other objects can use instance during
    /// their own Start.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    protected void Start()
    {
        // mainCamera must be set before SetupUI, which reads the MwHUD component from it and
        // returns early when that is missing.
        mainCamera = Camera.main;
        TrembleManager.instance.mainCamera = mainCamera;

        // All UI lookups happen here, once; later methods use the cached references without
        // searching again.
        SetupUI();

        // State 초기화
        desroyTargetCount = 0;
        // Reset of per-stage counters; they are zeroed here and read by the result screens at the
        // end of the stage.
        destroyRewardGold = 0;
        destroyRewardExp = 0;
        _destroyRewardScore = 0;
        isMissionSuccess = false;

        AudioController.SetCategoryVolume("Music", Options.Instance.MusicVolume);
        AudioController.SetCategoryVolume("SFX", Options.Instance.SFXVolume);

        // Pathcam 공용으로(보스 Clear 카메라 패스)
        pathCamera = GameObject.Find("PathCamera").GetComponent<Camera>();

        // AircraftPath 공통
        GameObject aircraftPathGameObj = GameObject.Find("AircraftPath");
        // The aircraft and squad follow-camera paths are optional: when the named objects are
        // absent these fields stay null, and only the cutscene coroutines that use them depend on
        // them.
        if (aircraftPathGameObj)
        {
            aircraftPath = aircraftPathGameObj.GetComponent<CameraPathBezierAnimator>();
        }

        // Squad Spawner Common
        GameObject squadBossPathGameObject = GameObject.Find("FollowEnemyCameraPath");
        if (squadBossPathGameObject)
        {
            squadBossFollowCameraPath = squadBossPathGameObject.GetComponent<CameraPathBezierAnimator>();
        }

        // Fps UI는 작동하지 않도록 일단 끔.
        MwShowFps showFps = mainCamera.GetComponent<MwShowFps>();
        // The FPS display component on the main camera is switched off at stage start.
        if (showFps)
        {
            showFps.enabled = false;
        }

        // 기본 Camera 셋팅
        SetCamera(pathCamera);
        // Switching to the path camera and then to the main camera leaves the main camera enabled
        // with its listener and HUD on, and the path camera, as oldCamera, disabled with its
        // listener and HUD off.
        SetCamera(mainCamera);

        // Draw UI
        ActiveGameUI(false);

        // low quality
        if (MaterialImpactManager.Instance.currentQuality == EffQuality.Low)
        {
            // On low effect quality only the first T4M object found gets a far view of 100, and
            // culling layer 28 on the main camera is limited to the same 100 units.
            T4MObjSC[] t4mTrees = FindObjectsOfType(typeof(T4MObjSC)) as T4MObjSC[];
            if (t4mTrees.Length > 0)
            {
                float[] layerSet = mainCamera.layerCullDistances;
                float val = 100.0f;
                t4mTrees[0].FarView = val;
                layerSet[28] = val;
                mainCamera.layerCullDistances = layerSet;
            }
        }

        // 타겟 프레임 레이트 낮춘다.
        Application.targetFrameRate = 30;
    }

    /// <summary>
    /// Looks up every UI object the stage drives, by name, choosing phone or pad layouts from the
    /// device type; the result-panel objects are read without null checks, so a missing name stops
    /// the method with an exception.
    /// </summary>
    private void SetupUI()
    {
        GameObject hudCameraObj = null;
        List<UIRoot> uiRoots = UIRoot.list;
        // The HUD camera is taken to be the first orthographic camera under any UIRoot; the ending
        // root and, later, the message, minimap and damage indicator roots are searched under it.
        foreach (UIRoot uiRoot in uiRoots)
        {
            Camera uiCamera = uiRoot.gameObject.GetComponentInChildren<Camera>();
            if (uiCamera.orthographic)
            {
                hudCameraObj = uiCamera.gameObject;
                break;
            }
        }

        if (hudCameraObj != null)
        {
            Transform pTrans = MwUtil.FindChildRecursive(hudCameraObj.transform, "EndingRoot");
            if (pTrans != null)
            {
                mEndingRoot = pTrans.gameObject;
            }
        }

        // Without an MwHUD on the main camera nothing past this point is bound; ActiveGameUI makes
        // the same check, so a stage without a HUD skips all game UI handling.
        MwHUD mHUD = mainCamera.GetComponent<MwHUD>();
        if (mHUD == null)
        {
            return;
        }

        // Pad and phone builds use different button and joystick layouts, picked by this flag for
        // the control buttons and the joystick root.
        bool _isPad = NativeFunctions.IsPad();

        // HUD
        UIPanel[] panels = FindObjectsOfType(typeof(UIPanel)) as UIPanel[];
        foreach (UIPanel panel in panels)
        {
            if (panel.name == "HUDPanel")
            {
                hudPanel = panel;
            }
        }

        if (hudPanel == null)
        {
            Debug.Log("Does not exist HUD panel.");
        }

        mButtonsRoot = GameObject.Find("ButtonsRoot");
        if (mButtonsRoot == null)
        {
            Debug.Log("ButtonsRoot does not exist.");
        }

        // Only one of the two control button sets is bound and toggled; the other stays in
        // whatever state the scene left it.
        string ctrlBtnRootName = (_isPad == false)? "ControlButtonsPhone" : "ControlButtonsPad";
        Transform ctrlBtnRootTrans = MwUtil.FindChildRecursive(mButtonsRoot.transform, ctrlBtnRootName).transform;
        if (ctrlBtnRootTrans != null)
        {
            mControlButtonsRoot = ctrlBtnRootTrans.gameObject;
        }
        else
        {
            Debug.Log("ControlButtonsRoot does not exist.");
        }

        Transform cinematicBtnRootTrans = MwUtil.FindChildRecursive(mButtonsRoot.transform, "CinematicButtons").transform;
        if (cinematicBtnRootTrans != null)
        {
            mCinematicButtonsRoot = cinematicBtnRootTrans.gameObject;
            Transform fastForwardBtnTrans = MwUtil.FindChildRecursive(cinematicBtnRootTrans, "BtnFastForward");
            if (fastForwardBtnTrans != null)
            {
                UIButtonMessage[] ffButtonMsgs = fastForwardBtnTrans.GetComponents<UIButtonMessage>();
                // The fast-forward button needs exactly two UIButtonMessage components: the first
                // is wired to press and the second to release, so fast-forward lasts only while
                // the button is held. With any other count the button keeps its scene wiring.
                if (ffButtonMsgs.Length == 2)
                {
                    ffButtonMsgs[0].target = this.gameObject;
                    ffButtonMsgs[0].trigger = UIButtonMessage.Trigger.OnPress;
                    ffButtonMsgs[0].functionName = "FFButtonIsPressed";
                    ffButtonMsgs[1].target = this.gameObject;
                    ffButtonMsgs[1].trigger = UIButtonMessage.Trigger.OnRelease;
                    ffButtonMsgs[1].functionName = "FFButtonIsReleased";
                }
            }
        }
        else
        {
            Debug.Log("CinematicButtons do not exist.");
        }

        mDashBoardRoot = GameObject.Find("DashboardRoot");
        if (mDashBoardRoot == null)
        {
            Debug.Log("Dashboard does not exist.");
        }

        mWeaponButtonsRoot = GameObject.Find("WeaponBtnsRoot");
        if (mWeaponButtonsRoot == null)
        {
            Debug.Log("Weapon buttons do not exist.");
        }

        mMenuRoot = GameObject.Find("MenuRoot");
        if (mMenuRoot == null)
        {
            Debug.Log("Menu button does not exist.");
        }
        else
        {
            Transform menuBackBtnTrans = MwUtil.FindChildRecursive(mMenuRoot.transform, "BtnPause");
            if (menuBackBtnTrans != null)
            {
                // Only the first UIButtonMessage on the pause button is rewired, to open the
                // in-game menu on click.
                UIButtonMessage[] backButtonMsgs = menuBackBtnTrans.GetComponents<UIButtonMessage>();
                if (backButtonMsgs.Length > 0)
                {
                    backButtonMsgs[0].target = this.gameObject;
                    backButtonMsgs[0].trigger = UIButtonMessage.Trigger.OnClick;
                    backButtonMsgs[0].functionName = "MenuBtnIsClicked";
                }
            }
        }

        // The joystick root is scaled by ChangeStickSize, so it must be found before the options
        // are applied just below.
        string joystickRootName = (_isPad == false) ? "JoystickRootPhone" : "JoystickRootPad";

        mJoystickRoot = MwUtil.FindChildRecursive(mButtonsRoot.transform, joystickRootName).gameObject;

        // Each direct child of this object is an enemy info display whose AP bar side
        // ChangeEnemyAPSide sets.
        mEnemyInfoRoot = MwUtil.FindChildRecursive(hudPanel.transform, "entityInfoSet").gameObject;

        // Applies the saved options immediately so the HUD matches the current settings from the
        // first frame.
        ChangeStickSize(Options.Instance.StickSize);
        ChangeEnemyAPSide(Options.Instance.EnemyAPSide);

        // Every result-screen object below is found under this anchor; the three result variants
        // (success, failure and infinity) each have their own header, value and reward groups.
        Transform resultPanel = GameObject.Find("ResultPanAnchor").transform;

        mMissionResultTextFrameRoot = MwUtil.FindChildRecursive(resultPanel, "MissionResultTextFrameRoot").gameObject;
        mMissionCompleteTextRoot = MwUtil.FindChildRecursive(resultPanel, "MissionCompleteTextRoot").gameObject;
        mMissionFailedTextRoot = MwUtil.FindChildRecursive(resultPanel, "MissionFailedTextRoot").gameObject;
        mInfinityEndedTextRoot = MwUtil.FindChildRecursive(resultPanel, "InfinityEndedTextRoot").gameObject;

        mMissionDetailedResultsFrameRoot = MwUtil.FindChildRecursive(resultPanel, "MissionDetailedResultsFrameRoot").gameObject;
        mMissionDetailedResultsRoot = MwUtil.FindChildRecursive(resultPanel, "MissionDetailedResultsRoot").gameObject;

        mMissionFailedResultsFrameRoot = MwUtil.FindChildRecursive(resultPanel, "MissionFailedResultsFrameRoot").gameObject;
        mMissionFailedResultsRoot = MwUtil.FindChildRecursive(resultPanel, "MissionFailedResultsRoot").gameObject;

        mInfinityEndedResultsFrameRoot = MwUtil.FindChildRecursive(resultPanel, "InfinityEndedResultsFrameRoot").gameObject;
        mInfinityEndedResultsRoot = MwUtil.FindChildRecursive(resultPanel, "InfinityEndedResultsRoot").gameObject;

        Transform headerAnchor = MwUtil.FindChildRecursive(mMissionDetailedResultsRoot.transform, "HeaderAnchor");

        mHeaderClearedTime = MwUtil.FindChildRecursive(headerAnchor, "ClearedTime").gameObject;
        mHeaderRemainAP = MwUtil.FindChildRecursive(headerAnchor, "RemainAP").gameObject;
        mHeaderDestroyedTargets = MwUtil.FindChildRecursive(headerAnchor, "DestroyedTargets").gameObject;

        Transform valueAnchor = MwUtil.FindChildRecursive(mMissionDetailedResultsRoot.transform, "ValueAnchor");

        mValueClearedTime = MwUtil.FindChildRecursive(valueAnchor, "ClearedTime").gameObject;
        mValueRemainAP = MwUtil.FindChildRecursive(valueAnchor, "RemainAP").gameObject;
        mValueDestroyedTargets = MwUtil.FindChildRecursive(valueAnchor, "DestroyedTargets").gameObject;

        Transform bonusAnchor = MwUtil.FindChildRecursive(mMissionDetailedResultsRoot.transform, "BonusAnchor");

        mBonusClearedTime = MwUtil.FindChildRecursive(bonusAnchor, "BonusClearedTime").gameObject;
        mBonusRemainAP = MwUtil.FindChildRecursive(bonusAnchor, "BonusRemainAP").gameObject;
        mBonusDestroyedTargets = MwUtil.FindChildRecursive(bonusAnchor, "BonusDestroyedTargets").gameObject;
        mSecondaryMissionCleared = MwUtil.FindChildRecursive(bonusAnchor, "SecondaryMissionCleared").gameObject;

        Transform rankAnchor = MwUtil.FindChildRecursive(mMissionDetailedResultsRoot.transform, "RankAnchor");

        mRankLabel = MwUtil.FindChildRecursive(rankAnchor, "RankLabel").gameObject;
        mRankValue = MwUtil.FindChildRecursive(rankAnchor, "RankValue").gameObject;

        GameObject destroyRewardAnchor = MwUtil.FindChildRecursive(mMissionDetailedResultsRoot.transform, "DestroyRewardAnchor").gameObject;

        mDestroyRewardLabel = MwUtil.FindChildRecursive(destroyRewardAnchor.transform, "DestroyRewardLabelRoot").gameObject;
        mDestroyRewardGold = MwUtil.FindChildRecursive(destroyRewardAnchor.transform, "DestroyRewardGoldRoot").gameObject;
        mDestroyRewardPoints = MwUtil.FindChildRecursive(destroyRewardAnchor.transform, "DestroyRewardPointsRoot").gameObject;

        GameObject completeRewardAnchor = MwUtil.FindChildRecursive(mMissionDetailedResultsRoot.transform, "CompleteRewardAnchor").gameObject;

        mCompleteRewardLabel = MwUtil.FindChildRecursive(completeRewardAnchor.transform, "CompleteRewardLabelRoot").gameObject;
        mCompleteRewardGold = MwUtil.FindChildRecursive(completeRewardAnchor.transform, "CompleteRewardGoldRoot").gameObject;
        mCompleteRewardPoints = MwUtil.FindChildRecursive(completeRewardAnchor.transform, "CompleteRewardPointsRoot").gameObject;

        Transform failedHeaderAnchor = MwUtil.FindChildRecursive(mMissionFailedResultsRoot.transform, "HeaderAnchor");

        mFailedHeaderPlayTime = MwUtil.FindChildRecursive(failedHeaderAnchor, "PlayTime").gameObject;
        mFailedHeaderDestroyedTargets = MwUtil.FindChildRecursive(failedHeaderAnchor, "DestroyedTargets").gameObject;

        Transform failedValueAnchor = MwUtil.FindChildRecursive(mMissionFailedResultsRoot.transform, "ValueAnchor");

        mFailedValuePlayTime = MwUtil.FindChildRecursive(failedValueAnchor, "PlayTime").gameObject;
        mFailedValueDestroyedTargets = MwUtil.FindChildRecursive(failedValueAnchor, "DestroyedTargets").gameObject;

        Transform failedDestroyRewardAnchor = MwUtil.FindChildRecursive(mMissionFailedResultsRoot.transform, "DestroyRewardAnchor");

        mFailedDestroyRewardLabel = MwUtil.FindChildRecursive(failedDestroyRewardAnchor, "DestroyRewardLabelRoot").gameObject;
        mFailedDestroyRewardGold = MwUtil.FindChildRecursive(failedDestroyRewardAnchor, "DestroyRewardGoldRoot").gameObject;
        mFailedDestroyRewardPoints = MwUtil.FindChildRecursive(failedDestroyRewardAnchor, "DestroyRewardPointsRoot").gameObject;

        // Infinity
        Transform infinityHeaderAnchor = MwUtil.FindChildRecursive(mInfinityEndedResultsRoot.transform, "HeaderAnchor");

        mInfinityHeaderPlayTime = MwUtil.FindChildRecursive(infinityHeaderAnchor, "PlayTime").gameObject;
        mInfinityHeaderDestroyedTargets = MwUtil.FindChildRecursive(infinityHeaderAnchor, "DestroyedTargets").gameObject;

        Transform infinityValueAnchor = MwUtil.FindChildRecursive(mInfinityEndedResultsRoot.transform, "ValueAnchor");

        mInfinityValuePlayTime = MwUtil.FindChildRecursive(infinityValueAnchor, "PlayTime").gameObject;
        mInfinityValueDestroyedTargets = MwUtil.FindChildRecursive(infinityValueAnchor, "DestroyedTargets").gameObject;

        Transform infinityDestroyRewardAnchor = MwUtil.FindChildRecursive(mInfinityEndedResultsRoot.transform, "DestroyRewardAnchor");

        mInfinityDestroyRewardLabel = MwUtil.FindChildRecursive(infinityDestroyRewardAnchor, "DestroyRewardLabelRoot").gameObject;
        mInfinityDestroyRewardGold = MwUtil.FindChildRecursive(infinityDestroyRewardAnchor, "DestroyRewardGoldRoot").gameObject;
        mInfinityDestroyRewardPoints = MwUtil.FindChildRecursive(infinityDestroyRewardAnchor, "DestroyRewardPointsRoot").gameObject;

        Transform infinityScoreAnchor = MwUtil.FindChildRecursive(mInfinityEndedResultsRoot.transform, "ScoreAnchor");

        mScoreLabel = MwUtil.FindChildRecursive(infinityScoreAnchor, "ScoreLabel").gameObject;
        mScoreValue = MwUtil.FindChildRecursive(infinityScoreAnchor, "ScoreValue").gameObject;

        // The label used for the "cannot go back" message is the first UILabel under MessageRoot's
        // Label child, counting inactive ones.
        mMessageRoot = MwUtil.FindChildRecursive(hudCameraObj.transform, "MessageRoot");
        if (mMessageRoot != null)
        {
            Transform labelTrans = MwUtil.FindChildRecursive(mMessageRoot, "Label");
            if (labelTrans != null)
            {
                mLblMessage = labelTrans.GetComponentsInChildren<UILabel>(true)[0];
            }
        }

        // Minimap and damage indicator roots are bound only when a HUD camera was found; otherwise
        // they stay null.
        if (hudCameraObj != null)
        {
            mMinimapRoot = MwUtil.FindChildRecursive(hudCameraObj.transform, "MinimapRoot").gameObject;
            mDamageIndicatorsRoot = MwUtil.FindChildRecursive(hudCameraObj.transform, "DamageIndicatorsRoot").gameObject;
        }
    }

    /// <summary>
    /// Called from outside to show or hide damage indicators; does nothing if SetupUI found no
    /// indicator root.
    /// </summary>
    public void ShowDamageIndicators(bool flag)
    {
        if (mDamageIndicatorsRoot != null)
        {
            NGUITools.SetActive(mDamageIndicatorsRoot, flag);
        }
    }

    /// <summary>
    /// Bound to the fast-forward button's press by SetupUI; pressing it outside cinema mode has no
    /// effect.
    /// </summary>
    protected void FFButtonIsPressed()
    {
        if (IsCinemaMode)
        {
            IsFastForward = true;
        }
    }

    /// <summary>
    /// Bound to the button's release; clears fast-forward in any mode, restoring Time.timeScale to
    /// 1.
    /// </summary>
    protected void FFButtonIsReleased()
    {
        IsFastForward = false;
    }

    /// <summary>
    /// Bound to the pause button's click; the menu receives this stage's GameObject.
    /// </summary>
    protected void MenuBtnIsClicked()
    {
        UIGameMenu.Instance.Show(this.gameObject);
    }

    /// <summary>
    /// Scales the joystick root in x and y from the stick-size option, leaving z untouched.
    /// </summary>
    protected void ChangeStickSize(float val)
    {
        if (mJoystickRoot != null)
        {
            Vector3 stickSizeVec = mJoystickRoot.transform.localScale;
            // MwUtil.RemapVal is given the option range 0 to 1 and the scale range 0.75 to 1.25.
            float newScale = MwUtil.RemapVal(val, 0, 1, 0.75f, 1.25f);
            stickSizeVec.x = stickSizeVec.y = newScale;
            mJoystickRoot.transform.localScale = stickSizeVec;
        }
    }

    /// <summary>
    /// Applies the option to every enemy info display under entityInfoSet through the HUD's static
    /// helper.
    /// </summary>
    protected void ChangeEnemyAPSide(Options.ENEMY_AP_SIDE side)
    {
        if (mEnemyInfoRoot != null)
        {
            foreach (Transform trans in mEnemyInfoRoot.transform)
            {
                MwHUD.ChangeEnemyAPSide(trans, side);
            }
        }
    }
    
    // 플레이어 Spawn, weapon set, machine 데이터 Apply
    protected GameObject SpawnPlayerAtSpawnPoint(bool isTurretMode = false)
    {
        // Builds the controlled mech at the single ControlPlayerSpawner, raised by the spawner's
        // offsetY. Parts come from saved machine slot 0 when one exists, otherwise from the
        // numbers set on the spawner. Afterwards the mech is registered as the control player and
        // its death is reported to this stage.
        ControlPlayerSpawner playerSpawn = FindObjectOfType(typeof(ControlPlayerSpawner)) as
            ControlPlayerSpawner;

        Vector3 pos = playerSpawn.transform.position;
        Quaternion rot = playerSpawn.transform.rotation;

        pos.y += playerSpawn.offsetY;

        // Machine slot 0 holds the player's own mech; a null result means no save data, and the
        // spawner's configured parts are used instead.
        SMachine machineSet = SaveData.Instance.GetMachineDataByIndex(0);

        if (machineSet != null)
        {
            List<int> weaponSet = new List<int>();

            // Up to five weapon slots are read; slots whose inventory lookup fails are skipped, so
            // the list can be shorter than five and keeps the order of the slots that succeed.
            for (int i = 0; i < 5; i++)
            {
                SItemData itemData;
                if (SaveData.Instance.GetItemDataByInventoryIndex(machineSet.arrWeaponIndices[i], out itemData))
                {
                    weaponSet.Add(itemData.index);
                }
            }

            List<int> utilSet = new List<int>();

            foreach (int utilIndex in machineSet.listUtilIndices)
            {
                SItemData itemData;
                if (SaveData.Instance.GetItemDataByInventoryIndex(utilIndex, out itemData))
                {
                    utilSet.Add(itemData.index);
                }
            }

            Quaternion q = new Quaternion();
            q = Quaternion.AngleAxis(190, Vector3.up);

            SItemData upperPartData, lowerPartData;
            // Both the lower and upper part must resolve; if either lookup fails, CreatePlayer is
            // not called and controlPlayer keeps its previous value.
            if (SaveData.Instance.GetItemDataByInventoryIndex(machineSet.lowerPartIndex, out lowerPartData) &&
                SaveData.Instance.GetItemDataByInventoryIndex(machineSet.upperPartIndex, out upperPartData))
            {
                SItemData powerGenPartData, fcsPartData;
                // A power generator or FCS missing from the inventory falls back to part index 1,
                // unlike the lower and upper parts, which are required.
                int powerGenIndex = 1, fcsIndex = 1;
                if (SaveData.Instance.GetItemDataByInventoryIndex(machineSet.powerGenIndex, out powerGenPartData))
                {
                    powerGenIndex = powerGenPartData.index;
                }
                if (SaveData.Instance.GetItemDataByInventoryIndex(machineSet.fcsIndex, out fcsPartData))
                {
                    fcsIndex = fcsPartData.index;
                }

                // Turret mode keeps the saved upper part, weapons and utilities but swaps the
                // lower part for turretLowPartIndex (1005).
                controlPlayer = EntityFactory.CreatePlayer(
                    playerSpawn.playerName,
                    (isTurretMode) ? this.turretLowPartIndex : lowerPartData.index,
                    upperPartData.index,
                    powerGenIndex,
                    fcsIndex,
                    weaponSet,
                    utilSet,
                    pos, rot);
            }
        }
        else
        {
            // The spawner's weapon and utility arrays are copied into new lists before being
            // handed to the factory.
            controlPlayer = EntityFactory.CreatePlayer(
                playerSpawn.playerName,
                (isTurretMode) ? this.turretLowPartIndex : playerSpawn.lowPartNum,
                playerSpawn.highPartNum,
                playerSpawn.powerPartNum,
                playerSpawn.fcsPartNum,
                new List<int>(playerSpawn.weaponPartNumSet),
                new List<int>(playerSpawn.utilPartNumSet),
                pos, rot);
        }

        // First-person mode is taken from the camera-view option only when a current machine is
        // saved; otherwise the controller keeps its prefab setting.
        if (SaveData.Instance.CurMachine != null)
        {
            PlayerMechController controller = controlPlayer.GetComponent<PlayerMechController>();
            if (controller != null)
            {
                if (Options.Instance.CameraView == Options.CAMERA_VIEW.FIRST_VIEW)
                {
                    controller.fpsMode = true;
                }
                else
                {
                    controller.fpsMode = false;
                }
            }
        }

        // Reassigning through the property runs its setter, which hands the player to the HUD and
        // copies the player's max health into playerMaxAP.
        ControlPlayer = controlPlayer;

        // First Launch 시에는 Cameraing 중이므로, AdaptFpsMode() 수행 안하기 때문에 여기서 수행.
        StartAdaptNoFpsMode();

        // Setting deadReceiveObj sends this mech's death to the stage, where it leads to failure
        // or the end of an infinity run.
        MwHealth mwHealth = controlPlayer.GetComponent<MwHealth>();
        if (mwHealth)
        {
            mwHealth.deadReceiveObj = this.gameObject;
        }

        MwEntityInfo mwEntInfo = controlPlayer.GetComponent<MwEntityInfo>();
        // Turret mode is applied to the entity info as well as to the lower part; the spawn
        // position and rotation are stored for later returns to spawn.
        if (isTurretMode)
        {
            mwEntInfo.SetTurretMode();
        }
        mwEntInfo.spawnPosition = pos;
        mwEntInfo.spawnRotation = rot;

        return controlPlayer;
    }

    /// <summary>
    /// Creates wingmen that follow the control player, so SpawnPlayerAtSpawnPoint must run first.
    /// With saved machine slot 1 a single wingman is made at the first WingmanSpawner found;
    /// without it one wingman is made at every WingmanSpawner from that spawner's own part numbers.
    /// Each wingman is added to wingmanSet, to wingmanList and to the HUD.
    /// </summary>
    protected void SpawnWingmanAtSpawnPoint(ref List<GameObject> wingmanSet, bool isTurretMode = false)
    {
        // Machine slot 1 is the saved wingman mech; the part lookups below follow the same rules
        // as the player's.
        SMachine machineSet = SaveData.Instance.GetMachineDataByIndex(1);
        if (machineSet != null)
        {
            List<int> weaponSet = new List<int>();

            for (int i = 0; i < 5; i++)
            {
                SItemData itemData;
                if (SaveData.Instance.GetItemDataByInventoryIndex(machineSet.arrWeaponIndices[i], out itemData))
                {
                    weaponSet.Add(itemData.index);
                }
            }

            List<int> utilSet = new List<int>();

            foreach (int utilIndex in machineSet.listUtilIndices)
            {
                SItemData itemData;
                if (SaveData.Instance.GetItemDataByInventoryIndex(utilIndex, out itemData))
                {
                    utilSet.Add(itemData.index);
                }
            }

            SItemData upperPartData, lowerPartData;
            if (SaveData.Instance.GetItemDataByInventoryIndex(machineSet.lowerPartIndex, out lowerPartData) &&
                SaveData.Instance.GetItemDataByInventoryIndex(machineSet.upperPartIndex, out upperPartData))
            {
                // If the scene has no WingmanSpawner, no wingman is created even though the save
                // data holds one.
                WingmanSpawner[] spawnWingmanPoints = FindObjectsOfType(typeof(WingmanSpawner)) as WingmanSpawner[];
                if (spawnWingmanPoints.Length > 0)
                {
                    // Only the first spawner returned by FindObjectsOfType is used, so with
                    // several spawners which one is taken depends on that call's order.
                    WingmanSpawner wingmanSpawn = spawnWingmanPoints[0];

                    Vector3 pos = wingmanSpawn.transform.position;
                    pos.y += wingmanSpawn.offsetY;

                    SItemData powerGenPartData, fcsPartData;
                    int powerGenIndex = 1, fcsIndex = 1;
                    if (SaveData.Instance.GetItemDataByInventoryIndex(machineSet.powerGenIndex, out powerGenPartData))
                    {
                        powerGenIndex = powerGenPartData.index;
                    }
                    if (SaveData.Instance.GetItemDataByInventoryIndex(machineSet.fcsIndex, out fcsPartData))
                    {
                        fcsIndex = fcsPartData.index;
                    }

                    GameObject wingman = EntityFactory.CreateWingman(
                        machineSet.name,
                        (isTurretMode) ? this.turretLowPartIndex : lowerPartData.index,
                        upperPartData.index,
                        powerGenIndex,
                        fcsIndex,
                        weaponSet,
                        utilSet,
                        pos, wingmanSpawn.transform.rotation);

                    // The wingman's AI follows the control player's transform; ControlPlayer is
                    // read through its property here.
                    MechAI mechAI = wingman.GetComponent<MechAI>();
                    if (mechAI)
                    {
                        if (ControlPlayer == null)
                        {
                            Debug.Log("Control Player NULL.");
                        }
                        mechAI.boss = this.ControlPlayer.transform;
                        mechAI.moveType = MechAI.MoveAction.FollowBoss;
                    }
                    // AddWingman records the wingman in wingmanList and on the HUD before the
                    // caller's list is filled.
                    AddWingman(wingman);

                    MwHealth mwHealth = wingman.GetComponent<MwHealth>();
                    if (mwHealth)
                    {
                        mwHealth.deadReceiveObj = this.gameObject;
                    }

                    MwEntityInfo mwEntInfo = wingman.GetComponent<MwEntityInfo>();
                    mwEntInfo.spawnPosition = pos;
                    mwEntInfo.spawnRotation = wingmanSpawn.transform.rotation;

                    wingmanSet.Add(wingman);

                    NameTagSetter nameTag = wingman.AddComponent<NameTagSetter>();
                    if (nameTag != null)
                    {
                        nameTag.Add(machineSet.name);
                    }
                }
            }
        }
        else
        {
            // Without saved data every WingmanSpawner produces one wingman named after the
            // spawner's playerName.
            WingmanSpawner[] spawnWingmanPoints = FindObjectsOfType(typeof(WingmanSpawner)) as WingmanSpawner[];
            foreach (WingmanSpawner wingmanSpawn in spawnWingmanPoints)
            {
                Vector3 pos = wingmanSpawn.transform.position;
                pos.y += wingmanSpawn.offsetY;

                GameObject wingman = EntityFactory.CreateWingman(
                    wingmanSpawn.playerName,
                    (isTurretMode) ? this.turretLowPartIndex : wingmanSpawn.lowPartNum,
                    wingmanSpawn.highPartNum,
                    wingmanSpawn.powerPartNum,
                    wingmanSpawn.fcsPartNum,
                    new List<int>(wingmanSpawn.weaponPartNumSet),
                    new List<int>(wingmanSpawn.utilPartNumSet),
                    pos, wingmanSpawn.transform.rotation);

                MechAI mechAI = wingman.GetComponent<MechAI>();
                if (mechAI)
                {
                    if (ControlPlayer == null)
                    {
                        Debug.Log("Control Player NULL.");
                    }
                    mechAI.boss = this.ControlPlayer.transform;
                    mechAI.moveType = MechAI.MoveAction.FollowBoss;
                }

                AddWingman(wingman);

                MwHealth mwHealth = wingman.GetComponent<MwHealth>();
                if (mwHealth)
                {
                    mwHealth.deadReceiveObj = this.gameObject;
                }

                MwEntityInfo mwEntInfo = wingman.GetComponent<MwEntityInfo>();
                // In this branch turret mode also marks the entity info, besides swapping the
                // lower part.
                if (mwEntInfo && isTurretMode)
                {
                    mwEntInfo.SetTurretMode();
                }

                mwEntInfo.spawnPosition = pos;
                mwEntInfo.spawnRotation = wingmanSpawn.transform.rotation;

                wingmanSet.Add(wingman);

                NameTagSetter nameTag = wingman.AddComponent<NameTagSetter>();
                if (nameTag != null)
                {
                    nameTag.Add(wingmanSpawn.playerName);
                }
            }
        }
    }

    // Spawn과 Path 셋팅
    // 봇은 MechAI, MwHealth가 추가된 상태로 반환
    protected void SpawnBotAtAllSpawnPoint(ref List<GameObject> spawnObjList)
    {
        // Spawns at every BotSpawner in the scene; each spawner adds its bots to spawnObjList and
        // is given this stage's GameObject.
        BotSpawner[] spawnBotPoints = FindObjectsOfType(typeof(BotSpawner)) as BotSpawner[];

        foreach (BotSpawner botSpawn in spawnBotPoints)
        {
            SpawnBotAtSpawnPoint(botSpawn, ref spawnObjList);
        }
    }

    // Spawn Prefab 스포너들을 찾아서 Prefab을 스폰한다.
    protected void SpawnPrefabAtAllSpawnPoint(ref List<GameObject> spawnObjList)
    {
        // Each PrefabSpawner in the scene spawns its prefab and appends the results to
        // spawnObjList, receiving this stage's GameObject.
        PrefabSpawner[] spawnPointSet = FindObjectsOfType(typeof(PrefabSpawner)) as PrefabSpawner[];

        foreach (PrefabSpawner PrefabSpawn in spawnPointSet)
        {
            PrefabSpawn.Spawn(this.gameObject, ref spawnObjList);
        }
    }

    /// <summary>
    /// Resolves a spawner by GameObject name; an unknown name leaves spawnObjList unchanged.
    /// </summary>
    protected void SpawnBotAtSpawnPoint(string spawnPointName, ref List<GameObject> spawnObjList)
    {
        GameObject spawnPoint = GameObject.Find(spawnPointName);
        if (spawnPoint == null)
        {
            return;
        }

        BotSpawner botSpawn = spawnPoint.GetComponent<BotSpawner>();

        SpawnBotAtSpawnPoint(botSpawn, ref spawnObjList);
    }

    /// <summary>
    /// A null spawner, including an object without a BotSpawner component, is ignored.
    /// </summary>
    protected void SpawnBotAtSpawnPoint(BotSpawner spawner, ref List<GameObject> spawnObjList)
    {
        if (spawner == null)
        {
            return;
        }

        spawner.Spawn(this.gameObject, ref spawnObjList);
    }

    /// <summary>
    /// Resolves a SquadSpawner by GameObject name; an unknown name yields an empty list rather than
    /// null.
    /// </summary>
    public void SpawnSquadAtSpawnPoint(string spawnPointName, out List<GameObject> botList)
    {
        GameObject spawnPoint = GameObject.Find(spawnPointName);
        if (spawnPoint == null)
        {
            botList = new List<GameObject>();
            return;
        }

        SquadSpawner squadSpawn = spawnPoint.GetComponent<SquadSpawner>();

        SpawnSquadAtSpawnPoint(squadSpawn, out botList);
    }

    /// <summary>
    /// Spawns one bot per child of the spawner: the first child gets the boss and the rest get
    /// followers that track offsets attached to the boss. botList is always assigned, empty when
    /// the spawner is null or has no bot entries.
    /// </summary>
    public void SpawnSquadAtSpawnPoint(SquadSpawner spawner, out List<GameObject> botList)
    {
        if (spawner == null)
        {
            botList = new List<GameObject>();
            return;
        }

        // An empty botList array means the spawner has nothing to create.
        if (spawner.botList.Length == 0)
        {
            botList = new List<GameObject>();
            return;
        }

        int spawnIndex = 0;
        botList = new List<GameObject>();
        // Children are visited in hierarchy order, and child n gets bot type botList[n]; extra
        // children beyond the array length are ignored.
        foreach (Transform t in spawner.transform)
        {
            if (spawnIndex >= spawner.botList.Length)
            {
                break;
            }

            int genNum = spawner.botList[spawnIndex];

            Vector3 spawnPoint;
            RaycastHit hit;

            // The ground is found by casting down from 10 units above the child; if nothing is
            // hit, the child's own position is used, and offsetY is added in either case.
            Vector3 boostPos = t.position;
            boostPos.y += 10.0f;

            if (Physics.Raycast(boostPos, Vector3.down, out hit))
            {
                spawnPoint = hit.point;
            }
            else
            {
                spawnPoint = t.position;
            }
            spawnPoint.y += spawner.offsetY;

            GameObject bot = EntityFactory.CreateBot(
                genNum,
                spawner.team,
                spawnPoint,
                t.rotation);

            // For the boss, a "followerTargetN" object is made for every other child: N runs from
            // 1 to childCount - 1 and reads the position of child "bot" + (N + 1). With three
            // children, bot2 gives followerTarget1 and bot3 gives followerTarget2.
            if (bot && spawnIndex == 0)     // boss
            {
                for (int i = 1; i < spawner.transform.childCount; i++)
                {
                    // The followers' children must be named bot2, bot3 and so on, since Find by
                    // those names is required here.
                    GameObject followerTargetLiner = ((Transform)spawner.transform.Find("bot" + (i + 1))).gameObject;
                    if (followerTargetLiner)
                    {
                        GameObject followerTarget = new GameObject("followerTarget" + i);
                        // The follower target is placed at the child's local position, its offset
                        // within the spawner, before being attached under the boss's "low" part.
                        followerTarget.transform.position = followerTargetLiner.transform.localPosition;
                        MwUtil.AttachKeepLocal(
                            bot.transform.Find("low"),
                            followerTarget.transform);
                    }
                }
            }

            botList.Add(bot);

            MechAI mechAI = bot.GetComponent<MechAI>();
            if (mechAI)
            {
                // boss
                if (spawnIndex == 0)
                {
                    // Boss movement: with no patrol route the boss stands still (MoveAction.None);
                    // otherwise it uses the spawner's moveType along that route.
                    mechAI.patrolRoute = spawner.patrolRoute;
                    if (spawner.patrolRoute == null)
                    {
                        mechAI.moveType = MechAI.MoveAction.None;
                    }
                    else
                    {
                        mechAI.moveType = spawner.moveType;
                    }
                }

                // follower
                if (spawnIndex != 0)
                {
                    // A follower at spawnIndex k follows the boss's followerTarget k, which the
                    // boss step above created from child bot(k+1); for k = 2 that is
                    // followerTarget2, made from bot3.
                    if (botList.Count > 0)
                    {
                        mechAI.boss = botList[0].transform.Find("low").Find("followerTarget" + spawnIndex);
                        mechAI.moveType = MechAI.MoveAction.FollowBoss;
                    }
                }

                // Every squad member, boss included, gets a follow distance of 3.
                mechAI.followDistance = 3;
            }

            MwHealth mwHealth = bot.GetComponent<MwHealth>();
            if (mwHealth)
            {
                mwHealth.deadReceiveObj = this.gameObject;
            }

            MwEntityInfo mwEntInfo = bot.GetComponent<MwEntityInfo>();
            mwEntInfo.spawnPosition = spawnPoint;
            // The stored spawn rotation is the spawner's rotation, while the bot itself was
            // created with its child's rotation.
            mwEntInfo.spawnRotation = spawner.transform.rotation;

            spawnIndex++;
        }
    }

    // 맵 Start 에서 이 함수를 부르도록 한다. 맵별로 알아서 부를 것.
    // mwhealth가 추가된 오브젝트 셋
    public void StartStage()
    {
        // Forces a garbage collection before play begins.
        System.GC.Collect();

        MwUtil.AllMechEntityTurnOn();

        // Every MwHealth present at this moment reports deaths to this stage; objects spawned
        // later need deadReceiveObj set separately, which the spawn helpers here do.
        MwHealth[] mwHealthList = FindObjectsOfType(typeof(MwHealth)) as MwHealth[];
        foreach (MwHealth mwHealth in mwHealthList)
        {
            mwHealth.deadReceiveObj = this.gameObject;
        }

        // Clock start for the play time and clear time on the result screens; calling StartStage
        // again restarts it.
        startTime = Time.time;

        // In infinity mode the score display is shown here, and InfinityEnded hides it again.
        if (CommonData.Instance.StageMode == CommonData.STAGE_TYPE.INFINITY)
        {
            UIScore.Instance.Show();
        }
    }

    /// <summary>
    /// Applies the third-person settings while leaving the controller's fpsMode flag unchanged, so
    /// a later AdaptFpsModeSetting call can still switch to first person. SpawnPlayerAtSpawnPoint
    /// calls it right after the player is created.
    /// </summary>
    public void StartAdaptNoFpsMode()
    {
        if (controlPlayer)
        {
            PlayerMechController controller = controlPlayer.GetComponent<PlayerMechController>();
            if (controller)
            {
                // The flag is changed only for the duration of the AdaptFpsModeSetting call and
                // then put back.
                bool oldFpsMode = controller.fpsMode;
                controller.fpsMode = false;
                controller.AdaptFpsModeSetting();
                controller.fpsMode = oldFpsMode;
            }
        }
    }

    /// <summary>
    /// Applies whatever fpsMode the controller currently holds; the IsCinemaMode setter calls it
    /// when a cutscene ends.
    /// </summary>
    public void ControlplayerAdaptFpsMode()
    {
        if (controlPlayer)
        {
            PlayerMechController controller = controlPlayer.GetComponent<PlayerMechController>();
            if (controller)
            {
                controller.AdaptFpsModeSetting();
            }
        }
    }

    /// <summary>
    /// Registers a wingman with both this stage and the HUD found on the shake manager's main
    /// camera.
    /// </summary>
    private void AddWingman(GameObject wingman)
    {
        wingmanList.Add(wingman);
        MwHUD mHUD = TrembleManager.instance.mainCamera.GetComponent<MwHUD>();
        if (mHUD)
        {
            mHUD.AddWingman(wingman);
        }
    }

    /// <summary>
    /// Per-frame input: Escape closes the topmost open dialog or toggles the game menu, and the
    /// Menu key toggles the game menu. The q key sets the time scale to 10 while held, and the 0
    /// key triggers the ending sequence. None of this acts without an MwHUD on the main camera, and
    /// the Escape branch needs one explicitly.
    /// </summary>
    protected void Update()
    {
        // Escape checks open UI from the top down: message box, options, help, then the menu
        // itself, and shows the menu only when nothing is open.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MwHUD mHUD = mainCamera.GetComponent<MwHUD>();
            if (mHUD != null)
            {
                // In cinema mode Escape shows a message instead; the alpha check below stops
                // repeated presses from restarting it while it is still visible.
                if (!IsCinemaMode)
                {
                    if (UIMessageBox.IsShow)
                    {
                        UIMessageBox.Hide();
                    }
                    else if (UIOptions.Instance.IsShow)
                    {
                        UIOptions.Instance.OnButtonClose(null);
                    }
                    else if (UIGameMenu.Instance.IsShowHelp)
                    {
                        UIGameMenu.Instance.OnCloseHelp(null);
                    }
                    else if (UIGameMenu.Instance.IsShow)
                    {
                        UIGameMenu.Instance.Hide();
                    }
                    else
                    {
                        UIGameMenu.Instance.Show(this.gameObject);
                    }
                }
                else if (mMessageRoot.GetComponent<UIPanelAlphaEx>().alpha < 0.1f)
                {
                    // Stopping running tweens first keeps an older fade-out from fighting the new
                    // fade-in.
                    iTween.Stop(mMessageRoot.gameObject);
                    mLblMessage.text = Localization.instance.Get("MSG_IMPOSSIBLE_TO_BACK");
                    iTween.ValueTo(mMessageRoot.gameObject, iTween.Hash(new object[] {
                        "from", 0.0f, "to", 1.0f, "time", 0.5f,
                        "onupdate", (System.Action<float>)((float x) =>
                        {
                            mMessageRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
                        }),
                        "easetype", iTween.EaseType.easeOutQuint}));
                    // The fade-out starts after a 3 second delay, so the message fades in over 0.5
                    // s, stays for about 2.5 s and then fades over 0.5 s.
                    iTween.ValueTo(mMessageRoot.gameObject, iTween.Hash(new object[] {
                        "from", 1.0f, "to", 0.0f, "time", 0.5f, "delay", 3.0f,
                        "onupdate", (System.Action<float>)((float x) =>
                        {
                            mMessageRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
                        }),
                        "easetype", iTween.EaseType.easeOutQuint}));
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.Menu) && !IsCinemaMode && !UIMessageBox.IsShow
            && !UIOptions.Instance.IsShow && !UIGameMenu.Instance.IsShowHelp)
        {
            // The Menu key toggles the game menu only outside cinema mode and only when no message
            // box, options screen or help screen is open.
            if (UIGameMenu.Instance.IsShow)
            {
                UIGameMenu.Instance.Hide();
            }
            else
            {
                UIGameMenu.Instance.Show(this.gameObject);
            }
        }

        // Holding q sets Time.timeScale to 10 directly, without going through IsFastForward;
        // releasing it sets it back to 1.
        if (Input.GetKeyDown("q"))
        {
            Time.timeScale = 10.0f;
        }
        else if (Input.GetKeyUp("q"))
        {
            Time.timeScale = 1.0f;
        }

        // Starts the ending sequence at any time, which also schedules a return to map select 15
        // seconds later.
        if (Input.GetKeyDown("0"))
        {
            ShowEnding();
        }
    }

    // 추가한 파괴 블록을 죽이거나 Player가 죽으면 여기에 등록할 것.
    protected virtual void DestroyObj(GameObject obj, MwEntityInfo info)
    {

    }

    /// <summary>
    /// Sorts a death by the object's MwEntityInfo: the control player ends the stage, a non-zero
    /// team counts as a kill, and a team-0 wingman triggers a dialog line and leaves wingmanList.
    /// DestroyObj runs afterwards in every case, even when there is no MwEntityInfo.
    /// </summary>
    private void DestroyAtHealth(GameObject obj)
    {
        MwEntityInfo info = obj.GetComponent<MwEntityInfo>();
        if (info)
        {
            // Campaign and arena both fail the mission when the player dies; any other stage mode
            // is treated as the end of an infinity run.
            if (info.isControlPlayer) //control player
            {
                if (CommonData.Instance.StageMode == CommonData.STAGE_TYPE.CAMPAIGN)
                {
                    MissionFail();
                }
                else if (CommonData.Instance.StageMode == CommonData.STAGE_TYPE.ARENA)
                {
                    MissionFail();
                }
                else
                {
                    InfinityEnded();
                }
            }
            else if (info.team != 0) // enemy
            {
                // Every object on a non-zero team counts, not only mechs, so any destroyable enemy
                // object with MwEntityInfo raises the kill total.
                desroyTargetCount++;
            }
            else if (info.team == 0 && info.isWingman) //wingman
            {
                // Random.Range with integer bounds excludes the upper bound, so the key is
                // FRIEND_DEAD_1, FRIEND_DEAD_2 or FRIEND_DEAD_3.
                string dialog = string.Format("FRIEND_DEAD_{0:D}", UnityEngine.Random.Range(1, 4));
                InGameDialog.Instance.ShowText(
                    Localization.instance.Get(dialog),
                    2, InGameDialog.PORTRAIT_TYPE.WINGMAN);
                wingmanList.Remove(obj);
            }
        }

        // Subclass hook that sees every death, after the counts above have been updated.
        DestroyObj(obj, info);
    }

    /// <summary>
    /// Shows or hides the play HUD as a unit: buttons, HUD panel, minimap, damage indicators,
    /// joystick and menu are toggled directly, while the dashboard and weapon buttons slide in or
    /// out over half a second.
    /// </summary>
    public void ActiveGameUI(bool active)
    {
        MwHUD mHUD = mainCamera.GetComponent<MwHUD>();
        // Returns before touching any UI when the main camera has no MwHUD, matching SetupUI,
        // which binds nothing in that case.
        if (mHUD == null)
        {
            return;
        }

        Debug.Log("ActiveGameUI " + active);

        NGUITools.SetActive(mControlButtonsRoot, active);

        NGUITools.SetActive(hudPanel.gameObject, active);

        NGUITools.SetActive(mMinimapRoot, active);

        NGUITools.SetActive(mDamageIndicatorsRoot, active);

        NGUITools.SetActive(mJoystickRoot, active);
        NGUITools.SetActive(mMenuRoot, active);

        // Sliding in moves both panels to local x 0; sliding out sends the dashboard to x -180 and
        // the weapon buttons to x 180, keeping their y and z.
        if (active)
        {
            Vector3 dashBoardPosVec = mDashBoardRoot.transform.localPosition;
            dashBoardPosVec.x = 0;
            iTween.MoveTo(mDashBoardRoot, iTween.Hash("position", dashBoardPosVec, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuint));

            Vector3 weaponPosVec = mWeaponButtonsRoot.transform.localPosition;
            weaponPosVec.x = 0;
            iTween.MoveTo(mWeaponButtonsRoot, iTween.Hash("position", weaponPosVec, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuint));
        }
        else
        {
            Vector3 dashBoardPosVec = mDashBoardRoot.transform.localPosition;
            dashBoardPosVec.x = -180;
            iTween.MoveTo(mDashBoardRoot, iTween.Hash("position", dashBoardPosVec, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuint));

            Vector3 weaponPosVec = mWeaponButtonsRoot.transform.localPosition;
            weaponPosVec.x = 180;
            iTween.MoveTo(mWeaponButtonsRoot, iTween.Hash("position", weaponPosVec, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuint));
        }

        // The mission list is shown only if it has entries but is hidden regardless of its
        // contents.
        if (active)
        {
            if (UIMissionManager.Instance.MissionCount > 0)
            {
                UIMissionManager.Instance.Show();
            }
        }
        else
        {
            UIMissionManager.Instance.Hide();
        }

        // The HUD's weapon, targeting and wingman displays are rebuilt every time the UI comes
        // back, so changes made during a cutscene show up.
        if (active)
        {
            MwHUD mwhud = UnityEngine.Camera.main.GetComponent<MwHUD>();
            mwhud.WeaponChargeSetup();
            mwhud.WeaponButtonSetup();
            mwhud.TargetCircleSetup();
            mwhud.WingmanInfoSetup();
        }

        if (UIJoystick.Instance != null)
        {
            UIJoystick.Instance.CenterStick();
        }
    }

    /// <summary>
    /// Ends an infinity run: shows the run summary with play time, kills, rewards and score, then
    /// adds rewards to the save and stores the score. The result animation and the final scene
    /// change are driven by Invoke calls that ShowInfinityEndedText schedules.
    /// </summary>
    protected void InfinityEnded()
    {
        ActiveGameUI(false);

        // The previous best is read before SetInfinityScore overwrites it, so isNewData reflects
        // the record as it stood before this run.
        int prevData = SaveData.Instance.GetInfinityScore(SaveData.Instance.CurStage);
        bool isNewData = prevData < _destroyRewardScore;

        AudioController.StopMusic(2.0f);

        ShowInfinityEndedText();

        // Hide InfinityScore
        UIScore.Instance.Hide();

        // play time
        int totalSec = (int)(Time.time - startTime);
        // Whole seconds split into minutes and seconds; 125 seconds display as "02:05".
        int minutes = totalSec / 60;
        int seconds = totalSec % 60;

        mInfinityValuePlayTime.GetComponent<UILabel>().text = string.Format("{0:D2}:{1:D2}", minutes, seconds);

        // destroy target count
        mInfinityValueDestroyedTargets.GetComponent<UILabel>().text = desroyTargetCount.ToString();

        // destroy reward 
        UILabel[] rewardUICompGold = mInfinityDestroyRewardGold.GetComponentsInChildren<UILabel>(true);
        if (rewardUICompGold.Length > 0)
        {
            rewardUICompGold[0].text = destroyRewardGold.ToString();
        }
        UILabel[] rewardUICompExp = mInfinityDestroyRewardPoints.GetComponentsInChildren<UILabel>(true);
        if (rewardUICompExp.Length > 0)
        {
            rewardUICompExp[0].text = destroyRewardExp.ToString();
        }

        // Score
        UILabel scoreUIComp = mScoreValue.GetComponent<UILabel>();
        scoreUIComp.text = _destroyRewardScore.ToString();
        // The score label is placed to the left of the value by the printed width times the
        // label's x scale plus a 40-unit gap; a value 50 units wide at scale 1 puts the label at x
        // -90.
        Vector2 size = scoreUIComp.font.CalculatePrintedSize(scoreUIComp.text, scoreUIComp.supportEncoding, scoreUIComp.symbolStyle);
        float valWidth = size.x * scoreUIComp.transform.localScale.x;

        Vector3 lblVec = mScoreLabel.transform.localPosition;
        lblVec.x = -valWidth - 40;
        mScoreLabel.transform.localPosition = lblVec;

        // save data
        if (SaveData.Instance.CurMachine != null)
        {
            // Rewards and the score are written only when a current machine is saved, which is
            // also the condition for loading map select at the end.
            SaveData.Instance.Gold += destroyRewardGold;
            SaveData.Instance.Points += destroyRewardExp;

            SaveData.Instance.SetInfinityScore(SaveData.Instance.CurStage, _destroyRewardScore);

            SaveData.Instance.Save();

            // The leaderboard report is made only when this run beat the stored infinity score.
            if (isNewData)
            {
                bool isSuccess = SocialManager.Instance.ReportScore(_destroyRewardScore,
                    "MW3_INFINITY" + SaveData.Instance.CurStage.ToString() + "_SCORE");
                if (isSuccess)
                {
                }
            }
        }
    }

    /// <summary>
    /// Ends a campaign or arena mission in failure: shows play time, kills and destroy rewards, and
    /// still adds the destroy rewards to the save. The scene change comes from the chain that
    /// ShowMissionFailedText starts.
    /// </summary>
    protected void MissionFail()
    {
        ActiveGameUI(false);

        AudioController.StopMusic(2.0f);

        ShowMissionFailedText();

        // play time
        int totalSec = (int)(Time.time - startTime);
        int minutes = totalSec / 60;
        int seconds = totalSec % 60;

        mFailedValuePlayTime.GetComponent<UILabel>().text = string.Format("{0:D2}:{1:D2}", minutes, seconds);

        // destroy target count
        mFailedValueDestroyedTargets.GetComponent<UILabel>().text = desroyTargetCount.ToString();

        // destroy reward
        UILabel[] rewardUICompGold = mFailedDestroyRewardGold.GetComponentsInChildren<UILabel>(true);
        if (rewardUICompGold.Length > 0)
        {
            rewardUICompGold[0].text = destroyRewardGold.ToString();
        }
        UILabel[] rewardUICompExp = mFailedDestroyRewardPoints.GetComponentsInChildren<UILabel>(true);
        if (rewardUICompExp.Length > 0)
        {
            rewardUICompExp[0].text = destroyRewardExp.ToString();
        }

        // save data
        if (SaveData.Instance.CurMachine != null)
        {
            // Destroy rewards are kept on failure; only MissionSuccess adds the complete reward.
            SaveData.Instance.Gold += destroyRewardGold;
            SaveData.Instance.Points += destroyRewardExp;

            SaveData.Instance.Save();
        }
    }

    /// <summary>
    /// Ends a mission in success: the player stops firing and becomes immortal, the grade and
    /// complete reward are computed, and the result labels are filled. The save then gets rewards,
    /// stage rank and achievement reports. The animated result screen and the scene change follow
    /// from the Invoke chain that ShowMissionCompleteText starts.
    /// </summary>
    protected void MissionSuccess()
    {
        isMissionSuccess = true;

        AudioController.StopMusic(2.0f);

        bool isEnergyLow = false;
        bool isRemainFullAP = false;
        if (controlPlayer)
        {
            playerWeaponController pwc = controlPlayer.GetComponent<playerWeaponController>();
            pwc.EndFire();

            MwHealth mwHealth = controlPlayer.GetComponent<MwHealth>();
            if (mwHealth)
            {
                // At or below 5% of max health the low-energy achievement applies; exactly full
                // health gives the full-AP one, and the two are exclusive because of the else.
                if ((mwHealth.curHealth / mwHealth.maxHealth) <= 0.05f)
                {
                    isEnergyLow = true;
                }
                else if (mwHealth.curHealth == mwHealth.maxHealth)
                {
                    isRemainFullAP = true;
                }
                // Making the player immortal means damage taken during the result screens cannot
                // also fail the mission.
                mwHealth.isImmortal = true;
            }
        }

        // Hiding the game UI before the result text avoids both being on screen together.
        ActiveGameUI(false);

        ShowMissionCompleteText();

        // Time
        int clearTime = (int)(Time.time - startTime);
        int minutes = clearTime / 60;
        int seconds = clearTime % 60;

        mValueClearedTime.GetComponent<UILabel>().text = string.Format("{0:D2}:{1:D2}", minutes, seconds);

        int remainAP = 0;
        if (controlPlayer)
        {
            MwHealth mwHealth = controlPlayer.GetComponent<MwHealth>();
            if (mwHealth)
            {
                remainAP = (int)mwHealth.curHealth;
                mValueRemainAP.GetComponent<UILabel>().text = remainAP.ToString();
            }
        }

        mValueDestroyedTargets.GetComponent<UILabel>().text = desroyTargetCount.ToString();

        // CalculateGrade also sets the three bonus flags that ShowDetailedResults reads about 3.8
        // seconds later.
        string grade = CalculateGrade(clearTime, remainAP, desroyTargetCount, isClearSecondMission);

        int rewardGold = 0;
        int rewardExp = 0;

        // The complete reward depends on the grade and difficulty; the destroy rewards shown
        // beside it come from the running totals.
        CalculateRewardGoldAndExp(grade, out rewardGold, out rewardExp);

        UILabel[] rewardUICompGold = mDestroyRewardGold.GetComponentsInChildren<UILabel>(true);
        if (rewardUICompGold.Length > 0)
        {
            rewardUICompGold[0].text = destroyRewardGold.ToString();
        }

        UILabel[] rewardUICompExp = mDestroyRewardPoints.GetComponentsInChildren<UILabel>(true);
        if (rewardUICompExp.Length > 0)
        {
            rewardUICompExp[0].text = destroyRewardExp.ToString();
        }

        UILabel[] completeUICompGold = mCompleteRewardGold.GetComponentsInChildren<UILabel>(true);
        if (completeUICompGold.Length > 0)
        {
            completeUICompGold[0].text = rewardGold.ToString();
        }
        UILabel[] completeUICompExp = mCompleteRewardPoints.GetComponentsInChildren<UILabel>(true);
        if (completeUICompExp.Length > 0)
        {
            completeUICompExp[0].text = rewardExp.ToString();
        }

        mRankValue.GetComponent<UILabel>().text = grade;

        // All saving and reporting requires a current machine; without one the result screen still
        // plays but nothing is stored.
        if (SaveData.Instance.CurMachine != null)
        {
            // Save
            if (CommonData.Instance.StagesCount == SaveData.Instance.CurStage
                && !SaveData.Instance.IsClearedStageInAllDiffLevels(SaveData.Instance.CurStage))
            {
                // The ending plays only for the last stage and only while that stage is not yet
                // cleared on all difficulty levels; the check happens before SetStageRank records
                // this clear.
                mNeedShowEnding = true;
            }

            // Unlock Infinity mode
            foreach (KeyValuePair<int, StageInfo> stageInfo in CommonData.Instance.GetInfinityList())
            {
                // The first infinity stage whose requirement is the current stage is unlocked, and
                // only while the stage is not yet cleared on all difficulties, again checked
                // before the rank is saved.
                if (stageInfo.Value.stageRequirement == SaveData.Instance.CurStage
                    && !SaveData.Instance.IsClearedStageInAllDiffLevels(SaveData.Instance.CurStage))
                {
                    CommonData.Instance.UnlockedInfinityStage = stageInfo.Key;
                    break;
                }
            }

            // The save receives the complete reward and the destroy reward together.
            SaveData.Instance.Gold += (rewardGold + destroyRewardGold);
            SaveData.Instance.Points += (rewardExp + destroyRewardExp);

            // Records the grade for the current stage; the -1 argument is passed as given.
            SaveData.Instance.SetStageRank(SaveData.Instance.CurStage, grade, -1);

            bool ccSuccess = SocialManager.Instance.ReportProgress("MW3_S" + SaveData.Instance.CurStage.ToString() + "C", 100.0);
            if (ccSuccess)
            {

            }

            // Clearing the final stage also reports a campaign progress entry suffixed by
            // difficulty.
            if (SaveData.Instance.CurStage == CommonData.Instance.StagesCount)
            {
                string diffInitialString = string.Empty;
                // Difficulty 3 maps to "H", 2 to "N", and every other value, including 1, to "E".
                switch (SaveData.Instance.CurDifficultyLevel)
                {
                    case 3:
                        diffInitialString = "H";
                        break;
                    case 2:
                        diffInitialString = "N";
                        break;
                    default:
                        diffInitialString = "E";
                        break;
                }

                bool caSuccess = SocialManager.Instance.ReportProgress("MW3_CA_" + diffInitialString, 100.0);
                if (caSuccess)
                {

                }
            }

            // check achievements
            if (isEnergyLow)
            {
                bool isSuccess = SocialManager.Instance.ReportProgress("MW3_NAR_ESC", 100.0);
                if (isSuccess)
                {

                }
            }

            if (isRemainFullAP)
            {
                bool isSuccess = SocialManager.Instance.ReportProgress("MW3_PERFECT_PILOT", 100.0);
                if (isSuccess)
                {

                }
            }

            // The wingman achievement is reported only if the HUD reports a living wingman when
            // the mission succeeds.
            MwHUD mHUD = TrembleManager.instance.mainCamera.GetComponent<MwHUD>();
            if (mHUD)
            {
                if (mHUD.IsWingmanAlive())
                {
                    bool isSuccess = SocialManager.Instance.ReportProgress("MW3_COMRADESHIP", 100.0);
                    if (isSuccess)
                    {

                    }
                }
            }

            SaveData.Instance.Save();
        }
    }

    /// <summary>
    /// Turns a grade letter into gold and experience: each base is multiplied by a difficulty ratio
    /// and then by a grade ratio, and the product is truncated to an int. Difficulty 3 with grade A
    /// gives 100 × 1.25 × 1.25 = 156.25, so 156 gold, and 50 × 1.25 × 1.25 = 78.125, so 78
    /// experience.
    /// </summary>
    private void CalculateRewardGoldAndExp(string grade, out int rewardGold, out int rewardExp)
    {
        float resultGold, resultExp;
        float gradeRationGold = 1.0f;
        int difficultyLevel = SaveData.Instance.CurDifficultyLevel;
        float difficultyRatio = 1.0f;
        // Difficulty levels other than 1, 2 and 3 keep a ratio of 1.0.
        switch (difficultyLevel)
        {
            case 1: difficultyRatio = 1.0f; break;
            case 2: difficultyRatio = 1.1f; break;
            case 3: difficultyRatio = 1.25f; break;
        }

        // rewardGoldExp is the experience base, so both bases scale by the same difficulty ratio.
        float baseRewardGold = rewardGoldBase * difficultyRatio;
        float baseRewardExp = rewardGoldExp * difficultyRatio;

        switch (grade)
        {
            case "S": // 최고
                gradeRationGold = 1.5f;
                resultGold = baseRewardGold * gradeRationGold;
                resultExp = baseRewardExp * gradeRationGold;
                break;
            case "A":
                gradeRationGold = 1.25f;
                resultGold = baseRewardGold * gradeRationGold;
                resultExp = baseRewardExp * gradeRationGold;
                break;
            case "B": // 보통
                gradeRationGold = 1.0f;
                resultGold = baseRewardGold * gradeRationGold;
                resultExp = baseRewardExp * gradeRationGold;
                break;
            case "C":
                gradeRationGold = 0.75f;
                resultGold = baseRewardGold * gradeRationGold;
                resultExp = baseRewardExp * gradeRationGold;
                break;
            case "D": // 최악
                gradeRationGold = 0.5f;
                resultGold = baseRewardGold * gradeRationGold;
                resultExp = baseRewardExp * gradeRationGold;

                break;
            default:
                gradeRationGold = 1.0f;
                resultGold = baseRewardGold * gradeRationGold;
                resultExp = baseRewardExp * gradeRationGold;
                break;
        }

        // Casting to int truncates, so fractional rewards are dropped rather than rounded.
        rewardGold = (int)resultGold;
        rewardExp = (int)resultExp;
    }

    /// <summary>
    /// Opens the shared banner frame behind the result text: its y scale grows from 0.1 to 1 while
    /// its alpha rises from 0 to 1, both over 0.3 s.
    /// </summary>
    private void ShowMissionResultTextFrame()
    {
        float speed = 0.3f;
        iTween.ValueTo(mMissionResultTextFrameRoot, iTween.Hash(new object[] {
			"from", 0.1f, "to", 1.0f, "time", speed,
			"onupdate", (System.Action<float>)((float y) =>
			{
			    mMissionResultTextFrameRoot.transform.localScale = new Vector3(mMissionResultTextFrameRoot.transform.localScale.x, y, mMissionResultTextFrameRoot.transform.localScale.z);
			}),
			"easetype", iTween.EaseType.easeOutQuint
        }));
        iTween.ValueTo(mMissionResultTextFrameRoot, iTween.Hash(new object[] { 
									"from", 0.0f, "to", 1.0f, "time", speed,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mMissionResultTextFrameRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));
    }

    /// <summary>
    /// Reverse of the frame opening: y scale from 1 back to 0.1 and alpha to 0 over 0.3 s.
    /// </summary>
    private void HideMissionResultTextFrame()
    {
        float speed = 0.3f;
        iTween.ValueTo(mMissionResultTextFrameRoot, iTween.Hash(new object[] {
			"from", 1.0f, "to", 0.1f, "time", speed,
			"onupdate", (System.Action<float>)((float y) =>
			{
			    mMissionResultTextFrameRoot.transform.localScale = new Vector3(mMissionResultTextFrameRoot.transform.localScale.x, y, mMissionResultTextFrameRoot.transform.localScale.z);
			}),
			"easetype", iTween.EaseType.easeOutQuint
        }));
        iTween.ValueTo(mMissionResultTextFrameRoot, iTween.Hash(new object[] { 
									"from", 1.0f, "to", 0.0f, "time", speed,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mMissionResultTextFrameRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));
    }

    /// <summary>
    /// Starts the success sequence: banner frame at 0, text zooming from 4× to 1× and fading in
    /// from 0.3 s to 0.6 s, hiding at 3.6 s and the detailed results at 3.8 s. The Invoke calls use
    /// method names as strings, so renaming those methods breaks the chain silently.
    /// </summary>
    protected void ShowMissionCompleteText()
    {
        NGUITools.SetActive(mMissionDetailedResultsRoot, true);

        GameObject missionCompleteText1 = MwUtil.FindChildRecursive(mMissionCompleteTextRoot.transform, "MissionCompleteText1").gameObject;
        GameObject missionCompleteText2 = MwUtil.FindChildRecursive(mMissionCompleteTextRoot.transform, "MissionCompleteText2").gameObject;

        // Both text halves are recentred first because the hide step moves them 100 units apart;
        // without this a second showing would start split.
        missionCompleteText1.transform.localPosition = Vector3.zero;
        missionCompleteText2.transform.localPosition = Vector3.zero;

        float startOffset = 0.3f;

        ShowMissionResultTextFrame();

        float speed = 0.3f;
        // The text zooms from 4 times its size down to normal, in x and y only, while it fades in.
        iTween.ValueTo(mMissionCompleteTextRoot, iTween.Hash(new object[] { 
									"from", 4.0f, "to", 1.0f, "time", speed, "delay", startOffset,
									"onupdate", (System.Action<float>)((float s)=>{
										
										mMissionCompleteTextRoot.transform.localScale = new Vector3(s, s, mMissionCompleteTextRoot.transform.localScale.z);
									}),
									"easetype", iTween.EaseType.easeOutQuint}));
        iTween.ValueTo(mMissionCompleteTextRoot, iTween.Hash(new object[] { 
									"from", 0.0f, "to", 1.0f, "time", speed, "delay", startOffset,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mMissionCompleteTextRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));

        float lifeTime = 3.0f;

        // Timing: 0.3 s start offset + 0.3 s animation + 3 s on screen = 3.6 s before hiding; the
        // results follow 0.2 s later at 3.8 s.
        Invoke("HideMissionCompleteText", startOffset + speed + lifeTime);
        Invoke("ShowDetailedResults", startOffset + speed + lifeTime + 0.2f);
    }

    /// <summary>
    /// Fades the success text out while its two halves slide 100 units apart, then closes the
    /// banner frame once that 0.3 s animation has finished.
    /// </summary>
    private void HideMissionCompleteText()
    {
        GameObject missionCompleteText1 = MwUtil.FindChildRecursive(mMissionCompleteTextRoot.transform, "MissionCompleteText1").gameObject;
        GameObject missionCompleteText2 = MwUtil.FindChildRecursive(mMissionCompleteTextRoot.transform, "MissionCompleteText2").gameObject;

        float speed = 0.3f;
        iTween.ValueTo(mMissionCompleteTextRoot, iTween.Hash(new object[] { 
									"from", 1.0f, "to", 0.0f, "time", speed,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mMissionCompleteTextRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));
        // The halves move from their current local positions, which ShowMissionCompleteText reset
        // to zero, to x -100 and x +100.
        Vector3 pos1 = missionCompleteText1.transform.localPosition;
        pos1.x -= 100;
        iTween.MoveTo(missionCompleteText1, iTween.Hash("position", pos1, "islocal", true, "time", speed, "easetype", iTween.EaseType.easeOutQuint));
        Vector3 pos2 = missionCompleteText2.transform.localPosition;
        pos2.x += 100;
        iTween.MoveTo(missionCompleteText2, iTween.Hash("position", pos2, "islocal", true, "time", speed, "easetype", iTween.EaseType.easeOutQuint));

        // Closing the frame is delayed by the slide time so the text leaves before its frame
        // collapses.
        Invoke("HideMissionResultTextFrame", speed);
    }

    /// <summary>
    /// Failure version of the banner sequence with the same timing, hiding the text at 3.6 s and
    /// showing the failure results at 3.8 s.
    /// </summary>
    protected void ShowMissionFailedText()
    {
        NGUITools.SetActive(mMissionFailedResultsRoot, true);

        GameObject missionFailedText1 = MwUtil.FindChildRecursive(mMissionFailedTextRoot.transform, "MissionFailedText1").gameObject;
        GameObject missionFailedText2 = MwUtil.FindChildRecursive(mMissionFailedTextRoot.transform, "MissionFailedText2").gameObject;

        missionFailedText1.transform.localPosition = Vector3.zero;
        missionFailedText2.transform.localPosition = Vector3.zero;

        float startOffset = 0.3f;

        ShowMissionResultTextFrame();

        float speed = 0.3f;
        iTween.ValueTo(mMissionFailedTextRoot, iTween.Hash(new object[] { 
									"from", 4.0f, "to", 1.0f, "time", speed, "delay", startOffset,
									"onupdate", (System.Action<float>)((float s)=>{
										
										mMissionFailedTextRoot.transform.localScale = new Vector3(s, s, mMissionFailedTextRoot.transform.localScale.z);
									}),
									"easetype", iTween.EaseType.easeOutQuint}));
        iTween.ValueTo(mMissionFailedTextRoot, iTween.Hash(new object[] { 
									"from", 0.0f, "to", 1.0f, "time", speed, "delay", startOffset,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mMissionFailedTextRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));

        float lifeTime = 3.0f;

        Invoke("HideMissionFailedText", startOffset + speed + lifeTime);
        Invoke("ShowFailedResults", startOffset + speed + lifeTime + 0.2f);
    }

    private void HideMissionFailedText()
    {
        GameObject missionFailedText1 = MwUtil.FindChildRecursive(mMissionFailedTextRoot.transform, "MissionFailedText1").gameObject;
        GameObject missionFailedText2 = MwUtil.FindChildRecursive(mMissionFailedTextRoot.transform, "MissionFailedText2").gameObject;

        float speed = 0.3f;
        iTween.ValueTo(mMissionFailedTextRoot, iTween.Hash(new object[] { 
									"from", 1.0f, "to", 0.0f, "time", speed,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mMissionFailedTextRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));
        Vector3 pos1 = missionFailedText1.transform.localPosition;
        pos1.x -= 100;
        iTween.MoveTo(missionFailedText1, iTween.Hash("position", pos1, "islocal", true, "time", speed, "easetype", iTween.EaseType.easeOutQuint));
        Vector3 pos2 = missionFailedText2.transform.localPosition;
        pos2.x += 100;
        iTween.MoveTo(missionFailedText2, iTween.Hash("position", pos2, "islocal", true, "time", speed, "easetype", iTween.EaseType.easeOutQuint));

        Invoke("HideMissionResultTextFrame", speed);
    }

    /// <summary>
    /// Infinity-run version of the banner sequence: same 3.6 s and 3.8 s timing, ending in
    /// ShowInfinityResults.
    /// </summary>
    protected void ShowInfinityEndedText()
    {
        NGUITools.SetActive(mInfinityEndedResultsRoot, true);

        GameObject InfinityEndedText1 = MwUtil.FindChildRecursive(mInfinityEndedTextRoot.transform, "InfinityEndedText1").gameObject;
        GameObject InfinityEndedText2 = MwUtil.FindChildRecursive(mInfinityEndedTextRoot.transform, "InfinityEndedText2").gameObject;

        InfinityEndedText1.transform.localPosition = Vector3.zero;
        InfinityEndedText2.transform.localPosition = Vector3.zero;

        float startOffset = 0.3f;

        ShowMissionResultTextFrame();

        float speed = 0.3f;
        iTween.ValueTo(mInfinityEndedTextRoot, iTween.Hash(new object[] { 
									"from", 4.0f, "to", 1.0f, "time", speed, "delay", startOffset,
									"onupdate", (System.Action<float>)((float s)=>{
										
										mInfinityEndedTextRoot.transform.localScale = new Vector3(s, s, mInfinityEndedTextRoot.transform.localScale.z);
									}),
									"easetype", iTween.EaseType.easeOutQuint}));
        iTween.ValueTo(mInfinityEndedTextRoot, iTween.Hash(new object[] { 
									"from", 0.0f, "to", 1.0f, "time", speed, "delay", startOffset,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mInfinityEndedTextRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));

        float lifeTime = 3.0f;

        Invoke("HideInfinityEndedText", startOffset + speed + lifeTime);
        Invoke("ShowInfinityResults", startOffset + speed + lifeTime + 0.2f);
    }
    /// <summary>
    /// Splits the infinity text halves apart, fades it and closes the shared banner frame
    /// afterwards, like the success and failure versions.
    /// </summary>
    private void HideInfinityEndedText()
    {
        GameObject InfinityEndedText1 = MwUtil.FindChildRecursive(mInfinityEndedTextRoot.transform, "InfinityEndedText1").gameObject;
        GameObject InfinityEndedText2 = MwUtil.FindChildRecursive(mInfinityEndedTextRoot.transform, "InfinityEndedText2").gameObject;

        float speed = 0.3f;
        iTween.ValueTo(mInfinityEndedTextRoot, iTween.Hash(new object[] { 
									"from", 1.0f, "to", 0.0f, "time", speed,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mInfinityEndedTextRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));
        Vector3 pos1 = InfinityEndedText1.transform.localPosition;
        pos1.x -= 100;
        iTween.MoveTo(InfinityEndedText1, iTween.Hash("position", pos1, "islocal", true, "time", speed, "easetype", iTween.EaseType.easeOutQuint));
        Vector3 pos2 = InfinityEndedText2.transform.localPosition;
        pos2.x += 100;
        iTween.MoveTo(InfinityEndedText2, iTween.Hash("position", pos2, "islocal", true, "time", speed, "easetype", iTween.EaseType.easeOutQuint));

        Invoke("HideMissionResultTextFrame", speed);
    }

    /// <summary>
    /// Blinks a label for time seconds after delay by toggling its alpha between 1 and 0 instead of
    /// fading, and leaves it fully visible when the tween completes.
    /// </summary>
    private void FlickerLabel(GameObject go, float time, float gap, float delay)
    {
        // These counters are captured by the update lambda, so each call to FlickerLabel has its
        // own blink state.
        int count4Flicker = 0;
        int prevCount = 0;
        iTween.ValueTo(go, iTween.Hash(new object[] {
			"from", 0.0f, "to", time, "time", time, "delay", delay,
			"onupdate", (System.Action<float>)((float x) =>
			{
				// 깜박임처럼 하기위해서 fade처리 대신 alpha를 0, 1.0f번갈아서 처리
				// 이해할 수 없는 값이 나오거나 숫자가 지나치거나(Application.targetFrameRate가 낮을 수도 있다)
				// 시간 값이 너무 낮을 때는 x가 0보다 작은 현상이 발생 될 수 있는데 이럴 경우 이 코드는 안전하지 않음.
				int count = 0;
				// count becomes the number of whole gaps that fit below the tween value; with gap
				// 0.033 and x = 0.1 it is 3. It rises by about one per 0.033 seconds of tween
				// time.
				while ((x -= gap) > 0.0f)
				{
					++count;
				}

				// Each frame where count changed flips the blink phase once, however many gaps
				// were crossed since the last frame; at 30 frames per second and a 0.033 gap that
				// is roughly every frame.
				if (prevCount != count)
				{
					++count4Flicker;
				}

				// An even phase shows the label and an odd phase hides it; the phase starts at 0,
				// so the label is visible until the first gap is crossed.
				go.GetComponent<UIPanelAlphaEx>().alpha = (count4Flicker % 2 == 0) ? 1.0f : 0.0f;
				prevCount = count;
			}),
			"oncomplete", (System.Action<float>)((float x) =>
			{
				// The final alpha is forced to 1 so the label does not end hidden on an odd phase.
				go.GetComponent<UIPanelAlphaEx>().alpha = 1.0f;
			}),
			"easetype", iTween.EaseType.linear}));
    }

    /// <summary>
    /// Reveals a UI object by jumping it sideways by xamount and then sliding it back to where it
    /// was, fading in at the same time; with x at 100 and xamount -20 it starts at 80 and ends at
    /// 100.
    /// </summary>
    private void SlideShowUIObject(GameObject go, float xamount, float showTime, float delay)
    {
        // default position
        Vector3 posVec = go.transform.localPosition;
        Vector3 offsetPos = posVec;
        posVec.x += xamount;

        // The jump happens immediately, while the slide back waits for delay.
        go.transform.localPosition = posVec;

        iTween.ValueTo(go, iTween.Hash(new object[] {
			"from", 0.0f, "to", 1.0f, "time", showTime, "delay", delay,
			"onupdate", (System.Action<float>)((float x) =>
			{
				go.GetComponent<UIPanelAlphaEx>().alpha = x;
			}),
			"easetype", iTween.EaseType.easeOutQuint}));

        // The slide targets the original local position captured before the jump.
        iTween.MoveTo(go, iTween.Hash("position", offsetPos, "islocal", true, "time", showTime, "delay", delay, "easetype", iTween.EaseType.easeOutQuint));
    }

    /// <summary>
    /// Slides a UI object out by xamount from its current position while fading it out; its
    /// position is left shifted afterwards.
    /// </summary>
    private void SlideHideUIObject(GameObject go, float xamount, float hideTime, float delay)
    {
        // default position
        Vector3 posVec = go.transform.localPosition;
        posVec.x += xamount;

        iTween.ValueTo(go, iTween.Hash(new object[] {
			"from", 1.0f, "to", 0.0f, "time", hideTime, "delay", delay,
			"onupdate", (System.Action<float>)((float x) =>
			{
				go.GetComponent<UIPanelAlphaEx>().alpha = x;
			}),
			"easetype", iTween.EaseType.easeOutQuint}));

        // The move and the fade share hideTime and delay, so both end together.
        iTween.MoveTo(go, iTween.Hash("position", posVec, "islocal", true, "time", hideTime, "delay", delay, "easetype", iTween.EaseType.easeOutQuint));
    }

    /// <summary>
    /// Plays the success result panel: the frame opens, value rows slide in, bonus labels flicker,
    /// reward groups pop in, and the rank flickers last. All timings are delays from this call; the
    /// panel is hidden again after 8 s.
    /// </summary>
    private void ShowDetailedResults()
    {
        float speed = 0.3f;
        iTween.ValueTo(mMissionDetailedResultsFrameRoot, iTween.Hash(new object[] {
			"from", 0.1f, "to", 1.0f, "time", speed,
			"onupdate", (System.Action<float>)((float y) =>
			{
				mMissionDetailedResultsFrameRoot.transform.localScale = new Vector3 (mMissionDetailedResultsFrameRoot.transform.localScale.x, y, mMissionDetailedResultsFrameRoot.transform.localScale.z);
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        iTween.ValueTo(mMissionDetailedResultsFrameRoot, iTween.Hash(new object[] {
									"from", 0.0f, "to", 1.0f, "time", speed,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mMissionDetailedResultsFrameRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));

        // Six rows slide in one after another, each 0.3 s after the last: headers from the left
        // (-20), values from the right (+20), at 0.6, 0.9, 1.2, 1.5, 1.8 and 2.1 s.
        float slideTime = 0.3f;
        float callTime = speed;
        List<KeyValuePair<GameObject, float>> delayCall2List = new List<KeyValuePair<GameObject, float>>();

        delayCall2List.Add(new KeyValuePair<GameObject, float>(mHeaderClearedTime, -20));
        delayCall2List.Add(new KeyValuePair<GameObject, float>(mValueClearedTime, 20));
        delayCall2List.Add(new KeyValuePair<GameObject, float>(mHeaderRemainAP, -20));
        delayCall2List.Add(new KeyValuePair<GameObject, float>(mValueRemainAP, 20));
        delayCall2List.Add(new KeyValuePair<GameObject, float>(mHeaderDestroyedTargets, -20));
        delayCall2List.Add(new KeyValuePair<GameObject, float>(mValueDestroyedTargets, 20));

        // callTime grows before each call, so the first row starts only after the 0.3 s frame
        // opening.
        for (int i = 0; i < delayCall2List.Count; i++)
        {
            callTime += slideTime;
            SlideShowUIObject(delayCall2List[i].Key, delayCall2List[i].Value, slideTime, callTime);
        }

        float flickerTime = 0.6f;
        float flickerGap = 0.033f;

        // Bonus
        List<GameObject> bonusList = new List<GameObject>();
        // A null entry keeps its slot in the timing, so each bonus flickers at a fixed moment
        // whether or not earlier bonuses were earned.
        if (mIsBonusClearedTime)
        { 
            bonusList.Add(mBonusClearedTime);
        }
        else
        {
            bonusList.Add(null);
        }

        if (mIsBonusRemainAP)
        {
            bonusList.Add(mBonusRemainAP);
        }
        else
        {
            bonusList.Add(null);
        }

        if (mIsBonusDestroyedTartgets)
        {
            bonusList.Add(mBonusDestroyedTargets);
        }
        else
        { 
            bonusList.Add(null);
        }

        if (isClearSecondMission)
        {
            bonusList.Add(mSecondaryMissionCleared);
        }
        else
        {
            bonusList.Add(null);
        }

        // Bonus slots flicker at 0.9, 1.5, 2.1 and 2.7 s, each 0.6 s apart; after the loop
        // callTime is 3.3 s.
        callTime = speed + slideTime * 2;
        for (int i = 0; i < bonusList.Count; i++)
        {
            GameObject bonus = bonusList[i];
            if (bonus != null)
            {
                FlickerLabel(bonus, flickerTime, flickerGap, callTime);
            }
            callTime += slideTime * 2;
        }

        // destroy reward
        SlideShowUIObject(mDestroyRewardLabel, -20, slideTime, callTime);
        // Destroy reward: the label slides in at 3.3 s, gold pops in at 3.4 s and points at 3.5 s.
        callTime += 0.1f;
        iTween.ValueTo(mDestroyRewardGold, iTween.Hash(new object[] {
			"from", 0.0f, "to", 1.0f, "time", slideTime, "delay", callTime,
			"onupdate", (System.Action<float>)((float x) =>
			{
				mDestroyRewardGold.GetComponent<UIPanelAlphaEx>().alpha = x;
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        // The amounts start at double size and shrink back to 1 while fading in, which gives the
        // pop effect.
        Vector3 tweenVec = new Vector3(2, 2, mDestroyRewardGold.transform.localScale.z);
        mDestroyRewardGold.transform.localScale = tweenVec;
        iTween.ScaleTo(mDestroyRewardGold, iTween.Hash("x", 1, "y", 1, "time", slideTime, "delay", callTime, "easetype", iTween.EaseType.easeOutQuint));
        callTime += 0.1f;
        iTween.ValueTo(mDestroyRewardPoints, iTween.Hash(new object[] {
			"from", 0.0f, "to", 1.0f, "time", slideTime, "delay", callTime,
			"onupdate", (System.Action<float>)((float x) =>
			{
				mDestroyRewardPoints.GetComponent<UIPanelAlphaEx>().alpha = x;
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        mDestroyRewardPoints.transform.localScale = tweenVec;
        iTween.ScaleTo(mDestroyRewardPoints, iTween.Hash("x", 1, "y", 1, "time", slideTime, "delay", callTime, "easetype", iTween.EaseType.easeOutQuint));

        // Complete reward half a second later: label at 4.0 s, gold at 4.1 s and points at 4.2 s,
        // then the rank label at 4.5 s and the rank letter flickering from 4.8 s.
        callTime += 0.5f;
        SlideShowUIObject(mCompleteRewardLabel, -20, slideTime, callTime);
        callTime += 0.1f;
        iTween.ValueTo(mCompleteRewardGold, iTween.Hash(new object[] {
			"from", 0.0f, "to", 1.0f, "time", slideTime, "delay", callTime,
			"onupdate", (System.Action<float>)((float x) =>
			{
				mCompleteRewardGold.GetComponent<UIPanelAlphaEx>().alpha = x;
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        tweenVec = new Vector3(2, 2, mCompleteRewardGold.transform.localScale.z);
        mCompleteRewardGold.transform.localScale = tweenVec;
        iTween.ScaleTo(mCompleteRewardGold, iTween.Hash("x", 1, "y", 1, "time", slideTime, "delay", callTime, "easetype", iTween.EaseType.easeOutQuint));
        callTime += 0.1f;
        iTween.ValueTo(mCompleteRewardPoints, iTween.Hash(new object[] {
			"from", 0.0f, "to", 1.0f, "time", slideTime, "delay", callTime,
			"onupdate", (System.Action<float>)((float x) =>
			{
				mCompleteRewardPoints.GetComponent<UIPanelAlphaEx>().alpha = x;
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        mCompleteRewardPoints.transform.localScale = tweenVec;
        iTween.ScaleTo(mCompleteRewardPoints, iTween.Hash("x", 1, "y", 1, "time", slideTime, "delay", callTime, "easetype", iTween.EaseType.easeOutQuint));

        callTime += slideTime;
        SlideShowUIObject(mRankLabel, -20, slideTime, callTime);
        FlickerLabel(mRankValue, flickerTime, flickerGap, callTime + slideTime);

        // The 8 s hold starts from this call, so the panel stays about 3 seconds after the last
        // animation ends.
        Invoke("HideDetailedResults", 8.0f);
    }

    /// <summary>
    /// Slides every success-result element out at once, closes the frame 0.3 s later, and then
    /// either returns to map select after 1 s or starts the ending.
    /// </summary>
    private void HideDetailedResults()
    {
        List<KeyValuePair<GameObject, float>> delayCall2FirstList = new List<KeyValuePair<GameObject, float>>();

        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mHeaderClearedTime, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mHeaderRemainAP, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mHeaderDestroyedTargets, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mValueClearedTime, 20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mValueRemainAP, 20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mValueDestroyedTargets, 20));

        // Bonus labels that were never shown stay out of the list, so only earned bonuses are slid
        // out.
        if (mIsBonusClearedTime)
        {
            delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mBonusClearedTime, 20));
        }

        if (mIsBonusRemainAP)
        {
            delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mBonusRemainAP, 20));
        }

        if (mIsBonusDestroyedTartgets)
        {
            delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mBonusDestroyedTargets, 20));
        }

        if (isClearSecondMission)
        {
            delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mSecondaryMissionCleared, -20));
        }

        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mRankLabel, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mRankValue, 20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mDestroyRewardLabel, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mDestroyRewardGold, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mDestroyRewardPoints, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mCompleteRewardLabel, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mCompleteRewardGold, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mCompleteRewardPoints, -20));

        float speed = 0.3f;
        for (int i = 0; i < delayCall2FirstList.Count; i++)
        {
            SlideHideUIObject(delayCall2FirstList[i].Key, delayCall2FirstList[i].Value, speed, 0.0f);
        }

        // The frame closes only after the 0.3 s slide-out has finished.
        float downspeed = 0.3f;
        iTween.ValueTo(mMissionDetailedResultsFrameRoot, iTween.Hash(new object[] { 
			"from", 1.0f, "to", 0.1f, "time", downspeed, "delay", speed,
			"onupdate", (System.Action<float>)((float y) =>
			{
				mMissionDetailedResultsFrameRoot.transform.localScale = new Vector3 (mMissionDetailedResultsFrameRoot.transform.localScale.x, y, mMissionDetailedResultsFrameRoot.transform.localScale.z);
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        iTween.ValueTo(mMissionDetailedResultsFrameRoot, iTween.Hash(new object[] {
									"from", 1.0f, "to", 0.0f, "time", downspeed, "delay", speed,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mMissionDetailedResultsFrameRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));

        // When the ending is needed, ShowEnding schedules its own return to map select after 15 s
        // instead of 1 s.
        if (!mNeedShowEnding)
        {
            WillReturnToMapSelect(1.0f);
        }
        else
        {
            ShowEnding();
        }
    }

    /// <summary>
    /// Plays the failure result panel: frame opening, rows at 0.6, 0.9, 1.2 and 1.5 s, then the
    /// destroy reward, and a hide after 8 s.
    /// </summary>
    private void ShowFailedResults()
    {
        float speed = 0.3f;
        iTween.ValueTo(mMissionFailedResultsFrameRoot, iTween.Hash(new object[] {
			"from", 0.1f, "to", 1.0f, "time", speed,
			"onupdate", (System.Action<float>)((float y) =>
			{
				mMissionFailedResultsFrameRoot.transform.localScale = new Vector3 (mMissionFailedResultsFrameRoot.transform.localScale.x, y, mMissionFailedResultsFrameRoot.transform.localScale.z);
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        iTween.ValueTo(mMissionFailedResultsFrameRoot, iTween.Hash(new object[] {
									"from", 0.0f, "to", 1.0f, "time", speed,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mMissionFailedResultsFrameRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));

        float slideTime = 0.3f;
        float callTime = speed;
        List<KeyValuePair<GameObject, float>> delayCall2List = new List<KeyValuePair<GameObject, float>>();

        delayCall2List.Add(new KeyValuePair<GameObject, float>(mFailedHeaderPlayTime, -20));
        delayCall2List.Add(new KeyValuePair<GameObject, float>(mFailedValuePlayTime, 20));
        delayCall2List.Add(new KeyValuePair<GameObject, float>(mFailedHeaderDestroyedTargets, -20));
        delayCall2List.Add(new KeyValuePair<GameObject, float>(mFailedValueDestroyedTargets, 20));

        for (int i = 0; i < delayCall2List.Count; i++)
        {
            callTime += slideTime;
            SlideShowUIObject(delayCall2List[i].Key, delayCall2List[i].Value, slideTime, callTime);
        }

        // After the half-second pause the reward label slides in at 2.0 s, gold pops in at 2.1 s
        // and points at 2.2 s.
        callTime += 0.5f;
        SlideShowUIObject(mFailedDestroyRewardLabel, -20, slideTime, callTime);
        callTime += 0.1f;
        iTween.ValueTo(mFailedDestroyRewardGold, iTween.Hash(new object[] {
			"from", 0.0f, "to", 1.0f, "time", slideTime, "delay", callTime,
			"onupdate", (System.Action<float>)((float x) =>
			{
				mFailedDestroyRewardGold.GetComponent<UIPanelAlphaEx>().alpha = x;
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        Vector3 tweenVec = new Vector3(2, 2, mFailedDestroyRewardGold.transform.localScale.z);
        mFailedDestroyRewardGold.transform.localScale = tweenVec;
        iTween.ScaleTo(mFailedDestroyRewardGold, iTween.Hash("x", 1, "y", 1, "time", slideTime, "delay", callTime, "easetype", iTween.EaseType.easeOutQuint));
        callTime += 0.1f;
        iTween.ValueTo(mFailedDestroyRewardPoints, iTween.Hash(new object[] {
			"from", 0.0f, "to", 1.0f, "time", slideTime, "delay", callTime,
			"onupdate", (System.Action<float>)((float x) =>
			{
				mFailedDestroyRewardPoints.GetComponent<UIPanelAlphaEx>().alpha = x;
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        mFailedDestroyRewardPoints.transform.localScale = tweenVec;
        iTween.ScaleTo(mFailedDestroyRewardPoints, iTween.Hash("x", 1, "y", 1, "time", slideTime, "delay", callTime, "easetype", iTween.EaseType.easeOutQuint));

        // HideFailedResults slides everything out and then schedules the return to map select.
        Invoke("HideFailedResults", 8.0f);
    }

    /// <summary>
    /// Slides all failure-result elements out together, collapses the frame after 0.3 s and returns
    /// to map select 1 s after this call.
    /// </summary>
    private void HideFailedResults()
    {
        List<KeyValuePair<GameObject, float>> delayCall2FirstList = new List<KeyValuePair<GameObject, float>>();

        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mFailedHeaderPlayTime, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mFailedHeaderDestroyedTargets, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mFailedValuePlayTime, 20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mFailedValueDestroyedTargets, 20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mFailedDestroyRewardLabel, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mFailedDestroyRewardGold, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mFailedDestroyRewardPoints, -20));

        float speed = 0.3f;
        for (int i = 0; i < delayCall2FirstList.Count; i++)
        {
            SlideHideUIObject(delayCall2FirstList[i].Key, delayCall2FirstList[i].Value, speed, 0.0f);
        }

        float downspeed = 0.3f;
        iTween.ValueTo(mMissionFailedResultsFrameRoot, iTween.Hash(new object[] { 
			"from", 1.0f, "to", 0.1f, "time", downspeed, "delay", speed,
			"onupdate", (System.Action<float>)((float y) =>
			{
				mMissionFailedResultsFrameRoot.transform.localScale = new Vector3 (mMissionFailedResultsFrameRoot.transform.localScale.x, y, mMissionFailedResultsFrameRoot.transform.localScale.z);
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        iTween.ValueTo(mMissionFailedResultsFrameRoot, iTween.Hash(new object[] {
									"from", 1.0f, "to", 0.0f, "time", downspeed, "delay", speed,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mMissionFailedResultsFrameRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));

        // The map select scene loads only when a current machine is saved; otherwise the stage
        // stays after the panel closes.
        WillReturnToMapSelect(1.0f);
    }

    /// <summary>
    /// Plays the infinity result panel with the failure panel's timing, then adds the score label
    /// at 2.5 s and its flickering value from 2.8 s.
    /// </summary>
    private void ShowInfinityResults()
    {
        float speed = 0.3f;
        iTween.ValueTo(mInfinityEndedResultsFrameRoot, iTween.Hash(new object[] {
			"from", 0.1f, "to", 1.0f, "time", speed,
			"onupdate", (System.Action<float>)((float y) =>
			{
				mInfinityEndedResultsFrameRoot.transform.localScale = new Vector3 (mInfinityEndedResultsFrameRoot.transform.localScale.x, y, mInfinityEndedResultsFrameRoot.transform.localScale.z);
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        iTween.ValueTo(mInfinityEndedResultsFrameRoot, iTween.Hash(new object[] {
									"from", 0.0f, "to", 1.0f, "time", speed,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mInfinityEndedResultsFrameRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));

        float slideTime = 0.3f;
        float callTime = speed;
        List<KeyValuePair<GameObject, float>> delayCall2List = new List<KeyValuePair<GameObject, float>>();

        delayCall2List.Add(new KeyValuePair<GameObject, float>(mInfinityHeaderPlayTime, -20));
        delayCall2List.Add(new KeyValuePair<GameObject, float>(mInfinityValuePlayTime, 20));
        delayCall2List.Add(new KeyValuePair<GameObject, float>(mInfinityHeaderDestroyedTargets, -20));
        delayCall2List.Add(new KeyValuePair<GameObject, float>(mInfinityValueDestroyedTargets, 20));

        for (int i = 0; i < delayCall2List.Count; i++)
        {
            callTime += slideTime;
            SlideShowUIObject(delayCall2List[i].Key, delayCall2List[i].Value, slideTime, callTime);
        }

        // Reward group timing: label at 2.0 s, gold at 2.1 s, points at 2.2 s.
        callTime += 0.5f;
        SlideShowUIObject(mInfinityDestroyRewardLabel, -20, slideTime, callTime);
        callTime += 0.1f;
        iTween.ValueTo(mInfinityDestroyRewardGold, iTween.Hash(new object[] {
			"from", 0.0f, "to", 1.0f, "time", slideTime, "delay", callTime,
			"onupdate", (System.Action<float>)((float x) =>
			{
				mInfinityDestroyRewardGold.GetComponent<UIPanelAlphaEx>().alpha = x;
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        Vector3 tweenVec = new Vector3(2, 2, mInfinityDestroyRewardGold.transform.localScale.z);
        mInfinityDestroyRewardGold.transform.localScale = tweenVec;
        iTween.ScaleTo(mInfinityDestroyRewardGold, iTween.Hash("x", 1, "y", 1, "time", slideTime, "delay", callTime, "easetype", iTween.EaseType.easeOutQuint));
        callTime += 0.1f;
        iTween.ValueTo(mInfinityDestroyRewardPoints, iTween.Hash(new object[] {
			"from", 0.0f, "to", 1.0f, "time", slideTime, "delay", callTime,
			"onupdate", (System.Action<float>)((float x) =>
			{
				mInfinityDestroyRewardPoints.GetComponent<UIPanelAlphaEx>().alpha = x;
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        mInfinityDestroyRewardPoints.transform.localScale = tweenVec;
        iTween.ScaleTo(mInfinityDestroyRewardPoints, iTween.Hash("x", 1, "y", 1, "time", slideTime, "delay", callTime, "easetype", iTween.EaseType.easeOutQuint));

        // The score appears last; its label was placed beside the value by InfinityEnded.
        callTime += slideTime;
        float flickerTime = 0.6f;
        float flickerGap = 0.033f;

        SlideShowUIObject(mScoreLabel, -20, slideTime, callTime);
        FlickerLabel(mScoreValue, flickerTime, flickerGap, callTime + slideTime);

        Invoke("HideInfinityResults", 8.0f);
    }

    /// <summary>
    /// Slides out all infinity-result elements including the score, collapses the frame after 0.3 s
    /// and schedules the return to map select.
    /// </summary>
    private void HideInfinityResults()
    {
        List<KeyValuePair<GameObject, float>> delayCall2FirstList = new List<KeyValuePair<GameObject, float>>();

        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mInfinityHeaderPlayTime, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mInfinityHeaderDestroyedTargets, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mInfinityValuePlayTime, 20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mInfinityValueDestroyedTargets, 20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mInfinityDestroyRewardLabel, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mInfinityDestroyRewardGold, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mInfinityDestroyRewardPoints, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mScoreLabel, -20));
        delayCall2FirstList.Add(new KeyValuePair<GameObject, float>(mScoreValue, 20));

        float speed = 0.3f;
        for (int i = 0; i < delayCall2FirstList.Count; i++)
        {
            SlideHideUIObject(delayCall2FirstList[i].Key, delayCall2FirstList[i].Value, speed, 0.0f);
        }

        float downspeed = 0.3f;
        iTween.ValueTo(mInfinityEndedResultsFrameRoot, iTween.Hash(new object[] { 
			"from", 1.0f, "to", 0.1f, "time", downspeed, "delay", speed,
			"onupdate", (System.Action<float>)((float y) =>
			{
				mInfinityEndedResultsFrameRoot.transform.localScale = new Vector3 (mInfinityEndedResultsFrameRoot.transform.localScale.x, y, mInfinityEndedResultsFrameRoot.transform.localScale.z);
			}),
			"easetype", iTween.EaseType.easeOutQuint}));
        iTween.ValueTo(mInfinityEndedResultsFrameRoot, iTween.Hash(new object[] {
									"from", 1.0f, "to", 0.0f, "time", downspeed, "delay", speed,
									"onupdate", (System.Action<float>)((float x)=>{
										
										mInfinityEndedResultsFrameRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
									}),
									"easetype", iTween.EaseType.easeOutQuint}));

        WillReturnToMapSelect(1.0f);
    }

    /// <summary>
    /// Schedules ReturnToMapSelect by name after time seconds.
    /// </summary>
    private void WillReturnToMapSelect(float time)
    {
        Invoke("ReturnToMapSelect", time);
    }

    /// <summary>
    /// Leaves the stage only when a current machine is saved; without one, the stage remains loaded
    /// after its result screen.
    /// </summary>
    private void ReturnToMapSelect()
    {
        if (SaveData.Instance.CurMachine != null)
        {
            Application.LoadLevel("mapselect");
        }
    }

    /// <summary>
    /// Fades in the ending screen over 3 s, loads its background image from Resources, types out
    /// the ending text from 3 s, and returns to map select 15 s after the call.
    /// </summary>
    private void ShowEnding()
    {
        if (mEndingRoot != null)
        {
            UIPanelAlphaEx pa = mEndingRoot.GetComponent<UIPanelAlphaEx>();
            if (pa != null)
            {
                // The fade is applied only when the ending root has a UIPanelAlphaEx; the image
                // and text steps below run either way.
                iTween.ValueTo(mEndingRoot, iTween.Hash(new object[] {
					"from", 0.0f, "to", 1.0f, "time", 3.0f,
					"onupdate", (System.Action<float>)((float x) =>
					{
						pa.alpha = x;
					}),
					"oncomplete", (System.Action<float>)((float x) =>
					{

					}),
					"easetype", iTween.EaseType.linear}));
            }

            // The image gets the unlit transparent-coloured shader and the bg_end texture, then
            // MakePixelPerfect sizes it to that texture.
            Transform mEndImg = MwUtil.FindChildRecursive(mEndingRoot.transform, "Image");
            if (mEndImg != null)
            {
                UITexture ti = mEndImg.GetComponent<UITexture>();
                ti.shader = Shader.Find("Unlit/Transparent Colored");
                ti.mainTexture = Resources.Load("GUI/Images/bg_end", typeof(Texture2D)) as Texture2D;
                ti.MakePixelPerfect();
            }

            // The text starts once the 3 second fade-in has finished.
            Invoke("TypewriteEnding", 3.0f);
        }

        // The scene change is scheduled even when no ending root was found, so the return happens
        // either way.
        WillReturnToMapSelect(15.0f);
    }

    /// <summary>
    /// Fills the ending label with the localized CAMPAIGN_END text and adds a typewriter effect to
    /// reveal it.
    /// </summary>
    private void TypewriteEnding()
    {
        if (mEndingRoot != null)
        {
            Transform txtTrans = MwUtil.FindChildRecursive(mEndingRoot.transform, "Text");
            if (txtTrans != null)
            {
                UILabel txt = txtTrans.GetComponent<UILabel>();
                // The label wraps at nine tenths of the screen width; a 1280-wide screen gives
                // 1152.
                txt.lineWidth = UITools.Instance.ScreenWidth * 9 / 10;
                txt.text = Localization.instance.Get("CAMPAIGN_END");
                txt.gameObject.AddComponent<LabelTypewriterEffect>();
            }
        }
    }

    /// <summary>
    /// Scores the mission out of 125: up to 35 for speed, 35 for remaining AP, 35 for kills and 20
    /// for the secondary mission, and maps the total to S (95+), A (90+), B (85+), C (70+) or D. It
    /// also sets the three bonus flags when a share reaches its full 35.
    /// </summary>
    private string CalculateGrade(int clearTime, int remainAp, int destroyCount, bool isClearSecondMission)
    {
        // 35 percent : Time
        float clearTime_total = 35;
        // Time share: 60 / 120 × 35 = 17.5 for a 120 s clear with the default 60; a clear faster
        // than the target is capped at 35. A 0 s clear divides by zero in float arithmetic, giving
        // infinity, which Min caps at 35.
        float time_percent = rewardFastClearTime / clearTime * clearTime_total;
        time_percent = Mathf.Min(clearTime_total, time_percent);

        mIsBonusClearedTime = (time_percent == 35);

        // 35 percent : Remaining HP
        float remainAP_total = 35;
        // AP share: 80 left of 100 gives 80 / 100 × 35 = 28; health above the maximum is capped at
        // 35.
        float energy_percent = remainAp / playerMaxAP * remainAP_total;
        energy_percent = Mathf.Min(remainAP_total, energy_percent);

        mIsBonusRemainAP = (energy_percent == 35);

        // 35 percent : Destroy Count
        float destroyCount_total = 35;
        // Kill share: 4 kills of the default 4 give 35, 2 give 17.5, and more than 4 are capped at
        // 35.
        float count_percent = (float)destroyCount / (float)rewardBestDestroyCount * destroyCount_total;
        count_percent = Mathf.Min(destroyCount_total, count_percent);

        mIsBonusDestroyedTartgets = (count_percent == 35);

        // 20 percent : Clear Second Mission
        float primaryMission_total = 20;

        // Despite the variable's name, these 20 points are for the secondary mission, added only
        // when it was cleared.
        float secondary_percent = (isClearSecondMission == true) ? primaryMission_total : 0;

        // Example: 17.5 + 28 + 35 + 0 = 80.5, which is C; the three full shares alone add up to
        // 105, so S is reachable without the secondary mission.
        float calculatedGrade = (time_percent + energy_percent + count_percent + secondary_percent);
        string grade = "D";

        // Thresholds are checked from the top, so the first one met decides the grade.
        if (calculatedGrade >= 95.0f)
        {
            grade = "S";
        }
        else if (calculatedGrade >= 90.0f)
        {
            grade = "A";
        }
        else if (calculatedGrade >= 85.0f)
        {
            grade = "B";
        }
        else if (calculatedGrade >= 70.0f)
        {
            grade = "C";
        }
        else
        {
            grade = "D";
        }

        return grade;
    }

    // 항공기 bezier pathcam을 발동시킨다.
    // 함수는 맵마다 하나만 가지고 있어도 좋다.
    private IEnumerator AircraftEvent()
    {
        // Opening drop-in sequence: the aircraft flies in under the path camera carrying the
        // player and wingmen, drops them, and the screen fades before they are moved to their
        // spawn points. This coroutine spawns the player itself.
        ActiveGameUI(false);

        // The camera path under the aircraft is played one frame before the level's aircraft path.
        GameObject.Find("aircraft/cameraPath").GetComponent<CameraPathBezierAnimator>().Play();
        yield return null;
        aircraftPath.Play();

        GameObject aircraft = GameObject.Find("aircraft/aircraft1");
        Transform airTransform = aircraft.transform;
        aircraft.GetComponent<MwAircraftTremble>().StartTremble();

        SetCamera(pathCamera);

        // The player is spawned before the wingmen because the wingmen's AI is set to follow the
        // control player.
        GameObject player = SpawnPlayerAtSpawnPoint();
        List<GameObject> wingmanSet = new List<GameObject>();
        SpawnWingmanAtSpawnPoint(ref wingmanSet);

        // Input on all mechs is switched off while they ride the aircraft.
        MwUtil.AllMechEntityInputEnable(false, true);

        MwAircraft air = aircraft.transform.root.GetComponent<MwAircraft>();
        air.AddTarget(player);
        foreach (GameObject wingman in wingmanSet)
        {
            air.AddTarget(wingman);
        }

        // A 5 second fade from black reveals the flight.
        FadeScreen.FadeTo(1.0f, 0.0f, 5.0f);

        air.StartEngineSound();

        yield return new WaitForSeconds(1.0f);

        // ShowMissionDialog is looked up by name on this component and starts about 2 s after the
        // flight begins.
        Invoke("ShowMissionDialog", 1.0f);

        // aircraft time = 12s
        // from start to jump 9s
        yield return new WaitForSeconds(9.0f);

        // Wingmen are released about 10 s into the flight and the player one second later, so the
        // wingmen drop first.
        foreach (GameObject wingman in wingmanSet)
        {
            air.ReleaseTarget(wingman);
        }

        // The wait between releases gives the wingmen's drop a one-second head start.
        yield return new WaitForSeconds(1.0f);

        air.ReleaseTarget(player);

        yield return new WaitForSeconds(1.5f);   // 1sec = camera fade

        FadeScreen.FadeTo(0.0f, 1.0f, 1.0f);

        yield return new WaitForSeconds(1.5f);

        // After the fade to black the player and wingmen are moved to their stored spawn
        // positions, hiding the jump from the aircraft to the start point.
        player.GetComponent<MwEntityInfo>().GotoSpawn();
        foreach (GameObject wingman in wingmanSet)
        {
            wingman.GetComponent<MwEntityInfo>().GotoSpawn();
        }

        // 현재 mainCamera에 tremble이 붙어있으므로 이것을 반드시 제거해주어야한다.
        TrembleManager.instance.RemoveAllTremble();

        // 항공기 나가는 시간을 정해서 해당 시간에 비활성화 한다.
        Invoke("InactiveAircraft", 9.0f);
    }

    /// <summary>
    /// Squad drop-in cutscene: the named aircraft carries a freshly spawned squad with AI off,
    /// drops it, moves the bots to their spawn points, and re-enables input and AI. Cinema mode is
    /// on from the start until one second after the drop.
    /// </summary>
    protected IEnumerator AircraftEventBot(
        string aircraftName,
        string aircraftPathName,
        string squadSpawnerName,
        string textDialogFuncName)
    {
        ActiveGameUI(false);
        // Cinema mode enables the fast-forward button and makes Escape show the "cannot go back"
        // message.
        IsCinemaMode = true;

        GameObject.Find(aircraftName + "/cameraPath").GetComponent<CameraPathBezierAnimator>().Play();
        yield return null;

        CameraPathBezierAnimator aircraftBotPath = null;
        GameObject cameraPathObj = GameObject.Find(aircraftPathName);
        if (cameraPathObj)
        {
            aircraftBotPath = cameraPathObj.GetComponent<CameraPathBezierAnimator>();
        }
        // The bot path is optional; without it the aircraft's own camera path still plays.
        if (aircraftBotPath)
        {
            aircraftBotPath.Play();
        }

        GameObject aircraft = GameObject.Find(aircraftName + "/aircraft1");
        Transform airTransform = aircraft.transform;
        aircraft.GetComponent<MwAircraftTremble>().StartTremble();

        SetCamera(pathCamera);

        List<GameObject> botList;
        SpawnSquadAtSpawnPoint(squadSpawnerName, out botList);

        MwUtil.AllMechEntityInputEnable(false, true);

        // AI is switched off so the bots stay attached to the aircraft until they are released.
        foreach (GameObject bot in botList)
        {
            MechAI ai = bot.GetComponent<MechAI>();
            if (ai)
            {
                ai.enabled = false;
            }
        }

        MwAircraft air = aircraft.transform.root.GetComponent<MwAircraft>();
        foreach (GameObject bot in botList)
        {
            air.AddTarget(bot);
        }

        FadeScreen.FadeTo(1.0f, 0.0f, 5.0f);

        air.StartEngineSound();

        yield return new WaitForSeconds(1.0f);

        // The dialog method is called by name one second after this point, about two seconds into
        // the sequence.
        Invoke(textDialogFuncName, 1.0f);

        // aircraft time = 12s
        // from start to jump 9s
        yield return new WaitForSeconds(9.0f);

        foreach (GameObject bot in botList)
        {
            air.ReleaseTarget(bot);
        }

        yield return new WaitForSeconds(1.0f);

        // Cinema mode ends here, which also ends fast-forward and reapplies the player's
        // first-person setting.
        IsCinemaMode = false;

        yield return new WaitForSeconds(1.5f);   // 1sec = camera fade

        FadeScreen.FadeTo(0.0f, 1.0f, 1.0f);

        yield return new WaitForSeconds(1.5f);

        foreach (GameObject bot in botList)
        {
            bot.GetComponent<MwEntityInfo>().GotoSpawn();
        }

        // Input on all mechs comes back before the bots' AI is switched on again.
        MwUtil.AllMechEntityInputEnable(true, true);

        foreach (GameObject bot in botList)
        {
            MechAI ai = bot.GetComponent<MechAI>();
            if (ai)
            {
                ai.enabled = true;
            }
        }

        // 현재 mainCamera에 tremble이 붙어있으므로 이것을 반드시 제거해주어야한다.
        TrembleManager.instance.RemoveAllTremble();

        // 항공기 나가는 시간을 정해서 해당 시간에 비활성화 한다.
        StartCoroutine(InactiveAircraft(9.0f, aircraftName, aircraftPathName));

        // Each bot is told, by Unity message, that it is now active in the game, with a 0.1
        // argument.
        foreach (GameObject bot in botList)
        {
            bot.SendMessage("OnTurnOnMechInGame", 0.1f);
        }
    }

    /// <summary>
    /// Runs the squad drop-in during play: waits 4 s, fades out over 1 s, runs the whole aircraft
    /// sequence, and then restores the main camera, the HUD and input.
    /// </summary>
    protected IEnumerator AircraftEventBotInGamePhase(
        string aircraftName,
        string aircraftPathName,
        string squadSpawnerName,
        string textDialogFuncName)
    {
        Debug.Log("0");

        // The 1.1 s wait lets the 1 s fade-out finish before the camera switches.
        yield return new WaitForSeconds(4.0f);
        FadeScreen.FadeOut(1.0f);
        yield return new WaitForSeconds(1.1f);
        // Yielding on the nested coroutine pauses this one until the whole aircraft sequence has
        // ended.
        yield return StartCoroutine(
            AircraftEventBot(
            aircraftName,
            aircraftPathName,
            squadSpawnerName,
            textDialogFuncName));
        // The return to play happens only after the aircraft sequence has ended.
        FadeScreen.FadeIn(1.0f);
        SetCamera(mainCamera);
        ActiveGameUI(true);
        MwUtil.AllMechEntityInputEnable(true, true);
    }

    /// <summary>
    /// Removes the opening aircraft, found by the name "aircraft", and the level's aircraft path
    /// object; the aircraft path field is cleared so it is not used again.
    /// </summary>
    private void InactiveAircraft()
    {
        GameObject aircraftRoot = GameObject.Find("aircraft");
        aircraftRoot.SetActive(false);
        aircraftPath.Stop();
        ObjectPoolController.Destroy(aircraftRoot);
        aircraftRoot = null;

        GameObject.Destroy(aircraftPath.transform.root.gameObject);
        aircraftPath = null;
    }

    /// <summary>
    /// Removes the named aircraft and stops the named path after waitTime seconds; either part may
    /// be missing and is then skipped.
    /// </summary>
    private IEnumerator InactiveAircraft(float waitTime, string aircraftName, string aircraftPathName)
    {
        yield return new WaitForSeconds(waitTime);

        GameObject aircraftRoot = GameObject.Find(aircraftName);
        if (aircraftRoot)
        {
            aircraftRoot.SetActive(false);
            ObjectPoolController.Destroy(aircraftRoot);
            aircraftRoot = null;
        }

        CameraPathBezierAnimator aircraftBotPath = null;
        GameObject cameraPathObj = GameObject.Find(aircraftPathName);
        if (cameraPathObj)
        {
            aircraftBotPath = cameraPathObj.GetComponent<CameraPathBezierAnimator>();
        }
        if (aircraftBotPath)
        {
            aircraftBotPath.Stop();
        }
    }

    /// <summary>
    /// Starts the squad walk-in cutscene during play after a 4 s wait and a 1.1 s fade-out, waiting
    /// until it ends.
    /// </summary>
    private IEnumerator SquadSpawnWalkerInGamePhase()
    {
        yield return new WaitForSeconds(4.0f);
        FadeScreen.FadeOut(1.0f);
        yield return new WaitForSeconds(1.1f);
        // The cutscene is started by name, so it must stay a method of this class called
        // SquadSpawnWalker.
        yield return StartCoroutine("SquadSpawnWalker");
    }

    /// <summary>
    /// Spawns the squad named by curSquadSpawnerName and follows its boss with a copy of the follow
    /// camera path for about 9 s. It then returns to the main camera and optionally adds a mission
    /// entry. The three protected squad fields are not assigned in this class and must be set
    /// before this runs.
    /// </summary>
    private IEnumerator SquadSpawnWalker()
    {
        ActiveGameUI(false);
        IsCinemaMode = true;

        List<GameObject> botList;
        // The squad's first bot is used as the boss below, so the spawner has to produce at least
        // one bot.
        SpawnSquadAtSpawnPoint(curSquadSpawnerName, out botList);

        foreach (GameObject obj in botList)
        {
            obj.SendMessage("OnTurnOnMechInGame", 2.0f);
        }

        SetCamera(pathCamera);

        // Player and bot input are switched off and wingmen stop moving so nothing acts while the
        // camera follows the squad.
        MwUtil.AllMechEntityInputEnable(false, false);
        WingmanMoveDisable();

        // 스쿼드의 보스에 자식 객체로 만든다.
        GameObject cloneCam = GameObject.Instantiate(squadBossFollowCameraPath.gameObject) as GameObject;
        // A copy of the follow path is attached under the boss, so the camera moves with it.
        CameraPathBezierAnimator fcamPath = cloneCam.GetComponent<CameraPathBezierAnimator>();
        MwUtil.AttachKeepLocal(botList[0].transform, cloneCam.transform);

        // The camera's look target is created at (0, 0, -10) and attached under the boss's "low"
        // part.
        GameObject target = new GameObject("squadCameraTarget");
        target.transform.position = new Vector3(0, 0, -10);
        MwUtil.AttachKeepLocal(botList[0].transform.Find("low"), target.transform);
        fcamPath.bezier.target = target.transform;

        yield return null;

        fcamPath.Play();

        yield return new WaitForSeconds(1.0f);

        FadeScreen.FadeIn(1.0f);

        // The method named by squadInvokeFunctionName is called on this component 0.2 s after the
        // fade-in begins.
        Invoke(squadInvokeFunctionName, 0.2f);

        yield return new WaitForSeconds(7.0f);

        FadeScreen.FadeOut(1.0f);

        // Leaving cinema mode here also ends fast-forward before the final fade and the camera
        // switch.
        IsCinemaMode = false;

        yield return new WaitForSeconds(1.5f);   // 1sec = camera fade

        fcamPath.Stop();

        FadeScreen.FadeIn(1.0f);
        SetCamera(mainCamera);

        // A mission entry is added to the last free slot only when the mission text is not the
        // empty string.
        if (addSquadSpawnMissionString != string.Empty)
        {
            UIMissionManager.Instance.AddItem(UIMissionManager.Instance.GetLastFreeIndex(),
                addSquadSpawnMissionString, 1, false);
        }

        ActiveGameUI(true);

        MwUtil.AllMechEntityInputEnable(true, false);
        WingmanMoveEnable();
    }

    /// <summary>
    /// Stops each tracked wingman through the MwUtil input helper while a squad cutscene plays.
    /// </summary>
    private void WingmanMoveDisable()
    {
        foreach (GameObject obj in this.wingmanList)
        {
            MwUtil.MechEntityInputEnable(obj, false, true);
        }
    }

    /// <summary>
    /// Re-enables each wingman and has its AI return to the state given by its current moveType.
    /// </summary>
    private void WingmanMoveEnable()
    {
        foreach (GameObject obj in this.wingmanList)
        {
            MwUtil.MechEntityInputEnable(obj, true, true);
            // MechAI.moveType이 FollowBoss인 경우 boss를 완전히 따라다니도록 Normal상태로 지정됨.
            // 현재의 moveType으로 AI를 변경한다.
            MechAI mechAI = obj.GetComponent<MechAI>();
            if (mechAI)
            {
                mechAI.ChangeStateByMoveType();
            }
        }
    }
}
