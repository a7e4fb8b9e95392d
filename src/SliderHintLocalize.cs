/*
 * Shows the localized text whose index is the slider value, truncated, plus modifier: value 3 with
 * modifier 40 shows text 43.
 */
using UnityEngine;

public class SliderHintLocalize : MonoBehaviour
{
    public int modifier;

    CPLocalizationText localizationText;

    void Start()
    {
        localizationText = GetComponent<CPLocalizationText>();
    }

    public void UpdateText(float value)
    {
        var index = (int)value;
        index += modifier;
        localizationText.textIndex = index;
        localizationText.UpdateText();
    }
}
