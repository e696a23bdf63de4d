/*
 * Runs a stage with two objectives tracked side by side: destroy six walkers and collect four
 * items. DestroyObj counts walkers into objective 1. The third walker starts the inherited squad
 * spawn, and the sixth succeeds if all items are already in. EnterItemTrigger counts items into
 * objective 2 and succeeds if the walkers are already done, so either objective can be the one
 * that ends the mission. After six walkers, Update uses the regulator to spawn a bot from the
 * spawner farthest from the player whenever fewer than four mechs are alive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using mission_result = SessionMission.mission_result;

public class stage11 : BaseStage 
{
	int maxDestroyedWalker = 6;
	int destroyedWalker = 0;
	
	bool isEraseAllBomb = false;
	int itemCount = 0;
	int maxItemCount = 4;
	
	int phase = 0;
	
	private CameraPathBezierAnimator cameraPath1 = null;
	private CameraPathBezierAnimator cameraPath2 = null;
	private CameraPathBezierAnimator startCameraPath = null;
	
	/// <summary>
	/// Created with 8.0. Update spawns only on frames where the regulator's Update returns true.
	/// </summary>
	CRegulator regulator = new CRegulator(8.0f);
		
	IEnumerator Start ()
	{	
		base.Start();
		
		// Reassigns the same values as the field initializers when Start runs.
		itemCount = 0;
		maxItemCount = 4;
		maxDestroyedWalker = 6;
		isEraseAllBomb = false;
	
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
		
		rewardFastClearTime = 380;
		rewardBestDestroyCount = 8;
		rewardGoldBase = 140.0f;
		rewardGoldExp = 70.0f;
		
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
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION11_DIALOG1"), 7, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
	
	void ShowMissionList()
	{
		// Both objectives take their targets from the fields, so the list shows 6 walkers and 4
		// items.
		UIMissionManager.Instance.AddItem(1, Localization.instance.Get("MISSION11_OBJECTIVE1"), maxDestroyedWalker, true);
		UIMissionManager.Instance.AddItem(2, Localization.instance.Get("MISSION11_OBJECTIVE1_2"), maxItemCount, true);
		UIMissionManager.Instance.Show();	
	}
	
	void SquadSpawnDialog()
	{		
		InGameDialog.Instance.ShowText(Localization.instance.Get("MISSION11_DIALOG2"), 4, InGameDialog.PORTRAIT_TYPE.OPERATOR);
	}
		
	void Update()
	{
		base.Update();
		
		bool bCreateNewMech = regulator.Update(Time.deltaTime);
		// The test < (3+1) allows spawning only while at most 3 mechs are alive. The walker test
		// means this refill starts only after the sixth walker, while items may still be
		// uncollected.
		if (bCreateNewMech && MechCounter.liveMechCount < (3+1) && destroyedWalker == maxDestroyedWalker) {	
			Debug.Log("Mech Created!!!!!!!!!!!!!!!!!!");
			MakeBotDistanceFar();
							
			//InGameRoot에 부착된 MechCounter가 화면에 돌고 있는 생존 로봇 숫자를 저장하고 있다.
			//일정 숫자 이하로 로봇이 내려갈 경우는 새로운 로봇을 계속해서 생성한다.
			//로봇 숫자가 내려갈 시에만 생성함.
		}		
	}
	
	void MakeBotDistanceFar()
	{		
		// Keeps the spawner farthest from the player, measured from the origin when there is no
		// player. Example: spawners at 0.5, 20 and 35 units pick the 35-unit one. If every spawner
		// is within 1 unit, farSpawner stays null and is passed on as null.
		BotSpawner[] botSpawnerArr = FindObjectsOfType(typeof(BotSpawner)) as BotSpawner[];
		float maxDistance = 1.0f;
		float distance1 = 0.0f;
		BotSpawner farSpawner = null;
			
		Vector3 controlPlayerPos = ControlPlayer!=null ? ControlPlayer.transform.position:Vector3.zero; 
		
		foreach(BotSpawner p in botSpawnerArr)
		{
			distance1 = Vector3.Distance(controlPlayerPos, p.transform.position);
			
			if (distance1 > maxDistance) {
				maxDistance = distance1;
				farSpawner = p;			
			}						
			
		}
		
		List<GameObject> spawnObjList = new List<GameObject>();
		SpawnBotAtSpawnPoint(farSpawner, ref spawnObjList);
		
		foreach(GameObject obj in spawnObjList)
		{
			obj.SendMessage("OnTurnOnMechInGame", 0.1f);		
		}
	}
	
	/// <summary>
	/// Waits one frame, then adds one item and reports the running count to objective 2. The test
	/// is ==, so the flag is set on the fourth item and stays set after that.
	/// </summary>
	private IEnumerator EnterItemTrigger()
	{
		yield return null;
		
		Debug.Log("EnterItemTrigger");
		
		itemCount++;
		
		UIMissionManager.Instance.ChangeAccomplishment(2, itemCount);
		
		if (itemCount == maxItemCount){
			isEraseAllBomb = true;
		} 
		
		// Handles the order in which the walkers were finished before the last item.
		if (destroyedWalker == maxDestroyedWalker && isEraseAllBomb) {					
			MissionSuccess();
		}
		
	}
	
	void AdaptBotMissionText()
	{
		UIMissionManager.Instance.ChangeAccomplishment(1, destroyedWalker);
	}
	
	protected override void DestroyObj(GameObject obj, MwEntityInfo info) 
	{
		switch (phase) {			
		case 0:
			if (obj.name.Contains("walker") == true) {
				destroyedWalker++;
				
				AdaptBotMissionText();
				
				// The third walker moves the stage to phase 1. addSquadSpawnMissionString is left
				// empty here, so no new objective text is supplied.
				if (destroyedWalker == 3) {
					phase++;
					
					curSquadSpawnerName = "SquadSpawner";
					addSquadSpawnMissionString =  string.Empty;
					squadInvokeFunctionName = "SquadSpawnDialog";
					
					StartCoroutine("SquadSpawnWalkerInGamePhase");
				}
			}
			break;
		case 1:
			if (obj.name.Contains("walker") == true) {
				destroyedWalker++;
				
				AdaptBotMissionText();
				
				// Phase advances on the sixth walker whether or not the items are done. If they
				// are not, EnterItemTrigger finishes the mission later.
				if (destroyedWalker == 6) {
					phase++;

					if (isEraseAllBomb) {
						MissionSuccess();
					}					
				}
			}
			break;
		}
	}

}
