using UnityEngine;

/// <summary>
/// A destructible box; when a blast reaches it, it leaves its power-up (if any) on its cell and
/// disappears, which frees the navigation node under it.
/// </summary>
public class BoxScript : MonoBehaviour
{
	public PowerUps powerUpType = PowerUps.none;

	void TakeDamage(BombScript bomb)
	{
		GameObject powerUp = null;
		switch (powerUpType)
		{
		case PowerUps.extra_slot:
			powerUp = PowerUpPoolerScript.current.GetPooledSlot();
			break;
		case PowerUps.range:
			powerUp = PowerUpPoolerScript.current.GetPooledRange();
			break;
		case PowerUps.speed:
			powerUp = PowerUpPoolerScript.current.GetPooledSpeed();
			break;
		case PowerUps.time:
			powerUp = PowerUpPoolerScript.current.GetPooledTime();
			break;
		}
		if (powerUp != null)
		{
			powerUp.transform.position = transform.position;
			powerUp.SetActive(true);
		}
		gameObject.SetActive(false);
	}
}
