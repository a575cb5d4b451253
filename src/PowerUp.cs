using UnityEngine;

/// <summary>
/// A power-up lying on the field; whoever collects it sends SetInaktive, which hides it and so
/// returns it to its pool.
/// </summary>
public class PowerUp : MonoBehaviour
{
	public PowerUps type;

	void SetInaktive()
	{
		gameObject.SetActive(false);
	}
}
