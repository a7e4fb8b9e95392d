/*
 * Shows one research tier for a faction and cycles through that tier's ship choices. The shown
 * ship is written into the faction's research queue for the tier, and the faction's technology is
 * then updated. Tiers below the faction's techLevel disable their button and read FINISHED.
 */
using static Game;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ResearchItem : MonoBehaviour {

    public Text shipName;
    public Image shipImage;
    public Text researchPoint;
    public CPLocalizationText descriptionId;
    public Button tierButton;

    [Range(0, 3)]
    public int techLevel;
    int[] techLevelId;
    /// <summary>
    /// The number of ship choices in each of the four tiers.
    /// </summary>
    int[] techLevelChoice = new int[] { 1,2,3,3 };
    
    Faction faction;
    int shownId;
    int techChoices;

	void Init(int id)
    {
        Manager.techLevelUpdate -= TechLevelUpdate;
        faction = Manager.factions[id];

        techChoices = techLevelChoice[techLevel];

        techLevelId = new int[] { 0, 3, 9, 18 };
        // The array is rebuilt from its base offsets on each Init and then shifted per faction:
        // for id 1 it becomes {1, 5, 12, 21}, so tier 2 shows ships 12 to 14.
        for (int i = 0; i < 4; i++)
            techLevelId[i] += id * techLevelChoice[i];

        DisplayItem();
        // Runs after DisplayItem so that FINISHED replaces the cost text.
        TechLevelUpdate();

        Manager.techLevelUpdate += TechLevelUpdate;
    }

    void OnDestroy()
    {
        if (Manager != null)
        {
            Manager.techLevelUpdate -= TechLevelUpdate;
        }
    }

    void DisplayItem()
    {
        var id = techLevelId[techLevel] + shownId;
        shipName.text = Manager.data.shipsDB[id].type;
        shipImage.sprite = Manager.shipSprites[id];
        researchPoint.text = Manager.data.shipsDB[id].researchCost.ToString() + " RP";
        descriptionId.textIndex = id + 30;
        descriptionId.UpdateText();
        UpdateFactionResearch(id);
    }

    public void ChangeItem() 
    {
        shownId++;

        if (shownId == techChoices)
            shownId = 0;

        DisplayItem();
    }

    void UpdateFactionResearch(int i) 
    {
        faction.researchQueueId[techLevel] = i;
        faction.UpdateTechnology(false);
    }

    void TechLevelUpdate()
    {
        if (techLevel < faction.techLevel)
        {
            tierButton.interactable = false;
            researchPoint.text = "FINISHED";
        }

        else
        {
            tierButton.interactable = true;
        }
    }
}
