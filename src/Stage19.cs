/*
 * Runs a stage that counts walker kills over two phases after the shared aircraft intro.
 * DestroyObj counts only objects whose name contains "walker". Four kills in phase 0 mark
 * objective 1 done, fill the inherited squad fields and start SquadSpawnWalkerInGamePhase by name.
 * Three more kills in phase 1 mark objective 2 done and call MissionSuccess.
 */
using UnityEngine;
using System.Collections;

public class stage19 : BaseStage
{
	int destroyedWalker = 0;

	/// <summary>
	/// 0 until the first four walkers fall, 1 during the squad wave, and 2 after success, when no
	/// case in DestroyObj matches any more.
	/// </summary>
	int phase = 0;

	CameraPathBezierAnimator cameraPath1;
	CameraPathBezierAnimator cameraPath2;

	CameraPathBezierAnimator startCameraPath;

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

		// Reward thresholds: a 60-second fast clear and 4 kills.
		rewardFastClearTime = 60f;
		rewardBestDestroyCount = 4;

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
		
		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION19_CAPTION"),5f);
		
		yield return new WaitForSeconds(6f);
		
		
		FadeScreen.FadeOut(1f);
		
		yield return new WaitForSeconds(3f);
		
		startCameraPath.Stop();
	}

	void ShowMissionDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION19_DIALOG1"), 5, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionList()
	{		
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION19_OBJECTIVE1"),1,false);
		UIMissionManager.Instance.Show();
	}

	void SquadSpawnDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION19_DIALOG2"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}

	// Update is called once per frame
	void Update ()
	{
		base.Update();
	}

	protected override void DestroyObj( GameObject obj, MwEntityInfo info )
	{
		switch (phase)
		{
			case 0 :
			if(obj.name.Contains("walker") == true)
			{
				destroyedWalker++;
				// An exact == test works because the counter rises by one per walker and is zeroed
				// the moment it reaches 4.
				if (destroyedWalker == 4)
				{
					phase ++;
							
					destroyedWalker = 0;

					UIMissionManager.Instance.ChangeAccomplishment(1,1);

					// add mission,
					curSquadSpawnerName = "SquadSpawner";
					addSquadSpawnMissionString = Localization.instance.Get("MISSION19_OBJECTIVE2");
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
					phase ++;		
				
					destroyedWalker = 0;
					
					UIMissionManager.Instance.ChangeAccomplishment(2,1);					
					
					// Objective 2 is marked done just before success. Phase is now 2, so later
					// kills change nothing.
					MissionSuccess();									
				}
			}
			break;
		}
	}
}
