/*
 * Fades an image in or out once at start and then destroys the object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SimpleFade : MonoBehaviour
{

    Image fadeScreen;
    public float duration;
    public fadeDirection direction;

    public enum fadeDirection
    {
        FadeIn,
        FadeOut
    }

    void Awake()
    {
        fadeScreen = GetComponent<Image>();
        // Enabled on wake, before the fade is started in Start.
        fadeScreen.enabled = true;
    }

    void Start()
    {
        duration = Mathf.Max(duration, .1f);
        StartCoroutine("FadeScreen");
    }

    IEnumerator FadeScreen()
    {
        yield return new WaitForSeconds(.1f);

        switch (direction)
        {
            case fadeDirection.FadeIn:
                fadeScreen.canvasRenderer.SetAlpha(1.0f);
                // FadeIn starts opaque and clears to transparent; the true argument makes the fade
                // ignore Time.timeScale.
                fadeScreen.CrossFadeAlpha(0.0f, duration, true);
                break;

            // Any direction other than FadeIn, which here means FadeOut, goes from clear to
            // opaque.
            default:
                fadeScreen.canvasRenderer.SetAlpha(0.0f);
                fadeScreen.CrossFadeAlpha(1.0f, duration, true);
                break;
        }

        yield return new WaitForSeconds(duration);
        // The object is destroyed once the fade has ended.
        Destroy(gameObject);
    }
}
