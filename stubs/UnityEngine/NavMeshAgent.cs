// Stand-in for the Unity engine's NavMeshAgent (UnityEngine): a straight line to the destination, walked at speed unless an
// Animator with root motion drives the object (then a script's OnAnimatorMove sets velocity, which moves it).
using System;

namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		[SerializeField] float m_Speed = 3.5f;
		[SerializeField] float m_StoppingDistance;
		[SerializeField] bool m_UpdateRotation = true;
		Vector3 dest;
		bool hasPath;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
		public bool updateRotation { get { return m_UpdateRotation; } set { m_UpdateRotation = value; } }
		public Vector3 velocity { get; set; }

		public Vector3 destination
		{
			get { return dest; }
			set { dest = value; hasPath = true; }
		}
		public bool SetDestination(Vector3 target)
		{
			destination = target;
			// Always returns true in this stub; Unity returns false when the destination cannot be
			// requested, for example when the agent is not on a NavMesh.
			return true;
		}

		Vector3 ToDestination()
		{
			Vector3 d = dest - transform.position;
			d.y = 0f;
			return d;
		}

		public float remainingDistance { get { return hasPath ? ToDestination().magnitude : 0f; } }

		public Vector3 desiredVelocity
		{
			get
			{
				Vector3 d = ToDestination();
				float dist = d.magnitude;
				return !hasPath || dist <= Math.Max(m_StoppingDistance, 1E-04f) ? Vector3.zero : d / dist * m_Speed;
			}
		}

		internal static void StepAll()
		{
			int n = Host.agents.Count;
			for (int i = 0; i < n; i++)
			{
				NavMeshAgent a = Host.agents[i];
				if (a.destroyed || !a.enabled || !a.go.activeInHierarchy) continue;
				Transform t = a.transform;
				Animator anim = a.go.GetComponent<Animator>();
				if (anim != null && anim.enabled && Animator.HasAnimatorMove(a.go))
				{
					t.position += a.velocity * Host.dt;
					continue;
				}
				if (anim != null && anim.enabled && anim.applyRootMotion) continue;
				Vector3 v = a.desiredVelocity;
				a.velocity = v;
				if (v == Vector3.zero) continue;
				float dist = a.remainingDistance;
				t.position += v.normalized * Math.Min(dist, a.m_Speed * Host.dt);
				if (a.m_UpdateRotation) t.rotation = Quaternion.LookRotation(v);
			}
		}
	}
}
