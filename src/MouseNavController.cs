/*
 * Debug driver for a NavMeshAgent. On Fire1 it raycasts from the mouse, sends the agent to the hit
 * point and logs the results of SetDestination, a NavMesh raycast and a path calculation.
 */
using UnityEngine;

public class MouseNavController : MonoBehaviour {
	[HideInInspector]
	public NavMeshAgent navAgent;
	
	void Awake (){
		navAgent = GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
	}
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Fire1"))
		{
			//pickup mouse position
			Ray mouseRay=Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit rayHit;
			
			// Any collider counts as ground, because the ray has no layer mask and no length
			// limit.
			if(Physics.Raycast(mouseRay, out rayHit, Mathf.Infinity))
			{
				//tell the navagent to start moving to the position the ray intersected with the ground                      
				bool result = navAgent.SetDestination(rayHit.point);
				Debug.Log("SetDestination result "+result);
				
				
				//mark the hit point with a short upward ray
				Debug.DrawRay(rayHit.point, Vector3.up*5, Color.white, 2);
				
				NavMeshHit hitInfo;
				// NavMeshAgent.Raycast returns true when the NavMesh line from the agent toward
				// the point is blocked before it reaches the point.
				bool result1=navAgent.Raycast(rayHit.point,out hitInfo);
				Debug.Log("Raycast  "+result1);
				NavMeshPath path=new NavMeshPath();
				bool result2=navAgent.CalculatePath(rayHit.point,path);
				Debug.Log("PathResult "+result2);
				Debug.Log("pending status "+navAgent.pathStatus);
				Debug.Log("----------------------------");
				
			}
		}
		
		// Logs the path status every frame, not only on clicks.
		Debug.Log("pending status "+navAgent.pathStatus);
	}
}
