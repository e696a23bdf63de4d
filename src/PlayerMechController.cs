/*
 * Handles player input and camera control for a mech. LateUpdate gathers drag deltas from one
 * moving finger that NGUI does not own. FixedUpdate consumes them as yaw and pitch, smooths these
 * into the motor's facing, maps the joystick to movement relative to that facing, and eases the
 * field of view for zoom. LateUpdateForDelegate then places the camera, either at the fpscam child
 * or behind and above the character. A sphere cast pulls it in, it is aimed along the facing, and
 * TrembleManager shake is added. UI handlers toggle zoom, jump, and first- or third-person view,
 * with the view choice saved in Options.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerMechController : BaseController {
	bool oldZoomKey = false;
	bool oldCockpitKey = false;
	bool zoomMode = false;
	/// <summary>
	/// Zoom state from the previous fixed step, so the zoom HUD changes only on transitions.
	/// </summary>
	bool oldZoom = false;

	public Transform character;
	private Transform mainCameraTransform;
	private GameObject dummyCameraNode;
	private TrembleManager trembleManager;
	public Camera mainCamera;
	private Vector3 cursorScreenPosition;
	private Quaternion screenMovementSpace;
	private Vector3 screenMovementForward;
	private Vector3 screenMovementRight;
	private float yaw;
	private float pitch;
	private Vector3 oldMousePos;
	private Quaternion quat;
	/// <summary>
	/// Distance behind the character for the third-person camera, set in Start.
	/// </summary>
	private float distCam;
	/// <summary>
	/// Camera height above the character's position, set in Start.
	/// </summary>
	private float camHeight;
	private Vector3 targetOffset;
	private bool oldBoosterButton;
	private bool mIsPad;
	/// <summary>
	/// Layer bitmask the camera sphere cast collides with.
	/// </summary>
	private int cameraMask;
	public bool fpsMode;
	private Transform fpsCamTransform;
	private bool oldDash;
	public float cameraSmoothing = 10f;
	private float mScaleFactor = 1f;
	[HideInInspector]
	public bool enableInput = true;
	public Vector3 cpos = default(Vector3);
	private Vector3 targetOffsetVelocity;
	/// <summary>
	/// Touch drag summed in LateUpdate and consumed and cleared by the next FixedUpdate.
	/// </summary>
	private Vector2 pendingTouchDelta;
	private bool pendingTouchMoved;
    
	// 3인칭 1인칭 카메라 전환 버튼 이벤트
	void OnClickChangeCamera()
	{
        fpsMode = !fpsMode;
        AdaptFpsModeSetting();
		
		if( fpsMode )
		{
			Options.Instance.CameraView = Options.CAMERA_VIEW.FIRST_VIEW;
		}
		else
		{
			Options.Instance.CameraView = Options.CAMERA_VIEW.THIRD_VIEW;
		}
		
		// 피격 방향 표시
		BaseStage.instance.ShowDamageIndicators( fpsMode );
	}

	void ZoomButtonIsPressed()
	{
		zoomMode = !zoomMode;
		AudioController.Play("zoom");
		// The pressing finger is registered with NGUI so LateUpdate does not treat it as an aim
		// drag until it is released.
		MwUtil.AddNGUITouchID(UICamera.currentTouchID);
	}
	void ZoomButtonIsReleased()
	{
		MwUtil.RemoveNGUITouchID(UICamera.currentTouchID);
	}
	
	void Awake()
	{
		MwUtil.ClearNGUITouchIDs();
		
		base.Awake();
		MotorMovementDirection = Vector3.zero;
		// スキンメッシュなどで、キャラクター位置がずれていて、
		// 見た目上、キャラクター座標が無かったらとりあず、自分の位置をキャラクターの位置にする
		if( ! character )
		{
	        character = transform;
		}
		Vector3 tempFacingDirection = character.forward;
		tempFacingDirection.Normalize(); 
		MotorFacingDirection = tempFacingDirection;
		quat = character.rotation;
		yaw = character.eulerAngles.y;
		pitch = 0;
	
		// Requires a scene object named DummyCameraNode that carries a TrembleManager.
		dummyCameraNode = GameObject.Find( "DummyCameraNode" );
		trembleManager = dummyCameraNode.GetComponent<TrembleManager>();

		float halfWidth = 0.5f * Screen.width;
		float halfHeight = 0.5f * Screen.height;
	
		cursorScreenPosition.x = halfWidth;
		cursorScreenPosition.y = halfHeight;
		cursorScreenPosition.z = 0;
        
		oldMousePos = Input.mousePosition;
		
		int staticObj = LayerMask.NameToLayer("bg static");
		int dynamicObj = LayerMask.NameToLayer("bg dynamic");
		int defaultObj = LayerMask.NameToLayer("Default");
		int t4mObj = LayerMask.NameToLayer("T4MObj");
		// Each layer index becomes one bit; a missing layer name gives -1, and in C# a shift count
		// is masked to five bits anyway.
		cameraMask = (1 << staticObj);
		cameraMask |= (1 << (dynamicObj & 31));
		cameraMask |= (1 << (defaultObj & 31));
		cameraMask |= (1 << (t4mObj & 31));
	}
	
    
    public void AdaptFpsModeSetting()
	{
		MechMotor motor = GetComponent<MechMotor>();
        if (fpsMode)
        {
			// In first person, highPart children with an fpscam child get their "WA_" renderers
			// switched on and all others off; third person does the reverse.
			foreach (Transform child in motor.highPart.transform)
            {
				if (child.Find("fpscam"))
				{
					MwUtil.AllMeshRenererOnOff(child, true, "WA_");
					continue;
				}
				MwUtil.AllMeshRenererOnOff(child, false, "WA_");
            }
            
			// Camera shake is scaled down to 0.07 in first person, and any running shakes are
			// cleared on every switch.
			TrembleManager.instance.scale = 0.07f;
			TrembleManager.instance.RemoveAllTremble();
			
            highPartMovement comp = motor.highPart.GetComponent<highPartMovement>();
            if( comp )
            {
                comp.adaptHighPosition = false;
            }

			// The mech's own shadows are switched off while the camera sits inside it.
			MwUtil.AllMeshShadowCasterOnOff(transform, false);
        }
        else
        {
			foreach (Transform child in motor.highPart.transform)
            {
				if (child.Find("fpscam"))
				{
					MwUtil.AllMeshRenererOnOff(child, false, "WA_");
					continue;
				}
				MwUtil.AllMeshRenererOnOff(child, true, "WA_");
            }
            
			TrembleManager.instance.scale = 1f;
			TrembleManager.instance.RemoveAllTremble();
			
            highPartMovement comp = motor.highPart.GetComponent<highPartMovement>();
            if( comp )
            {
                comp.adaptHighPosition = true;
            }

			MwUtil.AllMeshShadowCasterOnOff(transform, true);
        }		
    }
	
	// Use this for initialization
	void Start () {
		mIsPad = NativeFunctions.IsPad();
		mScaleFactor = NativeFunctions.GetContentsScaleFactor();
		mainCamera = TrembleManager.instance.mainCamera;
		
		mainCameraTransform = mainCamera.transform;
		// Movement basis built from the camera's yaw at start, ignoring its pitch.
		screenMovementSpace = Quaternion.Euler (0, mainCameraTransform.eulerAngles.y, 0);
		screenMovementForward = screenMovementSpace * Vector3.forward;
		screenMovementRight = screenMovementSpace * Vector3.right;

		oldMousePos = Input.mousePosition;
        
        fpsCamTransform = MwUtil.FindChildRecursive( transform , "fpscam" );
		
		List< Transform > result = new List<Transform>();
		// Camera framing comes from the first top_point found. Example: a top_point 3 units above
		// gives distCam 3.9 and camHeight 5.4; without one, 3 and 1 are used.
		MwUtil.FindAllTransform( transform.root , "top_point" , ref result );
		if( result.Count > 0 )
		{
			Vector3 globalPos = result[0].position;
			Vector3 parentPos = transform.position;
			float distY = globalPos.y - parentPos.y;
			distCam = distY + 0.9f;
			camHeight = distY + 2.4f;
		}
		else
		{
			distCam = 3;
			camHeight = 1f;
		}
		
		
	}

    void OnDisable()
    {
    }

    void OnEnable()
    {
    }
        	
	void FixedUpdate () {

        if( ! enableInput )
        {
            return;
        }

	    Vector3 curFacingDirection;
	    
	    curFacingDirection = MotorFacingDirection;
	    curFacingDirection.y = 0;
	    curFacingDirection.Normalize();
	    // Up × facing gives the horizontal right vector: stick x moves along it and stick y along
	    // the facing.
	    Vector3 yAxisRotAA = Vector3.Cross(Vector3.up , curFacingDirection);
	    
		// For the thumb stick
		if(UIJoystick.Instance != null)
		{
			bool nowDash = UIJoystick.Instance.dash;
			// Edge detection: hovering starts on the dash press and ends on its release.
			if(!oldDash && nowDash)
			{
				HoveringStart();
			}
			
			if(oldDash && !nowDash)
			{
				HoveringEnd();
			}
			
			oldDash = nowDash;

			MotorMovementDirection = UIJoystick.Instance.stickPosition.x * yAxisRotAA + UIJoystick.Instance.stickPosition.y * curFacingDirection;
		}
		
		// normalize input
		Vector3 moveDir = MotorMovementDirection;
		// Normalizing keeps diagonal input from being faster; Unity returns zero for a near-zero
		// vector, so no input stays at rest.
		moveDir.Normalize();
		MotorMovementDirection = moveDir;

	    float deltaX = 0;
	    float deltaY = 0;
	    
	    float pitchSpeed = 10.0f;
		float yawSpeed = 10f;
		
		float maxPitchUpFps = 20f;
		float maxPitchDownFps = 20f;
		float maxPitchUpThird = 25;
		float maxPitchDownThird = -15;
	    
		// touch: the deltas LateUpdate gathered since the last fixed step
    	if( pendingTouchMoved )
    	{
    		deltaX = pendingTouchDelta.x;
    		deltaY = pendingTouchDelta.y;
    		pendingTouchDelta = Vector2.zero;
    		pendingTouchMoved = false;

			deltaX *= MwUtil.RemapVal(Options.Instance.AimSensitivity, 0f, 1f, 0.5f, 2f);
			deltaY *= MwUtil.RemapVal(Options.Instance.AimSensitivity, 0f, 1f, 0.5f, 2f);
    	}
    	else
    	{
    		deltaX = 0f;
    		deltaY = 0f;
    	}
		
		// Adjust for time
		deltaX *= pitchSpeed * Time.deltaTime;
		// Both speeds are 10, so each delta is scaled by 10 × deltaTime; a 20-pixel drag on a 0.02
		// s step turns by 4 degrees.
		deltaY *= yawSpeed * Time.deltaTime;
	     
		// Limit values
		deltaX = Mathf.Clamp(deltaX, -maxPitchUpFps, maxPitchUpFps);
		// Limits the turn in one step to ±20 degrees on each axis.
		deltaY = Mathf.Clamp(deltaY, -maxPitchDownFps, maxPitchDownFps);
		
		if( enableInput )
		{
			if( ! zoomMode )
			{
				if( deltaX != 0 )
					yaw += deltaX;
				
				if( deltaY != 0 )
					pitch += deltaY;
			}
			else
			{
				// Zoom divides the turn rate by 11 for finer aim.
				if( deltaX != 0 )
					yaw += deltaX/11f;
				
				if( deltaY != 0 )
					pitch += deltaY/11f;
			}
		}
		
		// Yaw is wrapped into 0..360, and pitch is then clamped to -15..25 degrees; it is negated
		// in the Euler call, so positive pitch looks up.
		while( yaw > 360 )
			yaw -= 360f;
		while( yaw < 0 )
			yaw += 360f;
		while( pitch > 360 )
			pitch -= 360f;
			
		pitch = Mathf.Clamp(pitch,maxPitchDownThird,maxPitchUpThird);
		
		// Calculate the rotation based on yaw and pitch
	    Quaternion qTo = Quaternion.Euler(-pitch,yaw,0);
		
		float slerp_t = Mathf.Clamp(Time.deltaTime * cameraSmoothing, 0.05f, 0.8f);
		// The time-based value above is replaced, so each step closes half of the remaining
		// rotation.
		slerp_t = 0.5f;
		quat = Quaternion.Slerp(quat, qTo, slerp_t);
	    
	    Vector3 newFacingDirection = quat * Vector3.forward;
		newFacingDirection.Normalize();
		
		MotorFacingDirection = newFacingDirection;

        if( mainCamera != null )
		{
			if( zoomMode )
			{
				float fov = mainCamera.GetComponent<Camera>().fieldOfView;
				
				// Field of view moves toward 10 while zoomed and toward 60 otherwise, in steps of
				// 100 × deltaTime.
				fov = MwUtil.Approach( 10 , fov , 100 * Time.deltaTime );
				
				mainCamera.GetComponent<Camera>().fieldOfView = fov;
			}
			else
			{
				float fov = mainCamera.GetComponent<Camera>().fieldOfView;
				
				fov = MwUtil.Approach( 60 , fov , 100 * Time.deltaTime );
				
				mainCamera.GetComponent<Camera>().fieldOfView = fov;
			}
      }

	  // The zoom HUD is only switched when the zoom state changes.
	  if( zoomMode && ! oldZoom )
	  {
		gameObject.GetComponent<PlayerSearchTarget>().SetZoomHUD(true);
	  }	  
	  if( ! zoomMode && oldZoom )
	  {
		gameObject.GetComponent<PlayerSearchTarget>().SetZoomHUD(false);
	  }
	  
	  oldZoom = zoomMode;

    }
    
    
    /// <summary>
    /// Positions and aims the camera from the current facing and movement; everything here runs
    /// after input has updated the motor's directions.
    /// </summary>
    public void LateUpdateForDelegate()
	{
		Vector3 curMovementDirection = MotorMovementDirection;
		Vector3 curFacingDirection = MotorFacingDirection;
        
        // fps mode 이면, 카메라 위치는 fpsCamTransform 으로 맞추어 줌.
        // 혹은 3인칭 카메라인 경우
		if( fpsMode  && fpsCamTransform )
		{
			mainCameraTransform.transform.position = fpsCamTransform.position;
		}
		else
		{
			// Third person: the camera sits distCam behind along the facing, at camHeight above
			// the character. A lag offset of up to 1.5 units opposite the movement is smoothed
			// over 0.15 s.
			Vector3 pos = character.position - curFacingDirection * distCam;
			
			curMovementDirection.y = 0;			  
			targetOffset = Vector3.SmoothDamp( targetOffset , curMovementDirection * -1.5f , ref targetOffsetVelocity , 0.15f);
			
			pos = pos + targetOffset;
			
			pos.y = character.position.y + camHeight;						
			
			Vector3 dir = pos - ( character.position + Vector3.up * camHeight );
			float distance = dir.magnitude;
			dir.Normalize();
			
			RaycastHit hit;
			
			// A radius-1 sphere is cast from the head point toward the desired spot. On a hit, the
			// camera moves to the closest point on that line to the hit, so it stays in front of
			// the obstacle.
			if( Physics.SphereCast(( character.position + Vector3.up * camHeight), 1.0f, dir, out hit, distance , cameraMask) )
			{
                Vector3 closestPoint = MwUtil.ClosestPointOnLine( character.position + Vector3.up * camHeight , pos , hit.point );
                pos = closestPoint;
			}
			
			mainCameraTransform.transform.position = pos;
		}
        
		{
			Vector3 p = mainCameraTransform.position + curFacingDirection;
			// The look target is one unit ahead and 0.05 lower, so the camera tilts slightly down.
			p.y -= 0.05f;
			
			mainCameraTransform.LookAt( p );
		}
		
		{
	        // Shake rotation and offset are applied last, on top of the final pose.
	        Vector3 rot = trembleManager.rotateResult;
			mainCameraTransform.rotation = Quaternion.Euler(rot.x, rot.y, rot.z) * mainCameraTransform.rotation;
			
			Vector3 tran = trembleManager.translateResult;
			mainCameraTransform.position += tran;
		}
	}

	void LateUpdate () 
	{
		if( ! enableInput )
		{
			// While input is disabled, any gathered drag is dropped so it cannot be applied later.
			pendingTouchDelta = Vector2.zero;
			pendingTouchMoved = false;
			return;
		}
		// Only the first qualifying moving finger counts each frame; drags add up across frames
		// until FixedUpdate consumes them.
		for(int i=0;i<Input.touchCount;i++)
		{
			Touch touch = Input.GetTouch(i);
			// NGUI가 사용중인 FingerID 는 넘긴다.
			if( ! MwUtil.IsNGUIUsingTouchID(touch.fingerId) && touch.phase == TouchPhase.Moved)
			{
				pendingTouchDelta += touch.deltaPosition;
				pendingTouchMoved = true;
				break;
			}
		}
	}   	

	void JumpButtonIsPressed()
	{
		JumpStart();
	}
	
	void JumpButtonIsReleased()
	{
		JumpEnd();
	}
}
