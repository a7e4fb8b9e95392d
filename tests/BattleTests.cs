/*
 * Runs whole games through Play and Engine and checks the battle systems from outside: fleet
 * beacons and the ships that gather at them, AI and neutral fleet choices, ship, missile and
 * planet fire, the camera's border bounce, the starfield colour and the music snapshots. Each test
 * calls Play.NewGame first and only then reads the shared Game.Manager, Game.ingameCamera or
 * Engine state. Private members are reached by reflection, through Field here and Private.Call,
 * and Spawn adds ships by launching them from a planet the faction owns. Time moves on through
 * Play.Do command scripts of waits, drags and control actions, or one frame at a time through
 * Engine.Step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// Only non-public instance fields declared on the object's own runtime type are found, not a
    /// base class's private ones. A wrong name gives a null FieldInfo, so GetValue throws and the
    /// test fails. Unboxing needs the field's exact type, for example Field&lt;float&gt; on a float
    /// field.
    /// </summary>
    static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
    }

    /// <summary>
    /// Takes one component of type T from each object in Engine.Objects and skips objects without
    /// one, so a second T on the same object is not returned. The array is a snapshot of that
    /// moment.
    /// </summary>
    static T[] All<T>() where T : Component
    {
        return Engine.Objects.Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();
    }

    /// <summary>Launches a ship from the faction's first planet, then moves it to a point off the map.</summary>
    static Ship Spawn(int shipId, int faction, float x, float y)
    {
        // First throws InvalidOperationException if the faction owns no planet.
        Planet from = Game.Manager.planets.First(p => p.factionId == faction);
        Private.Call(from, "LaunchShip", shipId, 0);
        // This relies on LaunchShip having appended the new ship at the end of the faction's list.
        Ship s = Game.Manager.factions[faction].ships.Last();
        s.transform.position = new Vector3(x, y, 0);
        s.IdlePos = s.transform.position;
        return s;
    }

    [Fact]
    public void PlayerFleetsGatherWhereTheMarkerIsDropped()
    {
        Play.NewGame("", 15);
        Faction player = Game.Manager.factions[0];
        Assert.True(player.ships.Count >= 2);
        Play.Do("Game FleetLocatorHeld true\nDropper1 StartDrag\ndrag 1220 470 800 200\nDropper1 EndDrag\nGame FleetLocatorHeld false");
        Assert.False(player.fleetBeacons[1].gameObject.activeSelf);
        Play.Do("Game FleetLocatorHeld true\nDropper0 StartDrag\ndrag 1220 560 700 400\nDropper0 EndDrag\nGame FleetLocatorHeld false");
        Assert.True(player.fleetBeacons[0].gameObject.activeSelf);
        Assert.True(Vector3.Distance(new Vector3(600, 400, 0), player.fleetBeacons[0].transform.position) < 1);
        Assert.Equal("-", GameObject.Find("Dropper0").GetComponent<FleetBeaconDropper>().fleetLabel.text);
        // The ring's pulse eases out: a quarter of the way through it has grown by almost half.
        Play.Do("wait 0.375");
        Assert.InRange(player.fleetBeacons[0].transform.GetChild(0).localScale.x, 1.8f, 2.0f);
        Play.Do("wait 5.2");
        // After another 5.2 seconds every player ship has fleetId 0, the index of the beacon
        // dropped by Dropper0.
        Assert.All(player.ships, s => Assert.Equal(0, s.fleetId));
        // The fleet is copied before the long wait, so only ships present now are checked. Where(s
        // => s) then drops ships destroyed in the meantime, through the engine object's implicit
        // bool. The allowed spread around the beacon is 600 units.
        Ship[] fleet = player.ships.ToArray();
        Play.Do("wait 60");
        Assert.All(fleet.Where(s => s), s => Assert.True(Vector3.Distance(s.transform.position, new Vector3(600, 400, 0)) < 600));
        Play.Do("Dropper0 RemoveFleet");
        Assert.False(player.fleetBeacons[0].gameObject.activeSelf);
        // After RemoveFleet every player ship is back at fleetId -1.
        Assert.All(player.ships, s => Assert.Equal(-1, s.fleetId));
    }

    [Fact]
    public void AIFactionsSendTheirShipsToTheTargetsTheyRank()
    {
        Play.NewGame("", 40);
        Faction ai = Game.Manager.factions[1];
        FleetBeacon beacon = ai.fleetBeacons[0];
        Assert.True(beacon.gameObject.activeSelf);
        // Single fails unless exactly one planet sits at the beacon's position, so the beacon must
        // lie on a planet rather than near one.
        Planet target = Game.Manager.planets.Single(p => p.transform.position == beacon.transform.position);
        Assert.NotEqual(1, target.factionId);
        Assert.Contains(ai.ships, s => s.fleetId == 0);
    }

    [Fact]
    public void PersistentAIKeepsABeaconOnAnUntakenPlanet()
    {
        // Both runs are identical except for the setup string passed to Play.NewGame.
        foreach (bool persistent in new[] { true, false })
        {
            Play.NewGame(persistent ? "PersistentToggle isOn true" : "", 1);
            Faction ai = Game.Manager.factions[2];
            // Beacon 1 of faction 2 is moved onto the last planet held by faction 3.
            // planetOwnershipUpdate is raised, and then AIStrategy is called directly.
            Vector3 kept = Game.Manager.planets.Where(p => p.factionId == 3).Last().transform.position;
            ai.fleetBeacons[1].transform.position = kept;
            Game.Manager.planetOwnershipUpdate = true;
            Private.Call(ai, "AIStrategy");
            // With persistent on, the beacon must still be on that planet. With it off, the
            // comparison must be false, so any position other than kept passes.
            Assert.Equal(persistent, ai.fleetBeacons[1].transform.position == kept);
        }
    }

    [Fact]
    public void NeutralFleetsTakeHalfTheirShareUnlessAggressive()
    {
        foreach (bool aggressive in new[] { false, true })
        {
            Play.NewGame(aggressive ? "NeutralToggle isOn true" : "", 1);
            Faction neutral = Game.Manager.factions[3];
            // Four kind-0 ships join faction 3 at (0,-4500), and its beacon 0 is placed 100 units
            // away; each ship then decides once through AIFleetUpdate.
            for (int i = 0; i < 4; i++) Spawn(0, 3, 0, -4500);
            neutral.fleetBeacons[0].transform.position = new Vector3(100, -4500, 0);
            foreach (Ship s in neutral.ships) s.AIFleetUpdate();
            // Worked case: without aggression two join fleet 0, with it all four. The count covers
            // all of faction 3's ships, not only the four spawned.
            Assert.Equal(aggressive ? 4 : 2, neutral.ships.Count(s => s.fleetId == 0));
        }
    }

    [Fact]
    public void ShipsSenseFireAndDestroyEnemies()
    {
        Play.NewGame();
        Ship mine = Spawn(3, 0, 0, -4500);
        Ship theirs = Spawn(2, 2, 650, -4500);
        Weapon laser = mine.GetComponentsInChildren<Weapon>().First(w => w.id == 1);
        // Each flag is combined with |=, so it only has to hold in a single frame of the fight.
        bool shieldFirst = false, hullHit = false, flashed = false, laserOnMissile = false, missileHurt = false, sensed = false;
        // Runs at most 4000 frames and stops once the enemy ship no longer exists. The break right
        // after Step keeps the next lines from reading a ship destroyed in that frame.
        for (int i = 0; i < 4000 && theirs; i++)
        {
            Engine.Step();
            if (!theirs) break;
            sensed |= theirs.GetComponentsInChildren<Weapon>()[0].Target != null;
            // The laser is weapon id 1; a target tagged M counts as a missile.
            laserOnMissile |= laser.Target != null && laser.Target.tag == "M";
            missileHurt |= All<Missile>().Any(m => m.gameObject.activeSelf && Field<float>(m, "hull") < 2);
            // mine can itself be destroyed, so its values are read only while it exists.
            if (mine)
            {
                // shieldFirst is evaluated before hullHit is updated, so it holds when shield
                // damage is seen no later than the first hull damage. A frame in which both drop
                // still counts as shield first.
                shieldFirst |= mine.ShieldRatio < 1 && !hullHit;
                hullHit |= mine.HullRatio < 1;
                flashed |= Field<bool>(mine.GetComponentsInChildren<ShieldField>()[0], "isTweening");
            }
        }
        Assert.True(sensed && shieldFirst && flashed && laserOnMissile && missileHurt);
        Assert.False(theirs);
        Assert.Equal(1, Game.Manager.factions[2].history.destroyedShipsCount[0]);
        Assert.Contains(All<SpriteRenderer>(), r => r.name == "Explosion(Clone)");
    }

    [Fact]
    public void AMissileHitsAnEnemyMissileInFlight()
    {
        Play.NewGame();
        Ship[] ships = { Spawn(2, 2, 0, -4500), Spawn(2, 1, 0, -4500) };
        Engine.Step();
        // For each ship this takes the first weapon with HitPoints above zero, reads its private
        // projectiles array and uses the first projectile's Missile.
        Missile[] m = ships.Select(s => Field<Transform[]>(s.GetComponentsInChildren<Weapon>().First(w => w.HitPoints > 0), "projectiles")[0].GetComponent<Missile>()).ToArray();
        foreach (Missile x in m)
        {
            // Both missiles are unparented, placed at the same point and activated, so they
            // overlap in the next Step.
            x.transform.parent = null;
            x.transform.position = new Vector3(0, -6000, 0);
            x.gameObject.SetActive(true);
        }
        // Only the first missile's trigger is on, so the second takes the hit.
        m[1].GetComponent<BoxCollider2D>().enabled = false;
        Engine.Step();
        Assert.True(Field<float>(m[1], "hull") < 0);
        Assert.True(Field<bool>(m[0], "isDying"));
    }

    [Fact]
    public void ALeftRunningGameHasBattlesAndCaptures()
    {
        Play.NewGame("", 60);
        // Skip(3) leaves out the first three planets; at least one of the rest must be owned by a
        // faction other than 3.
        Assert.Contains(Game.Manager.planets.Skip(3), p => p.factionId != 3);
        Assert.True(Game.Manager.factions.Sum(f => f.history.destroyedShipsCount.Sum()) > 0);
    }

    [Fact]
    public void ArmedPlanetsShootBackAndUnarmedOnesHaveNoRing()
    {
        Play.NewGame("", 1);
        Planet p = Game.Manager.planets[5];
        // In a default game, the parent object of planet 5's first weapon is switched off; with
        // ArmedToggle set at the start, it is on.
        Assert.False(p.weapons[0].transform.parent.gameObject.activeSelf);
        Play.NewGame("ArmedToggle isOn true", 1);
        p = Game.Manager.planets[5];
        Assert.True(p.weapons[0].transform.parent.gameObject.activeSelf);
        Vector3 at = p.transform.position + new Vector3(0, 300, 0);
        Ship s = Spawn(1, 1, at.x, at.y);
        Play.Do("wait 8");
        // The ! check short-circuits, so HullRatio is read only from a ship that still exists.
        // Either destruction or hull damage passes.
        Assert.True(!s || s.HullRatio < 1);
        // Targets are compared by parent, so a weapon's Target is a child transform of the ship.
        Assert.Contains(p.weapons, w => w.Target != null && w.Target.parent == s.transform);
    }

    [Fact]
    public void TheCameraBouncesBackFromTheBordersAndWhenLost()
    {
        Play.NewGame();
        Camera cam = Game.ingameCamera;
        var control = cam.GetComponent<CameraControl>();
        // At the widest zoom the top and bottom borders are in view, so a pan springs back.
        Play.Do("drag 640 360 740 360");
        Assert.True(Field<bool>(control, "top") && Field<bool>(control, "bottom"));
        // A single 100-pixel drag moves the camera more than 700 units left, and within 3 seconds
        // it is back past -100.
        Assert.True(cam.transform.position.x < -700);
        Play.Do("wait 3");
        Assert.True(cam.transform.position.x > -100);
        // Two full-width drags push the camera beyond -9000. Within 2.1 seconds the private lost
        // flag is set, and within 10 more the camera is back above -500.
        Play.Do("drag 100 360 1200 360\ndrag 100 360 1200 360");
        float x = cam.transform.position.x;
        Assert.True(x < -9000);
        Play.Do("wait 2.1");
        Assert.True(Field<bool>(control, "lost"));
        Play.Do("wait 10");
        Assert.True(cam.transform.position.x > -500);
    }

    [Fact]
    public void TheStarfieldTakesTheStrongestFactionsColour()
    {
        Play.NewGame();
        for (int i = 0; i < 3; i++) Spawn(18, 1, -3000, -4500);
        Play.Do("wait 10");
        Color expected = Game.Manager.ColorSelection[Game.Manager.factions[1].colorId];
        Color c = Game.ingameCamera.GetComponent<CameraControl>().starfield.color;
        // Only the green channel is compared with faction 1's colour, to two decimals, and the
        // alpha must be 0.4.
        Assert.Equal(expected.g, c.g, 2);
        Assert.Equal(0.4f, c.a, 2);
    }

    [Fact]
    public void BattleMusicFollowsHitsAndThePauseFollowsTheMenu()
    {
        Play.NewGame();
        var audio = Game.Manager.GetComponent<AudioControl>();
        // The mixer's current snapshot is switched at once by the AudioMixerSnapshot stub's
        // TransitionTo, so each check sees the last transition made.
        Assert.Equal("unpaused", audio.paused.audioMixer.current.name);
        Private.Call(Game.Manager.planets[0], "Hit", 1f, 12);
        // The battle snapshot starts within 0.1 s of the private Hit on planet 0. It is still on
        // 19.1 s after the hit and gone by 21.1 s.
        Play.Do("wait 0.1");
        Assert.Equal("battle", audio.paused.audioMixer.current.name);
        Play.Do("wait 19");
        Assert.Equal("battle", audio.paused.audioMixer.current.name);
        Play.Do("wait 2");
        Assert.Equal("unpaused", audio.paused.audioMixer.current.name);
        Play.Do("MenuButton onClick\nwait 0.5");
        Assert.Equal("paused", audio.paused.audioMixer.current.name);
        // Continue restores the unpaused snapshot without any wait.
        Play.Do("Continue onClick");
        Assert.Equal("unpaused", audio.paused.audioMixer.current.name);
    }
}
