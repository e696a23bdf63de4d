/*
 * Converts presses and drags on the child "Background" collider into a stick offset, moves the
 * "Stick" child to match, and raises a dash flag when the stick is released and pressed again
 * quickly in a similar direction. Awake hooks the NGUI press and drag events. Both handlers record
 * status changes and call UpdateStick. Only the press handler then calls UpdateDash, which
 * compares the old and new status.
 */
using UnityEngine;

[AddComponentMenu( "MW Scripts/UI/Joystick" )]
public class UIJoystick : MonoBehaviour
{
	#region Singleton
	static UIJoystick instance = null;
	public static UIJoystick Instance
	{
		get
		{
			if( null == instance )
			{
				instance = FindObjectOfType( typeof(UIJoystick) ) as UIJoystick;
				if( null == instance )
					Debug.Log( "Failed to get UIJoystick.Instance" );
			}

			return instance;
		}
	}
	#endregion

	enum Status
	{
		NONE, TAP, MOVE,
	}

	Transform mTrans;

	BoxCollider mCol;
	GameObject mGOStick;

	Vector2 mStickOrg;
	float mStickRadius;
	float mAnchorRelativeMax = 0.4f;

	public Vector2 stickPosition = Vector2.zero;
	public int touchID = -1;

	public bool dash;
	bool preDash;
	float preDashTime;
	Vector2 preDashDir;
	Vector2 oldDir;
	Status curStatus;
	Status oldStatus;

	void Awake()
	{
		dash = false;
		curStatus = oldStatus = Status.NONE;
		preDash = false;
		preDashTime = 0f;
		mTrans = transform;
		mGOStick = MwUtil.FindChildRecursive( mTrans, "Stick" ).gameObject;
		GameObject go = MwUtil.FindChildRecursive( mTrans, "Background" ).gameObject;
		// Radius is half the background's local x scale, and the origin is (r, r), so positions
		// are measured from the background's corner; a scale of 100 gives radius 50 and origin
		// (50, 50).
		mStickRadius = go.transform.localScale.x / 2;
		mStickOrg = new Vector2( mStickRadius, mStickRadius );

		mCol = go.collider as BoxCollider;
		if( Application.isPlaying && null != mCol )
		{
			UIEventListener listener = UIEventListener.Get( go );
			listener.onPress += OnPressStick;
			listener.onDrag += OnDragStick;
		}
	}

	void OnPressStick( GameObject go, bool pressed )
	{
		oldStatus = curStatus;
		if( pressed )
		{
			UpdateStick();
			curStatus = Status.TAP;
		}
		else
		{
			CenterStick();
			curStatus = Status.NONE;
		}
		UpdateDash();
	}

	void OnDragStick( GameObject go, Vector2 delta )
	{
		oldStatus = curStatus;
		UpdateStick();
		// The last drag offset is kept so that a later release can store it as the dash direction.
		oldDir = stickPosition;
		curStatus = Status.MOVE;
	}

	public void CenterStick()
	{
		if( null != mGOStick )
		{
			mGOStick.transform.localPosition = mStickOrg;
		}
		stickPosition = Vector2.zero;
		MwUtil.RemoveNGUITouchID( touchID );
		touchID = -1;
	}

	void UpdateDash()
	{
		// The offset is read through the Instance singleton rather than this component.
		Vector2 curDir = Instance.stickPosition.x * Vector2.right + Instance.stickPosition.y * Vector2.up;
		// Going from a pressed state to NONE arms a pending dash with the release time and the
		// last drag direction.
		if( oldStatus == Status.TAP || oldStatus == Status.MOVE )
		{
			if( curStatus == Status.NONE )
			{
				preDash = true;
				preDashTime = Time.time;
				preDashDir = oldDir;
			}
		}
		if( oldStatus != Status.NONE && curStatus != Status.NONE )
		{
			preDash = false;
		}
		if( oldStatus == Status.NONE )
		{
			if( curStatus == Status.TAP || curStatus == Status.MOVE )
			{
				// For example, a release at 2.00 s and a new press at 2.05 s pointing 30° from the
				// stored direction sets dash.
				if( preDash && Time.time - preDashTime < 0.1f )
				{
					float ang = Vector2.Angle( preDashDir, curDir );
					if( ang < 45 )
					{
						dash = true;
					}
				}
			}
		}
		// Dash stays set while the stick is held and clears on release.
		if( curStatus == Status.NONE )
		{
			dash = false;
		}
		oldDir = curDir;
	}

	void UpdateStick()
	{
		if( null == mCol || null == UICamera.currentCamera || null == UICamera.currentTouch )
		{
			return;
		}

		// Stops NGUI from also treating this press as a click.
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;

		Ray ray = UICamera.currentCamera.ScreenPointToRay( UICamera.currentTouch.pos );
		Plane plane = new Plane( mTrans.rotation * Vector3.back, mTrans.position );
		float dist;
		if( !plane.Raycast( ray, out dist ) )
		{
			return;
		}
		
		touchID = UICamera.currentTouchID;
		MwUtil.AddNGUITouchID( UICamera.currentTouchID );

		// offset is the collider's lower corner, so adding hitVec gives coordinates that match
		// mStickOrg.
		Vector3 offset = mTrans.localPosition + mCol.center - mCol.extents;
		Vector3 hitVec = mTrans.localPosition - offset;
		Vector3 clkPosition = mTrans.InverseTransformPoint( ray.GetPoint( dist ) );
		Vector3 newPos = clkPosition + hitVec;

		stickPosition = new Vector2( newPos.x, newPos.y );
		stickPosition -= mStickOrg;
		float magnitude = stickPosition.magnitude;
		// With radius 50, an offset of (60, 80) has magnitude 100 and is scaled to (30, 40). Any
		// offset under about 16.7 snaps to zero as a dead zone.
		if( magnitude > mStickRadius )
		{
			stickPosition *= mStickRadius / magnitude;
		}
		else if( stickPosition.magnitude < mStickRadius/3 )
		{
			stickPosition = Vector2.zero;
		}

		mGOStick.transform.localPosition = stickPosition + mStickOrg;
	}

	void Update()
	{

	}
}
