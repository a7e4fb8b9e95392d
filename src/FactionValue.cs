/*
 * Keeps a faction's scoring values and, while play is running, samples fleet value, planet count
 * and score into history lists every five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FactionValue : MonoBehaviour {
    public int planetCount;
    public float scores;                     
    public int [] shipsId = new int[] { -1, -1, -1, -1 };
    public int [] builtShipsCount = new int[4];
    public int [] destroyedShipsCount = new int[4];
    public float fleetValue, planetValue;
    List<int> planetCountHistory;
    List<float> fleetValueHistory;
    List<float> scoreHistory;

    void Init () {
        fleetValue = 0;
        planetCount = 0;
        planetValue = 0;
        // Init discards all previous counts and histories and restarts the sampling coroutine, so
        // calling it again starts a fresh record.
        shipsId = new int[] { -1, -1, -1, -1 };
        builtShipsCount = new int[4];
        destroyedShipsCount = new int[4];
        fleetValueHistory = new List<float>();
        planetCountHistory = new List<int>();
        scoreHistory = new List<float>();
        // The planet count history starts with one entry of 1 before any sample.
        planetCountHistory.Add(1);

        StopAllCoroutines();

        StartCoroutine(HistoryUpdate());
    }

    IEnumerator HistoryUpdate () {
        while (true) {
            // History stops while the game is paused or finished.
            if (!Game.Manager.Pause && !Game.Manager.Finish) {
                fleetValueHistory.Add(fleetValue);
                planetCountHistory.Add(planetCount);
                scoreHistory.Add(Score());
                // scores holds the latest sum of fleet and planet value.
                scores = Score();
            }
            yield return new WaitForSeconds(5);
        }
    }

    float Score () {
        return (fleetValue + planetValue);
    }
}
