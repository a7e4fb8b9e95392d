/*
 * Holds one faction's economy, research and fleets, and for non-player factions runs the AI that
 * places fleet beacons. Init resets state, sets the starting research queue and starts the
 * coroutines. IntervalUpdate adds research each second and calls UpdateTechnology on completion,
 * and FleetUpdate ticks every ship. AILogic runs AIStrategy periodically while Game.Manager's
 * planetOwnershipUpdate flag is set. productionQueueId mirrors the first techLevel entries of
 * researchQueueId.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Faction : MonoBehaviour {
    public int factionId;
    public int colorId;
    public int techLevel;
    public float revenue;
    public float expenses;
    public float researchPoints;
    public float researchGenerated;
    public float researchTarget;
    public FleetBeacon [] fleetBeacons;
    public int fleetsCount;
    public int maxFleetsStrength;
    public int [] researchQueueId = new int [4];
    public int [] productionQueueId = new int [4];
    public List<Ship> ships = new List<Ship>();
    public FactionValue history;
    /// <summary>
    /// The penalty starts above a strength of 6000 and rises in tiers; 20000 falls in the 18000
    /// tier and gives 12, and 6000 or less gives 0.
    /// </summary>
    public float LargeFleetPenalty {
        get {
            if (maxFleetsStrength > 24000) {
                return maxFleetsStrength * 0.001f;
            }
            else if (maxFleetsStrength > 18000) {
                return maxFleetsStrength * 0.0006f;
            }
            else if (maxFleetsStrength > 12000) {
                return maxFleetsStrength * 0.0003f;
            }
            else if (maxFleetsStrength > 6000) {
                return maxFleetsStrength * 0.0001f;
            }
            else return 0;
        }
    }

    private void Init () {

        InitTechnology();

        revenue = 0;
        expenses = 0;
        researchPoints = 0;
        researchGenerated = 0;
        //initial fleet beacon placement
        ships.Clear();
        for (int i = 0; i < 4; i++) {
            fleetBeacons[i].transform.position = Vector3.zero;
            fleetBeacons[i].gameObject.SetActive(false);
            // The first three beacon children are shown only for the player's faction.
            for (int j = 0; j < 3; j++) {
                if (factionId == Game.Manager.SelectedFactionIndex)
                    fleetBeacons[i].transform.GetChild(j).gameObject.SetActive(true);
                else
                    fleetBeacons[i].transform.GetChild(j).gameObject.SetActive(false);
            }

        }
        fleetsCount = 0;
        maxFleetsStrength = 0;

        StopAllCoroutines();
        // Started by name so that UpdateTechnology can stop it by name at level 4.
        StartCoroutine("IntervalUpdate");
        StartCoroutine("FleetUpdate");

        if (factionId != Game.Manager.SelectedFactionIndex) {
            if (Game.Manager.AdvantageAI) revenue += 10;
            StartCoroutine("AILogic");
        }
    }

    /// <summary>
    /// Factions 0 to 2 start slot 0 with their own id, and faction 3 gets a random id from 0 to 2.
    /// </summary>
    private void InitTechnology () {

        //Set max tech level
        techLevel = (int) Game.Manager.SelectedTechnologyLevel;

        //Initial research
        researchQueueId [0] = factionId == 3 ? Random.Range(0, 3) : factionId;

        if (factionId < 3) {
            //Random research for mid level techs
            for (int i = 1; i < 4; i++) {
                // Later slots draw from faction-specific id bands; for example, faction 1 gets
                // 5-6, 12-14 and 21-23 in slots 1 to 3.
                researchQueueId[i] = i == 1 ? Random.Range(0, 2) : Random.Range(0, 3);
                switch (i) {
                    case 1:
                        researchQueueId[i] += 3 + factionId * 2;
                        break;
                    case 2:
                        researchQueueId[i] += 9 + factionId * 3;
                        break;
                    case 3:
                        researchQueueId[i] += 18 + factionId * 3;
                        break;
                }
            }
            UpdateTechnology(false);

            if (factionId == Game.Manager.SelectedFactionIndex) {
                Game.Manager.playerUpdate();
            }
        }
    }

    public void UpdateTechnology (bool researchCompleted) {
        // Level 4 is the maximum, so no research completes past it.
        if (techLevel == 4 && researchCompleted) {
            return;
        }
        if (researchCompleted) {
            // Points above the target carry over, floored at zero.
            researchPoints -= researchTarget;
            researchPoints = Mathf.Max(researchPoints, 0);
            techLevel++;
        }
        // Each unlocked slot is copied to production, so techLevel 2 fills slots 0 and 1.
        for (int i = 0; i < techLevel; i++) {
            productionQueueId[i] = researchQueueId[i];
            history.shipsId = researchQueueId;
        }

        if (researchCompleted) {
            Game.Manager.techLevelUpdate();
        }
        history.shipsId = productionQueueId;
        if (techLevel == 4) {
            StopCoroutine("IntervalUpdate");
            return;
        }
        // The next target is the research cost of the ship in the next slot, for example
        // researchQueueId[2] at level 2.
        researchTarget = Game.Manager.data.shipsDB[researchQueueId[techLevel]].researchCost;

    }

    void OnDestroy () {
        StopAllCoroutines();
    }

    IEnumerator IntervalUpdate () {
        while (true) {
            //Research update
            if (!Game.Manager.Pause) {
                researchPoints += researchGenerated;

                if (researchTarget > 0) {
                    // Completion needs points strictly above a positive target, so a zero target
                    // never completes.
                    if (researchPoints > researchTarget) {
                        UpdateTechnology(true);
                    }
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator FleetUpdate () {

        float waitTime = 5 + factionId / 10;

        while (true) {
            yield return new WaitForSeconds(waitTime);

            // Ships are ticked only while unpaused, but FactionUpdate runs on every pass.
            if (!Game.Manager.Pause) {

                foreach (Ship s in ships) {
                    if (factionId == Game.Manager.SelectedFactionIndex) {
                        s.FleetUpdate();
                    }
                    else {
                        s.AIFleetUpdate();
                    }
                }
            }

            Game.Manager.FactionUpdate();
        }
    }

    IEnumerator AILogic () {
        // A different wait for each faction staggers their AI passes.
        float waitTime = 9 + factionId;
        while (true) {
            AIStrategy();

            // Each AIStrategy pass bumps the shared counter, so one ownership change drives three
            // passes in total across all AI factions before the flag is cleared.
            if (Game.Manager.planetOwnershipUpdateCount >= 3) {
                Game.Manager.planetOwnershipUpdateCount = 0;
                Game.Manager.planetOwnershipUpdate = false;
            }

            yield return new WaitForSeconds(waitTime);
        }
    }

    private void AIStrategy () {

        if (!Game.Manager.planetOwnershipUpdate) {
            return;
        }

        Game.Manager.planetOwnershipUpdateCount++;
        Planet[] planets = Game.Manager.planets.ToArray();

        int planetCount = 0;
        Vector3 basePos = Vector3.zero;

        //Get middle position of the faction
        foreach (Planet p in planets) {
            if (p.factionId == factionId) {
                planetCount++;
                basePos += p.transform.position;
            }
        }
        // A faction with no planets keeps its beacons where they are.
        if (planetCount == 0) return;
        basePos /= planetCount;

        float[] rank;
        float[] rankTemp;
        float distFromBase = 0;

        //AI target logic
        rank = new float[planets.Length];
        rankTemp = new float[planets.Length];
        // Each planet's score is its value, plus 100 if neutral, plus 5% of its owner's fleet
        // strength, minus a tenth of its distance from the faction's centre. For example, value
        // 200, neutral, strength 0 and distance 1500 give 150.
        for (int x = 0; x < planets.Length; x++) {
            rankTemp[x] = 0.0f;

            if (planets[x].factionId != factionId) {
                int attackedFactionId = planets[x].factionId;
                //Initial cost based on planet value
                rankTemp[x] += planets[x].PlanetValue;

                //AI bias for neutral
                if (planets[x].factionId == 3) rankTemp[x] += 100;

                //Attack strongest
                rankTemp[x] += Game.Manager.factions[attackedFactionId].maxFleetsStrength * 0.05f;

                //Route distance cost
                distFromBase = Vector3.Distance(planets[x].transform.position, basePos);
                float distCost = distFromBase / 10;
                rankTemp[x] -= distCost;

                // Faction 3 never targets the first three planets in the list.
                if (factionId == 3 && x < 3) {
                    rankTemp[x] = -99999;
                }
            }
            else {
                // The faction's own planets get the -99999 sentinel, which is never deployed to.
                rankTemp[x] = -99999;
            }

            rank[x] = rankTemp[x];
        }
        // rankTemp now holds the scores best first, while rank keeps them in planet order for
        // lookup.
        System.Array.Sort(rankTemp);
        System.Array.Reverse(rankTemp);

        bool[] emptyBeacon = new bool[4];

        //Check if fleet beacon is deployed on a controlled planet
        if(Game.Manager.PersistentAI){
            int beaconIndex = 0;
            foreach(FleetBeacon fb in fleetBeacons){
                foreach(Planet p in planets){
                    if(fb.transform.position == p.transform.position && p.factionId == factionId){
                        emptyBeacon[beaconIndex] = true;
                    }
                }
                beaconIndex++;
            }            
        }
        else {
            for(int i=0; i<4; i++){
                emptyBeacon[i] = true;
            }
        }

        for (int i = 0; i < 4; i++) {
            // Beacon i goes to the i-th best score. On equal scores the last matching planet wins,
            // and a sentinel score leaves the beacon at the origin.
            if (emptyBeacon[i] || fleetBeacons[i].transform.position == Vector3.zero) {
                fleetBeacons[i].transform.position = Vector3.zero;

                //Assign beacon (dont deploy on highly rated cluster)
                if (rankTemp[i] > -99999) {
                    for (int p = 0; p < rank.Length; p++) {

                        if (rankTemp[i] == rank[p]) {
                            fleetBeacons[i].transform.position = planets[p].transform.position;
                        }
                    }

                }
            }
        }
    }
}
