/*
 * Shows arrows around the screen centre that point toward where damage came from. AddIndicator
 * turns a hit direction into a flat XZ direction and skips it if an arrow already points within
 * minimumDiffDeg of it. Otherwise it spawns an arrow from a template, rotated to that direction.
 * Update turns the shared anchor with the camera's yaw so the arrows stay aligned with the world.
 * Instance is set in Start and is null before then.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("MW Scripts/UI/Damage Indicator")]
public class UIDamageIndicator : MonoBehaviour
{
	GameObject mGOMainCamera;
	GameObject mGOPlayer;
	
	GameObject mIndicatorObjsAnchor;	// attached mainCamera
	public float minimumDiffDeg = 15;
	
	Dictionary<GameObject, Vector3> mDicIndicators = new Dictionary<GameObject, Vector3>();
	
	#region variables
	static private UIDamageIndicator instance = null;
	
	
	#endregion
	#region go functions
    void Start()
    {
		instance = this;
		this.mIndicatorObjsAnchor = MwUtil.FindChildRecursive(this.transform, "IndicatorObjsAnchor").gameObject;
    }	
	#endregion
	#region public functions
	public void AddIndicator( Vector3 dir )
	{
		// Only the horizontal direction counts; the height is dropped before normalising.
		Vector3 damageDir = -dir;	// ( Player there ) - ( Player here )
		damageDir.y = 0f;
		damageDir.Normalize();
		
		// if minimum angle is small than minimumDiffDeg, then return
		float MinAngle = 180f;
		foreach( KeyValuePair<GameObject, Vector3> pair in this.mDicIndicators )
		{
			float A_dot_B = Vector3.Dot( pair.Value, damageDir );
			
			// Directions more than 90 degrees away are skipped, so they never block a new arrow.
			if( A_dot_B > 0f )	// otherwise search please the minimum angle
			{
				float acos = Mathf.Acos(A_dot_B) * Mathf.Rad2Deg;	// degree, 0 ~ 180
				if( acos < MinAngle ) MinAngle = acos;
			}
		}
		
		// show indicator if minimum angle is bigger than minimumDiffDeg
		if( MinAngle > this.minimumDiffDeg ) 
		{
			GameObject goIndicator = NGUITools.AddChild( this.mIndicatorObjsAnchor, Resources.Load("GUI/Templates/DamageIndicator") as GameObject);
			
			// Converts atan2 radians to degrees; direction (1,0,0) gives -90 and (0,0,1) gives 0.
			goIndicator.transform.localEulerAngles = new Vector3(0f, 0f, 360f / ( 2f * Mathf.PI) * -Mathf.Atan2(damageDir.x, damageDir.z));
			
			this.mDicIndicators.Add(goIndicator, damageDir);
		}
	}
	
	public void RemoveIndicator( GameObject go )
	{
		// Only forgets the stored direction, so new arrows can appear near it; the GameObject is
		// not destroyed here.
		if( this.mDicIndicators.ContainsKey(go) ) 
			this.mDicIndicators.Remove(go);
	}
		

	#endregion
	#region private & protected functions
	#endregion
	#region event callback functions	
	#endregion
	#region callback functions of go(s) created
	#endregion
    void Update()
    {
		GameObject goPlayer = BaseStage.instance.ControlPlayer;
		if( goPlayer != null )
		{
			// The main camera is cached on first use, while a controlled player exists.
			if( this.mGOMainCamera == null ) this.mGOMainCamera = Camera.main.gameObject;
			if( this.mGOMainCamera != null )
			{
				Vector3 mainCamEuler = this.mGOMainCamera.transform.rotation.eulerAngles;
				
				this.mIndicatorObjsAnchor.transform.localEulerAngles = new Vector3(0, 0, mainCamEuler.y);
			}
		}
    }

	#region properties	
	static public UIDamageIndicator Instance
	{
		get
		{
			if ( null == instance )	
			{
				Debug.Log("Failed to get UIDamageIndicator.Instance");
			}
			
			return instance;
		}
	}
	#endregion
}
