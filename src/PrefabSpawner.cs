/*
 * Instantiates prefabList at this object's children, one prefab per child in order, each raised by
 * offsetY. It tracks the last wave so that IsAllDelete and IsHalfDelete can test how many are
 * still alive.
 */
using UnityEngine;
using System.Collections.Generic;


public class PrefabSpawner : BaseSpawner
{
	public GameObject[] prefabList;

	List<GameObject> objList = new List<GameObject>();

	void Start()
	{
		
	}

	void Update()
	{
		
	}

	public override void Spawn(GameObject destroyReceiverObj, ref List<GameObject> spawnObjList)
	{
		objList.Clear();

		int i = 0;
		foreach(var p in prefabList)
		{
			// Prefab i goes to child i, so there must be at least as many children as prefabs.
			Transform t = transform.GetChild(i);
			Vector3 pos = t.position;
			pos.y += offsetY;
			GameObject obj = Instantiate(p, pos, t.rotation) as GameObject;

		    MwEntityInfo entityInfo = obj.GetComponent<MwEntityInfo>();
			if(entityInfo)
			{
				entityInfo.team = team;
			}
			obj.SendMessage("OnTurnOnMechInGame", 0.1f, SendMessageOptions.DontRequireReceiver);

			MwHealth health = obj.GetComponent<MwHealth>();
			if(health)
			{
				health.deadReceiveObj = destroyReceiverObj;
			}

			objList.Add(obj);

            spawnObjList.Add(obj);

			i++;
		}
	}

	public bool IsAllDelete()
	{
		// Destroyed objects and objects without MwHealth count as gone; an empty wave counts as
		// all deleted.
		foreach(var obj in objList)
		{
			if(obj != null)
			{
				MwHealth health = obj.GetComponent<MwHealth>();
				if(health)
				{
					if(health.curHealth > 0.0f)
					{
						return false;
					}
				}
			}
		}

		return true;
	}

	public bool IsHalfDelete()
	{
		int halfCount = 0;
		foreach(var obj in objList)
		{
			if(obj != null)
			{
				MwHealth health = obj.GetComponent<MwHealth>();
				if(health)
				{
					if(health.curHealth > 0.0f)
					{
						halfCount++;
					}
				}
			}
		}		

		// Returns true when more than half are not alive; for example, 5 spawned with 2 alive
		// gives 3 > 5/2 = 2.
		return objList.Count - halfCount > objList.Count / 2;
	}
}
