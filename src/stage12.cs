/*
 * Runs a multi-round stage driven mostly by trigger coroutines. Start finds the opening camera
 * path, plays the opening and aircraft cutscenes, spawns bots and shows objective 1.
 * OnTriggerEnter switches to phase 1 and starts a squad spawn. OnRadarTriggerEnter runs a second,
 * elite squad spawn, then plays an escape cutscene and marks objective 1 done. OnEscapeEnter ends
 * the mission. While the phase is still 0, eight destroyed walkers also succeed. Each squad spawn
 * is set up through three inherited fields assigned just before it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using mission_result = SessionMission.mission_result;

public class stage12 : BaseStage 
{
	int destroyedWalker = 0;
	
	int phase = 0;
	
	private CameraPathBezierAnimator cameraPath1 = null;
	private CameraPathBezierAnimator cameraPath2 = null;
	private CameraPathBezierAnimator startCameraPath = null;
	
	IEnumerator Start ()
	{	
		base.Start();
		
		// This must be assigned before StartEvent runs, because StartEvent plays and stops this
		// path.
		GameObject cameraPathObj3 = GameObject.Find("StartEventCameraPath");
		startCameraPath = cameraPathObj3.GetComponent<CameraPathBezierAnimator>();
		
		yield return null;
	
        AudioController.PlayMusic("preBGM");		
		IsCinemaMode = true;
		
		yield return StartCoroutine("StartEvent");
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
		
		rewardFastClearTime = 241;
		rewardBestDestroyCount = 8;
		
		StartStage ();
		
		//현재 진행중인 임무
		Invoke("ShowMissionList", 1.0f);		
	}
	
	/// <summary>
	/// Runs about 11 seconds: 2 s on the path, 6 s of caption, then FadeOut and 3 s more before the
	/// path stops.
	/// </summary>
	private IEnumerator StartEvent()
	{
		// Inactive GUI All
		ActiveGameUI(false);
		MwUtil.AllMechEntityInputEnable(false);
				
		FadeScreen.FadeTo (1.0f, 0.0f, 1.0f);
			
		startCameraPath.Play();
        SetCamera(pathCamera);
        yield return new WaitForSeconds(2.0f);

		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION12_CAPTION"), 5);
		yield return new WaitForSeconds(6.0f);

		FadeScreen.FadeOut(1.0f);
		yield return new WaitForSeconds(3.0f);

		startCameraPath.Stop();
	}
	
	
	/// <summary>
	/// Setting phase 1 first turns off the eight-walker success in DestroyObj. The coroutine then
	/// waits until the squad spawn coroutine finishes.
	/// </summary>
	private IEnumerator OnTriggerEnter()
	{
		yield return null;
		//Round2
		phase = 1;
		curSquadSpawnerName = "SquadSpawner";
		addSquadSpawnMissionString = Localization.instance.Get("MISSION12_OBJECTIVE2");
		squadInvokeFunctionName = "SquadSpawnDialog";
		yield return StartCoroutine("SquadSpawnWalkerInGamePhase");
	}
	
	/// <summary>
	/// Round 3 timeline: a 2 s wait, a 4 s dialog, the elite squad spawn run to completion, then a
	/// 5 s escape flyover with UI and input off. A 1.5 s fade-out and a fade-in follow before the
	/// switch back to the main camera.
	/// </summary>
	private IEnumerator OnRadarTriggerEnter()
	{
		yield return null;
		yield return new WaitForSeconds(2.0f);
		
		//Round3
		
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION12_DIALOG5"), 4, InGameDialog.PORTRAIT_TYPE.OPERATOR);
		yield return new WaitForSeconds(4.0f);
		
		curSquadSpawnerName = "SquadEliteSpawner";
		addSquadSpawnMissionString = Localization.instance.Get("MISSION12_OBJECTIVE3");
		squadInvokeFunctionName = "SquadSpawnDialog2";
		yield return StartCoroutine("SquadSpawnWalkerInGamePhase");
		
		//Show Warning
		IsCinemaMode = true;
		ActiveGameUI(false);
		MwUtil.AllMechEntityInputEnable(false);
		
		GameObject cameraPathObj = GameObject.Find("EscapeCameraPath");
		CameraPathBezierAnimator cameraPath = cameraPathObj.GetComponent<CameraPathBezierAnimator>();
		
		yield return null;
			
		cameraPath.Play();
        SetCamera(pathCamera);
		
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION12_DIALOG7"), 4, InGameDialog.PORTRAIT_TYPE.OPERATOR);
        yield return new WaitForSeconds(5.0f);
		
		FadeScreen.FadeOut(1f);
		yield return new WaitForSeconds(1.5f);
		FadeScreen.FadeIn(1f);
		
		SetCamera(mainCamera);
		cameraPath.Stop();
		
		ActiveGameUI(true);
		MwUtil.AllMechEntityInputEnable(true);
		IsCinemaMode = false;		
		
		// Objective 1 is marked complete here, after the escape cutscene, rather than by kills.
		UIMissionManager.Instance.ChangeAccomplishment(1, 1);
	}
	
	/// <summary>
	/// Ends the mission without checking phase or kill count.
	/// </summary>
	private IEnumerator OnEscapeEnter()
	{
		yield return null;
		
		//Round4
		MissionSuccess();
	}
	
	void ShowMissionDialog()
	{		
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION12_DIALOG1"), 5, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionList()
	{
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION12_OBJECTIVE1"), 1, false);
		UIMissionManager.Instance.Show();	
	}
	
	void AddNewMission()
	{
		UIMissionManager.Instance.AddItem(2, Localization.instance.Get("MISSION12_OBJECTIVE2"), 1, false);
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
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION12_DIALOG2"), 4, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void SquadSpawnDialog2()
	{		
		// Uses a 5.5-second display time, the only fractional one in this stage.
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION12_DIALOG6"), 5.5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
		
	void Update()
	{
		base.Update();		
	}
	
	protected override void DestroyObj(GameObject obj, MwEntityInfo info) 
	{
		if (obj.name.Contains("walker") == true) {
			destroyedWalker++;
			
			// Both conditions are tested only when the count equals 8. If phase has already
			// changed by the eighth walker, later kills never succeed here.
			if (destroyedWalker == 8 && phase == 0) {
				MissionSuccess();
			}
		}
	}
	
	/// <summary>
	/// Two dialogs 4 seconds apart, first with the wingman portrait and then with the operator
	/// portrait.
	/// </summary>
	private IEnumerator DestroyPatrolBotEvent()
	{
		yield return new WaitForSeconds(4.0f);
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION12_DIALOG3"), 2, InGameDialog.PORTRAIT_TYPE.WINGMAN);

		yield return new WaitForSeconds(4.0f);
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION12_DIALOG4"), 4, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
}
