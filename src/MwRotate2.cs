//==========================================================
//	MwRotate2.cs
//==========================================================
using UnityEngine;

/// <summary>
/// Spins the object about its local Z axis at a fixed 1000 degrees per second, scaled by each
/// frame's time.
/// </summary>
public class MwRotate2 : MonoBehaviour {
	float rot = 0;
	
	// Use this for initialization
	void Start () {
		rot = 1000f;
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation *= Quaternion.Euler(0,0,rot*Time.deltaTime);
	}
}
