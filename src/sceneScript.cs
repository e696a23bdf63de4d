/*
 * Spawns the player, wingmen and bots, then holds the game UI and all mech input off for one
 * second before enabling them and setting reward targets. A destruction ends the mission once the
 * inherited count passes 6.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using mission_result = SessionMission.mission_result;

public class sceneScript : BaseStage
{
    IEnumerator Start ()
    {
        base.Start();

		SpawnPlayerAtSpawnPoint(false);
		
		List<GameObject> wingmanSet = new List<GameObject>();
		SpawnWingmanAtSpawnPoint(ref wingmanSet, false);
		
		List<GameObject> spawnObjList = new List<GameObject>();
		SpawnBotAtAllSpawnPoint(ref spawnObjList);
		
		// Inactive GUI All
		ActiveGameUI(false);
		MwUtil.AllMechEntityInputEnable(false);
		yield return new WaitForSeconds(1.0f);

		ActiveGameUI(true);
		MwUtil.AllMechEntityInputEnable(true);

		rewardFastClearTime = 60.0f;
		rewardBestDestroyCount = 4;
    }
	
	void Update()
	{
		base.Update();
	}
    
	protected override void DestroyObj(GameObject obj, MwEntityInfo info) 
	{
		// The test is strictly greater than 6, so a count of 7 is the first one that succeeds.
		if (desroyTargetCount > 6) {
			MissionSuccess();
		}
	}
}
