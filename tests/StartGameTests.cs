/*
 * Starts games from the menu with various slider settings and checks what the start builds:
 * planets, factions, colours, tech levels, the research and production panels, the camera and the
 * income sprite. Some tests then let time run to check earning, building, pausing and research.
 * The last tests drive the Logo scene through its two logos, its skip inputs and its quit when no
 * scene is set, and press the menu's quit button.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartGameTests
{
    [Fact]
    public void StartingAGameBuildsTheMapFactionsAndPanels()
    {
        Play.NewGame("FactionSlider value 1\nColorSlider value 3");
        Game g = Game.Manager;
        // A default map has 15 planets; the first three are the home worlds of factions 0 to 2,
        // each of type 5 on layer 10 plus its faction, and the rest start under faction 3.
        Assert.Equal(15, g.planets.Count);
        for (int f = 0; f < 3; f++)
        {
            Assert.Equal(5, g.planets[f].planetId);
            Assert.Equal(f, g.planets[f].factionId);
            Assert.Equal(10 + f, g.planets[f].gameObject.layer);
        }
        // Each home world lies in its own third of the map's width.
        Assert.Equal(3, g.planets.Take(3).Select(p => (int)((p.transform.position.x + 5500) / (11000 / 3f))).Distinct().Count());
        Assert.All(g.planets.Skip(3), p => Assert.Equal(3, p.factionId));
        // The player's colour, then the others at +2 and +4 wrapping by 5; the neutral faction is white.
        Assert.Equal(new[] { 5, 3, 2, 6 }, g.factions.Select(f => f.colorId).ToArray());
        // Every faction starts at tech level 1, so the first production slot is open and the
        // second is padlocked.
        Assert.Equal(new[] { 1, 1, 1, 1 }, g.factions.Select(f => f.techLevel).ToArray());
        Assert.Equal(g.data.shipsDB[1].type, GameObject.Find("ResearchItem0").GetComponent<ResearchItem>().shipName.text);
        Assert.False(GameObject.Find("Production0").GetComponent<ProductionItem>().padlock.activeSelf);
        Assert.True(GameObject.Find("Production1").GetComponent<ProductionItem>().padlock.activeSelf);
        Assert.True(g.InProgress && !g.Pause && Game.ingameCamera.enabled);
        Assert.Equal(3600, Game.ingameCamera.orthographicSize, 1);
        var income = GameObject.Find("Income").GetComponent<UnityEngine.UI.Image>();
        Assert.Equal("Positive", income.sprite.name);
        // Raising faction 1's expenses to 100 turns the income sprite to Negative within 0.3 s.
        g.factions[1].expenses = 100;
        Play.Do("wait 0.3");
        Assert.Equal("Negative", income.sprite.name);
    }

    [Fact]
    public void ALargerMapHasMorePlanetsAndABiggerCamera()
    {
        Play.NewGame("MapSlider value 2");
        // Map size 2 gives 30 uniquely named planets and a camera size of 6000 * 1.2 = 7200.
        Assert.Equal(30, Game.Manager.planets.Count);
        Assert.Equal(6000 * 1.2f, Game.ingameCamera.orthographicSize, 1);
        Assert.Equal(30, Game.Manager.planets.Select(p => p.name).Distinct().Count());
    }

    [Fact]
    public void PlanetsEarnAndLaunchTheQueuedShips()
    {
        Play.NewGame("", 30);
        Faction player = Game.Manager.factions[0];
        Planet home = Game.Manager.planets[0];
        // After 30 s the player's revenue is the home world's yield, every ship built is the first
        // queue entry, and each ship adds 0.2 to expenses.
        Assert.Equal(home.planetId / 10f + home.Commerce, player.revenue, 2);
        Assert.Equal(home.Research, player.researchGenerated, 2);
        Assert.NotEmpty(player.ships);
        Assert.All(player.ships, s => Assert.Equal(player.productionQueueId[0], s.shipId));
        Assert.Equal(player.ships.Count, player.history.builtShipsCount[0]);
        Assert.Equal(player.ships.Count * 0.2f, player.expenses, 2);
        Assert.True(player.ships.All(s => s.gameObject.layer == 10));
    }

    [Fact]
    public void NothingIsBuiltWhileTheGameIsPaused()
    {
        Play.NewGame("", 1);
        Faction player = Game.Manager.factions[0];
        Play.Do("MenuButton onClick");
        // While the menu is open the home world's first fill ratio stays put and no ship appears;
        // after Continue, 30 s is enough to build one.
        float fill = Game.Manager.planets[0].fillRatio[0];
        Play.Do("wait 30");
        Assert.Equal(fill, Game.Manager.planets[0].fillRatio[0]);
        Assert.Empty(player.ships);
        Play.Do("Continue onClick\nwait 30");
        Assert.NotEmpty(player.ships);
    }

    [Fact]
    public void ResearchRaisesTheTechLevelAndUnlocksASlot()
    {
        Play.NewGame("", 1);
        Faction player = Game.Manager.factions[0];
        float target = player.researchTarget;
        Assert.Equal(Game.Manager.data.shipsDB[player.researchQueueId[1]].researchCost, target);
        // Waits the seconds needed to earn the target at the current rate, plus 2 as a margin.
        Play.Do("wait " + (target / player.researchGenerated + 2));
        Assert.Equal(2, player.techLevel);
        Assert.Equal(Game.Manager.data.shipsDB[player.researchQueueId[2]].researchCost, player.researchTarget);
        var slot = GameObject.Find("Production1").GetComponent<ProductionItem>();
        // Level 2 unlocks the second production slot with the researched ship's sprite and marks
        // that research tier finished.
        Assert.False(slot.padlock.activeSelf);
        Assert.Equal(Game.Manager.shipSprites[player.researchQueueId[1]], slot.graphic.sprite);
        Assert.Equal("FINISHED", GameObject.Find("ResearchItem1").GetComponent<ResearchItem>().researchPoint.text);
        Assert.True(GameObject.Find("Dropper1").GetComponent<UnityEngine.UI.Image>().color.a == 1);
    }

    [Fact]
    public void TheLogoScreenShowsBothLogosThenLoadsTheMainScene()
    {
        Play.Launch("Logo");
        // The studio logo shows at about 2 s and the game logo at about 4 s, and by about 6.5 s
        // the main scene is loaded with page 0 fully shown.
        Play.Do("key Return 0.1\nwait 2");
        Assert.Null(Game.Manager);
        Assert.Equal("StudioLogo", GameObject.Find("Logo").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Play.Do("wait 2");
        Assert.Equal("GameLogo", GameObject.Find("Logo").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Play.Do("wait 2.5");
        Assert.NotNull(Game.Manager);
        Assert.Equal(0, Game.Manager.pageControl.pages.ToList().FindIndex(p => p.alpha == 1));
    }

    [Fact]
    public void TheSecondLogoCanBeSkippedByKeyOrTouch()
    {
        Play.Launch("Logo");
        // With the game logo up at 4.1 s, Escape skips to the main scene within 0.6 s, and a held
        // pinch does so within 0.3 s.
        Play.Do("wait 4.1\nkey Escape 0.1\nwait 0.6");
        Assert.NotNull(Game.Manager);
        // A touch held over several frames skips once, so the fade-out is not restarted.
        Play.Launch("Logo");
        Play.Do("wait 4.1\npinch 2\nwait 0.3");
        Assert.NotNull(Game.Manager);
    }

    [Fact]
    public void WithNoSceneToLoadTheLogoScreenQuits()
    {
        Play.Launch("Logo");
        GameObject.Find("LogoScreen").GetComponent<CCLogoScreen>().sceneToLoad = "";
        Play.Do("wait 7");
        Assert.True(Engine.QuitRequested);
        Assert.Null(Game.Manager);
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Play.Launch();
        Play.Do("wait 1\nQuitButton onClick");
        Assert.True(Engine.QuitRequested);
    }
}
