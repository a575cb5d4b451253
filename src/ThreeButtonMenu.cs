/*
 * Drives a show flag on this object's Animator. The animator stays disabled after Start unless
 * show is set, and each Show or Hide call enables it first.
 */
using UnityEngine;

public class ThreeButtonMenu : MonoBehaviour
{
	#region Constants
	#endregion

	#region References
	public bool show = false;
	#endregion

	#region Properties
	Animator anim;
	HashIDs hash;

	#endregion

	#region Methods
	void Start()
	{
		anim = GetComponent<Animator>();
		hash = GameObject.FindGameObjectWithTag("GameController").GetComponent<HashIDs>();
		anim.enabled = show;
	}

	public void Show()
	{
		anim.enabled = true;
		anim.SetBool(hash.show, true);
	}

	public void Hide()
	{
		anim.enabled = true;
		anim.SetBool(hash.show, false);
	}
	#endregion
}
