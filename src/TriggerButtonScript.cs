/*
 * Mirrors a Toggle's state on its Animator by setting pressed and clearing normal, or the reverse.
 */
using UnityEngine;
using UnityEngine.UI;

public class TriggerButtonScript : MonoBehaviour
{
	#region Constants
	#endregion

	#region References
	#endregion
		
	#region Properties
	private Animator anim;
	private HashIDs hash;
	#endregion

	#region Methods
	void Start()
	{
		hash = GameObject.FindGameObjectWithTag("GameController").GetComponent<HashIDs>();
		anim = GetComponent<Animator>();
		Toggle trig = GetComponent<Toggle>();
		// At Start only a toggle that is on is applied; one that is off keeps the animator's
		// default flags.
		if(trig.isOn)
		{
			Toggle(true);
		}
	}
	public void Toggle(bool value)
	{
		anim.SetBool(hash.pressed, value);
		anim.SetBool(hash.normal, !value);
	}
	#endregion
}
