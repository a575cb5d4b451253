/*
 * Makes a lamp flicker by switching its light_spot and light_cone children on and off together. A
 * coroutine does this in an endless loop of random waits, scaled from 0 to 3 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightFlickering : MonoBehaviour
{
	#region Fields

	private GameObject lightSpot;

	private GameObject lightCone;

	private bool nextLightState;
	#endregion Fields



	#region Private Methods

	private IEnumerator Start()
	{
		lightSpot = transform.FindChild("light_spot").gameObject;
		lightCone = transform.FindChild("light_cone").gameObject;

		while (true)
		{
			yield return new WaitForSeconds(3 * Random.value);
			TriggerLight();
			yield return new WaitForSeconds(1*Random.value);
			TriggerLight();
			yield return new WaitForSeconds(0.25f * Random.value);
			TriggerLight();
			yield return new WaitForSeconds(0.25f*Random.value);
			TriggerLight();
			yield return new WaitForSeconds(1 * Random.value);
			TriggerLight();
			yield return new WaitForSeconds(0.5f*Random.value);
			TriggerLight();
			yield return new WaitForSeconds(0.75f * Random.value);
			TriggerLight();
			yield return new WaitForSeconds(0.75f * Random.value);
			TriggerLight();
			// There are eight toggles per pass, which leaves the lights as they were. The extra
			// ninth toggle, with 25% chance, flips the state the lights hold through the next long
			// wait.
			if (Random.value > 0.75f)
			{
				yield return new WaitForSeconds(0.25f*Random.value);
				TriggerLight();
			}
		}
	}

	private void TriggerLight()
	{
		lightSpot.SetActive(nextLightState);
		lightCone.SetActive(nextLightState);
		// Starts false, so the first toggle switches both objects off.
		nextLightState = !nextLightState;
	}

	#endregion Private Methods
}
