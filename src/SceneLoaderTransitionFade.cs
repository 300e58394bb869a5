/*
 * Fades a CanvasGroup's alpha from 0 to 1 (forward) or from 1 to 0 (backward) over the inherited
 * duration.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Melmera/UI/Scene Loader/Transition Fade")]
public class SceneLoaderTransitionFade : SceneLoaderTransition
{
    private CanvasGroup canvas;

    private void Awake()
    {
        // Read in Awake with no RequireComponent, so the CanvasGroup must already be on this
        // object.
        canvas = GetComponent<CanvasGroup>();
    }

    protected override IEnumerator ForwardUpdate()
    {
        float progress = 0f;

        while (progress < 1f)
        {
            // With duration 0.5 and 0.1s frames, progress reaches 1 after five frames; Mathf.Lerp
            // clamps any overshoot, so alpha ends exactly at 1.
            progress += Time.deltaTime / duration;
            canvas.alpha = Mathf.Lerp(0f, 1f, progress);
            yield return null;
        }
    }

    protected override IEnumerator BackwardUpdate()
    {
        float progress = 0f;

        while (progress < 1f)
        {
            progress += Time.deltaTime / duration;
            canvas.alpha = Mathf.Lerp(1f, 0f, progress);
            yield return null;
        }
    }
}
