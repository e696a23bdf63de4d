/*
 * Runs a mission stage that opens with a cutscene. Start finds the start camera path, then plays
 * the intro and the inherited aircraft event in sequence, returns control, starts the main music,
 * sets reward thresholds and starts the stage. StartEvent spawns bots from three spawners and
 * plays the start path, then attaches a cloned follow path and a look target to the last bot of
 * the second group. DestroyObj counts walker kills in two phases: it starts the inherited squad
 * spawn after the first three and ends the mission after three more.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class stage3 : BaseStage {
	private int destroyedWalker;
	private int phase;

	private CameraPathBezierAnimator cameraPath1;
	private CameraPathBezierAnimator cameraPath2;


	private CameraPathBezierAnimator startCameraPath;


	// Use this for initialization
	IEnumerator Start () {
		
		base.Start();
		

		
		GameObject cameraPathObj3 = GameObject.Find("StartEventCameraPath");
		startCameraPath = cameraPathObj3.GetComponent<CameraPathBezierAnimator>();
		
		// Waiting one frame before the cutscene gives other scene objects a frame in which their
		// own Start has run.
		yield return null;
		
		
		IsCinemaMode = true;
		AudioController.PlayMusic("preBGM");
		// Each yield waits for its coroutine to finish, so the aircraft event starts only after
		// the intro ends.
		yield return StartCoroutine("StartEvent");
		yield return StartCoroutine("AircraftEvent");
		
		IsCinemaMode = false;
		
		FadeScreen.FadeTo(1f, 0f, 3);
		SetCamera(mainCamera);
		MwUtil.AllMechEntityInputEnable(true, true);

		AudioController.StopMusic(1f);
		yield return new WaitForSeconds(1);
		AudioController.PlayMusic("mainBGM");
		
		
		IsCinemaMode = false;
		ActiveGameUI(true);

		rewardFastClearTime = 197;
		rewardBestDestroyCount = 6;

		StartStage();
		
		Invoke("ShowMissionList", 1);
	}
	
	IEnumerator StartEvent()
	{
		ActiveGameUI(false);
		MwUtil.AllMechEntityInputEnable(false, true);
		
		FadeScreen.FadeTo(1f,0,1);
		
		//camera path
		
		startCameraPath.Play();
		
		
		List<GameObject> spawnObjList1 = new List<GameObject>();
		SpawnBotAtSpawnPoint("BotSpawner1", ref spawnObjList1);
		List<GameObject> spawnObjList2 = new List<GameObject>();
		SpawnBotAtSpawnPoint("BotSpawner2", ref spawnObjList2);
		List<GameObject> spawnObjList3 = new List<GameObject>();
		SpawnBotAtSpawnPoint("BotSpawner3", ref spawnObjList3);
				
		// Every spawned bot receives OnTurnOnMechInGame through SendMessage, and each spawner
		// group uses its own argument.
		foreach( GameObject obj in spawnObjList1)
		{
			obj.SendMessage("OnTurnOnMechInGame", 6);
			
		}
		
		GameObject enemy2 = null;
		foreach( GameObject obj in spawnObjList2)
		{
			enemy2 = obj;
			obj.SendMessage("OnTurnOnMechInGame", 9);
			
		}
		
		foreach( GameObject obj in spawnObjList3)
		{
			obj.SendMessage("OnTurnOnMechInGame", 5);
			
		}
		
		SetCamera(pathCamera);
		
		yield return new WaitForSeconds(2);
		
		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION03_CAPTION"), 5f);
		
		yield return new WaitForSeconds(6);
		
		startCameraPath.Stop();

		GameObject cameraPathObj = GameObject.Find("FollowEnemyCameraPath2");
		// Instantiating a copy leaves the scene's FollowEnemyCameraPath2 in place and lets the
		// copy ride along under enemy2.
		GameObject cloneCam = Instantiate(cameraPathObj) as GameObject;
		if( enemy2 )
		{
			MwUtil.AttachKeepLocal(enemy2.transform, cloneCam.transform);
		}

		// The new object has no parent, so (0,0,-20) is also its local position when it is
		// attached under enemy2 and becomes the follow path's look target.
		GameObject target = new GameObject("target");
		target.transform.position = new Vector3(0,0,-20);
		MwUtil.AttachKeepLocal(enemy2.transform, target.transform);
		CameraPathBezierAnimator fcamPath = cloneCam.GetComponent<CameraPathBezierAnimator>();
		fcamPath.bezier.target =  target.transform;

		yield return null;

		fcamPath.Play();

		yield return new WaitForSeconds(6);

		// Start fades back in with FadeTo only after AircraftEvent has also finished.
		FadeScreen.FadeOut(1);
		yield return new WaitForSeconds(3);
	}

	void ShowMissionDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION03_DIALOG1"), 8.5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionList()
	{
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION03_OBJECTIVE1")  );
		UIMissionManager.Instance.Show();
	}
	
	void AddNewMission()
	{
		UIMissionManager.Instance.AddItem(2,Localization.instance.Get("MISSION01_OBJECTIVE2") );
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
		InGameDialog.Instance.ShowText( Localization.instance.Get("MISSION03_DIALOG2"), 5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();

		
	}
	
	protected override void DestroyObj(GameObject obj, MwEntityInfo info)
	{
		if( obj.name.Contains("walker") )
		{
			destroyedWalker ++;
			// Walker kills 1 to 3 in phase 0 advance to phase 1 and reset the count, so the check
			// below sees 0 in the same call. Three more walker kills in phase 1 reach 3 and call
			// MissionSuccess. Phase 2 then matches neither check.
			if( destroyedWalker == 3 && phase == 0)
			{
				phase ++;
				UIMissionManager.Instance.ChangeAccomplishment(1, 1);
				curSquadSpawnerName = "SquadSpawner";
				squadInvokeFunctionName = "SquadSpawnDialog";
				// The base squad coroutine reads these fields, so they are filled before
				// StartCoroutine.
				addSquadSpawnMissionString = Localization.instance.Get("MISSION03_OBJECTIVE2") ;
				StartCoroutine("SquadSpawnWalkerInGamePhase");
				
				destroyedWalker = 0;
			}
			
			if( destroyedWalker == 3 && phase == 1)
			{
				phase ++;
				MissionSuccess();
			}
		}
	}
}
