/*
 * Holds a targetID for other scripts and has no behaviour of its own.
 */
using UnityEngine;

public class LockTarget : MonoBehaviour {

    [HideInInspector]
	public int targetID;
	 
	void Start () {
	
	}

	void Update () {
	
	}
}
