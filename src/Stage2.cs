/*
 * Runs a stage with an aircraft intro, a bot group at BotSpawner3 and a missile cutscene when a
 * trigger is entered. Start waits for AircraftEvent, spawns and turns on the BotSpawner3 group,
 * switches to the main camera and shows objective 1. OnTriggerEnter starts MissileCameraEvent.
 * That coroutine plays MissileCameraPath on the path camera with two dialogs, spawns the
 * BotSpawner1 and BotSpawner2 groups while the screen is black, then restores control, adds
 * objective 2 and marks objective 1 done. DestroyObj succeeds once at least 2 walkers and 4
 * turrets have been destroyed, in any order.
 */
using UnityEngine;
using System.Collections;

public class stage2 : BaseStage
{
	int destroyedTurret = 0;
	int destroyedWalker = 0;


    CameraPathBezierAnimator cameraPath1;
    CameraPathBezierAnimator cameraPath2;

    /// <summary>
    /// Looked up again from the object named MissileCameraPath each time MissileCameraEvent runs.
    /// </summary>
    CameraPathBezierAnimator missileCameraPath;

	// Use this for initialization
	IEnumerator Start ()
	{
		base.Start();

        yield return null;

		IsCinemaMode = true;


		// Waits until the AircraftEvent coroutine, started by name, has finished.
		yield return StartCoroutine("AircraftEvent");
		
		IsCinemaMode = false;
		
		// Spawn enemies		
		System.Collections.Generic.List<GameObject> spawnObjList1 = new System.Collections.Generic.List<GameObject>();
		SpawnBotAtSpawnPoint( "BotSpawner3", ref spawnObjList1 );			
		
		foreach(GameObject obj in spawnObjList1)
		{
			// Each BotSpawner3 mech is turned on with a 0.1f argument.
			obj.SendMessage("OnTurnOnMechInGame", 0.1f);
		}

	
		FadeScreen.FadeTo(1f,0f, 1f);
	    SetCamera(mainCamera);


		MwUtil.AllMechEntityInputEnable(true,true);

		
		AudioController.StopMusic(1f);		
		yield return new WaitForSeconds(1f);	
		AudioController.PlayMusic("mainBGM");
		
		IsCinemaMode = false;		
		ActiveGameUI(true);
	
		// Reward thresholds: a 229-second fast clear and 10 kills.
		rewardFastClearTime = 229f;
		rewardBestDestroyCount = 10;

		// start stage
		StartStage();

		Invoke("ShowMissionList", 1f);
	}
	
	IEnumerator StartEvent()
	{
		ActiveGameUI(false);
				
		MwUtil.AllMechEntityInputEnable(false, true);
		FadeScreen.FadeTo(1f, 0f, 1f);
			
		cameraPath1.Play();
		SetCamera(pathCamera);

        // The dialog shows 1 s in. At 8 s the fade-out starts and the path stops in the same
        // frame.
        Invoke("ShowMissionDialog", 1f);

		yield return new WaitForSeconds(8f);

			
		FadeScreen.FadeTo(0f, 1f, 1f);	
        cameraPath1.Stop();
		yield return new WaitForSeconds(3f);
		
	}
	
	IEnumerator OnTriggerEnter()
	{
		Debug.Log(" -----------------------------------trigger enter");
		yield return null;		
		StartCoroutine("MissileCameraEvent");
	}
	
	IEnumerator MissileCameraEvent()
	{
        GameObject cameraPathObj = GameObject.Find("MissileCameraPath");
        missileCameraPath = cameraPathObj.GetComponent<CameraPathBezierAnimator>();

		ActiveGameUI(false);
				
		MwUtil.AllMechEntityInputEnable(false, true);
		
		// Fades to black for 1 s before switching to the path camera, so the cut is hidden.
		FadeScreen.FadeTo(0f, 1f, 1f);	
		yield return new WaitForSeconds(1f);
		
		SetCamera(pathCamera);
		
		
		FadeScreen.FadeTo(1f, 0f, 1f);
		missileCameraPath.Play();
		
        // Dialog 2 plays 1 s and dialog 3 plays 5 s after the path starts; the path runs for 8 s.
        Invoke("ShowMissionDialog2", 1f);

        Invoke("ShowMissionDialog3", 5f);
		
		yield return new WaitForSeconds(8f);
		
		
		FadeScreen.FadeTo(0f, 1f, 1f);	
		yield return new WaitForSeconds(1f);
		
		
		
		// Spawn enemies
		System.Collections.Generic.List<GameObject> spawnObjList1 = new System.Collections.Generic.List<GameObject>();
		// These bots spawn while the screen is black, before the switch back to the main camera.
		SpawnBotAtSpawnPoint( "BotSpawner1", ref spawnObjList1 );
		
		System.Collections.Generic.List<GameObject> spawnObjList2 = new System.Collections.Generic.List<GameObject>();
		SpawnBotAtSpawnPoint( "BotSpawner2", ref spawnObjList2 );
	
		foreach(GameObject obj in spawnObjList1)
		{
			obj.SendMessage("OnTurnOnMechInGame", 0.1f);
		}
		
		foreach(GameObject obj in spawnObjList2)
		{
			obj.SendMessage("OnTurnOnMechInGame", 0.1f);
		}

		missileCameraPath.Stop();
		
		SetCamera(mainCamera);
		
		FadeScreen.FadeTo(1f, 0f, 1f);
		yield return new WaitForSeconds(1f);
		
		
		MwUtil.AllMechEntityInputEnable(true, true);
		UIMissionManager.Instance.AddItem(2, Localization.instance.Get("MISSION02_OBJECTIVE2"),1,false);
		
		ActiveGameUI(true);

		// Objective 1 is marked done only after the cutscene, so it completes on reaching the
		// trigger rather than on kills.
		UIMissionManager.Instance.ChangeAccomplishment(1,1);
	}

	void ShowMissionDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION02_DIALOG1"),5.5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	void ShowMissionDialog2()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION02_DIALOG2"),5.5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	void ShowMissionDialog3()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION02_DIALOG3"),2f, InGameDialog.PORTRAIT_TYPE.WINGMAN);
	}
	
	void ShowMissionList()
	{		
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION02_OBJECTIVE1") ,1,false);
		UIMissionManager.Instance.Show();
	}
	
	void AddNewMission()
	{
		UIMissionManager.Instance.AddItem(2, Localization.instance.Get("MISSION01_OBJECTIVE2"),1,false);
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
		
	// Update is called once per frame
	void Update ()
	{
		base.Update();
	}
	
	protected override void DestroyObj( GameObject obj, MwEntityInfo info )
	{
		if(obj.name.Contains("Turret") ==true)
		{
			destroyedTurret++;
		}
        
        if (obj.name.Contains("walker") == true)
        {
            destroyedWalker++;
        }
        
		
		// Checked after both counters update. Neither counter is reset, so once both thresholds
		// are met every later destroyed object calls MissionSuccess again.
		if(destroyedWalker >= 2 && destroyedTurret >= 4)
		{
			MissionSuccess();
		}
	}
}
