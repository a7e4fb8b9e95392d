/*
 * Steps through tutorial sprites stored as groups of three per language and closes the help page
 * after the last page.
 */
using UnityEngine;
using UnityEngine.UI;
using static Game;

public class TutorialPageChange : MonoBehaviour {

    public PageControl pageControl;
    public Sprite[] tutorImages;
    public int tutorialSetCount;

    int pageIndex;
    int pageIndexBasedOnLanguage;
    int languageOffset;
    Image tutorPage;

    void Start () 
    {
        tutorPage = GetComponent<Image>();
        Reset();
    }

    public void ChangePage() 
    {
        languageOffset = Manager.LanguageIndex * 3;
        pageIndex++;
        // Language 2 on page 1 picks sprite 7.
        pageIndexBasedOnLanguage = pageIndex + languageOffset;

        // Only tutorialSetCount pages are shown; reaching that count ends the tutorial instead of
        // showing a sprite.
        if (pageIndex == tutorialSetCount)
        {
            pageControl.CloseHelp();
            // The first page is restored 0.4 seconds after closing, in the current language.
            Invoke("Reset", .4f);
        }
        else
        {
            tutorPage.sprite = tutorImages[pageIndexBasedOnLanguage];
        }
    }

    void Reset() 
    {
        languageOffset = Manager.LanguageIndex * 3;
        pageIndex = 0;
        pageIndexBasedOnLanguage = pageIndex + languageOffset;
        tutorPage.sprite = tutorImages[pageIndexBasedOnLanguage];
    }
}
