/*
 * Runs a two-phase stage. Start plays the aircraft cutscene, spawns bots at every spawn point,
 * enables play and shows objective 1 a second after StartStage. In DestroyObj, sixteen destroyed
 * entities outside team 0 complete objective 1 and start the inherited squad-spawn coroutine,
 * which three shared fields configure. Three destroyed walkers then complete objective 2 and end
 * the mission.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using mission_result = SessionMission.mission_result;

public class stage10 : BaseStage 
{
	int destroyedWalker = 0;
	int destroyedBot = 0;
	
	/// <summary>
	/// Phase 0 counts bots and phase 1 counts walkers. The switch has no case for 2, so
	/// destructions after success are ignored.
	/// </summary>
	int phase = 0;
	
	private CameraPathBezierAnimator cameraPath1 = null;
	private CameraPathBezierAnimator cameraPath2 = null;
	private CameraPathBezierAnimator startCameraPath = null;
	
	IEnumerator Start ()
	{	
		base.Start();
		
		yield return null;
		
        AudioController.PlayMusic("preBGM");		
		IsCinemaMode = true;
		
		yield return StartCoroutine("AircraftEvent");
		
		IsCinemaMode = false;
		FadeScreen.FadeTo (1.0f, 0.0f, 3.0f);

		SetCamera(mainCamera);
		
		List<GameObject> spawnObjList = new List<GameObject>();
		SpawnBotAtAllSpawnPoint(ref spawnObjList);
		
		MwUtil.AllMechEntityInputEnable(true);
		
		AudioController.StopMusic(1.0f);
		yield return new WaitForSeconds(1.0f);		
		
		AudioController.PlayMusic("mainBGM");
		IsCinemaMode = false;
		ActiveGameUI(true);
		
		rewardFastClearTime = 326;
		rewardBestDestroyCount = 21;
		rewardGoldBase = 120.00001f;
		rewardGoldExp = 60.000004f;
		
		StartStage ();
		
		//현재 진행중인 임무
		Invoke("ShowMissionList", 1.0f);		
	}
	
	private IEnumerator StartEvent()
	{
		// Inactive GUI All
		ActiveGameUI(false);
		MwUtil.AllMechEntityInputEnable(false);
				
		FadeScreen.FadeTo (1.0f, 0.0f, 1.0f);
			
		startCameraPath.Play();
        SetCamera(pathCamera);
        yield return new WaitForSeconds(2.0f);

		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION04_CAPTION"), 5);
		yield return new WaitForSeconds(6.0f);

		FadeScreen.FadeOut(1.0f);
		yield return new WaitForSeconds(3.0f);

		startCameraPath.Stop();
	}
	
	void ShowMissionDialog()
	{		
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION10_DIALOG1"), 8, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionList()
	{
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION10_OBJECTIVE1"), 1, false);
		UIMissionManager.Instance.Show();	
	}
	
	void SquadSpawnDialog()
	{		
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION10_DIALOG2"), 4, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
		
	void Update()
	{
		base.Update();		
	}
	
	protected override void DestroyObj(GameObject obj, MwEntityInfo info) 
	{
		switch (phase) {
		case 0:
			
			//detroyedBot : total destroyedtBot num
			if (info && info.team != 0) {
				destroyedBot++;
				// Because the test is == 16, it fires once. The counter is then reset, and phase 1
				// does not read it.
				if (destroyedBot == 16) {
					//success!				
					phase++;
					destroyedBot = 0;
																
					UIMissionManager.Instance.ChangeAccomplishment(1, 1);	
					
					// These are set before SquadSpawnWalkerInGamePhase is started by name.
					// squadInvokeFunctionName names SquadSpawnDialog in this class.
					curSquadSpawnerName = "SquadSpawner";
					addSquadSpawnMissionString = Localization.instance.Get("MISSION10_OBJECTIVE2");
					squadInvokeFunctionName = "SquadSpawnDialog";
					
					StartCoroutine("SquadSpawnWalkerInGamePhase");
				}
			}			
			break;
		case 1:
			// The match is case-sensitive on lowercase walker. The third match in phase 1 finishes
			// the stage.
			if (obj.name.Contains("walker") == true) {
				destroyedWalker++;
				if (destroyedWalker == 3) {
					phase++;
					destroyedWalker = 0;
					
					UIMissionManager.Instance.ChangeAccomplishment(2, 1);
		
					MissionSuccess();
				}
			}
			break;
		}
	}
		
	
	/// <summary>
	/// Plays two timed dialogs 4 seconds apart, first with the wingman portrait and then with the
	/// operator portrait.
	/// </summary>
	private IEnumerator DestroyPatrolBotEvent()
	{
		yield return new WaitForSeconds(4.0f);
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION04_DIALOG3"), 2, InGameDialog.PORTRAIT_TYPE.WINGMAN);

		yield return new WaitForSeconds(4.0f);
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION04_DIALOG4"), 4, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
}
