/*
 * Marks a map edge for the camera. When this object enters or leaves view, it sends MapBorder to
 * Game.ingameCamera with one direction for each nonzero position axis: a True value on entering
 * and a False value on leaving.
 */
using UnityEngine;

public class CameraBorder : MonoBehaviour {
    
    /// <summary>
    /// The sign of each axis picks the side, so a marker at (-500, 300) reports both left and top,
    /// and a zero coordinate reports neither side of that axis.
    /// </summary>
    void OnBecameVisible () {
        if (Game.Manager == null) return;
        // Nothing is sent while the game is paused or finished, or before the camera and manager
        // exist.
        if (Game.ingameCamera == null || Game.Manager.Pause || Game.Manager.Finish) return;
        //Left
        if (transform.position.x < 0) {
            //reached border
            Game.ingameCamera.SendMessage("MapBorder", Direction.leftTrue);
        }
        //Right
        if (transform.position.x > 0) {
            //reached border
            Game.ingameCamera.SendMessage("MapBorder", Direction.rightTrue);
        }
        //Bottom
        if (transform.position.y < 0) {
            //reached border
            Game.ingameCamera.SendMessage("MapBorder", Direction.bottomTrue);
        }
        //Top
        if (transform.position.y > 0) {
            //reached border
            Game.ingameCamera.SendMessage("MapBorder", Direction.topTrue);
        }
    }

    void OnBecameInvisible () {
        if (Game.Manager == null) return;
        if (Game.ingameCamera == null || Game.Manager.Pause || Game.Manager.Finish) return;
        //Left
        if (transform.position.x < 0) {
            //reached border
            Game.ingameCamera.SendMessage("MapBorder", Direction.leftFalse);
        }
        //Right
        if (transform.position.x > 0) {
            //reached border
            Game.ingameCamera.SendMessage("MapBorder", Direction.rightFalse);
        }
        //Bottom
        if (transform.position.y < 0) {
            //reached border
            Game.ingameCamera.SendMessage("MapBorder", Direction.bottomFalse);
        }
        //Top
        if (transform.position.y > 0) {
            //reached border
            Game.ingameCamera.SendMessage("MapBorder", Direction.topFalse);
        }
    }
}
