/*
 * Fills an image with the selected faction's research progress, refreshed once a second and
 * restarted each time Manager raises playerUpdate.
 */
using static Game;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Image))]
public class ResearchProgress : MonoBehaviour
{
    Image progress;
    Faction faction;

    void Start ()
    {
        progress = GetComponent<Image>();
        Manager.playerUpdate += Init;
    }

    void OnDestroy() 
    {
        if (Manager)
        {
            Manager.playerUpdate -= Init;
        }

        StopAllCoroutines();
    }
    
    void Init()
    {
        // Stopping first keeps only one update loop running.
        StopCoroutine("IntervalUpdate");
        faction = Manager.factions[Manager.SelectedFactionIndex];
        StartCoroutine("IntervalUpdate");
    }

    IEnumerator IntervalUpdate()
    {
        float ratio = 0f;

        while (true)
        {
            if (faction.researchTarget > 0f)
            {
                // 150 points of a 600 target fill a quarter of the image, while a target of zero
                // or less shows it empty instead of dividing by zero.
                ratio = faction.researchPoints / faction.researchTarget;
            }

            else
            {
                ratio = 0f;
            }

            progress.fillAmount = ratio;
            yield return new WaitForSeconds(1f);
        }
    }
}
