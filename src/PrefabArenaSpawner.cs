/*
 * Spawns waves from prefabSetArray in turn, wrapping to the first set after the last. Every seven
 * seconds or so, through CRegulator, Update checks whether the current wave is all dead and, if
 * so, schedules DelayedSpawn after delayedSpawnTime. alreadySet blocks a second schedule until
 * that spawn has run.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class PrefabAtomArray
{
	public GameObject[] spawnObj;
}


public class PrefabArenaSpawner : PrefabSpawner
{
	public BaseStage baseStage;
	public PrefabAtomArray[] prefabSetArray;

	public float delayedSpawnTime = 1;

    CRegulator regulator = new CRegulator(7.0f);

	int curBot;
	bool alreadySet;
	PrefabAtomArray spawnedPrefabSet;

    List<GameObject> spawnObjList = new List<GameObject>();

	public override void Spawn(GameObject destroyReceiverObj, ref List<GameObject> spawnObjList)
	{
		if(prefabSetArray.Length == 0)
		{
			return;
		}
		// Each set replaces the base class prefabList before the base spawn places it.
		prefabList = prefabSetArray[curBot].spawnObj;
		base.Spawn(destroyReceiverObj, ref spawnObjList);
		curBot++;
		if(curBot >= prefabSetArray.Length)
		{
			curBot = 0;
		}
	}

	void Start()
	{
		curBot = 0;
		alreadySet = false;
	}

	void Update()
	{
		if(regulator.Update(Time.deltaTime))
		{
			if(base.IsAllDelete() && alreadySet == false)
			{
				alreadySet = true;
				base.Invoke("DelayedSpawn", delayedSpawnTime);
			}
		}
	}

	void DelayedSpawn()
	{
        spawnObjList.Clear();
        this.Spawn(baseStage.gameObject, ref spawnObjList);
		alreadySet = false;
	}
}
