// Stand-in for the Unity engine's navigation: agents that head straight for their destination over an open, flat world.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Agents head straight for the destination at full speed from the first tick, with no
	/// acceleration and no NavMesh, where Unity's agents follow a path over a baked NavMesh.
	/// </summary>
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public class NavMeshPath
	{
		internal NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
		internal Vector3[] corners = new Vector3[0];

		public NavMeshPath() { }
	}

	public struct NavMeshHit
	{
		internal Vector3 position;
		internal float distance;
		internal bool hit;
	}

	public class NavMeshAgent : Behaviour
	{
		internal float speed = 3.5f;
		internal float angularSpeed = 120f;
		[NonSerialized] internal bool hasPath, stopped;
		[NonSerialized] internal Vector3 destination;

		internal NavMeshAgent() { }

		public Vector3 desiredVelocity { get; internal set; }
		public Vector3 velocity { get; internal set; }
		/// <summary>
		/// Always false here; in Unity it is true while a path is still being computed.
		/// </summary>
		public bool pathPending { get { return false; } }
		public NavMeshPathStatus pathStatus { get; internal set; } = NavMeshPathStatus.PathComplete;
		public float remainingDistance { get; internal set; }
		public float stoppingDistance { get; set; }
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;

		bool Placed { get { return enabled && gameObject.activeInHierarchy; } }

		// Also resumes a stopped agent, which the game's AI relies on (it never calls Resume).
		public bool SetDestination(Vector3 target)
		{
			if (!Placed)
			{
				Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
				return false;
			}
			destination = target;
			hasPath = true;
			stopped = false;
			pathStatus = NavMeshPathStatus.PathComplete;
			remainingDistance = Vector3.Distance(transform.position, target);
			return true;
		}

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			// Always succeeds with a two-corner straight path, unlike Unity, which returns false
			// when no path is found.
			path.status = NavMeshPathStatus.PathComplete;
			path.corners = new[] { transform.position, targetPosition };
			return true;
		}

		// Nothing blocks the way on the open world.
		public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
		{
			hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(transform.position, targetPosition), hit = false };
			return false;
		}

		public void Resume() { stopped = false; }
		public void Stop()
		{
			stopped = true;
			velocity = Vector3.zero;
			desiredVelocity = Vector3.zero;
		}

		// The agent stands where its transform is; it moves the transform only when updatePosition is on.
		internal void Tick(float dt)
		{
			if (!hasPath || stopped)
			{
				velocity = desiredVelocity = Vector3.zero;
				return;
			}
			Transform t = transform;
			Vector3 to = destination - t.position;
			float dist = to.magnitude;
			remainingDistance = dist;
			if (dist <= stoppingDistance || dist < 1e-4f)
			{
				velocity = desiredVelocity = Vector3.zero;
				return;
			}
			Vector3 dir = to / dist;
			velocity = desiredVelocity = dir * speed;
			if (updatePosition)
			{
				t.position += dir * Mathf.Min(speed * dt, dist);
				remainingDistance = Vector3.Distance(t.position, destination);
			}
			Vector3 flat = new Vector3(dir.x, 0f, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1e-8f)
			{
				Quaternion goal = Quaternion.LookRotation(flat);
				float angle = MathF.Acos(Mathf.Min(Mathf.Abs(Quaternion.Dot(t.rotation, goal)), 1f)) * 2f * Mathf.Rad2Deg;
				t.rotation = angle <= angularSpeed * dt ? goal : Quaternion.Slerp(t.rotation, goal, angularSpeed * dt / angle);
			}
		}

		// Called by the frame loop once a frame.
		internal static void TickAll(float dt)
		{
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is NavMeshAgent agent && !agent.destroyed && agent.enabled) agent.Tick(dt);
			}
		}
	}
}
