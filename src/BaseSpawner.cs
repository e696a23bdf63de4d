/*
 * Base spawner carrying a vertical offset and a team; Spawn does nothing unless a subclass
 * overrides it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseSpawner : MonoBehaviour {

	public float offsetY = 0;
	public int team = 0;

	void Start()
	{
	}

	void Update()
	{
	}

	public virtual void Spawn( GameObject destroyReceiverObj, ref List<GameObject> spawnObjList)
	{
	}
}
