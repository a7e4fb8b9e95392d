/*
 * Drives the main menu through Play's command scripts and checks the results on scene objects:
 * page fades, button states, sliders, camera zoom and pan, planet selection, quick info icons,
 * saved settings and the help pages. Each test begins with Play.Launch or Play.NewGame, and the
 * one test that reuses a prefs file between launches does so on purpose. Commands run in order and
 * "wait" advances time, so an assertion placed between two Do calls sees values in the middle of a
 * transition. Pages are read by index from the page control.
 */
using System.IO;
using System.Linq;
using Lean;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// As the tests below use them, index 0 is the menu shown after launch, 1 the new game setup
    /// page, 3 the page NewGame opens while a game is in progress, and 6 the help page.
    /// </summary>
    static CanvasGroup Page(int i) { return Game.Manager.pageControl.pages[i]; }
    /// <summary>
    /// GameObject.Find returns null when no active object has that name, so this then throws
    /// instead of returning a component.
    /// </summary>
    static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    [Fact]
    public void PagesFadeWithStaggeredScaling()
    {
        Play.Launch();
        Play.Do("wait 1\nPages NewGame\nwait 0.1");
        // 0.1 s into the switch both pages are partly transparent, and the outgoing page already
        // refuses input.
        Assert.InRange(Page(0).alpha, 0.1f, 0.9f);
        Assert.InRange(Page(1).alpha, 0.1f, 0.9f);
        Assert.False(Page(0).interactable);
        Transform setup = Page(1).transform;
        // Mid-fade the first child of the incoming page is larger than its last, so the children
        // scale in one after another rather than together.
        Assert.True(setup.GetChild(0).localScale.x > setup.GetChild(setup.childCount - 1).localScale.x);
        Play.Do("wait 0.6");
        // By 0.7 s the fade has ended: the new page is fully opaque with its last child at full
        // size, and the old page's first child is left at 0.8 scale.
        Assert.Equal(new[] { 0f, 1f }, new[] { Page(0).alpha, Page(1).alpha });
        Assert.Equal(Vector3.one, setup.GetChild(setup.childCount - 1).localScale);
        Assert.Equal(0.8f, Page(0).transform.GetChild(0).localScale.x, 3);
    }

    [Fact]
    public void ContinueIsEnabledOnlyWhileAGameIsInProgress()
    {
        Play.Launch();
        Play.Do("wait 1");
        // No game has run since this launch, so Continue starts disabled.
        Assert.False(Find<Button>("Continue").interactable);
        Play.NewGame();
        // Opening the menu from a running game enables Continue and switches the audio to the
        // paused snapshot.
        Play.Do("MenuButton onClick\nwait 0.5");
        Assert.True(Find<Button>("Continue").interactable);
        Assert.Equal("paused", Game.Manager.GetComponent<AudioControl>().paused.audioMixer.current.name);
        // Choosing NewGame while a game is in progress shows page 3, not the setup page;
        // confirming there abandons the game, opens the setup page and disables Continue again.
        Play.Do("Pages NewGame\nwait 0.5");
        Assert.Equal(1, Page(3).alpha);
        Play.Do("AbandonYes onClick\nwait 0.5");
        Assert.Equal(1, Page(1).alpha);
        Assert.False(Find<Button>("Continue").interactable);
    }

    [Fact]
    public void ADisabledControlOrOneOnAClosedPageTakesNoCommand()
    {
        Play.Launch();
        // Before any game, Continue is disabled and StartButton sits on the closed setup page, so
        // both commands are refused with a message and no game starts.
        string said = Play.Do("wait 1\nContinue onClick\nStartButton onClick");
        Assert.Contains("Continue is disabled", said);
        Assert.Contains("StartButton is disabled", said);
        Assert.Equal(0, Page(2).alpha);
        Assert.False(Game.Manager.InProgress);
    }

    [Fact]
    public void ABadLineIsReportedAndAScriptsExceptionLoggedAndTheNextLineRuns()
    {
        Play.Launch();
        // The first two lines are malformed and each is reported, yet the later lines still run,
        // as the time report printed by show at the end proves.
        string said = Play.Do("key Space 0\ntap 10\nwait 1\nPages NewGame\nwait 0.5\nStartButton onClick\nQuickInfoToggle isOn true\nshow");
        Assert.Contains("bad line: key Space 0", said);
        Assert.Contains("bad line: tap 10", said);
        Assert.Contains("== time", said);
    }

    [Fact]
    public void SlidersTintTheColourAndShowTheirHints()
    {
        Play.Launch();
        // ColorSlider 4 selects colour index 4, whose tint has the red and blue of Color.blue;
        // TechSlider 3 changes the hint text.
        Play.Do("wait 1\nPages NewGame\nColorSlider value 4\nTechSlider value 3");
        Assert.Equal(4, Game.Manager.SelectedColorIndex);
        Assert.Equal(Color.blue.b, Find<Image>("ColorSlider").color.b);
        Assert.Equal(Color.blue.r, Find<Image>("ColorSlider").color.r);
        // The hints are compared with fixed lines of the first language file, so reordering that
        // file breaks these two assertions.
        string[] english = File.ReadAllLines(Path.Combine(CPLocalization.Locale.Folder, "Lang0.txt"));
        Text[] hints = GameObject.Find("NewGamePage").GetComponentsInChildren<Text>().Where(t => t.name == "Hint").ToArray();
        Assert.Equal(english[68], hints[1].text);
        Assert.Equal(english[72], hints[2].text);
    }

    [Fact]
    public void PinchZoomsWithinLimitsDragPansAndTheMenuZoomsOut()
    {
        Play.NewGame();
        Camera cam = Game.ingameCamera;
        var mixer = cam.GetComponent<CameraControl>().sfxMixer;
        // If GetFloat fails the fallback 1 fails the check, so the exposed sfxVol must exist; it
        // reads -40 at the starting zoom and 0 at the closest one.
        Assert.Equal(-40, mixer.GetFloat("sfxVol", out float far) ? far : 1, 2);
        // From the starting size of 3600 a pinch of 2 halves the view to 1800; a pinch of 100
        // would give 36 but is held at the 500 minimum.
        Play.Do("pinch 2");
        Assert.Equal(1800, cam.orthographicSize, 0);
        Play.Do("pinch 100");
        Assert.Equal(500, cam.orthographicSize, 1);
        Assert.Equal(0, mixer.GetFloat("sfxVol", out float near) ? near : 1, 2);
        Play.Do("drag 640 360 740 360");
        // At size 500 a screen pixel spans 500/360 world units, so a 100-pixel drag to the right
        // moves the camera about 138.9 units left; with inverted pan the same drag brings it back
        // to 0.
        Assert.Equal(-100 * 500 / 360f, cam.transform.position.x, 0);
        cam.GetComponent<CameraControl>().invertedPan = true;
        Play.Do("drag 640 360 740 360");
        Assert.Equal(0, cam.transform.position.x, 0);
        // The menu zooms the camera out to size 10 and shows the galaxy background; Continue
        // restores size 500 and hides it.
        Play.Do("MenuButton onClick\nwait 0.6");
        Assert.Equal(10, cam.orthographicSize, 1);
        Assert.True(cam.GetComponent<CameraControl>().galaxybg.activeSelf);
        Play.Do("Continue onClick\nwait 0.6");
        Assert.Equal(500, cam.orthographicSize, 1);
        Assert.False(cam.GetComponent<CameraControl>().galaxybg.activeSelf);
    }

    [Fact]
    public void TappingAPlanetSelectsItAndShowsItsPanel()
    {
        Play.NewGame();
        Planet p = Game.Manager.planets[6];
        Vector3 at = Game.ingameCamera.WorldToScreenPoint(p.transform.position);
        // A tap near the corner hits no planet and selects nothing.
        Play.Do("tap 5 5\nwait 1");
        Assert.Null(Game.Manager.SelectedPlanet);
        // InvariantCulture keeps the decimal point a dot on any locale; the 3-pixel offset checks
        // that a tap slightly off centre still selects the planet.
        Play.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}\nwait 3", at.x + 3, at.y));
        Assert.Equal(p, Game.Manager.SelectedPlanet);
        // The planet panel slides to y 0 when shown and back to -200 when closed.
        Assert.Equal(0, Game.Manager.pageControl.planetICRF.localPosition.y, 1);
        Assert.Equal(p.name, Find<PlanetInfo>("PlanetPanel").planetName.text);
        Assert.Equal(p.Industry.ToString("0.0"), Find<PlanetInfo>("PlanetPanel").industry.text);
        Assert.Equal(Game.Manager.planetTypeSprites[p.planetId], Find<PlanetInfo>("PlanetPanel").type.sprite);
        Assert.True(Game.ingameCamera.orthographicSize < 1400);
        // The camera zooms in and moves toward the planet, ending within half the planet's
        // distance from the origin plus 10 units.
        Assert.True(Vector3.Distance(Game.ingameCamera.transform.position, p.transform.position) < p.transform.position.magnitude / 2 + 10);
        Play.Do("ClosePanel onClick\nwait 1");
        Assert.Null(Game.Manager.SelectedPlanet);
        Assert.True(Game.ingameCamera.orthographicSize > 3000);
        Assert.Equal(-200, Game.Manager.pageControl.planetICRF.localPosition.y, 1);
    }

    [Fact]
    public void QuickInfoShowsTypeIconsScaledWithTheZoom()
    {
        Play.NewGame();
        Play.Do("QuickInfoToggle isOn true\nwait 0.1");
        // Each planet's first QuickInfoScaler child carries its icon; the toggle enables or
        // disables them all, and each icon shows its planet's type sprite.
        SpriteRenderer[] icons = Game.Manager.planets.Select(p => p.GetComponentsInChildren<QuickInfoScaler>()[0].GetComponent<SpriteRenderer>()).ToArray();
        Assert.All(icons, i => Assert.True(i.enabled));
        Assert.Equal(7.2f, icons[0].transform.localScale.x, 2);
        Assert.Equal(Game.Manager.planetTypeSprites[Game.Manager.planets[4].planetId], icons[4].sprite);
        Play.Do("QuickInfoToggle isOn false\nwait 0.1");
        Assert.All(icons, i => Assert.False(i.enabled));
    }

    [Fact]
    public void LanguageAndMusicAreSavedAndRestoredAtTheNextLaunch()
    {
        // Both launches share one prefs file so the second reads what the first saved; Launch
        // resets the language to 0, so French after the second launch can only come from the saved
        // prefs.
        string prefs = Path.GetTempFileName();
        string[] french = File.ReadAllLines(Path.Combine(CPLocalization.Locale.Folder, "Lang1.txt"));
        Play.Launch(prefs: prefs);
        Play.Do("wait 1\nLanguageButton onClick\nwait 0.5\nFrench onClick\nMusicToggle isOn false\nwait 0.5");
        Assert.Equal(1, Page(0).alpha);
        Play.Launch(prefs: prefs);
        Play.Do("wait 0.5");
        Assert.Equal(french[0], GameObject.Find("NewGame").GetComponentsInChildren<Text>()[0].text);
        Assert.Equal("FlagFrench", Find<Image>("Flag").sprite.name);
        Assert.False(Find<Toggle>("MusicToggle").isOn);
        Assert.Equal("musicOff", Game.Manager.GetComponent<AudioControl>().musicOn.audioMixer.current.name);
        Assert.Equal(1, Game.Manager.LanguageIndex);
    }

    [Fact]
    public void HelpStepsThroughTheLanguagesImagesAndCloses()
    {
        Play.Launch();
        // Language 1 selects the Tutorial1 images; two NextPage clicks reach the third image, and
        // a third closes help, returns to the menu and resets to the first image.
        Play.Do("wait 1\nGame LanguageIndex 1\nHelpButton onClick\nwait 0.5");
        Image page = Find<Image>("Tutorial");
        Assert.Equal("Tutorial1-1", page.sprite.name);
        Play.Do("NextPage onClick\nNextPage onClick");
        Assert.Equal("Tutorial1-3", page.sprite.name);
        Play.Do("NextPage onClick\nwait 0.5");
        Assert.Equal(1, Page(0).alpha);
        Assert.Equal(0, Page(6).alpha);
        Assert.Equal("Tutorial1-1", page.sprite.name);
    }
}
