/*
 * Switches audio mixer snapshots for pause, victory, defeat, music on/off and battle, each over
 * transitionTime seconds. A coroutine started in Start checks Game.Manager every frame and moves
 * between the battle and unpaused snapshots. battleMusicOn makes each of those transitions fire
 * once per change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioControl : MonoBehaviour {
    public float transitionTime;
    public AudioMixerSnapshot paused, unpaused, battle, victory, defeat, musicOn, musicOff;
    bool battleMusicOn;
    /// <summary>
    /// Seconds counted toward the 20-second battle timeout.
    /// </summary>
    private float battleCheckTimer;

    void Start () {
        StartCoroutine("BattleValidation");
    }

    public void Pause () {
        if (Game.Manager.Pause) {
            paused.TransitionTo(transitionTime);
        }
        else {
            unpaused.TransitionTo(transitionTime);
            // Battle music comes back on the next check while the battle goes on.
            battleMusicOn = false;
        }
    }

    public void Victory () {
        victory.TransitionTo(transitionTime);
    }

    public void Defeat () {
        defeat.TransitionTo(transitionTime);
    }

    public void MusicOn () {
        musicOn.TransitionTo(transitionTime);
    }

    public void MusicOff () {
        musicOff.TransitionTo(transitionTime);
    }

    IEnumerator BattleValidation () {
        while (true) {
            if (!Game.Manager.Finish) {
                // The timer runs on every unfinished frame and is zeroed when battle music starts,
                // so battleSituation is cleared about 20 seconds later. The check on the next
                // frame then returns to the unpaused snapshot.
                if (battleCheckTimer > 20) {
                    Game.Manager.battleSituation = false;
                    battleCheckTimer = 0;
                }
                else battleCheckTimer += Time.deltaTime;
                if (Game.Manager.battleSituation && !battleMusicOn) {
                    battleMusicOn = true;
                    battle.TransitionTo(transitionTime);
                    battleCheckTimer = 0.0f;
                }
                if (!Game.Manager.battleSituation && battleMusicOn) {
                    battleMusicOn = false;
                    unpaused.TransitionTo(transitionTime);
                }
            }
            yield return null;
        }
    }
}
