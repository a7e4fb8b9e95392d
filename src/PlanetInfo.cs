/*
 * Fills the planet panel each time Manager raises focusOnPlanet, showing the selected planet's
 * name, its industry, commerce and research, and the type sprite indexed by planetId.
 */
using static Game;
using UnityEngine;
using UnityEngine.UI;

public class PlanetInfo : MonoBehaviour
{
    public Text planetName;
    public Text industry;
    public Text commerce;
    public Text research;
    public Image type;

    // Use this for initialization
    void Start ()
    {
        Manager.focusOnPlanet += FocusOnPlanet;
    }

    void OnDestroy()
    {
        if (Manager)
            Manager.focusOnPlanet -= FocusOnPlanet;
    }

    void FocusOnPlanet()
    {
        if (Manager.SelectedPlanet == null)
            return;

        var id = Manager.SelectedPlanet.planetId;
        planetName.text = Manager.SelectedPlanet.gameObject.name;
        // The "0.0" format rounds to one decimal, so 3.46 becomes "3.5".
        industry.text = Manager.SelectedPlanet.Industry.ToString("0.0");
        commerce.text = Manager.SelectedPlanet.Commerce.ToString("0.0");
        research.text = Manager.SelectedPlanet.Research.ToString("0.0");
        type.sprite = Manager.planetTypeSprites[id];
    }
}
