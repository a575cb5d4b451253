/*
 * Shared inspector fields for the single and multiplayer map setups.
 */
using UnityEngine;

public abstract class GameSetup : MonoBehaviour 
{
	public GameObject playerObject;
	public GameObject staticBoxPrefab;
	public Vector3 referencePosition = new Vector3(-8, 0, -5);
}
