/*
 * Moves a flying unit with a rigidbody. FixedUpdate pushes the velocity toward movementDirection
 * times speed and turns the body about world up toward facingDirection. Update leans an optional
 * child transform forward and sideways with the movement. Both read the direction fields inherited
 * from BaseMotor every frame. When gravity is on, the vertical part of the correction is dropped
 * so that gravity alone sets height.
 */
using UnityEngine;

public class FlyMotor2 : BaseMotor
{
	
	#region axis stabilize
	public bool isAxisSleep;
	public Transform axisObj;
	#endregion
	
	public float speed = 5.0f;
	public float snappyness = 50;			// pd 의 D 파트.
	public float turningSmoothing = 0.3f;	// pd 의 P 파트.
	
	public float zaxisAngle = 10;
	
	Quaternion tempQuat = new Quaternion();
	
	void Awake()
	{
		facingDirection = transform.forward;
	}
	
	void FixedUpdate ()
	{
		Vector3 velocityGain = movementDirection * speed;
		// Takes the gap between wanted and current velocity as an acceleration. Example: wanted 5,
		// current 3, snappyness 50 gives 100 units/s².
		Vector3 pdCorrectionForce = (velocityGain - rigidbody.velocity);
		if (rigidbody.useGravity)
			pdCorrectionForce.y=0;

		rigidbody.AddForce(pdCorrectionForce * snappyness, ForceMode.Acceleration);
		
		
		// 캐릭터의 회전.
		Vector3 facingHorizontal = facingDirection;
		if (facingHorizontal == Vector3.zero) {
				facingHorizontal = movementDirection;
		}
		// With neither a facing nor a movement direction, spin is cleared so the old angular
		// velocity does not carry on.
		if (facingHorizontal == Vector3.zero)
		{
			rigidbody.angularVelocity = Vector3.zero;
			return;
		}
			
		float angle = AngleAroundAxis(this.transform.forward, facingHorizontal, Vector3.up);
		// The angle is in degrees but is used directly as angular velocity, which Unity reads in
		// radians per second. A 90-degree gap with 0.3 gives 27.
		rigidbody.angularVelocity = Vector3.up*angle * turningSmoothing;
	}
		
	void Update()
	{
		Vector3 horizontalFacingDirection = facingDirection;
		horizontalFacingDirection.Normalize();
		
		Vector3 horizontalVelocityVector = movementDirection;
		horizontalVelocityVector.Normalize();
				
		Vector3 side = Vector3.Cross(horizontalFacingDirection, Vector3.up);
		side.Normalize();

		// Forward lean runs 0 to 20 degrees: moving straight ahead (dot 1) gives 20, and moving
		// sideways or backward gives 0.
		float front_padRotation = Mathf.Clamp(Vector3.Dot(horizontalFacingDirection, horizontalVelocityVector), 0.0f, 1.0f);
		front_padRotation = MwUtil.RemapVal(front_padRotation, 0, 1, 0, 20);
		
		float side_padRotation = Mathf.Clamp(Vector3.Dot(side, horizontalVelocityVector), -1.0f, 1.0f);
		// Side lean maps -1..1 onto ±zaxisAngle, so a pure sideways move with 10 tilts 10 degrees.
		side_padRotation = MwUtil.RemapVal(side_padRotation, -1, 1, -zaxisAngle, zaxisAngle);
		
		if(isAxisSleep && axisObj)
		{
			tempQuat.eulerAngles = new Vector3(front_padRotation, 0, side_padRotation);

			Quaternion curQuat = axisObj.localRotation;
			axisObj.localRotation = Quaternion.Slerp(curQuat, tempQuat, 0.2f);
		}
	}
	
	/// <summary>
	/// Flattens both vectors onto the plane perpendicular to axis and takes their unsigned angle.
	/// The result is positive when the cross product points along axis; about up, forward to right
	/// gives +90.
	/// </summary>
	static float AngleAroundAxis (Vector3 dirA, Vector3 dirB, Vector3 axis)
	{
		// 수평면에 투영시킨 상태.
		dirA = dirA - Vector3.Project(dirA, axis);
		dirB = dirB - Vector3.Project(dirB, axis);
		
		float angle = Vector3.Angle(dirA, dirB);
		return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
	}
	
}
