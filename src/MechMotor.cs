/*
 * Moves a walking mech with a CharacterController rather than a rigidbody. Update first turns the
 * booster and hover signals, raised by JumpStart/JumpEnd and HoveringStart/HoveringEnd, into the
 * isBooster and isHovering states. At the same time it drains fuel through MwEntityInfo and starts
 * or stops the flame sound. It then turns the lower body toward the movement and calls
 * UpdateCharacterController. That method integrates its own velocity, applies boost lift or
 * gravity, moves the controller and shakes the camera on landing. The upper body follows
 * SetFacingDir alone, so the two halves can face different ways.
 */
using UnityEngine;

public class MechMotor : BaseMotor
{
    public GameObject highPart;
    public GameObject lowPart;

    public float walkingSpeed = 5.0f;			// 걷을때의 속도. 

    public float walkingSnappyness = 50;		// pd 의 D 파트.
    public float turningSmoothing = 0.3f;		// pd 의 P 파트.						

    public float lowPartRotateSpeed = 8.0f;		// 하체의 회전 속도 

    public float flyHeight = 40.0f;		     	// jumpStart 시 올라갈 높이. 

    float boosterInitHeight = 0;

    private LowPartInfo lowPartInfo;			// lowPart 프리팹을 인스턴싱할때 LowPartInfo 를 포함시켜 인스턴싱 한다. 

	[HideInInspector]
    public Transform lowJoint;					// lowPart 의 high_joint 

	bool oldGround = true;						// 이전 supportGround 플래그 값

    bool signalBooster = false;
    bool oldBooster = false;

    bool signalHovering = false;
    bool oldHovering = false;

	MwEntityInfo entityInfo;
	CharacterController characterController;		// 캐릭터 물리력 활용을 위해.

    PoolableReference<AudioObject> boosterPoolObj = null;
    
    private float jumpAcc = 0;
    private float groundTime = 0;
    private bool jump = false;
    private bool hovering = false;

    [HideInInspector]
    public bool useFixedUpdate = true;
    
    public bool isTurretMode = false;

	void Awake()
	{
        useFixedUpdate = true;
		// SetFacingDir also writes highPart, so highPart must be assigned before Awake runs.
		SetFacingDir(transform.forward);
		entityInfo = GetComponent<MwEntityInfo>();
       	characterController = GetComponent<CharacterController>();
        jumpAcc = 0;
        groundTime = 0;
        velocity = Vector3.zero;
	}
	
	void Start()
	{
		// lowJoint stays null if lowPart has no descendant named high_joint.
		lowJoint = MwUtil.FindChildRecursive(lowPart.transform, "high_joint");
	}
    
    void UpdateCharacterController()
    {
        if(!useFixedUpdate)
        	return;
        
        if (characterController == null)
        {
            return;
        }       
        float dt = Time.deltaTime;

        float max_Speed = 0f;
        float snappy = 0f;
        // Hovering with a usable booster triples both limits: walkingSpeed 5 becomes a cap of 15.
        if (signalHovering && entityInfo.IsEnableBooster())
        {
            max_Speed = walkingSpeed*3.0f;
            snappy = walkingSnappyness*3.0f;
        }
        else
        {
            max_Speed = walkingSpeed;
            snappy = walkingSnappyness;
        }
		
        /* move */
        Vector3 targetDir = movementDirection * snappy;

        // With almost no input, velocity (vertical part included) shrinks by the factor 1 - 2·dt.
        // At dt 0.02 it keeps 96% per frame. The Max stops the factor going negative on long
        // frames.
        if (targetDir.magnitude < 0.1f)
        {
            float AccMag = 2.0f;
            float accel = 1f - AccMag * dt;
            accel = Mathf.Max(accel, 0);
            velocity *= accel;
        }
        // Input works as an acceleration. At snappy 50 and dt 0.02, velocity grows by 1 per frame
        // along the direction. Only the horizontal part is then capped at max_Speed, and y is
        // kept.
        velocity += targetDir * dt;

		// 수평 속도 값 제한. 
		Vector3 vel_XZ = velocity;
		vel_XZ.y = 0;
		vel_XZ = Vector3.ClampMagnitude(vel_XZ, max_Speed);
		velocity.x = vel_XZ.x;
		velocity.z = vel_XZ.z;
		
        /* jump */
        if (signalBooster && entityInfo.IsEnableBooster())
        {
            // While boosting, vertical speed is set to 9, whatever it was before.
            velocity.y = Mathf.Min(velocity.y, 50.0f);
            velocity.y = 9f;
        }
        else
        {
            // Otherwise gravity is 300 units/s², with falling capped at 16. From rest, the cap is
            // reached in about 0.053 s.
            float gravity_be = 100;
            velocity.y -= gravity_be * 3f * dt;
            velocity.y = Mathf.Max(velocity.y, -16.0f);			// 낙하 속도 제한. 
        }

        /* motor -  isGround 값 판단에 velocity 를 적용시켜 준다. (그래서 변경위치가 위에 있다.)*/
        characterController.Move(velocity * dt);
        
		isGrounded = characterController.isGrounded;
		
		// jump 마무리시 보정 처리.
        if (oldGround && isGrounded)
        {
            // set initial position. 
            groundTime = Time.time;
            // groundTime is refreshed on every frame the mech stays grounded, so it marks the last
            // moment it stood on ground.
            boosterInitHeight = transform.position.y;
        }
		
		// 지면에 착지한 경우. 
        if ((!oldGround && isGrounded))
        {
			// set initial position. 
			boosterInitHeight = transform.position.y;
			
			// The shake needs more than one second in the air since groundTime, and it only runs
			// for the controlled player with a camera node.
			if(Time.time > groundTime + 1f 
			   && entityInfo 
				&& entityInfo.dummyCameraNode
				&& entityInfo.isControlPlayer)
			{
				TrembleManager mg = entityInfo.dummyCameraNode.GetComponent<TrembleManager>();				   
				                                               
				mg.AddTranslateTremble(transform.position, 1.0f, 0.5f, 20,				// radius , dur, power
				                               -Vector3.up, 20, 2.5f, 1,					// attn, freq f, damping
				                               80, 0);// soundRadius, sound delay
			}
        }


		
        // Kept for the next call's landing test.
        oldGround = isGrounded;		
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // OnPlayerHit is sent on every contact callback against that layer, which can be several
        // per Move.
        if (hit.gameObject.layer == (int)LayerEnum.MechColliderGunner)
        {
            Debug.Log(hit.gameObject.name + "   " + hit.gameObject.layer);
            hit.gameObject.SendMessage("OnPlayerHit");
        }

        // other layer's rigidbody no work. (specially wheelcollider)
        Rigidbody attachedRigidbody = hit.collider.attachedRigidbody;
    
        // no rigidbody
        if (attachedRigidbody == null || attachedRigidbody.isKinematic)
            return;
        
        // Pushes only horizontally, with a force of 100 times the move direction, independent of
        // the mech's speed.
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        attachedRigidbody.AddForce(pushDir * 100);
    }


	void Update ()
	{
        if (entityInfo)
        {
            PowerPartInfo powerPartInfo = ((MwEntityInfo)entityInfo).powerPart;
            // Fuel drains each frame: full rate while boosting and 80% while hovering, both scaled
            // by deltaTime. Both can apply in the same frame.
            if (isBooster)
            {
                entityInfo.UseBooster(powerPartInfo.boosterUsageThreshold * Time.deltaTime);
            }
            if (isHovering)
            {
                entityInfo.UseBooster(powerPartInfo.boosterUsageThreshold * 0.8f * Time.deltaTime);
            }

            // On the first frame of a signal, activation needs IsEnableBooster and starts the
            // sound. After that, only curBoosterPower > 0 is checked. Because oldBooster copies
            // isBooster, a refused start is retried every frame while the signal lasts.
            if (signalBooster)
            {
                if (oldBooster == false)
                {
                    if (entityInfo.IsEnableBooster())
                    {
                        isBooster = true;
                        BoosterSoundPlay();
                    }
                    else
                    {
                        isBooster = false;
                        BoosterSoundStop();
                    }
                }
                else
                {
                    if (entityInfo.curBoosterPower > 0.0f)
                    {
                        isBooster = true;
                    }
                    else
                    {
                        isBooster = false;
                    }
                }
            }
            else
            {
                isBooster = false;
            }

            if (signalHovering)
            {
                if (oldHovering == false)
                {
                    if (entityInfo.IsEnableBooster())
                    {
                        isHovering = true;
                        BoosterSoundPlay();
                    }
                    else
                    {
                        isHovering = false;
                        BoosterSoundStop();
                    }
                }
                else
                {
                    if (entityInfo.curBoosterPower > 0.0f)
                    {
                        isHovering = true;
                    }
                    else
                    {
                        isHovering = false;
                        // Running dry while hovering also clears the hover signal, so
                        // HoveringStart must be called again. The boost signal is not cleared this
                        // way.
                        signalHovering = false;
                    }
                }
            }
            else
            {
                isHovering = false;
            }

            if (!signalBooster && !signalHovering)
            {
                // The sound stops only when both signals are off. BoosterSoundPlay does nothing
                // while a sound is held, so one sound serves both boosting and hovering.
                BoosterSoundStop();
            }

            oldBooster = isBooster;
            oldHovering = isHovering;
        }



		// 하체는 이동 방향에 맞추어 z+ 방향 정렬 

		Vector3 lowForward = movementDirection;
		// Turns the lower body toward the horizontal movement at deltaTime·lowPartRotateSpeed.
		// With no movement it keeps its last heading, and in turret mode the turn is worked out
		// but not applied.
		lowForward.y = 0;
		lowForward.Normalize();
		
		if(lowForward!=Vector3.zero)
		{
			Vector3 lowPartRotationDir = Vector3.Slerp(lowPart.transform.forward, lowForward, Time.deltaTime * lowPartRotateSpeed);
			if(!isTurretMode)
				lowPart.transform.forward = lowPartRotationDir;
		}
		
		
		// ----------- characterController transform 처리
		UpdateCharacterController();
		
		
	}
    private void BoosterSoundPlay()
    {
        if (boosterPoolObj == null)
        {
            // Holds one pooled sound reference. BoosterSoundStop fades it over 0.8 s and drops the
            // reference, so the next play creates a new one.
            boosterPoolObj = new PoolableReference<AudioObject>(AudioController.Play("flame", this.transform));
        }
    }
    private void BoosterSoundStop()
    {
        if (boosterPoolObj != null)
        {
            AudioObject _obj = boosterPoolObj.Get();
            if (_obj != null)
                _obj.Stop(0.8f);
            boosterPoolObj = null;
        }
    }

	// low 부분 동기 값을 높은부분에 동기. 
    public override void SetFacingDir(Vector3 dir)
    {
        facingDirection = dir;
        // The upper body is snapped at once, with no smoothing, unlike the lower body.
        highPart.transform.forward = dir;
    }

	// 중력 반대 방향 벡터로 AngleAroundAxis 판단. 
	static float AngleAroundAxis (Vector3 dirA, Vector3 dirB, Vector3 axis)
	{
		// Project A and B onto the plane orthogonal target axis
		dirA = dirA - Vector3.Project(dirA, axis);
		dirB = dirB - Vector3.Project(dirB, axis);
		 
		// Find (positive) angle between A and B
		float angle = Vector3.Angle(dirA, dirB);
		 
		// Return angle multiplied with 1 or -1
		return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
	}

    public override void JumpStart()
    {
        // Only raises the signal; Update decides whether fuel allows the boost.
        signalBooster = true;
    }
    public override void JumpEnd()
    {
        signalBooster = false;
    }
    public override void HoveringStart()
    {
        // Unlike JumpStart, the hover signal is raised only if the booster is usable at the moment
        // of the call.
        if (entityInfo.IsEnableBooster()) signalHovering = true;
    }
    public override void HoveringEnd()
    {
        signalHovering = false;
    }

}
