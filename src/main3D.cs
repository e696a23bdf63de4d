/*
 * Runs a scripted opening on top of BaseStage. Start plays a start camera path, spawns three bot
 * groups, follows one bot with a cloned camera path, then switches to the main camera, enables
 * mech input and the game UI, and starts the stage. DestroyObj counts destroyed objects whose name
 * contains walker: three in phase 0 complete objective 1 and start squad spawning, and three more
 * in phase 1 call MissionSuccess. The short mission methods wrap UIMissionManager and InGameDialog
 * so they can be called by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class main3D : BaseStage
{
	int destroyedWalker = 0;
	int phase = 0;

	CameraPathBezierAnimator cameraPath1;
	CameraPathBezierAnimator cameraPath2;
	CameraPathBezierAnimator startCameraPath;
    
    // Use this for initialization
    IEnumerator Start ()
	{
		base.Start();

		GameObject cameraPathObj3 = GameObject.Find("StartEventCameraPath");
		startCameraPath = cameraPathObj3.GetComponent<CameraPathBezierAnimator>();

		yield return null;
		IsCinemaMode = true;

		// Volumes are applied from Options before mainBGM starts, so the music begins at the saved
		// levels.
		AudioController.SetCategoryVolume("Music",  Options.Instance.MusicVolume);
		AudioController.SetCategoryVolume("SFX",  Options.Instance.SFXVolume);

		AudioController.PlayMusic("mainBGM");

		// Each event coroutine is awaited in turn; input and the game UI are re-enabled only after
		// they return.
		yield return StartCoroutine("StartEvent");
		yield return new WaitForSeconds(1000f);

		yield return StartCoroutine("AircraftEvent");

		IsCinemaMode = false;

		SetCamera(mainCamera);
		MwUtil.AllMechEntityInputEnable(true);
		
		yield return new WaitForSeconds(1.0f);
		IsCinemaMode = false;

        ActiveGameUI(true);
        // Reward thresholds are set before StartStage: a fast clear time of 197 s and a best
        // destroy count of 6.
        rewardFastClearTime = 197.0f;
        rewardBestDestroyCount = 6;

		StartStage();
		// ShowMissionList is called by name one second after the stage starts.
		Invoke("ShowMissionList", 1.0f);
	}
	
	IEnumerator StartEvent()
	{
        ActiveGameUI(false);
        MwUtil.AllMechEntityInputEnable(false);
		startCameraPath.Play();

		List<GameObject> spawnObjList1 = new List<GameObject>();
		// Each spawner fills its own list by ref, and each group receives a different value with
		// OnTurnOnMechInGame (6, 9 and 5).
		SpawnBotAtSpawnPoint("BotSpawner1", ref spawnObjList1);

		List<GameObject> spawnObjList2 = new List<GameObject>();
		SpawnBotAtSpawnPoint("BotSpawner2", ref spawnObjList2);

		List<GameObject> spawnObjList3 = new List<GameObject>();
		SpawnBotAtSpawnPoint("BotSpawner3", ref spawnObjList3);

		foreach(GameObject obj in spawnObjList1)
		{
			obj.SendMessage("OnTurnOnMechInGame", 6);
		}

		GameObject enemy2 = null;
		// enemy2 ends up as the last bot from BotSpawner2 and is the one the follow camera tracks.
		foreach(GameObject obj in spawnObjList2)
		{
			enemy2 = obj;
			obj.SendMessage("OnTurnOnMechInGame", 9);
		}

		foreach(GameObject obj in spawnObjList3)
		{
			obj.SendMessage("OnTurnOnMechInGame", 5);
		}
    
	    SetCamera(pathCamera);

		yield return new WaitForSeconds(2.0f);

		yield return new WaitForSeconds(6.0f);
		startCameraPath.Stop();

		// The follow path is cloned and attached under enemy2, keeping local offsets. A target
		// placed at (0, -1, -20) is attached the same way as the bezier look target, and one frame
		// passes before playing.
		GameObject cameraPathObj = GameObject.Find("FollowEnemyCameraPath2");
		GameObject cloneCam = (GameObject)Instantiate(cameraPathObj) as GameObject;
		if(enemy2)
		{
			MwUtil.AttachKeepLocal(enemy2.transform, cloneCam.transform);
		}
		GameObject target = new GameObject("target");
		target.transform.position = new Vector3(0.0f, -1.0f, -20.0f);
		MwUtil.AttachKeepLocal(enemy2.transform, target.transform);

	
		CameraPathBezierAnimator fcamPath = cloneCam.GetComponent<CameraPathBezierAnimator>();
		fcamPath.bezier.target = target.transform;
		yield return null;
		fcamPath.Play();

		yield return new WaitForSeconds(6000.0f);
		yield return new WaitForSeconds(3.0f);
	}
	
	void ShowMissionDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION03_DIALOG1"), 8.5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	void ShowMissionList()
	{
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION03_OBJECTIVE1"), 1);
		UIMissionManager.Instance.Show();
	}
	
	void AddNewMission()
	{
		UIMissionManager.Instance.AddItem(2, Localization.instance.Get("MISSION01_OBJECTIVE2"), 1);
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

	void SquadSpawnDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION03_DIALOG2"), 5.0f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

    // Update is called once per frame
	void Update ()
	{
		base.Update();
	}

	protected override void DestroyObj (GameObject obj, MwEntityInfo info)
	{
		// The counter is reset after phase 0, so phase 1 counts three new kills. Kills 1 to 3 set
		// phase 1 with the counter at 0, kills 4 to 6 bring phase 2, and later kills only raise
		// the counter.
		if(obj.name.Contains("walker"))
		{
			destroyedWalker++;
			
			if(destroyedWalker == 3 && phase == 0)
			{
				phase++;
				UIMissionManager.Instance.ChangeAccomplishment(1, 1);
				
				// The spawner name, the method to invoke and the objective text are set before
				// SquadSpawnWalkerInGamePhase is started by name.
				curSquadSpawnerName = "SquadSpawner";
				squadInvokeFunctionName = "SquadSpawnDialog";
				addSquadSpawnMissionString = Localization.instance.Get("MISSION03_OBJECTIVE2");
				StartCoroutine("SquadSpawnWalkerInGamePhase");

				destroyedWalker = 0;
			}
			
			if(destroyedWalker == 3 && phase == 1)
			{
				phase++;

				MissionSuccess();
			}
		}
	}
}
