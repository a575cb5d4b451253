using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the alpha of every child renderer's material between transparent and opaque.
/// </summary>
public class Fade : MonoBehaviour
{
	public float fadeTime = 0.25f;

    public bool isFading { get; private set; }

    public void FadeOut()
    {
        // Any running fade is stopped first, so two fades never fight over the alpha.
        StopAllCoroutines();
        StartCoroutine(FadeCoroutin(0));
    }

    public void FadeIn()
    {
        StopAllCoroutines();
        StartCoroutine(FadeCoroutin(1));
    }

    IEnumerator FadeCoroutin(int targetAlpha)
    {
        isFading = true;

        // Any value other than 0 or 1 is forced into that range, so this coroutine fades only
        // fully in or fully out.
        targetAlpha = (int)Mathf.Clamp01(targetAlpha);
        float time = fadeTime;
        while (time >= 0)
        {
            time -= Time.deltaTime;
            // The children are fetched again every frame, so renderers added during a fade are
            // included.
            foreach (Renderer item in GetComponentsInChildren<Renderer>())
            {
                Color c = item.material.color;
                // The time runs from fadeTime down to 0, so the alpha moves from 1 - targetAlpha to
                // targetAlpha. With targetAlpha = 0 it goes from 1 to 0.
                c.a = Mathf.Lerp(targetAlpha, 1 - targetAlpha, time / fadeTime);
                item.material.color = c;
            }
            yield return 0;
        }

        isFading = false;
    }
}
