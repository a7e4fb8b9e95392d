/*
 * Plays a sequence of splash logos over a fade screen, then loads sceneToLoad, or quits the
 * application when it is empty. DisplayLogo fades the screen to cover, swaps in the logo at
 * logoIndex, fades back and waits, then hands off to FadeOut. FadeOut covers the screen again and
 * either advances logoIndex and restarts DisplayLogo or ends the sequence. Update lets a skippable
 * logo be cut short by a touch or a skip key, restarting the chain from the next logo or from the
 * final fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class CCLogoScreen : MonoBehaviour {
    //Skip Settings
    public bool resetKeys;
    public KeyCode[] skipKeys;
    //Logo Data
    [System.Serializable]
    public class Logo {
        public Sprite image;
        public Color background;
        public Color colorTint;
        public bool skippable;
        public float duration = 2;
    }
    //Reference
    private Image background;
    private Image logo;
    private Image fadeScreen;
    //Scaling
    public float dpiReference;
    private float scaleRatio;
    //Settings
    public Color fadeColor;
    public float fadeDuration;
    public Logo [] logos;
    private int logoIndex;
    public string sceneToLoad;

    /// <summary>
    /// Ticking resetKeys in the inspector works as a button: it refills skipKeys with the defaults
    /// and unticks itself.
    /// </summary>
    private void OnValidate () {
        if (resetKeys) {
            resetKeys = false;
            skipKeys = new KeyCode[] { KeyCode.KeypadEnter, KeyCode.Return, KeyCode.Escape, KeyCode.Mouse0 };
        }
    }

    /// <summary>
    /// The children are looked up by position, so the hierarchy order must be background, logo,
    /// fade screen.
    /// </summary>
    private void Awake () {
        background = transform.GetChild(0).GetComponent<Image>();
        logo = transform.GetChild(1).GetComponent<Image>();
        fadeScreen = transform.GetChild(2).GetComponent<Image>();
    }

    private void Start () {

        // The component also runs in edit mode, so the sequence is kept out of the editor.
        if (!Application.isPlaying) return;

        fadeScreen.color = fadeColor;
        fadeScreen.canvasRenderer.SetAlpha(0);

        StartCoroutine("DisplayLogo");
    }
    // start of each logo
    IEnumerator DisplayLogo () {

        //fade screen
        fadeScreen.CrossFadeAlpha(1, fadeDuration, true);
        yield return new WaitForSeconds(fadeDuration);

        //switch the logo
        background.color = logos[logoIndex].background;
        logo.sprite = logos[logoIndex].image;
        logo.color = logos[logoIndex].colorTint;
        logo.SetNativeSize();

        //scaling the logo to suit desktop
        scaleRatio = Screen.dpi / dpiReference;

        // Screen.dpi over dpiReference scales the native-size logo; for example, 326 dpi with a
        // reference of 163 draws it at twice its size.
        logo.transform.localScale = Vector3.one * scaleRatio;

        //Fade in
        fadeScreen.CrossFadeAlpha(0, fadeDuration, true);
        yield return new WaitForSeconds(logos[logoIndex].duration + fadeDuration);
        StartCoroutine("FadeOut");
    }

    // Last fade of current logo
    IEnumerator FadeOut () {

        fadeScreen.CrossFadeAlpha(1, fadeDuration, true);
        yield return new WaitForSeconds(fadeDuration);

        if (logoIndex + 1 == logos.Length) {
            End();
        }
        else {
            logoIndex++;
            StartCoroutine("DisplayLogo");
        }
    }

    private void End () {
        StopAllCoroutines();

        if (string.IsNullOrEmpty(sceneToLoad))
            Quit();
        else
            SceneManager.LoadScene(sceneToLoad);
    }

    private void Quit () {
        Application.Quit();
    }

    private void Update () {
        if (!Application.isPlaying) return;

        //Skip logo
        if (SkipScreen()) {
            // A skip on the last logo runs only the final fade, which then ends the sequence.
            if (logoIndex + 1 < logos.Length) {
                NextLogo();
            }
            else {
                LastLogo();
            }
        }
    }

    private bool SkipScreen () {

        if (!logos[logoIndex].skippable) return false;

        //Skippable on mobile
        if (Input.touchCount >= 1 && Input.GetTouch(0).phase == TouchPhase.Began) return true;

        //Skippable on desktop
        foreach (KeyCode key in skipKeys) {
            if (Input.GetKeyDown(key)) return true;
        }

        return false;
    }

    private void NextLogo () {
        logoIndex++;

        // Stopping the running chain first keeps its pending wait from advancing logoIndex a
        // second time.
        StopAllCoroutines();
        StartCoroutine("DisplayLogo");
    }
    private void LastLogo () {
        StopAllCoroutines();
        StartCoroutine("FadeOut");
    }
}
