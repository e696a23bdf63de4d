/*
 * Stage script built on BaseStage. Its Start coroutine fades in and spawns bots, prefabs, the
 * player and wingmen, then enables mech input. After one second it shows the game UI, sets reward
 * values, calls StartStage and schedules the objective list. The other methods push localized text
 * through singletons, run a timed intro camera sequence, or spawn from the spawner farthest from
 * the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class arena1 : BaseStage
{

	private int destroyedWalker = 0;
	private int destroyedTeamWalker = 0;

	private int phase = 0;

	private CameraPathBezierAnimator cameraPath1, cameraPath2;
	private CameraPathBezierAnimator startCameraPath;

	private CRegulator regulator = new CRegulator(7);

	IEnumerator  Start ()
	{     
		base.Start();

		destroyedTeamWalker = 0;

		// Defers the rest of the setup by one frame, so spawning begins only after the scene's
		// first-frame Start calls have run.
		yield return null;


		FadeScreen.FadeTo( 1, 0, 3 );

		SetCamera( mainCamera );

		// spawn al nav spawner
		List<GameObject> spawnObjList = new List<GameObject>();
		SpawnBotAtAllSpawnPoint(ref spawnObjList);

		List<GameObject> spawnObjList2 = new List<GameObject>();
		SpawnPrefabAtAllSpawnPoint(ref spawnObjList2);

		// player spawn
		SpawnPlayerAtSpawnPoint( false );
		List<GameObject> wingmanSet = new List<GameObject>();
		SpawnWingmanAtSpawnPoint(ref wingmanSet, false);

		// turn on mech ai
		MwUtil.AllMechEntityInputEnable(true, true);

		IsCinemaMode = false;

		yield return new WaitForSeconds( 1 );
		ActiveGameUI( true );

		rewardFastClearTime = 261f;
		rewardBestDestroyCount = 12;
		rewardGoldBase = 140;
		rewardGoldExp = 70;

		StartStage();

		// Invoke finds the method by its name string, so renaming ShowMissionList breaks this call
		// silently.
		Invoke("ShowMissionList", 1);
		AudioController.PlayMusic("mainBGM");

	}

	IEnumerator StartEvent()
	{
		ActiveGameUI( false );
		MwUtil.AllMechEntityInputEnable(false, true);

		FadeScreen.FadeTo( 1, 0, 1 );

		// About 11 seconds in all: a 2-second wait, 6 seconds covering the 5-second caption, then
		// a 1-second fade and 3 more seconds before the path stops.
		startCameraPath.Play();
		SetCamera( pathCamera );

		yield return new WaitForSeconds(2);

		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION15_CAPTION"), 5 );
		yield return new WaitForSeconds(6);

		FadeScreen.FadeOut(1);

		yield return new WaitForSeconds(3);

		startCameraPath.Stop();
	}


	void  ShowMissionDialog ()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION15_DIALOG1"), 5 , InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	void ShowMissionDialogAddTeam()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION15_DIALOG3"), 5 , InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	void ShowMissionList()
	{
		// Uses objective id 1, while AddNewMission adds id 2 and EraseMission removes it, so these
		// ids must stay in step.
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION15_OBJECTIVE1"), 1, false);
		UIMissionManager.Instance.Show();
	}

	void AddNewMission()
	{
		UIMissionManager.Instance.AddItem(2, Localization.instance.Get("MISSION15_OBJECTIVE2"), 1, false);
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

	void  ClearMissionList ()
	{
		UIMissionManager.Instance.Clear();
	}

	void  SquadSpawnDialog ()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION15_DIALOG2"), 4 , InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	void  Update ()
	{
		// Unity calls this class's Update in place of the base one, so this forwarding call keeps
		// BaseStage's per-frame work running.
		base.Update();
	}

	void  MakeBotDistanceFar ()
	{
		BaseSpawner[] spawnerAll = FindObjectsOfType(typeof(BaseSpawner)) as BaseSpawner[];
		// Because this starts at 1, a spawner within one unit of the player is never picked. With
		// distances 0.5, 30 and 12 the loop picks 30, and the strict test keeps the first spawner
		// found on a tie.
		float farestDistance = 1;
		Vector3 controlPlayerPos = (ControlPlayer != null) ? ControlPlayer.transform.position : Vector3.zero;
		float distance;
		BaseSpawner farestSpawner;
		farestSpawner = null;
		foreach (BaseSpawner ii in spawnerAll)
		{
			// Team 0 spawners are skipped, so only other teams compete.
			if( ii.team == 0) continue;

			distance = Vector3.Distance(controlPlayerPos, ii.transform.position);
			if( distance > farestDistance ) {
				farestDistance = distance;
				farestSpawner = ii;
			}
		}

		if( farestSpawner == null ) return;

		List<GameObject> spawnObjList = new List<GameObject>();

		farestSpawner.Spawn(this.gameObject, ref spawnObjList);
		foreach(GameObject ii in spawnObjList )
		{
			// By default SendMessage logs an error when no component on the object handles the
			// message.
			ii.SendMessage("OnTurnOnMechInGame", 0.1f);
		}
	}


	protected override	 void  DestroyObj ( GameObject obj ,   MwEntityInfo info  )
	{
		switch(phase)
		{
		case 0:
			if( obj.name.Contains("walker") ) {

			}
			break;
		case 1:
			if( obj.name.Contains("walker") ) {

			}
			break;
		}

	}

	IEnumerator DestroyPatrolBotEvent()
	{
		// The wingman line shows for 2 seconds after a 4-second delay, and the 4-second operator
		// line follows 4 seconds later.
		yield return new WaitForSeconds(4);

		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION15_DIALOG3"), 2 , InGameDialog.PORTRAIT_TYPE.WINGMAN);

		yield return new WaitForSeconds(4);
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION15_DIALOG4"), 4 , InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
}
