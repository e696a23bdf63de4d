/*
 * Runs a stage in which enemy waves come from three prefab spawners in rotation, followed by a
 * timed reinforcement drop and a final attack that decides success. Start plays the AircraftEvent
 * intro, spawns bots, enables input, sends the first prefabSpawner1 wave, sets phase to 1 and
 * schedules CountTimer. DestroyObj reads phase. In phases 0 to 2, once the spawner behind the live
 * wave reports IsHalfDelete, the next spawner fires in the order 1, 2, 3 and back to 1. CountTimer
 * schedules SpawnTeam and LastAttack. LastAttack sets phase 3, where three kills of objects named
 * with "last" lead to MissionSuccess.
 */
using UnityEngine;
using System.Collections;
using JsonFx;
using System.Collections.Generic;

public class stage18 : BaseStage
{
	int destroyedWalker = 0;
	/// <summary>
	/// Reset to zero whenever a new wave spawns or the last attack begins; only phase 3 compares
	/// it, against 3.
	/// </summary>
	int destroyedBot = 0;

	/// <summary>
	/// Values 0, 1 and 2 select which spawner's IsHalfDelete DestroyObj checks; LastAttack sets 3,
	/// which stops the wave rotation.
	/// </summary>
	int phase = 0;

	CameraPathBezierAnimator cameraPath1;
	CameraPathBezierAnimator cameraPath2;

	CameraPathBezierAnimator startCameraPath;

	/// <summary>
	/// Public so they can be set in the Unity inspector; DestroyObj spawns from them in the order
	/// 1, 2, 3, then back to 1.
	/// </summary>
	public PrefabSpawner prefabSpawner1;
	public PrefabSpawner prefabSpawner2;
	public PrefabSpawner prefabSpawner3;

	/// <summary>
	/// Only its name is used, as the spawn point name passed to SpawnSquadAtSpawnPoint when phase 1
	/// ends.
	/// </summary>
	public SquadSpawner squadSpawner;
	// Use this for initialization
	IEnumerator Start ()
	{
		base.Start();
		// Resumes on the next frame, so the rest of the first frame finishes before the intro
		// starts.
		yield return null;

		AudioController.PlayMusic("preBGM");

		IsCinemaMode = true;

		// Waits until the AircraftEvent coroutine, started by name, has finished; cinema mode
		// stays on for its whole run.
		yield return StartCoroutine("AircraftEvent");
		IsCinemaMode = false;

		FadeScreen.FadeTo(1f,0f, 3f);
		SetCamera(mainCamera);

		// Spawn enemies
		List<GameObject> spawnObjList = new List<GameObject>();
		SpawnBotAtAllSpawnPoint(ref spawnObjList);
		

		MwUtil.AllMechEntityInputEnable(true,true);
		

		AudioController.StopMusic(1f);		
		yield return new WaitForSeconds(1f);	
		AudioController.PlayMusic("mainBGM");
		
		IsCinemaMode = false;
		ActiveGameUI(true);

		// Reward thresholds for this stage: a 300-second fast clear and 4 kills for the
		// best-destroy reward.
		rewardFastClearTime = 300f;
		rewardBestDestroyCount = 4;

		// start stage
		StartStage();

		Invoke("ShowMissionList", 1f);

		List<GameObject> spawnObjList2 = new List<GameObject>();
		// The first wave comes from prefabSpawner1, so phase is set to 1. DestroyObj then waits
		// for prefabSpawner1.IsHalfDelete() before sending the next wave.
		prefabSpawner1.Spawn (gameObject, ref spawnObjList2);		
		phase = 1;

		// The countdown starts 6 seconds after the stage starts, 5 seconds after the mission list
		// appears.
		Invoke("CountTimer",6f);
		
	}

	IEnumerator StartEvent()
	{
		
		ActiveGameUI(false);
				
		MwUtil.AllMechEntityInputEnable(false, true);
		FadeScreen.FadeTo(1f, 0f, 1f);
		
		startCameraPath.Play();
		SetCamera(pathCamera);
		
		yield return new WaitForSeconds(2f);
		
		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION18_CAPTION"),5f);		
		yield return new WaitForSeconds(6f);
		
		
		FadeScreen.FadeOut(1f);		
		yield return new WaitForSeconds(3f);
		
		startCameraPath.Stop();
	}

	void ShowMissionDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION18_DIALOG1"),7f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionList()
	{		
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION18_OBJECTIVE1") ,1,false);
		UIMissionManager.Instance.Show();
	}
	
	void AddNewMission()
	{
		UIMissionManager.Instance.AddItem(2, Localization.instance.Get("MISSION18_OBJECTIVE2"),1,false);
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
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION18_DIALOG2"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	void ShowMissionDialogAddTeam()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION15_DIALOG3"), 5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);		
	}


	// Update is called once per frame
	void Update ()
	{
		base.Update();
	}

	void CountTimer()
	{
		// 4 * 60 = 240 seconds. Both Invokes are measured from this call, so SpawnTeam fires at
		// 241 s and LastAttack at 270 s.
		float m = 4f * 60f;
		
		UITimer.Instance.Start(m);
		UITimer.Instance.WarningTime = 10f;
		Invoke("SpawnTeam", m + 1f);
		Invoke("LastAttack", m + 30f);
	}

	void SpawnTeam()
	{
		UITimer.Instance.Hide();
		// Starts the aircraft drop coroutine with the names "aircraftBot", "AircraftBotPath" and
		// "SquadSpawner_team", plus "ShowMissionDialogAddTeam" as the method to run by name.
		StartCoroutine(AircraftEventBotInGamePhase("aircraftBot", "AircraftBotPath", "SquadSpawner_team", "ShowMissionDialogAddTeam"));
	}

	void LastAttack()
	{
		// Phase 3 takes DestroyObj out of the wave rotation. destroyedBot is zeroed so only kills
		// from this point count toward the 3 needed.
		phase = 3;
		destroyedBot = 0;

		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION18_DIALOG3"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
		List<GameObject> newTeamList;
		SpawnSquadAtSpawnPoint("SquadSpawnerLast",out newTeamList);

		for(int i = 0; i < newTeamList.Count; i++)
		{
			// Each mech of the final squad is sent OnTurnOnMechInGame with a 2f argument.
			newTeamList[i].SendMessage("OnTurnOnMechInGame", 2f);            
		}
	}

	protected override void DestroyObj( GameObject obj, MwEntityInfo info )
	{
		// 사망체크 하기전 팀 체크 필요.
		if(info && info.team == 0)
			return;


		// Team 0 kills have already returned above. Phases 0 to 2 share one pattern: destroyedBot
		// rises, but only the previous spawner's IsHalfDelete decides. When it is true, a new wave
		// spawns and phase advances, with 2 wrapping back to 0.
		switch (phase)
		{
			case 0 :

				destroyedBot++;				
				if(prefabSpawner3.IsHalfDelete())
				{
					Debug.Log("-------------------------------------Spawn1");
					destroyedBot = 0;
					List<GameObject> spawnObjList = new List<GameObject>();
					prefabSpawner1.Spawn(gameObject, ref spawnObjList);
					phase ++;
				}
				break;
			case 1 :

				destroyedBot++;
				if(prefabSpawner1.IsHalfDelete())
				{
					Debug.Log("-------------------------------------Spawn2");
					destroyedBot = 0;
					List<GameObject> spawnObjList = new List<GameObject>();
					prefabSpawner2.Spawn(gameObject, ref spawnObjList);
					phase ++;

					List<GameObject> squadMechList;
					// Alongside the prefabSpawner2 wave, a squad spawns at the point named after
					// squadSpawner, and each of its mechs is turned on with 2f.
					SpawnSquadAtSpawnPoint(squadSpawner.name,out squadMechList);

					for(int i = 0; i < squadMechList.Count; i++)
					{
						squadMechList[i].SendMessage("OnTurnOnMechInGame", 2f);            
					}


				}
				break;
			case 2 :

				destroyedBot++;
				if(prefabSpawner2.IsHalfDelete())
				{
					Debug.Log("-------------------------------------Spawn3");
					destroyedBot = 0;
					List<GameObject> spawnObjList = new List<GameObject>();
					prefabSpawner3.Spawn(gameObject, ref spawnObjList);
					phase = 0;
				}
				break;
			case 3 :
				// Contains is case-sensitive, so only names holding lowercase "last" count toward
				// the final three.
				if(obj.name.Contains("last") == true)
				{
					destroyedBot++;
					if (destroyedBot >= 3)
					{
						// This branch is reached on the third matching kill and on every later
						// one, and each time it schedules MissionSuccess 3 seconds ahead.
						Invoke("MissionSuccess",3f);
					}
				}
				break;
		}
	}

	IEnumerator DestroyPatrolBotEvent()
	{
		yield return new WaitForSeconds(4.0f);
		
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION18_DIALOG3"),2f, InGameDialog.PORTRAIT_TYPE.WINGMAN);
		
		yield return new WaitForSeconds(4.0f);
		
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION18_DIALOG4"),4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
		
	}
}
