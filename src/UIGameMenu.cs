/*
 * Runs the in-game pause menu. Show freezes time by setting timeScale to 0 and animates the panel
 * with tweens that ignore time scale. Hide restores time and fades the panel out. Help hides the
 * menu, keeps time frozen and shows the tutorial children for the current device type. It
 * redirects the tutorial's button message to OnCloseHelp, which undoes those steps. Quit hides the
 * menu and then messages the scene object to leave the game.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("MW Scripts/UI/Game Menu")]
public class UIGameMenu : MonoBehaviour {
	
	private static UIGameMenu instance = null;
	
	public GameObject prefabGameMenu;

	public bool IsShow { get; private set; }
	public bool IsShowHelp { get; private set; }

	private GameObject mGOSceneScript;
	private GameObject mGameMenuRoot;
	/// <summary>
	/// Found in Start; the help handlers use it directly, so a scene without it breaks help.
	/// </summary>
	private Transform mTRTurotialRoot;
	private UIDimmer mUIDimmer = new UIDimmer();
	
	void Awake()
	{
		IsShow = false;
		IsShowHelp = false;

		if (null == mGameMenuRoot && null != prefabGameMenu)
		{
			mGameMenuRoot = NGUITools.AddChild(gameObject, prefabGameMenu);
			mGameMenuRoot.transform.localPosition = new Vector3(0.0f, 0.0f, -50.0f);
			
			Transform tr;
			tr = MwUtil.FindChildRecursive(mGameMenuRoot.transform, "BtnClose");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonClose;
			}
			tr = MwUtil.FindChildRecursive(mGameMenuRoot.transform, "BtnResume");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonResume;
			}
			tr = MwUtil.FindChildRecursive(mGameMenuRoot.transform, "BtnOption");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonOption;
			}
			tr = MwUtil.FindChildRecursive(mGameMenuRoot.transform, "BtnHelp");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonHelp;
			}
			tr = MwUtil.FindChildRecursive(mGameMenuRoot.transform, "BtnRateMW3");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonRateMW3;
			}
			tr = MwUtil.FindChildRecursive(mGameMenuRoot.transform, "BtnBuyFull");
			if (null != tr)
			{
				// The buy-full button is destroyed instead of being given a handler.
				NGUITools.Destroy(tr.gameObject);
			}
			tr = MwUtil.FindChildRecursive(mGameMenuRoot.transform, "BtnQuit");
			if (null != tr)
			{
				UIEventListener.Get(tr.gameObject).onClick += OnButtonQuit;
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		mUIDimmer.Init(-25.0f);
		mUIDimmer.SetActive(false);

		List<UIRoot> rootList = UIRoot.list;
		foreach (UIRoot root in rootList)
		{
			// Takes the first camera under each root, inactive ones included; the search stops at
			// the first orthographic one.
			Camera camera = root.GetComponentsInChildren<Camera>(true)[0];
			if (null != camera && camera.orthographic)
			{
				mTRTurotialRoot = MwUtil.FindChildRecursive(root.transform, "TutorialRoot");
				break;
			}
		}
	}

	void OnButtonClose(GameObject go)
	{
		Hide();
	}

	void OnButtonResume(GameObject go)
	{
		Hide();
	}

	void OnButtonOption(GameObject go)
	{
		UIOptions.Instance.Show(mGOSceneScript);
	}

	void OnButtonHelp(GameObject go)
	{
		// Hide resets timeScale to 1, so the pause is set again afterwards to keep the game frozen
		// behind the tutorial.
		Hide();
		
		IsShowHelp = true;
		Time.timeScale = 0.0f;
		
		// pad/phone
		bool isPad = NativeFunctions.IsPad();
		// Children whose names contain the other device's tag are left alone. On a pad, names
		// containing Phone are skipped and every other child is shown.
		string removeTargetName = isPad ? "Phone" : "Pad";

		foreach (Transform child in mTRTurotialRoot.transform)
		{
			if (!child.name.Contains(removeTargetName))
			{
				NGUITools.SetActive(child.gameObject, true);
			}
		}
		
		// collider
		BoxCollider collider = mTRTurotialRoot.GetComponentsInChildren<BoxCollider>(true)[0] as BoxCollider;
		collider.enabled = true;
		
		// on close
		UIButtonMessage messager = mTRTurotialRoot.GetComponentsInChildren<UIButtonMessage>(true)[0] as UIButtonMessage;
		
		messager.target = this.gameObject;
		messager.functionName = "OnCloseHelp";
	}
	
	void OnButtonRateMW3(GameObject go)
	{
		CommonData.Instance.OpenRateMW3();
	}
	
	void OnButtonBuyFull(GameObject go)
	{
		CommonData.Instance.OpenFullVersion();
	}
	
	/// <summary>
	/// Mirrors OnButtonHelp: it unpauses, hides the same set of children and disables the same
	/// first collider. It does not reopen the menu.
	/// </summary>
	public void OnCloseHelp(GameObject go)
	{
		IsShowHelp = false;
		Time.timeScale = 1.0f;
		
		// pad/phone
		bool isPad = NativeFunctions.IsPad();
		string removeTargetName = isPad ? "Phone" : "Pad";
		
		foreach (Transform child in mTRTurotialRoot.transform)
		{
			if (!child.name.Contains(removeTargetName))
			{
				NGUITools.SetActive(child.gameObject, false);
			}
		}
		
		// collider
		BoxCollider collider = mTRTurotialRoot.GetComponentsInChildren<BoxCollider>(true)[0] as BoxCollider;
		collider.enabled = false;
	}

	void OnButtonQuit(GameObject go)
	{
		// Hide restores time before the scene object is told to hide the game UI and is passed 0.4
		// for the return.
		Hide();
		
		if (null != mGOSceneScript)
		{
			mGOSceneScript.SendMessage("ActiveGameUI", false);
			mGOSceneScript.SendMessage("WillReturnToMapSelect", 0.4f);
		}
	}

	public void Show(GameObject goSceneScript)
	{
		mGOSceneScript = goSceneScript;
		if (null != mGameMenuRoot)
		{
			IsShow = true;
			// Time stays frozen while the menu is open, so both tweens set ignoretimescale in
			// order to animate.
			Time.timeScale = 0.0f;
			
			NGUITools.SetActive(mGameMenuRoot, true);

			float duration = 0.3f;
			iTween.ValueTo(mGameMenuRoot, 
				iTween.Hash(
					"from", 0.1f,
					"to", 1.0f,
					"time", duration,
				    "ignoretimescale", true,
					"onupdate", (System.Action<float>)((float y) => {
						mGameMenuRoot.transform.localScale = new Vector3(mGameMenuRoot.transform.localScale.x, y, mGameMenuRoot.transform.localScale.z);
					}),
					"easetype", iTween.EaseType.easeOutQuint						
					)
				);

			iTween.ValueTo(mGameMenuRoot, 
				iTween.Hash(
					"from", 0.0f,
					"to", 1.0f,
					"time", duration,
				    "ignoretimescale", true,
					"onupdate", (System.Action<float>)((float x) => {
						mGameMenuRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
					}),
					"easetype", iTween.EaseType.easeOutQuint						
					)
				);

			mUIDimmer.SetActive(true);
		}
	}
	
	/// <summary>
	/// Fades the panel by alpha only, without deactivating it, and restores normal time even when
	/// called from the help path.
	/// </summary>
	public void Hide()
	{
		IsShow = false;
		Time.timeScale = 1.0f;
		
		UIPanelAlphaEx panel = mGameMenuRoot.GetComponent<UIPanelAlphaEx>();
		panel.alpha = 0.0f;
		panel.RefreshWidgetsInChildren();
		
		mUIDimmer.SetActive(false);

		MwUtil.ClearNGUITouchIDs();
	}

	/// <summary>
	/// Finds the first UIGameMenu in the scene on first access. If none exists, it logs, returns
	/// null and retries on the next access.
	/// </summary>
	public static UIGameMenu Instance
	{
		get
		{
			if(null == instance) {
				instance = (UIGameMenu) FindObjectOfType(typeof(UIGameMenu));
				if (null == instance) {
					Debug.Log("Failed to get UIGameMenu.Instance");
				}
			}
			return instance;
		}
	}
}
