/*
 * Runs a mission stage that has no intro cutscene. Start plays only the inherited aircraft event,
 * then spawns bots at every spawn point, hands control to the player, swaps the music, sets
 * clear-time, kill-count and gold rewards and starts the stage. DestroyObj drives two phases: two
 * destroyed objects whose names contain FlyShipMedium complete objective 1 and start the inherited
 * squad spawn, then four walker kills complete objective 2 and end the mission. The other methods
 * show localized dialog or edit the mission list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class stage22 : BaseStage {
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
		
		yield return null;
		

		
		AudioController.PlayMusic("preBGM");

		IsCinemaMode = true;

		yield return StartCoroutine("AircraftEvent");

		IsCinemaMode = false;
		
		FadeScreen.FadeTo(1f, 0f, 3);


		SetCamera(mainCamera);
		
		List<GameObject> spawnObjList = new List<GameObject>();
		// Bots spawn only after the aircraft event and the switch back to mainCamera, once cinema
		// mode is already off.
		SpawnBotAtAllSpawnPoint(ref spawnObjList);

		MwUtil.AllMechEntityInputEnable(true, true);

		AudioController.StopMusic(1f);
		yield return new WaitForSeconds(1);
		AudioController.PlayMusic("mainBGM");
		

		IsCinemaMode = false;
		ActiveGameUI(true);

		rewardFastClearTime = 147;
		rewardBestDestroyCount = 7;

		rewardGoldBase = 140;
		rewardGoldExp = 70;

		StartStage();
		
		// ShowMissionList adds objective 1, which DestroyObj later marks with
		// ChangeAccomplishment(1, 1).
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
		
		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION22_CAPTION"), 5f);
		
		yield return new WaitForSeconds(6);
		
		FadeScreen.FadeOut(1);
		yield return new WaitForSeconds(3);

		startCameraPath.Stop();
	}
	
	void ShowMissionDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION22_DIALOG1"), 7f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionDialogAddTeam()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION22_DIALOG3"), 5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionList()
	{
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION22_OBJECTIVE1")  );
		UIMissionManager.Instance.Show();
	}
	
	void AddNewMission()
	{
		UIMissionManager.Instance.AddItem(2,Localization.instance.Get("MISSION22_OBJECTIVE2") );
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
		InGameDialog.Instance.ShowText( Localization.instance.Get("MISSION22_DIALOG2"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	// Update is called once per frame
	void Update () {
		base.Update();

		
	}
	
	protected override void DestroyObj(GameObject obj, MwEntityInfo info)
	{
		// Each destroyed object is checked only against the current phase's name filter. Once
		// phase reaches 2, no case matches and further kills are ignored.
		switch( phase )
		{
		case 0:
			if( obj.name.Contains("FlyShipMedium") )
			{
				destroyedWalker ++;
				if( destroyedWalker == 2)
				{
					phase ++;
					// Resetting here makes phase 1 count walkers from zero. Walkers destroyed
					// during phase 0 are not counted at all, since case 0 looks only for
					// FlyShipMedium.
					destroyedWalker = 0;
					UIMissionManager.Instance.ChangeAccomplishment(1, 1);

					// These fields are set before StartCoroutine because the base squad coroutine
					// reads them.
					curSquadSpawnerName = "SquadSpawner";
					addSquadSpawnMissionString = Localization.instance.Get("MISSION22_OBJECTIVE2");
					squadInvokeFunctionName = "SquadSpawnDialog";
					StartCoroutine("SquadSpawnWalkerInGamePhase");
				}
			}
			break;
		
		case 1:
			if( obj.name.Contains("walker") )
			{
				destroyedWalker ++;
				if( destroyedWalker == 4)
				{
					phase ++;
					destroyedWalker = 0;
					UIMissionManager.Instance.ChangeAccomplishment(2, 1);
					MissionSuccess();
				}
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
		InGameDialog.Instance.ShowText( Localization.instance.Get("MISSION22_DIALOG3"), 2f, InGameDialog.PORTRAIT_TYPE.WINGMAN);
		yield return new WaitForSeconds(4);
		InGameDialog.Instance.ShowText( Localization.instance.Get("MISSION22_DIALOG4"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
}
