/*
 * Runs a mission stage with no cutscene. Start fades in, spawns bots at every spawn point and then
 * the player and wingmen, enables input, swaps to the main music, sets rewards and starts the
 * stage. The opening dialog and the mission list follow one second later. DestroyObj skips objects
 * whose MwEntityInfo is on team 0. In phase 0 it ends the mission when the eighteenth other
 * destroyed object is counted, whatever its name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class stage23 : BaseStage {
	private int destroyedWalker;
	private int destroyedTeamWalker;
	private int phase;

	private CameraPathBezierAnimator cameraPath1;
	private CameraPathBezierAnimator cameraPath2;


	private CameraPathBezierAnimator startCameraPath;


	// Use this for initialization
	IEnumerator Start () {
	
		base.Start();
		
		destroyedTeamWalker = 0; 
		
		// Waiting one frame gives other scene objects a frame in which their own Start has run
		// before spawning begins.
		yield return null;
		
		AudioController.PlayMusic("preBGM");
		
		FadeScreen.FadeTo(1f, 0f, 3);
		SetCamera(mainCamera);

		List<GameObject> spawnObjList = new List<GameObject>();
		SpawnBotAtAllSpawnPoint(ref spawnObjList);

		SpawnPlayerAtSpawnPoint(false);
		List<GameObject> wingmanSet = new List<GameObject>();
		SpawnWingmanAtSpawnPoint( ref wingmanSet, false);
		
		MwUtil.AllMechEntityInputEnable(true, true);
		IsCinemaMode = false;

		AudioController.StopMusic(1f);
		yield return new WaitForSeconds(1);
		AudioController.PlayMusic("mainBGM");
		
		ActiveGameUI(true);

		rewardFastClearTime = 261;
		rewardBestDestroyCount = 12;

		rewardGoldBase = 140;
		rewardGoldExp = 70;
		

		StartStage();
		
		// Both methods are looked up by name and run one second after StartStage.
		Invoke("ShowMissionDialog", 1);
		Invoke("ShowMissionList", 1);
	}
	
	IEnumerator StartEvent()
	{
		ActiveGameUI(false);
		MwUtil.AllMechEntityInputEnable(false, true);
		
		FadeScreen.FadeTo(1f,0,1);
		
		//camera path
		
		startCameraPath.Play();
		
		SetCamera(pathCamera);
		
		yield return new WaitForSeconds(2);
		
		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION23_CAPTION"), 5f);
		
		yield return new WaitForSeconds(6);
		
		FadeScreen.FadeOut(1);
		yield return new WaitForSeconds(3);
		
		startCameraPath.Stop();
	}
	
	void ShowMissionDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION23_DIALOG1"), 7f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionDialogAddTeam()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION23_DIALOG3"), 5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionList()
	{
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION23_OBJECTIVE1")  );
		UIMissionManager.Instance.Show();
	}
	
	void AddNewMission()
	{
		UIMissionManager.Instance.AddItem(2,Localization.instance.Get("MISSION23_OBJECTIVE2") );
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
		InGameDialog.Instance.ShowText( Localization.instance.Get("MISSION23_DIALOG2"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();

		
	}
	
	protected override void DestroyObj(GameObject obj, MwEntityInfo info)
	{
		// The test uses Unity's object truth check, so an object with no MwEntityInfo skips this
		// return and is still counted.
		if( info && info.team == 0)	// has to be team != 0 ( ignore player team)
		{
			return;
		}
		switch( phase )
		{
		case 0:
			{
				destroyedWalker ++;
				// Nothing in this file changes phase, so every destruction not on team 0 counts.
				// MissionSuccess runs when the count reaches 18, and later kills move past 18
				// without matching again.
				if( destroyedWalker == 18)
				{
					MissionSuccess();
				}
			}
			break;
			

		case 1:
			if( obj.name.Contains("walker") )
			{
				destroyedWalker ++;
			}
			break;
		}
	}
	
	/// <summary>
	/// The first line appears 4 seconds in and lasts 2 seconds; the second appears 8 seconds in and
	/// lasts 4 seconds.
	/// </summary>
	IEnumerator DestroyPatrolBotEvent()
	{
		yield return new WaitForSeconds(4);
		InGameDialog.Instance.ShowText( Localization.instance.Get("MISSION23_DIALOG3"), 2f, InGameDialog.PORTRAIT_TYPE.WINGMAN);
		yield return new WaitForSeconds(4);
		InGameDialog.Instance.ShowText( Localization.instance.Get("MISSION23_DIALOG4"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
}
