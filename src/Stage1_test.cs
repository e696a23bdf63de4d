/*
 * Runs a test stage with no intro. Start spawns bots, the player and wingmen directly, enables
 * input and shows objective 1. DestroyObj counts kills by name. Ten or more "Turret" kills
 * complete objective 1 and start SpawnWalker, a cutscene that spawns the BotSpawner1 and
 * BotSpawner2 groups on a black screen, shows them through the path camera and adds objective 2.
 * Two or more "Strike" kills schedule MissionSuccess. AircraftEvent is a separate drop sequence
 * that attaches the player and wingmen to an aircraft, releases them and moves them to their
 * spawns.
 */
using UnityEngine;
using System.Collections;

public class stage1_test : BaseStage
{
	/// <summary>
	/// Counts destroyed objects whose name contains "Turret"; it is never reset and is compared
	/// against 10.
	/// </summary>
	int destroyedTurret = 0;
	/// <summary>
	/// Despite the field name, it counts objects named with "Strike"; two of them end the mission.
	/// </summary>
	int destroyedWalker = 0;


    CameraPathBezierAnimator cameraPath1;
    CameraPathBezierAnimator cameraPath2;

	// Use this for initialization
	IEnumerator Start ()
	{
		base.Start();

		// Resumes on the next frame, after the rest of the first frame has run.
		yield return null;

		FadeScreen.FadeTo(1f,0f, 1f);
	    SetCamera(mainCamera);

		// Spawn enemies
		System.Collections.Generic.List<GameObject> spawnObjList = new System.Collections.Generic.List<GameObject>();
		SpawnBotAtAllSpawnPoint(ref spawnObjList);

		// The player and wingmen spawn right away here, passing false, instead of arriving through
		// AircraftEvent.
		SpawnPlayerAtSpawnPoint(false);

		System.Collections.Generic.List<GameObject> wingmanSet = new System.Collections.Generic.List<GameObject>();
		SpawnWingmanAtSpawnPoint(ref wingmanSet, false);
		
		MwUtil.AllMechEntityInputEnable(true,true);

		IsCinemaMode = false;		
		yield return new WaitForSeconds(1f);	
		
		ActiveGameUI(true);

		rewardFastClearTime = 60f;
		rewardBestDestroyCount = 4;

		// start stage
		StartStage();

		Invoke("ShowMissionList", 1f);
	}


	IEnumerator AircraftEvent()
	{
		ActiveGameUI(false);

		// The camera path is found by its hierarchy path under the aircraft object.
		GameObject.Find("aircraft/cameraPath").GetComponent<CameraPathBezierAnimator>().Play();

		yield return null;

		this.aircraftPath.Play();
			
		GameObject aircraft =GameObject.Find("aircraft/aircraft1");
		Transform airTransform = aircraft.transform;
		aircraft.GetComponent<MwAircraftTremble>().StartTremble();
		SetCamera(pathCamera);

		// The player and wingmen are spawned with input off, then added as targets of the
		// MwAircraft on the aircraft's root object.
		GameObject player = SpawnPlayerAtSpawnPoint(false);
		
		System.Collections.Generic.List<GameObject> wingmanSet = new System.Collections.Generic.List<GameObject>();
		SpawnWingmanAtSpawnPoint(ref wingmanSet, false);
		
		
		MwUtil.AllMechEntityInputEnable(false,true);
		
		//move to air target
		MwAircraft air = aircraft.transform.root.GetComponent<MwAircraft>();
		
		air.AddTarget(player);
		
		foreach(GameObject wingman in wingmanSet)
		{
			air.AddTarget(wingman);
		}

		FadeScreen.FadeTo(1f,0f, 5f);
		
		yield return new WaitForSeconds(1f);	
        
        Invoke("ShowMissionDialog", 1f);

        // Timeline from the fade-in: the dialog appears at about 2 s, wingmen are released at 10 s
        // and the player at 11 s. The fade-out starts at 12.5 s, and GotoSpawn runs at 14 s.
        yield return new WaitForSeconds(9f);	

		foreach(GameObject wingman in wingmanSet)
		{
			air.ReleaseTarget(wingman);
		}
						
		yield return new WaitForSeconds(1f);
		
		air.ReleaseTarget(player);		
		
		yield return new WaitForSeconds(1.5f);		
		
		FadeScreen.FadeTo(0f,1f, 1f);		
		yield return new WaitForSeconds(1.5f);
		
		// By now the 1-second fade-out started at 12.5 s has finished, so the move to spawn
		// happens on a black screen.
		player.GetComponent<MwEntityInfo>().GotoSpawn();
		
		foreach(GameObject wingman in wingmanSet)
		{
			wingman.GetComponent<MwEntityInfo>().GotoSpawn();
		}
		
		FadeScreen.FadeTo(1f,0f, 1f);
		
		TrembleManager.instance.RemoveAllTremble();
		
		
		// The aircraft stays active for 9 more seconds; then InactiveAircraft hides it and stops
		// aircraftPath.
		Invoke("InactiveAircraft", 9.0f);

		player.SendMessage("OnTurnOnMechInGame");
		foreach(GameObject wingman in wingmanSet)
		{
			wingman.SendMessage("OnTurnOnMechInGame");            
		}
	}

	void InactiveAircraft()
	{
		GameObject aircraft = GameObject.Find("aircraft");
		aircraft.SetActive(false);
		this.aircraftPath.Stop();
	}
	
	

	
	IEnumerator StartEvent()
	{
		ActiveGameUI(false);
				
		MwUtil.AllMechEntityInputEnable(false, true);
		FadeScreen.FadeTo(1f, 0f, 1f);
		
		cameraPath1.Play();
		SetCamera(pathCamera);
		
		// After 2 seconds on the path camera, the caption shows for 5 seconds. The fade-out begins
		// after 6 seconds and the path stops 3 seconds later.
		yield return new WaitForSeconds(2f);
		
		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION01_CAPTION"),5f);		
		yield return new WaitForSeconds(6f);
		
		
		FadeScreen.FadeTo(0f, 1f, 1f);		
		yield return new WaitForSeconds(3f);
		
		cameraPath1.Stop();
	}

	void ShowMissionDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION01_DIALOG1"), 4.5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	void ShowMissionDialog2()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION01_DIALOG2"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	void ShowMissionDialog3()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION01_DIALOG3"), 5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionList()
	{		
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION01_OBJECTIVE1") ,1,false);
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

	/// <summary>
	/// Cutscene sequence: dialog 2 at 0.2 s, then after 5 s a fade to black and a switch to the
	/// path camera with input off. The two bot groups spawn, the screen fades in and dialog 3
	/// shows, and the scene holds for 8 s. Finally the main camera, UI and input are restored and
	/// objective 2 is added.
	/// </summary>
	IEnumerator SpawnWalker()
	{
		Invoke("ShowMissionDialog2", 0.2f);
		
		yield return new WaitForSeconds(5f);
		
		Debug.Log("-------------------------------2");

		IsCinemaMode = true;
		ActiveGameUI(false);
				
		FadeScreen.FadeTo(0f,1f, 1f);
		
		// Waits 1.1 s, just past the 1-second fade, so the camera swap and the spawns happen on a
		// black screen.
		yield return new WaitForSeconds(1.1f);
		
		MwUtil.AllMechEntityInputEnable(false, true);		
		SetCamera(pathCamera);
		
		//spawn
		System.Collections.Generic.List<GameObject> spawnObjList1 = new System.Collections.Generic.List<GameObject>();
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
		
		FadeScreen.FadeTo(1f,0f, 2f);		
		yield return new WaitForSeconds(2f);
		ShowMissionDialog3();
		
		Debug.Log("-------------------------------3");
		
		yield return new WaitForSeconds(8f);
		
		FadeScreen.FadeTo(0f, 1f, 1f);
		// The same 0.1-second margin over the fade hides the switch back to the main camera.
		yield return new WaitForSeconds(1.1f);
		
		SetCamera(mainCamera);
		Debug.Log("---------->Change to maincamera");
		
		FadeScreen.FadeTo(1f,0f, 1f);		
		yield return new WaitForSeconds(1f);
		
		IsCinemaMode = false;		
		ActiveGameUI(true);
		
		MwUtil.AllMechEntityInputEnable(true, true);

		Debug.Log("-------------------------------4");
		
		AddNewMission();
	}
	
		
	// Update is called once per frame
	void Update ()
	{
		base.Update();
	}
	
	protected override void DestroyObj( GameObject obj, MwEntityInfo info )
	{
		// Both name checks run for every destroyed object, so a name containing both words counts
		// twice.
		if(obj.name.Contains("Strike") ==true)
		{
			destroyedWalker++;
			if (destroyedWalker >= 2)
			{
				// The >= test means every "Strike" kill after the second also schedules
				// MissionSuccess 5 seconds ahead.
				Invoke("MissionSuccess", 5f);
			}
		}
               
		 
		if(obj.name.Contains("Turret") == true)
		{		
			destroyedTurret ++;
			if(destroyedTurret >= 10)
			{
				// Turret kills past the tenth reach this block again, because the counter is never
				// reset.
				UIMissionManager.Instance.ChangeAccomplishment(1,1);
				
				StartCoroutine("SpawnWalker");
			}
		}
	
	}
}
