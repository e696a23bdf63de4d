/*
 * Runs a mission whose success depends on collecting items, while walker kills only advance side
 * phases. Start resets the item counters, plays the intro coroutine in cinema mode, spawns bots,
 * re-enables input, switches music, sets the rewards, starts the stage and shows the objective
 * list a second later. The list's first entry is built from maxItemCount. EnterItemTrigger raises
 * itemCount by one per call and updates that entry, and the call that brings the count to
 * maxItemCount ends the mission. DestroyObj counts walkers: four in phase 0 start the squad wave,
 * three more in phase 1 mark objective 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class stage16 : BaseStage
{
	#region MISSION LOGIC CODE

	// 복사&붙여넣기한 변수
	private int destroyedWalker = 0;

	private int phase;
	
	private CameraPathBezierAnimator cameraPath1;
	private CameraPathBezierAnimator cameraPath2;
	private CameraPathBezierAnimator startCameraPath;

	/// <summary>
	/// itemCount is how many items have been collected, and maxItemCount is the total needed for
	/// success.
	/// </summary>
	private int itemCount = 0;
	private int maxItemCount = 4;
	
	private IEnumerator Start()
	{
		base.Start();

		// Start sets both counters again, so they begin at 0 and 4 whenever this coroutine runs.
		itemCount = 0;
		maxItemCount = 4;
		
		yield return null;

		AudioController.PlayMusic("preBGM");
		
		IsCinemaMode = true;
		yield return StartCoroutine("AircraftEvent");
		IsCinemaMode = false;
		
		FadeScreen.FadeTo(1f, 0f, 3f);
		
		SetCamera(mainCamera);
		
		// Spawn Bots
		List<GameObject> spawnObjList = new List<GameObject>();
		SpawnBotAtAllSpawnPoint(ref spawnObjList);
		
		MwUtil.AllMechEntityInputEnable(true, true);
		
		AudioController.StopMusic(1f);
		
		yield return new WaitForSeconds(1f);
		AudioController.PlayMusic("mainBGM");

		// Start!
		IsCinemaMode = false;
		ActiveGameUI(true);

		rewardFastClearTime = 236f;
		rewardBestDestroyCount = 7;
		rewardGoldBase = 140f;
		rewardGoldExp = 70f;

		StartStage();
		Invoke("ShowMissionList", 1f);
	}
	
	private IEnumerator StartEvent()
	{
		ActiveGameUI(false);

		MwUtil.AllMechEntityInputEnable(false, true);
		FadeScreen.FadeTo(1f, 0f, 1f);

		startCameraPath.Play();
		SetCamera(pathCamera);
		
		yield return new WaitForSeconds(2f);
		InGameCaption.Instance.ShowText(Localization.instance.Get("MISSION16_CAPTION"), 5f);
		
		yield return new WaitForSeconds(6f);
		FadeScreen.FadeOut(1f);
		
		yield return new WaitForSeconds(3f);
		
		startCameraPath.Stop();
	}

	private void ShowMissionDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION16_DIALOG1"), 5f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}	
	
	private void ShowMissionList()
	{
		// The item goal is passed as the target for objective 1, so it shows 4 here. Changing
		// maxItemCount changes both the display and the success test.
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION16_OBJECTIVE1"), maxItemCount, true);
		UIMissionManager.Instance.Show();
	}

	private void SquadSpawnDialog()
	{
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION16_DIALOG2"), 4f, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	private void Update()
	{
		base.Update();
	}
	
	private IEnumerator EnterItemTrigger()
	{
		// Waits one frame before counting the item.
		yield return null;

		Debug.Log("EnterItemTrigger");

		// Each call counts once. With maxItemCount 4, the fourth call passes 4 to the mission list
		// and calls MissionSuccess. Any fifth call goes past 4 and does not trigger success again.
		++itemCount;
		UIMissionManager.Instance.ChangeAccomplishment(1, itemCount);
		
		// 체크
		if(itemCount == maxItemCount)
		{
			MissionSuccess();
		}
	}
	
	protected override void DestroyObj(GameObject obj, MwEntityInfo info)
	{
		// There is no team filter here. Any destroyed object with "walker" in its name counts.
		switch(phase)
		{
		case 0:
			if(obj.name.Contains("walker"))
			{
				destroyedWalker += 1;

				// Phase 0 ends at the fourth walker, which starts the squad wave without touching
				// objective 1, since that objective tracks items.
				if(destroyedWalker == 4)
				{
					++phase;
					destroyedWalker = 0;
					
					curSquadSpawnerName = "SquadSpawner";
					addSquadSpawnMissionString = Localization.instance.Get("MISSION16_OBJECTIVE2");
					squadInvokeFunctionName = "SquadSpawnDialog";
					
					StartCoroutine("SquadSpawnWalkerInGamePhase");
				}
			}
			break;
		case 1:
			if(obj.name.Contains("walker"))
			{
				destroyedWalker += 1;

				// The third walker in phase 1 marks objective 2 done. In this class only
				// EnterItemTrigger calls MissionSuccess.
				if(destroyedWalker == 3)
				{
					++phase;
					destroyedWalker = 0;

					UIMissionManager.Instance.ChangeAccomplishment(2, 1);
				}
			}
			break;
		}
		
	}
	#endregion
}
