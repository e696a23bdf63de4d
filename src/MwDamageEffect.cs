/*
 * Attaches damage effect prefabs to parts: AttachLowApEffect uses dataArray and
 * AttachDeadWaitEffect uses deadWaitEffArray. Each method instantiates every effect, parents it to
 * its part while keeping local offsets, and sets a flag so repeat calls do nothing. Nothing is
 * attached at Low quality.
 */
using UnityEngine;

[System.Serializable]
public class DamageEffect {
	public GameObject effect;
	public Transform part;
}

public class MwDamageEffect : MonoBehaviour {
	public DamageEffect[] dataArray;
	public DamageEffect[] deadWaitEffArray;
	
	bool alreadyLowApSet=false;
	bool alreadyDeadWaitSet=false;

	// Use this for initialization
	void Awake () {
		
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void AttachLowApEffect () {
		if(alreadyLowApSet)
			return;
		
		// Needs MaterialImpactManager's Awake to have run first, since Instance is only set there.
		if(MaterialImpactManager.Instance.currentQuality==EffQuality.Low)
			return;
		
		foreach (DamageEffect data in dataArray) {
			GameObject go = Instantiate (data.effect, Vector3.zero, Quaternion.identity) as GameObject;
			if (data != null && go != null &&go.transform && data.part!=null&&data.part.transform != null)
				MwUtil.AttachKeepLocal(data.part.transform, go.transform);
		}
		
		alreadyLowApSet=true;       
	}
	
	public void AttachDeadWaitEffect () {
		if(alreadyDeadWaitSet)
			return;
		
		if(MaterialImpactManager.Instance.currentQuality==EffQuality.Low)
			return;
		
		foreach (DamageEffect data in deadWaitEffArray) {
			GameObject go = Instantiate (data.effect, Vector3.zero, Quaternion.identity) as GameObject;
			MwUtil.AttachKeepLocal(data.part.transform, go.transform);
		}
		
		alreadyDeadWaitSet=true;       
	}
}
