/*
 * Creates one bot of type botNum at the spawner's pose, raised by offsetY, and wires it up. It
 * sets the AI's patrol route, boss and move type, the object that receives its death message, and
 * the spawn pose stored on its entity info. The new bot is appended to the caller's list. A botNum
 * of -1 spawns nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BotSpawner : BaseSpawner {
	
	public Transform patrolRoute;
	public Transform followBoss;

	public int botNum = -1;
	public MechAI.MoveAction moveType;

	public override void Spawn(GameObject destroyReceiverObj, ref List<GameObject> spawnObjList)
	{
		if ( botNum == -1) {
			return;
		}

		Vector3 pos = transform.position;
		pos.y += offsetY;
		
		GameObject spawnObj = EntityFactory.CreateBot(botNum, team, pos, transform.rotation);

        MechAI ai = spawnObj.GetComponent<MechAI>();
        if (ai) {		  		
            ai.patrolRoute = patrolRoute;
            ai.boss = followBoss;
            ai.moveType = moveType;
        }
        
		MwHealth health = spawnObj.GetComponent<MwHealth>();
		if (health) {
			health.deadReceiveObj = destroyReceiverObj;
		}
		
        MwEntityInfo entity = spawnObj.GetComponent<MwEntityInfo>();
        entity.spawnPosition = pos;
        entity.spawnRotation = transform.rotation;
        
		spawnObjList.Add(spawnObj);
	}
	
	void Start () {
	}

	void Update () {
	}
}
