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
        Assert.Equal(15, g.planets.Count);
        for (int f = 0; f < 3; f++)
        {
            Planet home = g.planets[f];
            Assert.Equal(5, home.planetId);
            Assert.Equal(f, home.factionId);
        }
        Assert.All(g.planets.Skip(3), p => Assert.Equal(3, p.factionId));
        // The player's colour, then the others at +2 and +4 wrapping by 5; the neutral faction is white.
        Assert.Equal(new[] { 5, 3, 2, 6 }, g.factions.Select(f => f.colorId).ToArray());
        Assert.Equal(1, g.factions[1].techLevel);
        Assert.Equal(g.data.shipsDB[1].type, GameObject.Find("ResearchItem0").GetComponent<ResearchItem>().shipName.text);
        Assert.True(g.InProgress);
        Assert.False(g.Pause);
    }
}
