/*
 * Passes movement, facing, hover and jump requests on to the required BaseMotor on the same
 * object. The motor is cached in Awake, so none of these members may be used before Awake has run.
 */
using UnityEngine;

[RequireComponent(typeof(BaseMotor))]
public class BaseController : MonoBehaviour
{
	private BaseMotor motor;

	// outside
	public Vector3 MotorMovementDirection
	{
		get
		{
			return motor.movementDirection;
		}

		set
		{
			motor.movementDirection = value;
		}
	}

	public Vector3 MotorFacingDirection
	{
		get
		{
			return motor.facingDirection;
		}

		set
		{
			// Facing goes through the virtual SetFacingDir so that a derived motor can react,
			// while the getter reads the field directly.
			motor.SetFacingDir(value);
		}
	}

	public void Awake ()
	{
		motor = GetComponent<BaseMotor>();
		if (motor == null)
			Debug.Log("Does not find baseMotor.");
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void HoveringStart()
	{
		motor.HoveringStart();
	}
	
	public void HoveringEnd()
	{
		motor.HoveringEnd();
	}

	public void JumpStart()
	{
		motor.JumpStart();
	}
	
	public void JumpEnd()
	{
		motor.JumpEnd();
	}
}
