/*
 * Runs a mission stage whose progress comes from messages as well as kills. Start plays the intro
 * and the inherited aircraft event in sequence, then returns control, starts the main music, sets
 * reward thresholds and starts the stage. OnTriggerEnter starts the first squad spawn.
 * OnRadarTriggerEnter changes the music, runs an elite squad spawn, plays an escape cutscene,
 * respawns bots and marks objective 1. OnEscapeEnter ends the mission, and DestroyObj marks
 * objective 2 after the third patrol kill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class stage4 : BaseStage {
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
		
		yield return null;
		
		AudioController.PlayMusic("preBGM");

		IsCinemaMode = true;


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

		rewardFastClearTime = 280;
		rewardBestDestroyCount = 5;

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

		SetCamera(pathCamera);
		
		yield return new WaitForSeconds(2);
		
		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION04_CAPTION"), 5f);
		
		yield return new WaitForSeconds(6);
		
		FadeScreen.FadeOut(1);
		yield return new WaitForSeconds(3);

		startCameraPath.Stop();
	}

	/// <summary>
	/// Points the inherited squad coroutine at SquadSpawner and waits for it to finish; the three
	/// fields must be set before it starts.
	/// </summary>
	IEnumerator OnTriggerEnter()
	{
		yield return null;
		curSquadSpawnerName = "SquadSpawner";
		addSquadSpawnMissionString = Localization.instance.Get("MISSION04_OBJECTIVE2") ;
		squadInvokeFunctionName = "SquadSpawnDialog";
		yield return StartCoroutine("SquadSpawnWalkerInGamePhase");
	}

	/// <summary>
	/// Each step waits for the previous one: the dialog follows a two-second pause and mainBGM2
	/// comes four seconds later. Then the elite squad runs, and its coroutine must end before the
	/// escape cutscene starts.
	/// </summary>
	IEnumerator OnRadarTriggerEnter()
	{
		yield return null;

		AudioController.StopMusic(1f);
		yield return new WaitForSeconds(2);
		InGameDialog.Instance.ShowText( Localization.instance.Get("MISSION04_DIALOG5"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
		yield return new WaitForSeconds(4);
		AudioController.PlayMusic("mainBGM2");

		curSquadSpawnerName = "SquadEliteSpawner";
		addSquadSpawnMissionString = Localization.instance.Get("MISSION04_OBJECTIVE3") ;
		squadInvokeFunctionName = "SquadSpawnDialog2";
		yield return StartCoroutine("SquadSpawnWalkerInGamePhase");


		IsCinemaMode = true;
		ActiveGameUI(false);
		// Control and UI stay off until the cutscene and the fade are over.
		MwUtil.AllMechEntityInputEnable(false, true);
		
		GameObject cameraPathObj = GameObject.Find("EscapeCameraPath");
		CameraPathBezierAnimator cameraPath = cameraPathObj.GetComponent<CameraPathBezierAnimator>();
		yield return null;
		cameraPath.Play();
		SetCamera(pathCamera);
		InGameDialog.Instance.ShowText( Localization.instance.Get("MISSION04_DIALOG7"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
		yield return new WaitForSeconds(5);
		
		// The switch back to mainCamera and the bot respawn happen as FadeIn starts, after 1.5
		// seconds of fade-out.
		FadeScreen.FadeOut(1);
		yield return new WaitForSeconds(1.5f);
		FadeScreen.FadeIn(1);

		SetCamera(mainCamera);
		cameraPath.Stop();
		List<GameObject> botList = new List<GameObject>();
		SpawnBotAtSpawnPoint( "BotSpawner", ref botList );
		ActiveGameUI(true);
		MwUtil.AllMechEntityInputEnable(true, true);	// only when camera path ended.
		IsCinemaMode = false;

		// Objective 1 is marked only after the escape cutscene has handed control back.
		UIMissionManager.Instance.ChangeAccomplishment(1, 1);


	}


	/// <summary>
	/// One frame after the message arrives, the mission is declared a success; no other condition
	/// is checked here.
	/// </summary>
	IEnumerator OnEscapeEnter()
	{
		yield return null;

		MissionSuccess();
	}

	void ShowMissionDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION04_DIALOG1"), 5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	void ShowMissionList()
	{
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION04_OBJECTIVE1")  );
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
		InGameDialog.Instance.ShowText( Localization.instance.Get("MISSION04_DIALOG2"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	void SquadSpawnDialog2()
	{
		InGameDialog.Instance.ShowText( Localization.instance.Get("MISSION04_DIALOG6"), 5.5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	// Update is called once per frame
	void Update () {
		base.Update();

		
	}
	
	protected override void DestroyObj(GameObject obj, MwEntityInfo info)
	{
		// destroyedWalker is not reset, so on the third patrol kill the check below also matches
		// in the same call. Phase goes from 0 straight to 2, DestroyPatrolBotEvent and objective 2
		// happen once, and later kills only raise the count.
		if( obj.name.Contains("patrol") )
		{
			destroyedWalker ++;
			if( destroyedWalker == 3 && phase == 0)
			{
				phase ++;
				StartCoroutine("DestroyPatrolBotEvent");
				UIMissionManager.Instance.ChangeAccomplishment(2, 1);
			}
			
			if( destroyedWalker == 3  && phase == 1)
			{
				phase ++;

			}
		}
	}
	
	/// <summary>
	/// The first line appears 4 seconds in and lasts 2 seconds; the second appears 8 seconds in and
	/// lasts 4 seconds.
	/// </summary>
	IEnumerator DestroyPatrolBotEvent()
	{
		yield return new WaitForSeconds(4);
		InGameDialog.Instance.ShowText( Localization.instance.Get("MISSION04_DIALOG3"), 2f, InGameDialog.PORTRAIT_TYPE.WINGMAN);
		yield return new WaitForSeconds(4);
		InGameDialog.Instance.ShowText( Localization.instance.Get("MISSION04_DIALOG4"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
}
