/*
 * Turns a tap on a planet into a selection. It finds the colliders under the pointer and takes the
 * first one tagged Planet. It then stores that Planet as the selected one, raises focusOnPlanet
 * and opens the planet page.
 */
using UnityEngine;
using Lean;
using static Game;

public class PlanetSelection : MonoBehaviour
{
    /// <summary>
    /// Every layer except layer 2 is tested.
    /// </summary>
    public LayerMask LayerMask = ~(1 << 2);

    protected virtual void OnEnable()
    {
        // Hook into the events we need
        LeanTouch.OnFingerTap += OnFingerTap;
    }

    protected virtual void OnDisable()
    {
        // Unhook the events
        LeanTouch.OnFingerTap -= OnFingerTap;
    }

    public void OnFingerTap(LeanFinger finger)
    {
        // Taps are ignored while paused, after the game has finished, while a planet is already
        // selected, or while the research page is open.
        if (Manager.Pause || Manager.Finish || Manager.SelectedPlanet != null || Manager.ResearchPage)
            return;

        var touch = Game.ingameCamera.ScreenToWorldPoint(Input.mousePosition);
        var colliders = Physics2D.OverlapPointAll(touch, LayerMask);

        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i])
            {
                if (colliders[i].tag == "Planet")
                {    
                    Planet planet = colliders[i].transform.parent.GetComponent<Planet>();

                    if (!planet)
                        planet = colliders[i].transform.GetComponent<Planet>();

                    if (planet == null)
                        return;

                    Manager.SelectedPlanet = planet;
                    Manager.focusOnPlanet();
                    PageControl.Transition.OpenPlanetICRF();
                    return;
                }
            }
        }
    }
}
