/*
 * Carries units under an aircraft and drops them. AddTarget hangs each unit from the next child
 * joint, joint1, joint2 and so on, lowered by its MwEntityInfo height. LateUpdate snaps carried
 * units to their joints and to the root rotation, then stores the position that GetVelocity
 * measures from.
 */
using UnityEngine;
using System.Collections.Generic;

public class MwAircraft : MonoBehaviour {
	
	Vector3 oldPos;
	int num = 1;
	
	string name = "joint";
	
	struct TargetData
	{
		public GameObject target;
		public float offset;
		public Transform joint;
	}
	List<TargetData> targetList = new List<TargetData>();
	
	void Awake () {}
	
	// Use this for initialization
	void Start () {
		oldPos = transform.position;
	}
	
	public void StartEngineSound(){
		AudioController.Play("aircraft_engine1",transform);		
	}
	
	/// <summary>
	/// Divides the distance moved since the last LateUpdate by deltaTime; 2 units in 0.02 s gives
	/// 100 units per second.
	/// </summary>
	public Vector3 GetVelocity()
	{
		return (transform.position - oldPos) / Time.deltaTime;
	}
	
	public void AddTarget(GameObject target)
	{
		TargetData data;
		data.target = target;
		data.offset = target.GetComponent<MwEntityInfo>().height;
		data.joint = MwUtil.FindChildRecursive(transform, name + num);
		targetList.Add(data);		
		num++;
	}
	
	public void ReleaseTarget(GameObject target)
	{
		targetList.RemoveAll(t => t.target == target);
		
		// MwForwardSteer keeps the aircraft's horizontal velocity and lets the unit fall until it
		// is grounded.
		target.AddComponent<MwForwardSteer>();
		target.GetComponent<MwForwardSteer>().vel = GetVelocity();
		
		AudioController.Play("air_lock_off",transform);
	}
	
	void LateUpdate () {
		
		foreach(TargetData data in targetList)
		{
			Vector3 pos = data.joint.position;
			pos.y -= data.offset;
			data.target.transform.position = pos;
			data.target.transform.rotation = transform.root.rotation;
		}
		
		oldPos = transform.position;
	}
}
