/*
 * Checks game rules on a started game by changing its state directly, through SendMessage,
 * Private.Call or by setting faction fields, and then reading planet and faction figures. Hit's
 * second argument names the attacker by layer, and layer 10 plus a faction id matches that
 * faction, as the captures show. A planet yields planetId / 10 plus its Commerce to its owner, and
 * the revenue checks subtract or add that amount on each change of owner. The last test does not
 * launch a scene; it only adds a Faction to a new GameObject.
 */
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void ChangingOwnerMovesAPlanetsYields()
    {
        Play.NewGame();
        Planet p = Game.Manager.planets[5];
        Faction from = Game.Manager.factions[3], to = Game.Manager.factions[1];
        float revenue = from.revenue, research = to.researchGenerated, value = to.history.planetValue;
        int planets = from.history.planetCount;
        // Faction 3 owns planet 5 at the start; moving the planet to faction 1 takes its yield off
        // the old owner and adds its research and value to the new one.
        p.SendMessage("ChangeOwner", 1);
        Assert.Equal(revenue - p.planetId / 10f - p.Commerce, from.revenue, 3);
        Assert.Equal(research + p.Research, to.researchGenerated, 3);
        Assert.Equal(planets - 1, from.history.planetCount);
        Assert.Equal(value + p.PlanetValue, to.history.planetValue, 3);
        // The planet and its weapons move to layer 11, matching faction 1, and stability drops to
        // nearly zero.
        Assert.Equal(11, p.gameObject.layer);
        Assert.True(p.Stability < 0.01f);
        Assert.All(p.weapons, w => Assert.Equal(11, w.gameObject.layer));
    }

    [Fact]
    public void CommerceFollowsStabilityThroughDamageAndCapture()
    {
        Play.NewGame();
        Faction player = Game.Manager.factions[0], neutral = Game.Manager.factions[3];
        Planet home = Game.Manager.planets[0], p = Game.Manager.planets[5];
        float revenue = player.revenue;
        // 50 damage halves the home world's commerce contribution; after 45 s stability is back at
        // 1 and so is revenue.
        Private.Call(home, "Hit", 50f, 12);
        Assert.Equal(revenue - home.Commerce / 2, player.revenue, 3);
        Play.Do("wait 45");
        Assert.Equal(1, home.Stability);
        Assert.Equal(revenue, player.revenue, 3);
        float neutralRevenue = neutral.revenue;
        // 111 damage from layer 10 captures the neutral planet for the player, whose commerce gain
        // is scaled by the new, low stability.
        Private.Call(p, "Hit", 111f, 10);
        Assert.Equal(neutralRevenue - p.planetId / 10f - p.Commerce, neutral.revenue, 3);
        Assert.Equal(revenue + p.planetId / 10f + p.Commerce * p.Stability, player.revenue, 3);
    }

    [Fact]
    public void APlanetFallsOnlyBelowMinusTen()
    {
        Play.NewGame();
        Planet p = Game.Manager.planets[4];
        // 105 damage leaves the planet neutral; 10 more, 115 in all, passes the threshold and
        // faction 2, named by layer 12, takes it, bringing its count to 2.
        Private.Call(p, "Hit", 105f, 12);
        Assert.Equal(3, p.factionId);
        Private.Call(p, "Hit", 10f, 12);
        Assert.Equal(2, p.factionId);
        Assert.Equal(2, Game.Manager.factions[2].history.planetCount);
    }

    [Fact]
    public void ResearchLeftOverCarriesAndTheLastLevelStops()
    {
        Play.NewGame("TechSlider value 3");
        Faction f = Game.Manager.factions[1];
        // Points plus one second of generation now equal target + 50, so the next second reaches
        // tier 4, the last, and carries the 50 over.
        f.researchPoints = f.researchTarget + 50 - f.researchGenerated;
        Play.Do("wait 1");
        Assert.Equal(4, f.techLevel);
        Assert.Equal(50, f.researchPoints, 1);
        // At the last level the research queue is the production queue, and the points then stop
        // changing.
        Assert.Equal(f.researchQueueId, f.productionQueueId);
        float points = f.researchPoints;
        Play.Do("wait 3");
        Assert.Equal(points, f.researchPoints);
    }

    [Fact]
    public void AGameStartedAtTheLastLevelBuildsEachFactionsOwnQueue()
    {
        Play.NewGame("TechSlider value 4");
        Faction f = Game.Manager.factions[2];
        Assert.Equal(4, f.techLevel);
        Assert.Equal(2, f.productionQueueId[0]);
        Assert.Equal(f.researchQueueId, f.productionQueueId);
    }

    [Fact]
    public void TiersBelowTheStartingLevelReadFinishedAndTakeNoCycle()
    {
        Play.NewGame("TechSlider value 2");
        var item = GameObject.Find("ResearchItem0").GetComponent<ResearchItem>();
        // Tiers below the starting level 2 read FINISHED, and Cycle1 refuses the click, leaving
        // the queue unchanged.
        Assert.Equal("FINISHED", item.researchPoint.text);
        Faction player = Game.Manager.factions[0];
        int[] queue = (int[])player.researchQueueId.Clone();
        Assert.Contains("Cycle1 is disabled", Play.Do("ResearchButton onClick\nCycle1 onClick"));
        Assert.Equal(queue, player.researchQueueId);
    }

    [Fact]
    public void ResearchChoicesCycleWithinTheirTier()
    {
        Play.NewGame("FactionSlider value 1");
        var item = GameObject.Find("ResearchItem1").GetComponent<ResearchItem>();
        Faction f = Game.Manager.factions[1];
        // Faction 1's tier-1 choice starts at ship 5; one cycle moves it to 6 and sets the target
        // to that ship's cost, and a second cycle returns to 5.
        Assert.Equal(5, f.researchQueueId[1]);
        Play.Do("ResearchButton onClick\nCycle1 onClick");
        Assert.Equal(6, f.researchQueueId[1]);
        Assert.Equal(Game.Manager.data.shipsDB[6].researchCost, f.researchTarget);
        Assert.Equal(36, item.descriptionId.textIndex);
        Play.Do("Cycle1 onClick");
        Assert.Equal(5, f.researchQueueId[1]);
    }

    [Fact]
    public void TheHistoryRecordsTheScoreEveryFiveSeconds()
    {
        Play.NewGame("", 0.5f);
        FactionValue h = Game.Manager.factions[0].history;
        // Nothing is recorded half a second in; within five more seconds the score is set to
        // planet value plus fleet value.
        Assert.Equal(0, h.scores);
        Play.Do("wait 5");
        Assert.Equal(h.planetValue + h.fleetValue, h.scores);
        Assert.True(h.scores > 0);
    }

    [Fact]
    public void ALargeFleetCostsMore()
    {
        var f = new GameObject("F").AddComponent<Faction>();
        f.maxFleetsStrength = 12000;
        // 12000 is the highest strength at the low penalty; one unit more triples it from 1.2 to
        // 3.6.
        Assert.Equal(1.2f, f.LargeFleetPenalty, 3);
        f.maxFleetsStrength = 12001;
        Assert.Equal(3.6f, f.LargeFleetPenalty, 2);
    }
}
