using UnityEngine;

// For new motor script please inherit and overriding this script
// This motor script just back up the accessible member variables

public class BaseMotor : MonoBehaviour
{
	[HideInInspector]
	public Vector3 movementDirection;
	[HideInInspector]
	public Vector3 movementTarget;
	[HideInInspector]
	public Vector3 facingDirection;
	[HideInInspector]
	public bool isGrounded = true; // grounded state and the jumping enabled bit
	[HideInInspector]
	public bool isBooster;
	[HideInInspector]
	public bool isHovering;
	public Vector3 velocity;
	
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public virtual void SetFacingDir( Vector3 dir )
	{
		facingDirection = dir;
	}
	
	public virtual void JumpStart()
	{
	}

	public virtual void JumpEnd()
	{
	}

	public virtual void HoveringStart()
	{
	}

	public virtual void HoveringEnd()
	{
	}
}
