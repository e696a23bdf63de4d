/*
 * Runs a stage whose goal is to destroy item boxes. Each object named with "Box" raises itemCount
 * and updates objective 1's progress toward maxItemCount. Reaching the maximum calls
 * MissionSuccess. Start plays the aircraft intro, spawns bots at all spawn points and enables
 * input. Walker kills are tracked separately: the third walker in phase 0 fills the inherited
 * squad fields and starts SquadSpawnWalkerInGamePhase by name.
 */
using UnityEngine;
using System.Collections;

public class stage20 : BaseStage
{
	int destroyedWalker = 0;

	int phase = 0;

	CameraPathBezierAnimator cameraPath1;
	CameraPathBezierAnimator cameraPath2;

	CameraPathBezierAnimator startCameraPath;

	/// <summary>
	/// Counts destroyed boxes. Because it rises by one per box and is compared with ==, success
	/// fires once, on the fourth box.
	/// </summary>
	int itemCount = 0;
	/// <summary>
	/// Also used as the target count shown for objective 1.
	/// </summary>
	int maxItemCount = 4;

	// Use this for initialization
	IEnumerator Start ()
	{
		base.Start();
		yield return null;

		AudioController.PlayMusic("preBGM");

		IsCinemaMode = true;

		yield return StartCoroutine("AircraftEvent");
		IsCinemaMode = false;

		FadeScreen.FadeTo(1f,0f, 3f);
		SetCamera(mainCamera);

		// Spawn enemies
		System.Collections.Generic.List<GameObject> spawnObjList = new System.Collections.Generic.List<GameObject>();
		SpawnBotAtAllSpawnPoint(ref spawnObjList);		
		
		MwUtil.AllMechEntityInputEnable(true,true);

		AudioController.StopMusic(1f);		
		yield return new WaitForSeconds(1f);	
		AudioController.PlayMusic("mainBGM");
		
		IsCinemaMode = false;
		ActiveGameUI(true);

		// Reward thresholds: a 431-second fast clear and 26 kills.
		rewardFastClearTime = 431f;
		rewardBestDestroyCount = 26;

		// start stage
		StartStage();

		Invoke("ShowMissionList", 1f);
	}
	
	
	
	
	
	IEnumerator StartEvent()
	{
		
		ActiveGameUI(false);
				
		MwUtil.AllMechEntityInputEnable(false, true);
		FadeScreen.FadeTo(1f, 0f, 1f);
		
		startCameraPath.Play();
		SetCamera(pathCamera);
		
		yield return new WaitForSeconds(2f);
		
		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION20_CAPTION"),5f);
		
		yield return new WaitForSeconds(6f);
		
		
		FadeScreen.FadeOut(1f);
		
		yield return new WaitForSeconds(3f);
		
		startCameraPath.Stop();
	}
	
	void ShowMissionDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION20_DIALOG1"),7f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionList()
	{		
		// Objective 1 is created with maxItemCount as its target and true as the last argument,
		// where the other objectives use 1 and false. ChangeAccomplishment then reports itemCount
		// against that target.
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION20_OBJECTIVE1ABR"),maxItemCount,true);
		UIMissionManager.Instance.Show();
	}
	
	void AddNewMission()
	{
		UIMissionManager.Instance.AddItem(2, Localization.instance.Get("MISSION14_OBJECTIVE2"),1,false);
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
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION20_DIALOG2"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	// Update is called once per frame
	void Update ()
	{
		base.Update();
	}
	
	protected override void DestroyObj( GameObject obj, MwEntityInfo info )
	{
		// 박스 파괴
		if(obj.name.Contains("Box"))
		{
			itemCount++;
			// Progress is pushed on every box, so the display reads 1, 2, 3 and then 4.
			UIMissionManager.Instance.ChangeAccomplishment(1,itemCount);
			if(itemCount == maxItemCount) // 파괴시 파밍 미션 끝내기
			{
				MissionSuccess();
			}
			// Boxes return here, so they never reach the walker counting below.
			return;
		}

		switch (phase)
		{
		case 0 :
			if(obj.name.Contains("walker") == true)
			{
				destroyedWalker++;
				if (destroyedWalker == 3)
				{
					phase ++;					

					destroyedWalker = 0;
					
					// add mission,
					curSquadSpawnerName = "SquadSpawner";
					addSquadSpawnMissionString = string.Empty;
					// The dialog method is named as a string, so renaming SquadSpawnDialog
					// requires updating this value.
					squadInvokeFunctionName = "SquadSpawnDialog";
					
					
					// squad spawn					
					StartCoroutine("SquadSpawnWalkerInGamePhase");
					
				}
			}
			break;
		case 1:
			if(obj.name.Contains("walker") == true)
			{
				destroyedWalker++;
				if (destroyedWalker == 3)
				{
				}
			}
			break;
		}
	}

	IEnumerator DestroyPatrolBotEvent()
	{
		yield return new WaitForSeconds(4.0f);

		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION14_DIALOG3"),2f, InGameDialog.PORTRAIT_TYPE.WINGMAN);

		yield return new WaitForSeconds(4.0f);

		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION14_DIALOG4"),4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
}
