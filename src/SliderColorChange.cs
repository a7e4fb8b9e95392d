/*
 * Colors an image by faction: by the selected faction at start, and then by the slider value used
 * as an index.
 */
using static Game;
using UnityEngine;
using UnityEngine.UI;

public class SliderColorChange : MonoBehaviour
{
    Image image;

    void Start()
    {
        image = GetComponent<Image>();
        int index = Manager.SelectedFactionIndex;
        image.color = Manager.ColorSelection[index];
    }

    public void UpdateColor(float value)
    {
        // The value is truncated, so 2.7 picks color 2.
        int index = (int)value;
        image.color = Manager.ColorSelection[index];
    }
}
