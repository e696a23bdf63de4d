/*
 * Moves a mech with separate upper and lower parts through a CharacterController. Update drains
 * booster energy while boosting, sets isBooster from the jump signal and booster state, turns the
 * lower part toward movement unless in turret mode, then steps the controller. Steering
 * accelerates by walkingSnappyness, damps when idle, caps horizontal speed at walkingSpeed, and
 * either holds a fixed climb or applies strong capped gravity. Landing after more than a second in
 * the air shakes the controlled player's camera. JumpStart and JumpEnd only set the booster
 * signal.
 */
using UnityEngine;

public class TurretMotor : BaseMotor {
	public bool isTurretMode = false;
	public GameObject highPart;
	public GameObject lowPart;
    private float boosterInitHeight = 0f;
	LowPartInfo lowPartInfo;
	[HideInInspector]
	public Transform lowJoint;
	
	bool signalBooster = false;
	bool oldBooster = false;
	
	MwEntityInfo entityInfo;
	CharacterController characterController;
	float jumpAcc = 0f;
	/// <summary>
	/// Time.time of the last step grounded on two consecutive steps; landing compares against it to
	/// judge airtime.
	/// </summary>
	float groundTime = 0f;
	
	// Units moving per second at full speed
	public float walkingSpeed = 5.0f;
	
	// How fast does the character change speeds?  Higher is faster
	public float walkingSnappyness = 50;
	
	// How fast does the character turn?
	public float turningSmoothing = 0.3f;
	
	// How fast does the low rotate?
	public float lowPartRotateSpeed = 8f;
	
    // How high do we wish to generally fly?
    public float flyHeight = 40;

    private bool oldGround = true;
	
	[HideInInspector]
	public bool useFixedUpdate = true;
	
	// Use this for initialization
	void Awake () {
		useFixedUpdate = true;		
		SetFacingDir(transform.forward);
		
		entityInfo = GetComponent<MwEntityInfo>();
		characterController = GetComponent<CharacterController>();

        jumpAcc = 0;
        groundTime = 0;
        
        velocity = Vector3.zero;
	}
	
	void Start () {
		// lowPart must have a descendant named high_joint.
		lowJoint = MwUtil.FindChildRecursive( lowPart.transform , "high_joint" );
	}
	
	void UpdateCharacterController () {
		if( ! useFixedUpdate )
			return;
		
		float deltaTime = Time.deltaTime;
		
		if (characterController == null)
			return;

		Vector3 targetDirection = movementDirection * walkingSnappyness;
		
		// Idle damping scales velocity by 1 − 2·dt, floored at zero; at 0.02 s that is 0.96 per
		// frame.
		if (targetDirection.magnitude < 0.1f) {
			float temp = 2.0f;
			float temp2 = 1 - temp * deltaTime;
			temp2 = Mathf.Max( temp2 , 0 );
			velocity = velocity * temp2;
		}
		
		// Apply the direction to the CharacterMotor
		velocity += targetDirection * deltaTime;

		// Clamp the horizontal velocity
		Vector3 vel = velocity;
		vel.y = 0;
		// The speed cap applies only to the horizontal part; vertical speed is kept.
		vel = Vector3.ClampMagnitude( vel , walkingSpeed );
		velocity.x = vel.x;
		velocity.z = vel.z;

		if( signalBooster && entityInfo.IsEnableBooster() ) {
			// While boosting with the booster available, vertical speed is set to 9 units per
			// second.
			velocity.y = Mathf.Min(velocity.y,50);
			velocity.y = 9f;
        }
		else {
			// Gravity works out to 300 units/s², capped at a fall speed of 16; going from 9 up to
			// -16 takes about 0.083 s.
			float gravity = 100f;
			velocity.y -= gravity * 3.0f * deltaTime;
			velocity.y = Mathf.Max(velocity.y,-16);
		}

		CollisionFlags cFlags = characterController.Move(velocity * deltaTime);
    	isGrounded = characterController.isGrounded;

        // Staying grounded keeps groundTime current, so a later landing measures the time since
        // the mech left the ground.
        if (oldGround && isGrounded) {
            groundTime = Time.time;
            boosterInitHeight = transform.position.y;
        }

        if (!oldGround && isGrounded) {
            boosterInitHeight = transform.position.y;

            // The shake needs over a second of airtime, entity info with a camera node, and the
            // player-controlled entity.
            if (Time.time > groundTime + 1f && entityInfo && entityInfo.dummyCameraNode && entityInfo.isControlPlayer) {
                TrembleManager tm = entityInfo.dummyCameraNode.GetComponent<TrembleManager>();
                tm.AddTranslateTremble(transform.position,
                    1,     0.5f, 20,   -Vector3.up,   20,   2.5f, 1, 80);
            }
        }
    
		oldGround = isGrounded;
	}

    void OnControllerColliderHit (ControllerColliderHit hit)
	{
		// Objects on layer 17 receive an OnPlayerHit message on contact.
		if( hit.gameObject.layer == 17 )
		{
			Debug.Log( hit.gameObject.name + "   " + hit.gameObject.layer );
			hit.gameObject.SendMessage("OnPlayerHit");
		}
	
		Rigidbody body = hit.collider.attachedRigidbody;
	
	    // Only non-kinematic rigidbodies are pushed, horizontally along the move direction.
	    if (body == null || body.isKinematic)
	        return;

		Vector3 forceDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
		body.AddForce(forceDir*100);
    }
	
	void Update()
	{
		if( entityInfo  )
		{
			PowerPartInfo powerPartInfo = entityInfo.powerPart;

			// Drain uses the previous frame's isBooster, at boosterUsageThreshold per second.
			if( isBooster )
			{
				entityInfo.UseBooster(powerPartInfo.boosterUsageThreshold * Time.deltaTime);
			}

			if (signalBooster) {
				// Lift-off requires IsEnableBooster, while staying up only needs curBoosterPower
				// above zero.
				if (!oldBooster) {
					//trying to lift off
					if (entityInfo.IsEnableBooster()) {						
						isBooster = true;
						audio.Play();
					}
					else {
						isBooster = false;
						audio.Stop();
					}
				}
				else {
					//already in the air
					if (entityInfo.curBoosterPower > 0) {
						isBooster = true;
					}
					else {
						isBooster = false;
					}
				}
			}
			else {
				isBooster = false;
				audio.Stop();
			}
			oldBooster = isBooster;
			
		}
		


		Vector3 moveDir = movementDirection;
		moveDir.y = 0;
		moveDir.Normalize();
		
		if( moveDir != Vector3.zero )
		{
			// The lower part turns toward horizontal movement by a factor of dt × 8; turret mode
			// leaves it fixed.
			Vector3 rot = Vector3.Slerp(lowPart.transform.forward, moveDir, Time.deltaTime * lowPartRotateSpeed );
			if( ! isTurretMode )
				lowPart.transform.forward = rot;
		}

		UpdateCharacterController();
	}

    /// <summary>
    /// Facing also turns the upper part immediately.
    /// </summary>
    public override void SetFacingDir(Vector3 dir)
    {
        facingDirection = dir;
		highPart.transform.forward = dir;
    }
	
	// Late update is called once per frame
	void LateUpdate ()
	{	
	}

    /// <summary>
    /// Signed angle between two vectors projected onto the plane perpendicular to axis; for
    /// example, forward to right around up gives +90.
    /// </summary>
    static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
    {
        // Project A and B onto the plane orthogonal target axis
        dirA = dirA - Vector3.Project(dirA, axis);
        dirB = dirB - Vector3.Project(dirB, axis);

        // Find (positive) angle between A and B
        float angle = Vector3.Angle(dirA, dirB);

        // Return angle multiplied by 1 or -1
        return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
    }
    
    /// <summary>
    /// Jump only raises the booster signal; Update decides whether boosting actually starts.
    /// </summary>
    public override void JumpStart()
	{
	    signalBooster = true;
    }

	public override void JumpEnd()
	{
		signalBooster = false;
	}	
}
