/*
 * Keeps one arena bot alive at a time, cycling through arenaBotList. Every seven seconds, Update
 * checks whether the last spawned bot still has health. If it does not, Update schedules
 * DelayedSpawn once, using alreadySet as a guard. DelayedSpawn spawns the next bot with baseStage
 * as its death receiver and turns it on.
 */
using UnityEngine;
using System.Collections.Generic;

public class BotArenaSpawner : BotSpawner {
	
	public BaseStage baseStage;	
	public int[] arenaBotList;
	public float delayedSpawnTime = 1.0f;
	
	private int curBot;
	private GameObject spawnObj;
	private List<GameObject> spawnObjList = new List<GameObject>();
	private bool alreadySet = false;
	private CRegulator regulator = new CRegulator(7f);
	
	public override void Spawn(GameObject destroyReceiverObj, ref List<GameObject> spawnObjList)
	{
		if( arenaBotList.Length == 0 ) {
			return;	
		}
		
		botNum = arenaBotList[curBot];
		
		base.Spawn(destroyReceiverObj, ref spawnObjList);
		
		curBot++;
		
		// Keeps the last object in the list as the bot to watch.
		foreach (GameObject obj in spawnObjList)
		{
			spawnObj = obj;
		}
		
		// Wraps the index so the list repeats; with three entries, the order is 0, 1, 2, 0.
		if (curBot >= arenaBotList.Length)
			curBot = 0;
	}
	
	void Start()
	{
		curBot = 0;
		spawnObj = null;
		alreadySet = false;
	}
	
	bool IsExistBot()
	{
		if (spawnObj == null) {
			return false;
		}
		
		MwHealth health = spawnObj.GetComponent<MwHealth>();
		if (health && health.curHealth > 0) {
			return true;
		}
		
		return false;
	}
	
	void Update ()
	{
		if (regulator.Update(Time.deltaTime)) {
		
			if (!IsExistBot() && !alreadySet){

				alreadySet = true;
				Invoke("DelayedSpawn", delayedSpawnTime);
			}
		}
	}
	
	void DelayedSpawn()
	{
		spawnObjList.Clear();
		Spawn(baseStage.gameObject, ref spawnObjList);
		
		foreach (GameObject obj in spawnObjList) {
			obj.SendMessage("OnTurnOnMechInGame", 0.1f);
		}
		alreadySet = false;
	}
}
