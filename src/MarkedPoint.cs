using UnityEngine;

/// <summary>
/// A target point of the tutorial; its trigger tells whether the player stands on it.
/// </summary>
public class MarkedPoint : MonoBehaviour
{
	private bool collision = false;

	public void SetActive(bool value)
	{
		gameObject.SetActive(value);
	}

	public bool HasCollision()
	{
		return collision;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == Tags.player)
			collision = true;
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == Tags.player)
			collision = false;
	}

	void OnDisable()
	{
		collision = false;
	}
}
