/*
 * Shows one tier of a faction's production list. The tier stays behind a padlock until the
 * faction's techLevel passes it. Once a second, the fill bar shows that tier's fillRatio on the
 * selected planet.
 */
using static Game;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class ProductionItem : MonoBehaviour
{
    public Image fill;
    public Image graphic;
    public GameObject padlock;

    [Range(0, 3)]
    public int techLevel;
    Faction faction;

    void Init(int id)
    {
        // Removing first keeps repeated Init calls from subscribing twice.
        Manager.techLevelUpdate -= TechLevelUpdate;
        faction = Manager.factions[id];
        fill.fillAmount = 0f;
        padlock.SetActive(true);
        graphic.gameObject.SetActive(false);
        TechLevelUpdate();
        Manager.techLevelUpdate += TechLevelUpdate;
        StopCoroutine("IntervalUpdate");
        StartCoroutine("IntervalUpdate");
    }

    protected void OnDestroy()
    {
        StopAllCoroutines();

        if (Manager != null)
        {
            Manager.techLevelUpdate -= TechLevelUpdate;
        }
    }

    protected void TechLevelUpdate()
    {
        // Tier 1 unlocks once the faction is at techLevel 2 or more; nothing here locks it again,
        // only Init does.
        if (techLevel < faction.techLevel)
        {
            int index = faction.productionQueueId[techLevel];
            graphic.sprite = Manager.shipSprites[index];
            padlock.SetActive(false);
            graphic.gameObject.SetActive(true);
        }
    }

    IEnumerator IntervalUpdate()
    {
        while (true)
        {
            if (Manager.SelectedPlanet != null)
            {
                if (Manager.SelectedPlanet.factionId == Manager.SelectedFactionIndex)
                {
                    fill.fillAmount = Manager.SelectedPlanet.fillRatio[techLevel];
                }

                else
                {
                    // A selected planet of another faction shows an empty bar, and with no planet
                    // selected the bar keeps its last value.
                    fill.fillAmount = 0f;
                }
            }

            yield return new WaitForSeconds(1f);
        }
    }
}
