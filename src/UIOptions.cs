/*
 * Builds and runs an options popup. On Awake it creates the options prefab under this object,
 * finds its category pages, buttons, sliders and checkboxes by child name, wires their click and
 * change events back to this component, and hides the popup. Show copies the stored Options values
 * into the widgets and displays one category page. Music, SFX and stick size take effect live
 * while the popup is open. OK copies widget and audio values back into Options, saves them and
 * notifies the scene object passed to Show, while Cancel restores the stored values. Show must be
 * called before either button so that the scene object is set.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// 옵션창
/// 
/// 해당 옵션
/// - 조작(감도, 조이스틱 크기)
/// - 소리(배경음, 효과음)
/// </summary>
[AddComponentMenu("MW Scripts/UI/Options")]
public class UIOptions : MonoBehaviour {
    /// <summary>
    /// Prefab holding the whole options UI. When it is unassigned, Awake builds nothing, and Show
    /// does nothing beyond storing its argument because the root stays null.
    /// </summary>
    [SerializeField] public GameObject	prefabOptions;

    /// <summary>
    /// Object passed to Show that receives the ChangeStickSize and ChangeEnemyAPSide messages. It
    /// stays null until Show runs, and the stick slider handler, OK and Cancel all send to it.
    /// </summary>
    private GameObject			mGOSceneScript = null;

    /// <summary>
    /// Instance of prefabOptions created in Awake. The category and save transforms below are found
    /// inside it by child name.
    /// </summary>
    private GameObject			mOptionsRoot = null;
    private Transform			mTRCategoryControls = null;
    private Transform			mTRCategoryAudio = null;
    private Transform			mTRCategoryDisplay = null;
    /// <summary>
    /// Container for the cloud-save and erase-save buttons. It is shown only when Show finds no
    /// current machine in SaveData.
    /// </summary>
    private Transform			mTRSaveRoot = null;
    private Transform			mTRBtnCloudSave = null;
    private Transform			mTRBtnEraseSave = null;

    /// <summary>
    /// Widgets are resolved in Awake from fixed child names. Show fills them from Options, and OK
    /// reads the aim, stick, invert-look and enemy side values back from them.
    /// </summary>
    private UISlider			mMusicSlider = null;
    private UISlider			mSFXSlider = null;
    private UISlider			mAimSenSlider = null;
    private UISlider			mStickSlider = null;
    private UICheckbox			mInvertLookCheckbox = null;
    private UICheckbox			mEnemyApSideCheckboxL = null;
    private UICheckbox			mEnemyApSideCheckboxR = null;
    private UICheckbox			mEnemyApSideCheckboxT = null;
    private UICheckbox			mEnemyApSideCheckboxB = null;

    private UILabel				mTitle = null;
    
    /// <summary>
    /// Screen dimmer that is shown with the popup and hidden with it. Start initialises it and
    /// leaves it off until Show.
    /// </summary>
    private UIDimmer			mUIDimmer = new UIDimmer();

    /// <summary>
    /// Index of the visible category page. MIN aliases CONTROLS, so the default view is the
    /// controls page. RefreshCategory has no case for MAX.
    /// </summary>
    enum CATEGORY
    {
        MIN			= 0,
        CONTROLS	= MIN,
        AUDIO		= 1,
        DISPLAY		= 2,
        MAX,
    }

    /// <summary>
    /// This value survives Hide, so reopening the popup shows the last category the player picked.
    /// </summary>
    CATEGORY	mCurViewCategory = CATEGORY.MIN;

    /// <summary>
    /// Runs once, before Start and before any Show. It clears IsShow, then builds the popup and
    /// wires every handler, but only when a prefab is set and the root has not been created yet.
    /// </summary>
    void Awake()
    {
        IsShow = false;
		
        if(mOptionsRoot == null && prefabOptions != null)
        {
            // NGUITools.AddChild creates the prefab as a child of this object, so it moves with
            // this object and is deactivated with it.
            mOptionsRoot = NGUITools.AddChild(gameObject, prefabOptions);
            mOptionsRoot.transform.localPosition = new Vector3(0f, 0f, -100f);
            // The three category pages found here are later searched for their own controls, so
            // these names must match the prefab.
            mTRCategoryControls = MwUtil.FindChildRecursive(mOptionsRoot.transform, "CategoryControls");
            mTRCategoryAudio = MwUtil.FindChildRecursive(mOptionsRoot.transform, "CategoryAudio");
            mTRCategoryDisplay = MwUtil.FindChildRecursive(mOptionsRoot.transform, "CategoryDisplay");

            Transform trBtnControls = MwUtil.FindChildRecursive(mOptionsRoot.transform, "BtnControls");
            if(trBtnControls != null)
            {
                UIEventListener.Get(trBtnControls.gameObject).onClick += OnButtonControls;
            }
            Transform trBtnAudio = MwUtil.FindChildRecursive(mOptionsRoot.transform, "BtnAudio");
            if(trBtnAudio != null)
            {
                UIEventListener.Get(trBtnAudio.gameObject).onClick += OnButtonAudio;
            }
            Transform trBtnDisplay = MwUtil.FindChildRecursive(mOptionsRoot.transform, "BtnDisplay");
            if(trBtnDisplay != null)
            {
                UIEventListener.Get(trBtnDisplay.gameObject).onClick += OnButtonDisplay;
            }

            Transform trBtnCancel = MwUtil.FindChildRecursive(mOptionsRoot.transform, "BtnCancel");
            if(trBtnCancel != null)
            {
                UIEventListener.Get(trBtnCancel.gameObject).onClick += OnButtonClose;
            }
            Transform trBtnOK = MwUtil.FindChildRecursive(mOptionsRoot.transform, "BtnOK");
            if(trBtnOK != null)
            {
                UIEventListener.Get(trBtnOK.gameObject).onClick += OnButtonOK;
            }

            // The cloud and erase buttons are searched only under SaveRoot. If SaveRoot is
            // missing, both stay null.
            mTRSaveRoot = MwUtil.FindChildRecursive(mOptionsRoot.transform, "SaveRoot");
            if(mTRSaveRoot != null)
            {
                mTRBtnCloudSave = MwUtil.FindChildRecursive(mTRSaveRoot, "BtnCloudSave");
                if(mTRBtnCloudSave != null)
                {
                    UIEventListener.Get(mTRBtnCloudSave.gameObject).onClick += OnButtonCloudSave;
                }
                mTRBtnEraseSave = MwUtil.FindChildRecursive(mTRSaveRoot, "BtnEraseSave");
                if(mTRBtnEraseSave != null)
                {
                    UIEventListener.Get(mTRBtnEraseSave.gameObject).onClick += OnButtonEraseSave;
                }
            }

            Transform trBtnRateMW3 = MwUtil.FindChildRecursive(mOptionsRoot.transform, "BtnRateMW3");
            if(trBtnRateMW3 != null)
            {
                UIEventListener.Get(trBtnRateMW3.gameObject).onClick += OnButtonRateMW3;
            }

            // audio notify callbacks
            Transform trMusicRoot = MwUtil.FindChildRecursive(mTRCategoryAudio, "MusicRoot");
            // NGUI sliders and checkboxes report changes by calling the method named in
            // functionName on eventReceiver. Each string must therefore match a handler below
            // exactly.
            if(trMusicRoot != null)
            {
                Transform trSlider = MwUtil.FindChildRecursive(trMusicRoot, "Slider");
                mMusicSlider = trSlider.GetComponent<UISlider>();
                mMusicSlider.eventReceiver = gameObject;
                mMusicSlider.functionName = "OnMusicVolChange";
            }
            Transform trSFXRoot = MwUtil.FindChildRecursive(mTRCategoryAudio, "SFXRoot");
            if(trSFXRoot != null)
            {
                Transform trSlider = MwUtil.FindChildRecursive(trSFXRoot, "Slider");
                mSFXSlider = trSlider.GetComponent<UISlider>();
                mSFXSlider.eventReceiver = gameObject;
                mSFXSlider.functionName = "OnSFXVolChange";
            }

            // The control sliders and the look checkbox live under the controls page. Once a root
            // is found, its Slider or Checkbox child is used directly, so that child must exist.
            Transform trAimSenRoot = MwUtil.FindChildRecursive(mTRCategoryControls, "AimSenRoot");
            if(trAimSenRoot != null)
            {
                Transform trSlider = MwUtil.FindChildRecursive(trAimSenRoot, "Slider");
                mAimSenSlider = trSlider.GetComponent<UISlider>();
                mAimSenSlider.eventReceiver = gameObject;
                mAimSenSlider.functionName = "OnAimSensitivityChange";
            }
            Transform trStickRoot = MwUtil.FindChildRecursive(mTRCategoryControls, "StickRoot");
            if(trStickRoot != null)
            {
                Transform trSlider = MwUtil.FindChildRecursive(trStickRoot, "Slider");
                mStickSlider = trSlider.GetComponent<UISlider>();
                mStickSlider.eventReceiver = gameObject;
                mStickSlider.functionName = "OnStickSizeChange";
            }
            Transform trLookRoot = MwUtil.FindChildRecursive(mTRCategoryControls, "LookRoot");
            if(trLookRoot != null)
            {
                Transform trCheckbox = MwUtil.FindChildRecursive(trLookRoot, "Checkbox");
                mInvertLookCheckbox = trCheckbox.GetComponent<UICheckbox>();
                mInvertLookCheckbox.eventReceiver = gameObject;
                mInvertLookCheckbox.functionName = "OnInvertLookChecked";
            }

            // The four enemy side checkboxes are wired to handlers that do nothing. The chosen
            // side is read from their checked states only when OK is pressed.
            Transform trEnemyAPSideRoot = MwUtil.FindChildRecursive(mTRCategoryDisplay, "EnemyAPSideRoot");
            if(trEnemyAPSideRoot != null)
            {
                Transform trCheckboxL = MwUtil.FindChildRecursive(trEnemyAPSideRoot, "CheckboxL");
                mEnemyApSideCheckboxL = trCheckboxL.GetComponent<UICheckbox>();
                mEnemyApSideCheckboxL.eventReceiver = gameObject;
                mEnemyApSideCheckboxL.functionName = "OnEnemyApSideLeftChecked";

                Transform trCheckboxR = MwUtil.FindChildRecursive(trEnemyAPSideRoot, "CheckboxR");
                mEnemyApSideCheckboxR = trCheckboxR.GetComponent<UICheckbox>();
                mEnemyApSideCheckboxR.eventReceiver = gameObject;
                mEnemyApSideCheckboxR.functionName = "OnEnemyApSideRightChecked";

                Transform trCheckboxT = MwUtil.FindChildRecursive(trEnemyAPSideRoot, "CheckboxT");
                mEnemyApSideCheckboxT = trCheckboxT.GetComponent<UICheckbox>();
                mEnemyApSideCheckboxT.eventReceiver = gameObject;
                mEnemyApSideCheckboxT.functionName = "OnEnemyApSideTopChecked";
                
                Transform trCheckboxB = MwUtil.FindChildRecursive(trEnemyAPSideRoot, "CheckboxB");
                mEnemyApSideCheckboxB = trCheckboxB.GetComponent<UICheckbox>();
                mEnemyApSideCheckboxB.eventReceiver = gameObject;
                mEnemyApSideCheckboxB.functionName = "OnEnemyApSideBottomChecked";
            }
			
            // The popup starts hidden, and Show reactivates it.
            NGUITools.SetActive(mOptionsRoot, false);
        }
    }

    void Start()
    {
        mUIDimmer.Init(-75f);
        mUIDimmer.SetActive(false);
    }

	// 버튼 이벤트 핸들러
	void OnButtonControls(GameObject go)
	{
		// Each tab button only records the page; RefreshCategory then switches which page is
		// active.
		mCurViewCategory = CATEGORY.MIN;
		RefreshCategory();
	}
	void OnButtonAudio(GameObject go)
	{
        mCurViewCategory = CATEGORY.AUDIO;
		RefreshCategory();
	}
	void OnButtonDisplay(GameObject go)
	{
        mCurViewCategory = CATEGORY.DISPLAY;
		RefreshCategory();
	}
    /// <summary>
    /// Cancel path. It pushes the stored volumes back into AudioController, because the volume
    /// sliders changed them live. It then resets the widgets to the stored values, sends the stored
    /// stick size to the scene script, and hides without saving.
    /// </summary>
    public void OnButtonClose(GameObject go)
    {
		// 원래대로 복구
		AudioController.SetCategoryVolume("Music", Options.Instance.MusicVolume);
		mMusicSlider.sliderValue = Options.Instance.MusicVolume;
		AudioController.SetCategoryVolume("SFX", Options.Instance.SFXVolume);
		mSFXSlider.sliderValue = Options.Instance.SFXVolume;
        mInvertLookCheckbox.isChecked = Options.Instance.IsInvertVerticalLook;
        // This sets only the checkbox for the stored side to true and does not touch the other
        // three.
        RefreshEnemyAPSideCheckboxes();
        mGOSceneScript.SendMessage("ChangeStickSize", Options.Instance.StickSize, SendMessageOptions.DontRequireReceiver);
        Hide();
    }
	
	/// <summary>
	/// Commit path. Music and SFX volumes come from AudioController rather than from the sliders,
	/// because the slider handlers already applied them there. The other values come straight from
	/// the widgets.
	/// </summary>
	void OnButtonOK(GameObject go)
	{
		// 해당 현재 값을 저장
		Options.Instance.MusicVolume = AudioController.GetCategoryVolume("Music");
		Options.Instance.SFXVolume = AudioController.GetCategoryVolume("SFX");
		Options.Instance.AimSensitivity = mAimSenSlider.sliderValue;
		Options.Instance.StickSize = mStickSlider.sliderValue;
        Options.Instance.IsInvertVerticalLook = mInvertLookCheckbox.isChecked;
        // Checks L, R, T and B in that order and stores the first one that is checked. For
        // example, with R and B both checked the side becomes RIGHT; with none checked,
        // EnemyAPSide keeps its previous value.
        if(mEnemyApSideCheckboxL.isChecked)
        {
            Options.Instance.EnemyAPSide = Options.ENEMY_AP_SIDE.LEFT;
        }
        else
        {
            if(mEnemyApSideCheckboxR.isChecked)
            {
                Options.Instance.EnemyAPSide = Options.ENEMY_AP_SIDE.RIGHT;
            }
            else
            {
                if(mEnemyApSideCheckboxT.isChecked)
                {
                    Options.Instance.EnemyAPSide = Options.ENEMY_AP_SIDE.TOP;
                }
                else
                {
                    if(mEnemyApSideCheckboxB.isChecked)
                    {
                        Options.Instance.EnemyAPSide = Options.ENEMY_AP_SIDE.BOTTOM;
                    }
                }
            }
        }
		
		// 파일에 저장
		Options.Instance.Save();

		// These messages are sent after saving, so the scene script gets the same stick size and
		// side that were written to the file. DontRequireReceiver keeps a missing handler from
		// raising an error.
		mGOSceneScript.SendMessage("ChangeStickSize", Options.Instance.StickSize, SendMessageOptions.DontRequireReceiver);
        mGOSceneScript.SendMessage("ChangeEnemyAPSide", Options.Instance.EnemyAPSide, SendMessageOptions.DontRequireReceiver);
        Hide();
    }
    
    void OnButtonCloudSave(GameObject go)
    {
        UICloudSave.Instance.Show();
    }

    /// <summary>
    /// Asks for confirmation through a message box. The callback deletes the save file only when
    /// the response is true, and does nothing if the file does not exist.
    /// </summary>
    void OnButtonEraseSave(GameObject go)
    {
        UIMessageBox.Show( Localization.instance.Get("MSG_ERASE_DATA_TITLE"), Localization.instance.Get("MSG_ERASE_DATA_BODY"),
                           Localization.instance.Get("MSG_CONFIRM"), Localization.instance.Get("MSG_CANCEL"),
                           response => {
                               // 저장 데이터 삭제
                               if(response) {
                                   string path = Application.persistentDataPath + "/save0";
                                   if(File.Exists(path)) {
                                       File.Delete(path);
                                   }
                               }
                               
                           }
                         );
    }
    
    void OnButtonRateMW3(GameObject go)
    {
        CommonData.Instance.OpenRateMW3();
    }




    // NGUI 위젯 체인지 핸들러
    void OnMusicVolChange(float val)
    {
        // Volumes change live while the slider is dragged. OK or Cancel then decides whether the
        // change is kept.
        AudioController.SetCategoryVolume("Music", val);
	}
    void OnSFXVolChange(float val)
    {
		AudioController.SetCategoryVolume("SFX", val);
	}
    /// <summary>
    /// Aim sensitivity and invert look take effect only through OK, which reads the widget values
    /// directly.
    /// </summary>
    void OnAimSensitivityChange(float val)
    {
    }
    /// <summary>
    /// While the slider is dragged, the new size is sent to the scene at once. Cancel sends the
    /// stored size back to undo it.
    /// </summary>
    void OnStickSizeChange(float val)
    {
        // 인게임 C# 스크립트로 실시간으로 변경
        mGOSceneScript.SendMessage("ChangeStickSize", val, SendMessageOptions.DontRequireReceiver);
    }
    void OnInvertLookChecked(bool state)
    {
    }

    void OnEnemyApSideLeftChecked(bool stage)
    {
    }
    void OnEnemyApSideRightChecked(bool stage)
    {
    }
    void OnEnemyApSideTopChecked(bool stage)
    {
    }
    void OnEnemyApSideBottomChecked(bool stage)
    {
    }

    /// <summary>
    /// Activates exactly one of the three pages, based on mCurViewCategory. A value outside the
    /// three cases leaves all pages as they were.
    /// </summary>
    void RefreshCategory()
	{
        switch(mCurViewCategory)
        {
            case CATEGORY.CONTROLS:
                NGUITools.SetActive(mTRCategoryControls.gameObject, true);
                NGUITools.SetActive(mTRCategoryAudio.gameObject, false);
                NGUITools.SetActive(mTRCategoryDisplay.gameObject, false);
                break;
            case CATEGORY.AUDIO:
                NGUITools.SetActive(mTRCategoryControls.gameObject, false);
                NGUITools.SetActive(mTRCategoryAudio.gameObject, true);
                NGUITools.SetActive(mTRCategoryDisplay.gameObject, false);
                break;
            case CATEGORY.DISPLAY:
                NGUITools.SetActive(mTRCategoryControls.gameObject, false);
                NGUITools.SetActive(mTRCategoryAudio.gameObject, false);
                NGUITools.SetActive(mTRCategoryDisplay.gameObject, true);
                break;
        }
    }
    
    void RefreshEnemyAPSideCheckboxes()
    {
        switch(Options.Instance.EnemyAPSide)
        {
            case Options.ENEMY_AP_SIDE.LEFT:    mEnemyApSideCheckboxL.isChecked = true; break;
            case Options.ENEMY_AP_SIDE.RIGHT:   mEnemyApSideCheckboxR.isChecked = true; break;
            case Options.ENEMY_AP_SIDE.TOP:     mEnemyApSideCheckboxT.isChecked = true; break;
            case Options.ENEMY_AP_SIDE.BOTTOM:  mEnemyApSideCheckboxB.isChecked = true; break;
        }
    }

    /// <summary>
    /// Opens the popup for the given scene object. If Awake built no root, it only stores that
    /// object. Widget values are reloaded from Options on every open, so each opening starts from
    /// the stored settings.
    /// </summary>
    public void Show(GameObject goSceneScript)
    {
        mGOSceneScript = goSceneScript;
        if(mOptionsRoot != null)
        {
            IsShow = true;
            NGUITools.SetActive(mOptionsRoot, true);
            
            // The save buttons are offered only when SaveData has no current machine. In that case
            // exactly one of cloud save or erase save is shown, depending on whether the cloud is
            // available.
            bool showSaveButtons = SaveData.Instance.CurMachine == null;
            NGUITools.SetActive(mTRSaveRoot.gameObject, showSaveButtons);
            if(showSaveButtons)
            {
                bool cloudAvailable = CommonData.Instance.IsCloudAvailable;
                NGUITools.SetActive(mTRBtnCloudSave.gameObject, cloudAvailable);
                NGUITools.SetActive(mTRBtnEraseSave.gameObject, !cloudAvailable);
            }
            
            mMusicSlider.sliderValue = Options.Instance.MusicVolume;
            mSFXSlider.sliderValue = Options.Instance.SFXVolume;
            mAimSenSlider.sliderValue = Options.Instance.AimSensitivity;
            mStickSlider.sliderValue = Options.Instance.StickSize;
            mInvertLookCheckbox.isChecked = Options.Instance.IsInvertVerticalLook;
            RefreshEnemyAPSideCheckboxes();

            // Shows the page chosen last, or the controls page on the first open.
            RefreshCategory();

            mUIDimmer.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the popup and the dimmer without touching Options or live audio. OK and Cancel do
    /// their saving or restoring before calling this.
    /// </summary>
    public void Hide()
    {
        IsShow = false;
        NGUITools.SetActive(mOptionsRoot, false);
        mUIDimmer.SetActive(false);
    }

    /// <summary>
    /// Found lazily with FindObjectOfType on first access and then cached. If no UIOptions exists,
    /// it logs a message and returns null, and the lookup is tried again on the next access.
    /// </summary>
    private static UIOptions instance = null;
    public static UIOptions Instance
    {
        get
        {
            if (null == instance)
            {
                instance = FindObjectOfType(typeof(UIOptions)) as UIOptions;
                if (null == instance)
                {
                    Debug.Log("Failed to get UIOptions.Instance");
                }
            }
            return instance;
        }
    }
    
    /// <summary>
    /// True between Show and Hide. Awake sets it false so the popup reports itself closed before it
    /// is first shown.
    /// </summary>
    public bool IsShow
    {
        get; private set;
    }
}
