/*
 * Declares three private button fields that its empty Start never sets.
 */
using UnityEngine;
using Soomla.Store;
using Soomla;
using UnityEngine.UI;

public class EveryplayMenu : MonoBehaviour
{
	Button subButton0;
	Button subButton1;
	Button subButton2;

	void Start()
	{
	}
}
