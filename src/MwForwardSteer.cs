/*
 * Drops a released unit by moving its CharacterController at the stored horizontal velocity plus
 * its own falling speed. It suspends MechMotor's fixed update until the unit is grounded.
 */
using UnityEngine;

[RequireComponent(typeof(MechMotor))]
public class MwForwardSteer : MonoBehaviour {
	
	MechMotor motor;
	float oldSharp;
	
	[HideInInspector]
	public Vector3 vel;
	float speedY;
		
	void Start () {
		
		speedY = 0;
    	motor = GetComponent<MechMotor>();
		
		motor.useFixedUpdate = false;
	}
	
	public void ForceEnd()
	{
		enabled = false;
		motor.useFixedUpdate = true;
	}
	
	void LateUpdate () {
		
		
		Vector3 finalVel = vel; 
		
		finalVel.y = speedY;
		
		
		float gravity = 60;
		// The speed falls by 180 per second and is capped at -16, so it reaches the cap in about
		// 0.09 s.
		speedY -= gravity  * 3 * Time.deltaTime;
		speedY = Mathf.Max(speedY, -16);
		
		
		GetComponent<CharacterController>().Move(finalVel * Time.deltaTime);
		bool ground = GetComponent<CharacterController>().isGrounded;		
		
		if (ground)
		{
			enabled = false;
			motor.useFixedUpdate = true;
		}
	}
}
