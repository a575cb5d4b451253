using UnityEngine;
using System.Collections;

/// <summary>
/// On the main camera: the "CamQuake" message shakes the camera for a moment, then puts it back
/// where it was.
/// </summary>
public class CameraQuake : MonoBehaviour
{
	public float duration = 0.5f;
	public float magnitude = 0.2f;

	void CamQuake()
	{
		StartCoroutine(Quake());
	}

	IEnumerator Quake()
	{
		Vector3 startPosition = transform.localPosition;
		float timer = 0f;
		while (timer < duration)
		{
			transform.localPosition = startPosition + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * magnitude;
			timer += Time.deltaTime;
			yield return 0;
		}
		transform.localPosition = startPosition;
	}
}
