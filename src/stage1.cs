/*
 * Runs a scripted first mission. Start finds the tutorial roots and two camera paths, plays the
 * intro and aircraft cutscenes, then enables play, sets rewards and steps through timed tutorial
 * hints. DestroyObj counts kills by object name: ten turrets complete objective 1 and launch
 * SpawnWalker, a cutscene that spawns bots from two spawners and adds objective 2. Two destroyed
 * objects named Strike schedule MissionSuccess five seconds later. Around each cutscene the cinema
 * flag, the camera, the GUI and mech input are switched together. Several short methods are
 * reached by name through Invoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using mission_result = SessionMission.mission_result;

public class stage1 : BaseStage 
{
	/// <summary>
	/// These kill counters change only in DestroyObj, which matches substrings of the destroyed
	/// object's name.
	/// </summary>
	int destroyedTurret=0;
	int destroyedWalker = 0;
	
	/// <summary>
	/// Both are assigned in Start from the scene objects EnemyCameraPath and EnemyCameraPath2. The
	/// first drives the opening flyover and the second drives the walker cutscene.
	/// </summary>
	private CameraPathBezierAnimator cameraPath1 = null;
	private CameraPathBezierAnimator cameraPath2 = null;
	
	/// <summary>
	/// Tutorial overlay parents, taken from the first UIRoot whose first child camera is
	/// orthographic. Tutorial looks up every hint object under these two.
	/// </summary>
	private Transform mTRTurotialRoot;
	private Transform mTRTurotialRoot2;	
	
	IEnumerator Start ()
	{			
		base.Start();
		
		List<UIRoot> uiRoots = UIRoot.list;
		
		foreach(UIRoot rt in uiRoots)
		{
			// Passing true includes inactive children. Indexing [0] requires each UI root to hold
			// at least one camera.
			var cam = rt.GetComponentsInChildren<Camera>(true)[0];			
			if(cam!=null && cam.orthographic == true)
			{
				mTRTurotialRoot = MwUtil.FindChildRecursive(rt.transform, "TutorialRoot");
				mTRTurotialRoot2 = MwUtil.FindChildRecursive(rt.transform, "TutorialRoot2");
				// Search stops at the first orthographic root, so later roots are never examined.
				break;
			}
		}
		
		GameObject cameraPathObj = GameObject.Find("EnemyCameraPath");
		cameraPath1 = cameraPathObj.GetComponent<CameraPathBezierAnimator>();
		
		GameObject cameraPathObj2 = GameObject.Find("EnemyCameraPath2");
		cameraPath2 = cameraPathObj2.GetComponent<CameraPathBezierAnimator>();			
		
		yield return null;
		
        AudioController.PlayMusic("preBGM");		
		IsCinemaMode = true;
		
		// Start yields on each cutscene, so each one runs to completion before the next begins.
		yield return StartCoroutine("StartEvent");
		yield return StartCoroutine("AircraftEvent");
		
		IsCinemaMode = false;
		FadeScreen.FadeTo (1.0f, 0.0f, 1.0f);

		SetCamera(mainCamera);
		MwUtil.AllMechEntityInputEnable(true);
		
		AudioController.StopMusic(1.0f);
		yield return new WaitForSeconds(1.0f);		
		
		AudioController.PlayMusic("mainBGM");
		ActiveGameUI(true);

		rewardFastClearTime = 150.0f;
		rewardBestDestroyCount = 11;
		rewardGoldBase = 100;
		rewardGoldExp = 50;
		
		StartStage ();
		
		// Tutorial runs after StartStage, with play already enabled. It takes about 24 seconds, so
		// the mission list appears roughly 25 seconds after it begins.
		yield return StartCoroutine("Tutorial");
		
		//현재 진행중인 임무
		Invoke("ShowMissionList", 1.0f);
	}
	
	/// <summary>
	/// Opening flyover lasting about 11 seconds: 2 s on the first camera path, 6 s for the 5-second
	/// caption, then FadeTo(0, 1) and 3 s more before the path stops. It leaves the UI hidden and
	/// input off, and Start restores both afterwards.
	/// </summary>
	private IEnumerator StartEvent()
	{
		// Inactive GUI All
		ActiveGameUI(false);
		MwUtil.AllMechEntityInputEnable(false);
				
		FadeScreen.FadeTo (1.0f, 0.0f, 1.0f);
			
		cameraPath1.Play();
        SetCamera(pathCamera);
        yield return new WaitForSeconds(2.0f);

		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION01_CAPTION"), 5);
		yield return new WaitForSeconds(6.0f);

		FadeScreen.FadeTo (0.0f, 1.0f, 1.0f);
		yield return new WaitForSeconds(3.0f);

		cameraPath1.Stop();
	}
	
	void ShowMissionDialog()
	{		
		// Each dialog helper takes a localization key, a display time and the operator portrait.
		// ShowMissionDialog2 is reached by name through Invoke in SpawnWalker.
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION01_DIALOG1"), 7, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionDialog2()
	{		
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION01_DIALOG2"), 4, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionDialog3()
	{		
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION01_DIALOG3"), 5, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionList()
	{
		// Registers objective 1 with a target of 1. It runs through Invoke one second after the
		// tutorial finishes.
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION01_OBJECTIVE1"), 1, false);
		UIMissionManager.Instance.Show();	
	}
	
	void AddNewMission()
	{
		// Called at the end of SpawnWalker. EraseMission removes this same id 2.
		UIMissionManager.Instance.AddItem(2, Localization.instance.Get("MISSION01_OBJECTIVE2"), 1, false);
	}
	
	void EraseMission()
	{
		UIMissionManager.Instance.EraseItem(2);
	}
	
	void HideMissionList()
	{
		UIMissionManager.Instance.Hide();
	}
	
	void ShowMissionListAgain()
	{
		UIMissionManager.Instance.Show();	
	}
	
	void ClearMissionList()
	{
		UIMissionManager.Instance.Clear();
	}
	
	
	/// <summary>
	/// Walker cutscene, started by the turret check. It queues dialog 2 at 0.2 s, then waits 5 s,
	/// fades out, freezes input and plays the second camera path. It spawns bots from BotSpawner1
	/// and BotSpawner2 and sends each OnTurnOnMechInGame with 0.1. After dialog 3 and a fade back
	/// to the main camera, it re-enables UI and input and adds objective 2. Waits total 5 + 1.1 + 2
	/// + 8 + 1.1 + 1 = 18.2 s.
	/// </summary>
	IEnumerator SpawnWalker()
	{
		Invoke("ShowMissionDialog2", 0.2f);
		yield return new WaitForSeconds(5.0f);
		
		Debug.Log("-------------------------------2");
		
		IsCinemaMode = true;
		ActiveGameUI(false);
		
		FadeScreen.FadeTo (0.0f, 1.0f, 1.0f);
		yield return new WaitForSeconds(1.1f);				
	
		MwUtil.AllMechEntityInputEnable(false);
		
		SetCamera(pathCamera);					
		cameraPath2.Play();	
		
		List<GameObject> spawnObjList1 = new List<GameObject>();
		SpawnBotAtSpawnPoint("BotSpawner1", ref spawnObjList1);
		
		List<GameObject> spawnObjList2 = new List<GameObject>();
		SpawnBotAtSpawnPoint("BotSpawner2", ref spawnObjList2);
		
		
		foreach(GameObject obj in spawnObjList1)
		{
			obj.SendMessage("OnTurnOnMechInGame", 0.1f);		
		}		
		
		foreach(GameObject obj in spawnObjList2)
		{
			obj.SendMessage("OnTurnOnMechInGame", 0.1f);
		}
		
		// This call is repeated after the spawns, because the earlier input call ran before these
		// bots existed.
		MwUtil.AllMechEntityInputEnable(false, false);
		
		
		FadeScreen.FadeTo (1.0f, 0.0f, 2.0f);
		yield return new WaitForSeconds(2.0f);
		
		
		
		
		
		ShowMissionDialog3();
		Debug.Log("-------------------------------3");
		yield return new WaitForSeconds(8.0f);
		
		
		
		FadeScreen.FadeTo (0.0f, 1.0f, 1.0f);
		yield return new WaitForSeconds(1.1f);
		
		SetCamera(mainCamera);	
		Debug.Log("---------->Change to maincamera");
		FadeScreen.FadeTo (1.0f, 0.0f, 1.0f);
		
		yield return new WaitForSeconds(1.0f);
		

		IsCinemaMode = false;
		ActiveGameUI(true);
		MwUtil.AllMechEntityInputEnable(true);
		
		Debug.Log("-------------------------------4");
		
		AddNewMission();
	}
	
	
	void Update()
	{
		base.Update();		
	}
	
	protected override void DestroyObj(GameObject obj, MwEntityInfo info) 
	{
		// Contains matches anywhere in the name, and both checks run on every call. A name holding
		// both Strike and Turret therefore raises both counters.
		if(obj.name.Contains("Strike") == true) 	
		{
			destroyedWalker++;
			// The check is >= 2, so each Strike kill from the second one onward schedules another
			// delayed MissionSuccess.
			if (destroyedWalker >=2 ) {
				Invoke("MissionSuccess", 5.0f);
			}								
		}
		if (obj.name.Contains("Turret") == true) {
			destroyedTurret++;
			// The check is >= 10, so each turret kill from the tenth onward passes it and starts
			// SpawnWalker.
			if (destroyedTurret >= 10) {
				UIMissionManager.Instance.ChangeAccomplishment(1, 1);
				
				StartCoroutine("SpawnWalker");
			}
		}
	}
	
	/// <summary>
	/// Shows each hint for a few seconds, with 1 s gaps: stick 3 s, aim 3 s, buttons plus weapon
	/// buttons 5 s, menu 3 s, then auto-target 6 s. The auto-target hint comes from the second root
	/// and runs with all mech input frozen.
	/// </summary>
	private IEnumerator Tutorial()
	{
		bool isPad = NativeFunctions.IsPad();
		// The Pad or Phone suffix picks the device-specific Stick and Buttons children. Aim,
		// ButtonsWeapon, Menu and AutoTarget have no device variant.
		string mobilePostfix = isPad == true ? "Pad" : "Phone";  
		
		Transform trStick = MwUtil.FindChildRecursive(mTRTurotialRoot, "Stick"+mobilePostfix);
		NGUITools.SetActive(trStick.gameObject, true);
		yield return new WaitForSeconds(3.0f);
		NGUITools.SetActive(trStick.gameObject, false);
		
		yield return new WaitForSeconds(1.0f);
		
		Transform trAim = MwUtil.FindChildRecursive(mTRTurotialRoot, "Aim");
		NGUITools.SetActive(trAim.gameObject, true);		
		yield return new WaitForSeconds(3.0f);
		NGUITools.SetActive(trAim.gameObject, false);
		
		yield return new WaitForSeconds(1.0f);
		
		Transform trButtons = MwUtil.FindChildRecursive(mTRTurotialRoot, "Buttons"+mobilePostfix);
		Transform trButtonsWpn = MwUtil.FindChildRecursive(mTRTurotialRoot, "ButtonsWeapon");
		NGUITools.SetActive(trButtons.gameObject, true);
		NGUITools.SetActive(trButtonsWpn.gameObject, true);
		yield return new WaitForSeconds(5.0f);
		NGUITools.SetActive(trButtons.gameObject, false);
		NGUITools.SetActive(trButtonsWpn.gameObject, false);
				
		yield return new WaitForSeconds(1.0f);
		
		Transform trMenu = MwUtil.FindChildRecursive(mTRTurotialRoot, "Menu");
		NGUITools.SetActive(trMenu.gameObject, true);
		yield return new WaitForSeconds(3.0f);
		NGUITools.SetActive(trMenu.gameObject, false);
		
		yield return new WaitForSeconds(1.0f);
		
		// Input is frozen only while the auto-target hint shows. It is restored just before that
		// hint hides.
		MwUtil.AllMechEntityInputEnable(false);
		
		Transform trAutoTarget = MwUtil.FindChildRecursive(mTRTurotialRoot2, "AutoTarget");
		NGUITools.SetActive(trAutoTarget.gameObject, true);
		yield return new WaitForSeconds(6.0f);
		MwUtil.AllMechEntityInputEnable(true);
		
		NGUITools.SetActive(trAutoTarget.gameObject, false);
	}	
}
