/*
 * StartTremble asks TrembleManager for an upward translate tremble at the aircraft's root
 * position.
 */
using UnityEngine;

public class MwAircraftTremble : MonoBehaviour {
	
	// Use this for initialization
	void Start () {}
	
	public void StartTremble()
	{
		TrembleManager.instance.AddTranslateTremble(transform.root.position,1.0f,0.5f,-1f,Vector3.up*0.8f,70, 0.05f,1000,0,0);	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
