/*
 * Drives the orthographic game camera: pinch zoom and drag pan through Lean Touch, easing toward
 * or away from a selected planet, and a pull back toward the origin while any border marker is
 * visible or the camera strays too far. LateUpdate combines these each frame from flags set by
 * MapBorder messages, the focusOnPlanet event and the CheckLostCamera coroutine. The zoom level
 * also sets the sfx mixer volume, and the starfield tint follows the strongest faction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class CameraControl : MonoBehaviour {
    //Camera scaling reference--------------------
    private const int referencePixels = 960 * 960;
    //Zoom depth settings
    private const float minZoom = 500;
    //Gameobjects-----------------------------------
    public bool invertedPan;
    public GameObject galaxybg, blackbg;
    public SpriteRenderer starfield;
    public AudioMixer sfxMixer;
    public Lean.LeanTouch lt;
    //Camera settings-------------------------------
    private float maxZoom, lastZoomSize, panSmoothing, zoomCap;
    private float volRatio;
    //Scene border center---------------------------            
    private bool left, right, top, bottom, lost;
    //Camera Movement Override----------------------
    private bool freezeCamera, focusPlanet, unfocusPlanet;
    //Camera----------------------------------------
    Vector3 lastPos, planetPos;
    Transform t;
    Camera cam;
    
    private void Start () {
        Game.Manager.focusOnPlanet += FocusOnPlanet;
        cam = GetComponent<Camera>();

        // The touch reference DPI shrinks as the screen grows against the 921,600-pixel reference
        // area. A 1920x1080 screen gives a ratio near 0.444, so 96 dpi becomes 43.
        float screenPixels = Screen.width * Screen.height;
        float ratio = referencePixels / screenPixels;
        lt.ReferenceDpi = Mathf.RoundToInt(Screen.dpi * ratio);
        Debug.Log(Screen.dpi);
        StartCoroutine("StarfieldUpdate");
    }

    private void Init () {
        t = transform;
        t.position = new Vector3(0, 0, -10.0f);
        lastPos = t.position;
        LeanTween.alpha(galaxybg, 0, 0.5f).setOnComplete(ZoomInComplete);
        LeanTween.alpha(blackbg, 0, 0.5f);

        //Zoom settings
        maxZoom = Game.Manager.MapHeight * 1.2f;
        cam.orthographicSize = maxZoom;
        lastZoomSize = cam.orthographicSize;
        // zoomCap is the zoom span above minZoom; a map height of 2000 gives a maxZoom of 2400 and
        // a zoomCap of 1900.
        zoomCap = maxZoom - minZoom;
        SetSfxVolume();
        StartCoroutine("CheckLostCamera");
    }

    void OnDestroy () {
        StopAllCoroutines();

        if (Game.Manager != null) 
            Game.Manager.focusOnPlanet -= FocusOnPlanet;
    }

    protected virtual void LateUpdate () {

        // Manual control and all easing stop while the game is paused or finished, while a zoom
        // tween freezes the camera, or while the fleet locator is held.
        if (Game.Manager.Pause || freezeCamera || cam == null || Game.Manager.FleetLocatorHeld || Game.Manager.Finish) return;

        SetSfxVolume();

        // Unfocusing eases back to the last free position and zoom; any pinch or pan clears the
        // flag and takes over.
        if (unfocusPlanet) {
            t.position = Vector3.Lerp(t.position, lastPos, Time.deltaTime);
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, lastZoomSize, Time.deltaTime * 3.0f);
        }

        // While focused, the camera eases to the planet at size 1250 and returns early, so the
        // border pull and lastPos tracking are skipped.
        if (focusPlanet) {
            t.position = Vector3.Lerp(t.position, planetPos, Time.deltaTime);
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, 1250, Time.deltaTime * 3.0f);
            return;
        }
        else {
            //Pinch zoom
            if (Lean.LeanTouch.PinchScale != 1) {
                // A pinch takes priority over a pan in the same frame; dividing by a scale above 1
                // makes the view smaller, which zooms in.
                cam.orthographicSize /= Lean.LeanTouch.PinchScale;

                ClampZoom();
                unfocusPlanet = false;
            }
            else {
                //Pan
                if (Input.GetMouseButton(0)) {
                    if (invertedPan) {
                        Lean.LeanTouch.MoveObject(t, Lean.LeanTouch.DragDelta, cam);
                    }
                    else {
                        Lean.LeanTouch.MoveObject(t, -Lean.LeanTouch.DragDelta, cam);
                    }
                    unfocusPlanet = false;
                }
            }
        }

        //Return if camera too far away
        if (lost) {
            t.position = Vector3.Lerp(t.position, new Vector3(0, 0, lastPos.z), Time.deltaTime * panSmoothing);
        }

        //Return camera
        if (left || right || top || bottom) {
            if (!unfocusPlanet) {
                // Pull speed grows with zoom: at size 1800 it is 0.5, so each frame covers
                // deltaTime * 0.5 of the remaining distance to the origin.
                panSmoothing = (cam.orthographicSize) / 3600.0f;
                //Left/Right
                if (left || right)
                    t.position = Vector3.Lerp(t.position, new Vector3(0, 0, lastPos.z), Time.deltaTime * panSmoothing);

                //Top/Bottom
                if (top || bottom)
                    t.position = Vector3.Lerp(t.position, new Vector3(0, 0, lastPos.z), Time.deltaTime * panSmoothing);
            }
        }
        else {
            // lastPos is saved only while the camera is free of borders and focus easing, so
            // unfocusing returns to the last position that was not at an edge.
            if (!focusPlanet && !unfocusPlanet) lastPos = t.position;
        }
    }
    //Clamp zoom between min and max
    private void ClampZoom () {
        // Storing the clamped size makes it the size that unfocusing and the zoom tweens restore.
        cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, minZoom, maxZoom);
        lastZoomSize = cam.orthographicSize;
    }

    void FocusOnPlanet () {
        focusPlanet = true;
        planetPos = Game.Manager.SelectedPlanet.transform.position;
        // Keeping the camera's own z stops the lerp from pulling the camera onto the planet's
        // depth.
        planetPos.z = t.position.z;
    }

    void UnfocusFromPlanet () {
        focusPlanet = false;
        unfocusPlanet = true;
    }
    //Get border messages from each direction to bounce back effect.
    public void MapBorder (Direction dir) {
        switch (dir) {
            //Left
            case Direction.leftTrue:
                left = true;
                break;
            case Direction.leftFalse:
                left = false;
                break;
            //Right
            case Direction.rightTrue:
                right = true;
                break;
            case Direction.rightFalse:
                right = false;
                break;
            //Top
            case Direction.topTrue:
                top = true;
                break;
            case Direction.topFalse:
                top = false;
                break;
            //Bottom
            case Direction.bottomTrue:
                bottom = true;
                break;
            case Direction.bottomFalse:
                bottom = false;
                break;
        }
    }

    IEnumerator CheckLostCamera () {
        while (true) {
            // Checked every two seconds; beyond three map heights from the origin, LateUpdate
            // pulls the camera home.
            if (Vector3.Distance(cam.transform.position, Vector3.zero) > Game.Manager.MapHeight * 3) {
                lost = true;
            }
            else {
                lost = false;
            }
            yield return new WaitForSeconds(2.0f);
        }
    }

    void ZoomOut () {
        freezeCamera = true;
        galaxybg.SetActive(true);
        LeanTween.alpha(galaxybg, 1, 0.5f);
        LeanTween.alpha(blackbg, 1, 0.5f);
        // The camera stays frozen while the size tweens from lastZoomSize down to 10 and the
        // backgrounds fade in; ZoomOutComplete releases it.
        LeanTween.value(cam.gameObject, lastZoomSize, 10.0f, 0.5f).setOnUpdate((float val) => {
            cam.orthographicSize = val;
        }).setOnComplete(ZoomOutComplete);
    }

    void ZoomOutComplete () {
        freezeCamera = false;
    }

    void ZoomIn () {
        freezeCamera = true;
        LeanTween.alpha(galaxybg, 0, 0.5f);
        LeanTween.alpha(blackbg, 0, 0.5f);
        LeanTween.value(cam.gameObject, 10.0f, lastZoomSize, 0.5f).setOnUpdate((float val) => {
            cam.orthographicSize = val;
        }).setOnComplete(ZoomInComplete);
    }
    void ZoomInComplete () {
        freezeCamera = false;
        galaxybg.SetActive(false);
    }
    private void SetSfxVolume () {
        // The value falls linearly with zoom, from 0 at minZoom to -40 at maxZoom; with a zoomCap
        // of 1900, size 1450 gives -20.
        volRatio = (cam.orthographicSize - minZoom) / zoomCap;
        volRatio *= -40;
        sfxMixer.SetFloat("sfxVol", volRatio);
    }
    Color StarfieldColor () {

        Color color;

        float greatest = 0.0f;
        int id = 3;
        // Only a strictly greater strength takes over, so ties keep the lower index, and all-zero
        // strengths leave id at 3, which is drawn white.
        for (int i = 0; i < 4; i++) {
            if (Game.Manager.factions[i].maxFleetsStrength > greatest) {
                greatest = Game.Manager.factions[i].maxFleetsStrength;
                id = i;
            }
        }

        int colorId = Game.Manager.factions[id].colorId;
        if (id == 3) {
            color = Color.white;
        }
        else {
            color = Game.Manager.ColorSelection[colorId];
        }
        color.a = 0.4f;
        return color;
    }
    IEnumerator StarfieldUpdate () {
        while (true) {
            LeanTween.color(starfield.gameObject, StarfieldColor(), 4.0f);
            yield return new WaitForSeconds(5.0f);
        }
    }

}
