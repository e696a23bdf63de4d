/*
 * Drives the title screen. Awake touches the store, cloud and social singletons and keeps the
 * screen awake. Start rearranges the menu buttons, shows the logo with fades when CommonData asks
 * for it, then loads the main3d scene additively. Update follows that async load on the loading
 * screen and, when it is done, fades in the menu and title and reveals the tap-to-continue prompt;
 * it also turns Escape into closing the topmost dialog or a quit prompt. The click handlers open
 * store, options, credits and achievements UI or start the hangar transition, which reuses the
 * same mAsync field with its own flag.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[AddComponentMenu("MW Scripts/Scene/main")]
public class main : MonoBehaviour 
{
	GameObject mMeltetoRoot = null;
	GameObject mMainRoot = null;
	GameObject mGOMainBtnsRoot = null;
	GameObject mGOTitleImage = null;
	UITexture mUITitleImage = null;
	GameObject mGOTapToContinue = null;
	static Texture2D mLoadingTexture = null;
	static UITexture mLoadingUITex = null;
	/// <summary>
	/// Shared by the additive main3d load started in Start and the hangar load in LoadHangarScene;
	/// Update reads its progress while the matching flag below is set.
	/// </summary>
	AsyncOperation mAsync = null;
	
	static GameObject mLoadingUIObj = null;
	/// <summary>
	/// mIsLoading tracks the hangar load and mIsLoadingAdditional the main3d load; together with
	/// mStartFunctionEnded they keep Escape handling off until Start has finished and no load is
	/// running.
	/// </summary>
	bool mIsLoading = false;
    bool mIsLoadingAdditional = false;
    bool mStartFunctionEnded = false;
		
	string url = "http://www.studio.example/";

    /// <summary>
    /// Reset to false on every Awake of this component.
    /// </summary>
    public static bool bDebugInstantiated = false;

	// Use this for initialization
	void Awake () 
	{
        // The returned instances are not kept; the calls are made only to touch these singletons
        // as the menu scene wakes.
        StoreManager store = StoreManager.Instance;
        JCloudManager.GetSharedManager();
        SocialManager social = SocialManager.Instance;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

        bDebugInstantiated = false;
	}

	// Use this for initialization
	IEnumerator Start () 
	{
		// Save data is initialised first, so the cloud availability check in the logo branch can
		// query it.
		SaveData.Instance.Init();

		mMeltetoRoot = GameObject.Find("MeltetoRoot");
		mMainRoot = GameObject.Find("MainRoot");

		mGOMainBtnsRoot = MwUtil.FindChildRecursive(mMainRoot.transform, "MainBtnsRoot").gameObject;

		Transform trBtnStartGame = MwUtil.FindChildRecursive(mGOMainBtnsRoot.transform, "MainBtnPlay");
		Transform trBtnStore = MwUtil.FindChildRecursive(mGOMainBtnsRoot.transform, "MainBtnStore");
		Transform trBtnGCRoot = MwUtil.FindChildRecursive(mGOMainBtnsRoot.transform, "MainBtnGameCenter");
		Transform trBtnBuyFull = MwUtil.FindChildRecursive(mGOMainBtnsRoot.transform, "MainBtnBuyFull");

		// The buy-full button is removed, and the play button takes the store button's position
		// before the store button is destroyed.
		if(trBtnBuyFull!=null){
			NGUITools.Destroy(trBtnBuyFull.gameObject);
		}
		if(trBtnStartGame!=null){
			trBtnStartGame.localPosition = trBtnStore.localPosition;
		}
		if(trBtnStore!=null){
			NGUITools.Destroy(trBtnStore.gameObject);
		}
		// The achievements button is relabelled in place: the first sprite under Background and
		// the first label under Label are changed, inactive children included.
		if(trBtnGCRoot!=null){
			Transform trGCIcon = MwUtil.FindChildRecursive(trBtnGCRoot, "Background");
			if(trGCIcon!=null){
				UISprite[] sprs = trGCIcon.GetComponentsInChildren<UISprite>(true);
				if(sprs.Length>0){ 
					sprs[0].spriteName = "icon_gamecenter_google";
				}
			}
			Transform trGCName = MwUtil.FindChildRecursive(trBtnGCRoot, "Label");
			if(trGCName!=null){
				UILabel[] lbls = trGCName.GetComponentsInChildren<UILabel>(true);
				if(lbls.Length>0){
					lbls[0].text = "Achievements";
				}
			}
		}

		mGOTitleImage = MwUtil.FindChildRecursive(mMainRoot.transform, "TitleImage").gameObject;
		mUITitleImage = mGOTitleImage.GetComponent<UITexture>();
		// The title starts fully transparent; the tween started in Update raises its alpha from 0
		// to 1.
		mUITitleImage.color = new Color(1,1,1,0);

		mGOTapToContinue = MwUtil.FindChildRecursive(mMainRoot.transform, "TapToContinue").gameObject;
		NGUITools.SetActive(mGOTapToContinue, false);

		// Both roots start hidden, so nothing shows until the logo sequence or the additive load
		// turns them on.
		NGUITools.SetActive(mMeltetoRoot, false);
		NGUITools.SetActive(mMainRoot, false);

		float fadeTime = 1.0f;
		// Clearing ShowLogo before showing the logo means a later visit to this scene skips it.
		// Timing: a 1 s fade in within a 3 s wait, then a 1 s fade out.
		if(CommonData.Instance.ShowLogo == true)
		{
			CommonData.Instance.ShowLogo = false;
			NGUITools.SetActive(mMeltetoRoot, true);

			FadeScreen.FadeTo(1.0f, 0.0f, fadeTime);
			yield return new WaitForSeconds(2.0f + fadeTime);

			// The cloud availability check runs while the logo is on screen.
			CommonData.Instance.IsCloudAvailable = SaveData.Instance.IsCloudAvailable();

			FadeScreen.FadeTo(0.0f, 1.0f, fadeTime);
			yield return new WaitForSeconds(fadeTime);
		}

		// Loaded additively so the 3D content joins this menu scene; Update polls mAsync until
		// isDone.
		mAsync = Application.LoadLevelAdditiveAsync("main3d");
		mIsLoadingAdditional = true;

		mStartFunctionEnded = true;
	}

	void Update()
	{
        // Escape is ignored during either load, before Start ends and while cloud save is busy.
        // Otherwise it closes the first open layer in the order message box, cloud save, options,
        // and only when none is open asks whether to quit.
        if (mIsLoading == false && mIsLoadingAdditional == false && mStartFunctionEnded == true &&
            Input.GetKeyDown(KeyCode.Escape) == true && UICloudSave.Instance.IsBusy == false)
        {
            if (UIMessageBox.IsShow == true)
            {
                UIMessageBox.Hide();
            }
            else if (UICloudSave.Instance.IsShow == true)
            {
                UICloudSave.Instance.Hide();
            }
            else if (UIOptions.Instance.IsShow == true)
            {
                UIOptions.Instance.OnButtonClose(null);
            }
            else
            {
                    UIMessageBox.Show(Localization.instance.Get("MSG_EXIT_TITLE"), Localization.instance.Get("MSG_EXIT_BODY"),
                    Localization.instance.Get("MSG_YES"), Localization.instance.Get("MSG_NO"), delegate(bool response) { if (response == true) Application.Quit();});
            }
        }


        if (mIsLoading == true)
		{
			float progress = Mathf.Max(mAsync.progress, 0.01f);

			if (UILoadingScreen.Instance != null)
			{
				// The loading screen is shown on the first frame it exists. Progress is forwarded
				// until isDone, then set to 1 and the flag cleared; this branch never hides the
				// screen.
				if (!UILoadingScreen.Instance.IsShow)
					UILoadingScreen.Instance.Show(string.Empty, string.Empty);

				if (mAsync.isDone == true)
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

        if (mIsLoadingAdditional == true)
        {
            float progress = Mathf.Max(mAsync.progress, 0.01f);

            if (UILoadingScreen.Instance != null)
            {
                if (!UILoadingScreen.Instance.IsShow)
                    UILoadingScreen.Instance.Show(string.Empty, string.Empty);

                // On completion the loading screen and logo root are hidden and the screen fades
                // in over 1 s. After a 1.2 s delay the menu root is activated and the title alpha
                // is tweened from 0 to 1 over 2 s, then the tap-to-continue prompt appears.
                if (mAsync.isDone == true)
                {
                    UILoadingScreen.Instance.Progress(1.0f);
                    mIsLoadingAdditional = false;

                    UILoadingScreen.Instance.Hide();
                    NGUITools.SetActive(mMeltetoRoot, false);
                    FadeScreen.FadeTo(1.0f, 0.0f, 1.0f);

                    iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 2.0f, "delay", 1.2f,
                        "onstart", (Action<float>)(x => { NGUITools.SetActive(mMainRoot, true); }),
                        "onupdate", (Action<float>)(x => { mUITitleImage.color = new Color(1, 1, 1, x); }),
                        "oncomplete", (Action<float>)(x => { NGUITools.SetActive(mGOTapToContinue, true); }), 
                        "easetype", iTween.EaseType.easeOutQuint));
                }
                else
                {
                    UILoadingScreen.Instance.Progress(mAsync.progress);
                }
            }
        }
	}


	/// <summary>
	/// Input is blocked and a 0.3 s fade to black starts before the synchronous save load. The wait
	/// is 0.4 s minus the Time.time difference across the load, so the hangar load does not begin
	/// before the fade has run; with no elapsed time it waits the full 0.4 s.
	/// </summary>
	IEnumerator StartToHangar()
	{
		BlockInput.Enable();

		float ft = 0.3f;
		FadeScreen.FadeTo(0.0f, 1.0f, ft);

		float time1 = Time.time;
		SaveData.Instance.Load();
		float diff = Time.time - time1;

		if(diff < ft + 0.1f)
		{
			yield return new WaitForSeconds(ft + 0.1f - diff);
		}

		LoadHangarScene();
	}

	/// <summary>
	/// High and Medium both map to Fast, Low to Fastest; any other value keeps the Fast default.
	/// </summary>
	void ChangeQualitySetting()
	{
		EffQuality eff = MwQualityCheck.GetQuality();
		int value = (int)QualityLevel.Fast;

		switch(eff)
		{
		case EffQuality.High:
		case EffQuality.Medium:
			value = (int)QualityLevel.Fast;
			break;
		case EffQuality.Low:
			value = (int)QualityLevel.Fastest;
			break;
		}

		QualitySettings.SetQualityLevel(value);
		Debug.Log("Set QualitySetting  = " + QualitySettings.names[value]);
	}

	void LoadHangarScene()
	{
		// Quality is set before the async load begins, and setting mIsLoading hands the progress
		// display to Update.
		ChangeQualitySetting();

		mIsLoading = true;
		mAsync = Application.LoadLevelAsync("hangar");
	}

	void OnClickToHangar(GameObject go)
	{
		StartCoroutine(StartToHangar());
	}
	void OnClickStore(GameObject go)
	{
		UIInAppStore.Instance.Show(gameObject);
	}
	void OnClickOptions(GameObject go)
	{
		UIOptions.Instance.Show(gameObject);
	}

	void OnClickShowCredits(GameObject go)
	{
		// Builds the credits text from literals and shows the shared text box.
		UITextBox.Instance.Text = "[size:20]METALWARS 3 - COPYRIGHT 2013 BY Melteto\n" +
		"ALL RIGHT RESERVED. www.studio.example\n\n" +
		"[size:20]DIRECTOR\n" +
		"[size:32]ALEX DOE\n" +
		"[size:20]PROGRAMMING\n" +
		"[size:32]ALEX DOE\n" +
		"CHRIS ROE\n" +
		"[size:20]ART\n" +
		"[size:32]M.T.\n" +
		"CHRIS ROE\n" +
		"[size:20]MUSIC\n" +
		"[size:32]Dark future music - Sample Composer\n" +
        "unordinary - tunemaker\n" +
        "007 GOES SPACE - beatsmith\n" +
		"[size:20]SPECIAL THANKS TO\n" +
		"[size:32]PAT LEE, ROBIN GRAY\n";
		UITextBox.Instance.Show();
	}

	/// <summary>
	/// Hides the tapped prompt, slides the title up to a quarter of the screen height over 0.5 s
	/// while keeping its z, and fades the button panel alpha from 0 to 1 over the same time.
	/// </summary>
	void OnClickTapToContinue(GameObject go)
	{
		NGUITools.SetActive(go, false);

		float time = 0.5f;
		Vector3 pos = new Vector3(0, UITools.Instance.ScreenHeight/4f, mGOTitleImage.transform.localPosition.z);
		iTween.MoveTo(mGOTitleImage, iTween.Hash("position", pos, "islocal", true, "time", time, "easetype", iTween.EaseType.easeOutQuint));

		iTween.ValueTo(mGOMainBtnsRoot, iTween.Hash("from", 0.0f, "to", 1.0f, "time", time, "onupdate", 
            (Action<float>)(x =>
            {
                mGOMainBtnsRoot.GetComponent<UIPanelAlpha>().alpha = x;
            }), "easetype", iTween.EaseType.easeOutQuint));
	}
	void OnClickGameCenter(GameObject go)
	{
		SocialManager.Instance.ShowAchievementsUI();
	}

    void OnClickToShowMoreGames(GameObject go)
    {
        // Opens the url field; the next handler declares a local url that hides this field.
        Application.OpenURL(url);
    }
	void OnClickToShowMetalRacer(GameObject go)
	{
		string url = "https://play.google.com/store/apps/details?id=com.melteto.MetalRacer";
		Application.OpenURL(url);
	}

	void OnClickBuyFull(GameObject go)
	{
		CommonData.Instance.OpenFullVersion();
	}
}
