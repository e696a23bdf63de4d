//==========================================================
//	MwRotate.cs
//==========================================================
using UnityEngine;

/// <summary>
/// Start turns the object to a random whole-degree yaw from 0 to 179 and draws one speed from
/// minRot to maxRot. Each frame it then spins about its local Y axis at that many degrees per
/// second.
/// </summary>
public class MwRotate : MonoBehaviour {
	float rot = 0;
	
	public float minRot = 1000f, maxRot = 1000f;
	
	// Use this for initialization
	void Start () {
		rot = Random.Range(minRot,maxRot);
		transform.rotation *= Quaternion.Euler(0, (float)UnityEngine.Random.Range(0,180),0);
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.rotation *= Quaternion.Euler(0,rot*Time.deltaTime,0);
	}
}
