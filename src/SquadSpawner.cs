using UnityEngine;
using System.Collections.Generic;

public class SquadSpawner : BaseSpawner
{
	public int[] botList;
	public Transform patrolRoute;
	public MechAI.MoveAction moveType;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public override void Spawn(GameObject destroyReceiverObj, ref List<GameObject> spawnObjList)
	{
	}
}
