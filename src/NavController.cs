/*
 * Uses a NavMeshAgent only to plan paths. The agent's own position and rotation updates are off,
 * and Update writes its flattened, normalized velocity into MotorMovementDirection for the motor
 * to act on. Commands do nothing while the agent is disabled.
 */
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class NavController : BaseController
{
	[HideInInspector]
	private NavMeshAgent navAgent;
	
	void Awake()
	{
		base.Awake();
		
		navAgent = GetComponent<NavMeshAgent>();
		navAgent.updatePosition = false;
		navAgent.updateRotation = false;
		navAgent.Stop();
	}
	
	public Vector3 GetDesiredVelocity()
	{
		return navAgent.desiredVelocity;
	}
	
	
	public void SetDestination(Vector3 pos)
	{
		if(navAgent.enabled == false)
			return;

		
		navAgent.SetDestination(pos);
		
		navAgent.updatePosition = false;
		
	}
	
	public void Stop()
	{
		if(navAgent.enabled == false)
			return;
		
		navAgent.Stop();
	}
	
	public void Resume()
	{
		if(navAgent.enabled == false)
			return;
		navAgent.Resume();
		
	}
	
	public bool IsReached()
	{
		if(navAgent.enabled == false)
			return false;
		
		if(navAgent.pathPending)
			return false;
		
		// 도착했으면. 
		if(navAgent.remainingDistance < navAgent.stoppingDistance)
		{
			return true;
		}
		
		return false;
		
	}
	
	void Update()
	{
	    Vector3 dir = navAgent.velocity;
	    dir.y=0;
	    // A zero velocity stays zero after normalizing, so an idle agent clears the movement
	    // direction.
	    dir.Normalize();
	    
	    MotorMovementDirection = dir;
	}
}
