/*
 * Switches between menu and game pages, each a CanvasGroup in pages, by fading alpha with
 * LeanTween and toggling input. It keeps Game.Manager's pause, progress and finish flags and the
 * in-game camera in step with the page shown. Because it runs in edit mode, OnEnable and
 * OnValidate apply pagesEnable so pages show or hide in the editor too. Each public method picks
 * fixed page indices and calls DoTransition, which fades its first argument out and its second in.
 * A separate panel, planetICRF, slides up and down.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PageControl : MonoBehaviour
{
    /// <summary>
    /// Every Awake overwrites this, so it points at the most recently awakened instance.
    /// </summary>
    public static PageControl Transition;

    public bool refresh;
    public float duration;
    public Vector3 inScaleSize;
    public Vector3 outScaleSize;

    public CanvasGroup[] pages;
    public bool[] pagesEnable;
    public RectTransform planetICRF;

    void Awake()
    {
        Transition = this;   
    }

    void Start()
    {
        if (Application.isPlaying)
        {LeanTween.moveY(planetICRF, -planetICRF.rect.height, 0.5f);}
    }

    void OnEnable()
    {
        // In the editor with refresh set, pagesEnable is rebuilt all false, which hides every
        // page; OnValidate then clears refresh.
        if (!Application.isPlaying && refresh) { pagesEnable = new bool[pages.Length]; }
        for (int i = 0; i < pages.Length; i++)
        {
            // Init and SetDefaultScale are sent only in play mode. DontRequireReceiver lets pages
            // without those handlers pass silently.
            if (Application.isPlaying) { pages[i].SendMessage("Init", SendMessageOptions.DontRequireReceiver); }
            if (pagesEnable[i])
            {
                pages[i].alpha = 1;
                pages[i].blocksRaycasts = true; pages[i].interactable = true;
                if (Application.isPlaying) { pages[i].SendMessage("SetDefaultScale", inScaleSize, SendMessageOptions.DontRequireReceiver); }
            }
            else
            {
                pages[i].alpha = 0;
                pages[i].blocksRaycasts = false; pages[i].interactable = false;
                if (Application.isPlaying) { pages[i].SendMessage("SetDefaultScale", outScaleSize, SendMessageOptions.DontRequireReceiver); }
            }
        }
    }

    void OnValidate() { OnEnable(); refresh = false; }

    public void ChangeLanguage()
    {
        CanvasGroup openPage = pages[0];
        CanvasGroup closePage = pages[7];
        DoTransition(openPage, closePage);
    }

    public void LanguageChanged()
    {
        CanvasGroup openPage = pages[7];
        CanvasGroup closePage = pages[0];
        DoTransition(openPage, closePage);
    }

    /// <summary>
    /// With a match in progress, fades out page 0 and shows page 3, which is answered through
    /// AbandonGame or DontAbandonGame. Otherwise, fades out page 0, shows page 1 and also fades out
    /// page 2.
    /// </summary>
    public void NewGame()
    {
        if (Game.Manager.InProgress)
        {
            CanvasGroup openPage = pages[0];
            CanvasGroup closePage = pages[3];
            DoTransition(openPage, closePage);
        }
        else
        {
            CanvasGroup openPage = pages[0];
            CanvasGroup closePage = pages[1];
            DoTransition(openPage, closePage);
            closePage = pages[2];
            DoTransition(closePage, null);
        }
    }

    public void AbandonGame()
    {
        CanvasGroup openPage = pages[3];
        CanvasGroup closePage = pages[1];
        DoTransition(openPage, closePage);
        // Clearing InProgress makes the next NewGame go straight to page 1.
        Game.Manager.InProgress = false;
    }

    public void DontAbandonGame()
    {
        CanvasGroup openPage = pages[3];
        CanvasGroup closePage = pages[0];
        DoTransition(openPage, closePage);
    }

    public void CancelNewGame()
    {
        CanvasGroup openPage = pages[1];
        CanvasGroup closePage = pages[0];
        DoTransition(openPage, closePage);
    }

    public void StartGame()
    {
        CanvasGroup openPage = pages[1];
        CanvasGroup closePage = pages[2];
        DoTransition(openPage, closePage);
        // Unpausing lets Game.Update run again, and the in-game camera is switched on.
        Game.Manager.InProgress = true;
        Game.Manager.Pause = false;
        Game.ingameCamera.enabled = true;
    }

    public void ContinueGame()
    {
        CanvasGroup openPage = pages[0];
        CanvasGroup closePage = pages[2];
        DoTransition(openPage, closePage);
        Game.Manager.Pause = false;
        Game.ingameCamera.SendMessage("ZoomIn");
    }

    public void OpenHomeMenu()
    {
        CanvasGroup openPage = pages[2];
        CanvasGroup closePage = pages[0];
        DoTransition(openPage, closePage);
        Game.Manager.Pause = true;
        Game.ingameCamera.SendMessage("ZoomOut");
    }

    public void OpenPlanetICRF()
    { LeanTween.moveY(planetICRF, 0, 0.5f); }

    /// <summary>
    /// Closing the panel also clears SelectedPlanet.
    /// </summary>
    public void ClosePlanetICRF()
    { LeanTween.moveY(planetICRF, -planetICRF.rect.height, 0.5f); Game.Manager.SelectedPlanet = null; }

    public void OpenResearch()
    {
        Game.Manager.ResearchPage = true;
        CanvasGroup openPage = pages[4];
        DoTransition(null, openPage);
    }

    public void CloseResearch()
    {
        Game.Manager.ResearchPage = false;
        CanvasGroup closePage = pages[4];
        DoTransition(closePage, null);
    }

    public void EndGame()
    {
        CanvasGroup openPage = pages[2];
        CanvasGroup closePage = pages[5];
        DoTransition(openPage, closePage);
        Game.Manager.InProgress = false;
        Game.Manager.Finish = true;
    }

    public void CloseEndGame()
    {
        CanvasGroup openPage = pages[5];
        CanvasGroup closePage = pages[0];
        DoTransition(openPage, closePage);
        Game.Manager.Pause = true;
        Game.ingameCamera.SendMessage("ZoomOut");
    }

    public void OpenHelp()
    {
        CanvasGroup openPage = pages[0];
        CanvasGroup closePage = pages[6];
        // Children of the help page receive Reset before it fades in.
        closePage.BroadcastMessage("Reset", SendMessageOptions.DontRequireReceiver);
        DoTransition(openPage, closePage);
    }

    public void CloseHelp()
    {
        CanvasGroup openPage = pages[6];
        CanvasGroup closePage = pages[0];
        DoTransition(openPage, closePage);
    }

    /// <summary>
    /// Fades the first page out and the second in over duration, each with its ScaleTransition when
    /// one is present. Input flags change immediately, not when the tween ends. A fade-out always
    /// starts from alpha 1. If the first page is already at alpha 0, the method returns early and
    /// the second page is not shown either.
    /// </summary>
    void DoTransition(CanvasGroup closePage, CanvasGroup openPage)
    {
        if (closePage != null)
        {
            if (closePage.alpha == 0) { return; }

            ScaleTransition s = closePage.GetComponent<ScaleTransition>();
            if (s != null) { s.UpdateScale(duration, outScaleSize); }
            LeanTween.value(closePage.gameObject, 1, 0, duration).setOnUpdate((float val) => closePage.alpha = val);
            closePage.blocksRaycasts = false;
            closePage.interactable = false;
        }

        if (openPage != null)
        {
            ScaleTransition s = openPage.GetComponent<ScaleTransition>();
            if (s != null) { s.UpdateScale(duration, inScaleSize); }
            LeanTween.value(openPage.gameObject, 0, 1, duration).setOnUpdate((float val) => openPage.alpha = val);
            openPage.blocksRaycasts = true;
            openPage.interactable = true;
        }
    }
}
