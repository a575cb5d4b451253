using UnityEngine;

/// <summary>
/// Menu figure moved by the navigation agent, with motion driven by root motion from the animator.
/// </summary>
public class DudeMenu : MonoBehaviour 
{
    public float moveSpeed= 2;  //speed of enemy
	public float deadZone = 5; //angle range witch enemy shouldn't turn


	private NavMeshAgent nav;            // Reference to the nav mesh agent.
	private Animator anim;               // Reference to the animator component.
	private HashIDs hash;                // Reference to the HashIDs.
	private AnimatorSetup animSetup;     // Reference to the AnimatorSetup struct.
	
	void Awake ()
	{
		// Setting up the references.
		nav = GetComponent<NavMeshAgent>();
		anim = GetComponent<Animator>();
		hash = GameObject.FindGameObjectWithTag("GameController").GetComponent<HashIDs>();
		
		// Setting agent and animator settings.
		anim.applyRootMotion = true;
		// Rotation is taken from the animator in OnAnimatorMove, not from the agent.
		nav.updateRotation = false;
		
		
		// Create a new instance of the AnimatorSetup struct.
		animSetup = new AnimatorSetup(anim, hash);

        // nav.speed is set once here, so later changes to moveSpeed have no effect.
        nav.speed = moveSpeed;

		//convert to radian form.
		deadZone *= Mathf.Deg2Rad;
	}

	public void SetDestination(Vector3 dest)
	{
		nav.destination = dest;
	}
	
	
	void Update ()
	{
		AudioManagement();

		// If the nav mesh agent has reached its destination...
		if(nav.remainingDistance < nav.stoppingDistance)
		{
			//... find the angle between the direction the character is currently facing and the direction of the target.
			// z axix is foward in our enemy model
			float angle = FindAngle(transform.forward, Vector3.forward, transform.up);
			
			// If the angle is within the deadZone...
			if(Mathf.Abs(angle) < deadZone)
			{
				// ... make the character look at the target immediately.
				transform.LookAt(transform.position + Vector3.forward);
				// ... and set the angle to zero.
				angle = 0f;
			}
			
			// Use the AnimatorSetup method to set up the animator with a speed of zero and the required angle.
			animSetup.Setup(0f, angle);
		}
		else
			NavAnimSetup();
	}
	
	// This is called once per frame by the Unity engine for every Animator on the same GameObject after Animator.Update
	// by the Unity engine and after Update and LateUpdate methods.
	void OnAnimatorMove ()
	{
		// Set the velocity of the nav mesh agent to be equivalent to the world-space velocity of the animator.
		nav.velocity = anim.deltaPosition / Time.deltaTime;
		// Set the rotation of the GameObject to be the same as the animator's.
		transform.rotation = anim.rootRotation;
	}
	
	
	// This is called by Update if the agent still has a distance to travel.
	void NavAnimSetup ()
	{
		// Create the two variables, speed and angle, that the AnimatorSetup struct requires.
		float speed;
		float angle;
		
		// Find the projection of the desired velocity of the nav mesh agent on the character's forward vector.
		speed = Vector3.Project(nav.desiredVelocity, transform.forward).magnitude;
		// Find the angle that the nav mesh agent wants to travel in.
		angle = FindAngle(transform.forward, nav.desiredVelocity, transform.up);
		
		// If the angle is within a deadZone...
		if(Mathf.Abs(angle) < deadZone)
		{
			// ... make the character look at the desired direction quickly.
			transform.LookAt(transform.position + nav.desiredVelocity);
			// ... and set the angle to zero.
			angle = 0f;
		}
		
		// Implement the AnimatorSetup struct using the speed and angle variables.
		animSetup.Setup(speed, angle);
	}


	/// <summary>
	/// Returns a signed angle in radians, positive to the right around upVector; a zero target
	/// vector gives 0.
	/// </summary>
	float FindAngle(Vector3 fromVector, Vector3 toVector, Vector3 upVector)
	{
		// If the vector the angle is being calculated to is 0...
		if(toVector == Vector3.zero)
			// ... the angle between them is 0.
			return 0f;
		
		// Create a float to store the angle between the facing of the character and the direction it's travelling.
		float angle = Vector3.Angle(fromVector, toVector);
		
		// Find the cross product of the two vectors (this will point up if the direction is to the right of the player and down if it's to the left).
		Vector3 normal = Vector3.Cross(fromVector, toVector);
		
		// The dot product of the normal of the surface and the upVector will be positive if they point in the same direction and negative if they don't.
		// Multiply the angle by the sign of the dot product.  This means that the angle will be positive if the desired angle is to the right of the player
		// and negative if it is to the left.
		angle *= Mathf.Sign(Vector3.Dot(normal, upVector));
		
		// Return the angle in radians rather than degrees.
		angle *= Mathf.Deg2Rad;
		
		return angle;
	}



	void AudioManagement()
	{
		// Assumes an AudioSource is attached; the check only returns early when it is disabled.
		if(!audio.enabled)
			return;

		 // If the character is in the middle of a footstep animation...
		if(anim.GetCurrentAnimatorStateInfo(0).nameHash == hash.locomotionState)
		{
			// ... and if the footsteps are not yet playing...
			if(!audio.isPlaying)
				// ... play them.
				audio.Play();
		}
		else
			// Otherwise stop the footsteps.
			audio.Stop();
	}
}
