/*
 * Sits on a mech's "high" object and keeps the upper body standing on the lower part: each frame,
 * after the animations, it moves the upper body to the lower part's "high_joint", so the body rides
 * the walk's sway. MakeStoreLowPartJoint looks that joint up under lowPartTransform and stores it;
 * whoever sets or replaces the lower part calls it again. With adaptHighPosition off (first-person
 * view, where the camera sits on the upper body) the upper body stays where it is on the mech.
 */
using UnityEngine;

public class highPartMovement : MonoBehaviour
{
	[HideInInspector]
	public Transform lowPartTransform;		// the mech's "low" object
	
	public bool adaptHighPosition = true;
	
	private Transform lowPartJoint;			// high_joint of the lower part
	
	public void MakeStoreLowPartJoint()
	{
		lowPartJoint = null;
		
		if (lowPartTransform != null)
		{
			// stays null when the lower part has no high_joint: the upper body is then left alone.
			lowPartJoint = MwUtil.FindChildRecursive(lowPartTransform, "high_joint");
		}
		
		AdaptHighPosition();
	}
	
	void LateUpdate()
	{
		AdaptHighPosition();
	}
	
	private void AdaptHighPosition()
	{
		if (adaptHighPosition && lowPartJoint != null)
		{
			transform.position = lowPartJoint.position;
		}
	}
}
