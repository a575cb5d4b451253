using UnityEngine;

/// <summary>
/// Class to setup animator for movement
/// </summary>
public class AnimatorSetup
{
    // TIP: Because this GameClass, we can pass every info about animator as constructur
    private Animator anim;
    /// <summary>
    /// The parameter IDs passed to the animator come from here.
    /// </summary>
    private HashIDs hash;

    public float speedDampTime = .1f;
    public float angularSpeedDampTime = .7f;
    public float angleResponseTime = .6f;

    
    public AnimatorSetup(Animator animator, HashIDs hashIDs)
    {
        anim = animator;
        hash = hashIDs;
    }

	// setup animation values
    public void Setup (float speed, float angle)
    {
        // calculate angular speed
        float angularSpeed = angle / angleResponseTime;

        // setup animation
        anim.SetFloat (hash.speedFloat, speed, speedDampTime, Time.deltaTime);
        // The damping times smooth the parameter changes over frames, and the angular speed uses
        // the longer damping.
        anim.SetFloat (hash.angularSpeedFloat, angularSpeed, angularSpeedDampTime, Time.deltaTime);
    }
}
