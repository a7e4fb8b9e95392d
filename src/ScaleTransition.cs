/*
 * Scales each direct child of this object one after another; Init must run first to collect the
 * children's RectTransforms.
 */
using UnityEngine;

public class ScaleTransition : MonoBehaviour
{
    RectTransform[] rectTransforms;
    float duration;

    void SetDefaultScale(Vector3 defaultScale)
    {
        foreach (var rt in rectTransforms)
            rt.localScale = defaultScale;
    }

    void Init()
    {
        var count = transform.childCount;
        rectTransforms = new RectTransform[count];

        for (int i = 0; i < count; i++)
        {
            rectTransforms[i] = transform.GetChild(i).GetComponent<RectTransform>();
        }
    }

	public void UpdateScale(float duration, Vector3 targetScale)
    {
        // Each tween lasts the full duration and starts one interval after the previous one: 4
        // children over 1 second start at 0, 0.25, 0.5 and 0.75.
        var interval = duration / rectTransforms.Length;

        for (int i = 0; i < rectTransforms.Length; i++)
            LeanTween.scale(rectTransforms[i], targetScale, duration).setDelay(interval * i).setEase(LeanTweenType.easeInOutQuad);
	}
}
