/*
 * When EmitWall is received, it sends OnStartGimic to this object's components and OnEndGimic one
 * second later.
 */
using UnityEngine;

public class BeamDefenseTurret : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	
	}
	
	void EmitWall() 
	{	
		SendMessage("OnStartGimic", SendMessageOptions.DontRequireReceiver );
		Invoke("ColorOff" , 1.0f);
	}
	
	void ColorOff() 
	{	
		SendMessage("OnEndGimic", SendMessageOptions.DontRequireReceiver );
	}
}
