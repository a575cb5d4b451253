/*
 * Loops random zombie clips at the object's position while it is enabled, with a random pause
 * after each clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZombieSoundFx : MonoBehaviour
{
    public AudioClip[] zombieAudioClips;
    private ZombiHealth health;

    void OnEnable()
    {
        StartCoroutine(PlayRandom());
    }

    void OnDisable()
    {
        // Ends the endless loop; re-enabling starts a new one.
        StopAllCoroutines();
    }

    IEnumerator PlayRandom()
    {
        while (true)
        {
            AudioClip clip = zombieAudioClips[Random.Range(0, zombieAudioClips.Length)];
            AudioSource.PlayClipAtPoint(clip, transform.position, 1.0f);
            // Waits out the clip, then another 0.5 to 3 seconds, before picking again.
            yield return new WaitForSeconds(clip.length);
            yield return new WaitForSeconds(Random.Range(0.5f, 3.0f));

        }


    }
}
