/*
 * Builds a new match from the settings held in Game.Manager. StartGame resets the selection, the
 * timer and the ownership-update flags, replaces the tagged planet and ship holders, builds four
 * boundary walls and initializes the camera. After 0.25 s, InitializePhaseTwo assigns faction
 * colours, scatters the planets and initializes the research and production items. Planet
 * ownership updates are off from the start until the map exists. The home planets of factions 0 to
 * 2 land in three different vertical strips, and the remaining planets spread over the whole map
 * with a minimum spacing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Initialization : MonoBehaviour
{
    private Game game;
    /// <summary>
    /// Planets per unit of map size, so size 2 gives 30 planets; the float setter truncates.
    /// </summary>
    private int planetMultiplier = 15;

    public List<Transform> planetsTransform;

    private float height;
    private float width;

    public GameObject[] researchItems;
    public GameObject[] productionItems;
    /// <summary>
    /// Minimum distance in world units between planets. The second and third home planets must keep
    /// three times this from every earlier planet.
    /// </summary>
    public int distanceLimit;

    public float PlanetMultiplier
    {
        get { return planetMultiplier; }
        set { planetMultiplier = (int)value; }
    }

    public void StartGame()
    {
        game = Game.Manager;
        Game.ingameCamera.SendMessage("UnfocusFromPlanet");
        game.SelectedPlanet = null;
        game.timePlayed = 0;

        height = Game.Manager.MapHeight;
        // The map is twice as wide as it is high: size 1 gives a half-height of 3000 and a
        // half-width of 6000.
        width = height * 2;
        game.planetOwnershipUpdateCount = 0; game.planetOwnershipUpdate = false;
        Game.Manager.Finish = false;

        InitializeHolder();
        InitializeBorder();
        InitializeCamera();

        // Faction, map and research setup run 0.25 s later, after the holders, borders and camera
        // are ready; planetOwnershipUpdate stays false until then.
        Invoke("InitializePhaseTwo",0.25f);
    }

    void InitializePhaseTwo()
    {
        InitializeFactions();
        InitializeMap();
        InitializeResearch();
        game.planetOwnershipUpdate = true;
    }
    
    /// <summary>
    /// The player's faction gets the chosen colour, and faction 3 gets 6 when it is not the player.
    /// Each other faction gets the chosen colour plus 2, then plus 4 (and plus 6 if the player is
    /// faction 3), minus 5 when the sum is above 5. With colour 4 and the player as faction 0,
    /// factions 1 and 2 get 1 and 3.
    /// </summary>
    void InitializeFactions()
    {
        int col = (int)game.SelectedColorIndex;
        int length = 2;

        for (int i = 0; i < 4; i++)
        {
            if(i == game.SelectedFactionIndex) { game.factions[i].colorId = col; }
            else if (i == 3) { game.factions[i].colorId = 6; }
            else
            {
                int id = col + length;
                if(id > 5) { id -= 5; }
                game.factions[i].colorId = id;
                length += 2;
            }
            game.factions[i].factionId = i;
            game.factions[i].SendMessage("Init");
        }
    }

    void InitializeHolder()
    {
        Game.Manager.PlanetsHolder = GameObject.FindGameObjectWithTag("PlanetsHolder");
        // Destroys the old holder and everything under it, border walls included, then creates a
        // fresh tagged holder, so a new game starts without the last game's planets or ships.
        if (Game.Manager.PlanetsHolder != null) { Destroy(Game.Manager.PlanetsHolder); }
        Game.Manager.PlanetsHolder = new GameObject("Planets"); Game.Manager.PlanetsHolder.tag = "PlanetsHolder";

        Game.Manager.ShipsHolder = GameObject.FindGameObjectWithTag("ShipsHolder");
        if (Game.Manager.ShipsHolder != null) { Destroy(Game.Manager.ShipsHolder); }
        Game.Manager.ShipsHolder = new GameObject("Ships"); Game.Manager.ShipsHolder.tag = "ShipsHolder";
    }

    /// <summary>
    /// Walls sit at 1.2 times the half extents. For size 1, the vertical walls are at x = ±7200
    /// with scale 50 by 6000, and the horizontal walls are at y = ±3600 with scale 12000 by 50. The
    /// parent sits on layer 8 with a kinematic Rigidbody2D under PlanetsHolder, so the walls are
    /// destroyed with it on the next StartGame.
    /// </summary>
    void InitializeBorder()
    {
        GameObject holder = new GameObject("Borders");
        holder.layer = 8;
        holder.AddComponent<Rigidbody2D>();
        holder.GetComponent<Rigidbody2D>().isKinematic = true;
        holder.transform.parent = Game.Manager.PlanetsHolder.transform;
        GameObject[] borders = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            borders[i] = Instantiate(Game.Manager.borderPrefab);
            borders[i].transform.parent = holder.transform;
            borders[i].name = "Border" + i;
        }

        borders[0].transform.localScale = new Vector3(50, height * 2, 1);
        borders[1].transform.localScale = new Vector3(50, height * 2, 1);
        borders[2].transform.localScale = new Vector3(width * 2, 50, 1);
        borders[3].transform.localScale = new Vector3(width * 2, 50, 1);

        borders[0].transform.position = new Vector3(-width * 1.2f, 0, 0);
        borders[1].transform.position = new Vector3(width * 1.2f, 0, 0);
        borders[2].transform.position = new Vector3(0, height * 1.2f, 0);
        borders[3].transform.position = new Vector3(0, -height * 1.2f, 0);
    }

    void InitializeMap()
    {
        int planetlimit = planetMultiplier * (int)game.SelectedMapsize;
        planetsTransform.Clear(); game.planets.Clear();

        // Faction 0 gets a random strip from 0 to 2, and factions 1 and 2 take the next two,
        // wrapping around. A start of 2 gives 2, 0, 1, so no two home planets share a strip.
        int[] factionSectors = new int[3];
        for(int i = 0; i < 3; i++)
        {
            if(i == 0)
            {
                factionSectors[i] = Random.Range(0, 3);
            }
            else
            {
                int sector = factionSectors[0] + i;
                if (sector >= 3) { sector -= 3; }
                factionSectors[i] = sector;
            }
        }

        for (int j = 0; j < planetlimit; j++)
        {
            int _limit = 100; bool _overlapping;

            GameObject obj = Instantiate(game.planetPrefab); bool _overlappingname;
            // Redraws from name indices 0 to 95 until it finds one no earlier planet uses; the
            // first planet skips the check.
            do {obj.name = Textdata.TextManager.PlanetNames[Random.Range(0, 96)]; _overlappingname = false;
                foreach (Transform i in planetsTransform) { if(i.name == obj.name) { _overlappingname = true; break; } }}
            while (j > 0 && _overlappingname);

            Transform tr = obj.transform;

            // Makes up to 100 placement tries; if every try overlaps, the last position is kept
            // anyway. Home planets 0 to 2 go on layers 10 to 12, and all other planets on layer
            // 13.
            do {
                if (j < 3) { tr.position = RandomSector(width-500, factionSectors[j]); obj.layer = j + 10; }
                else { tr.position = RandomCoordinate(width-500, height); obj.layer = 13; }
                _overlapping = false;

                // Only the second and third home planets use the tripled spacing against every
                // planet placed before them.
                if(j == 1 || j == 2) {
                    for (int k = 0; k < planetsTransform.Count; k++) {
                        if (Vector3.Distance(tr.position, planetsTransform[k].position) < distanceLimit * 3) { _overlapping = true; break; }
                    }
                }
                else { foreach (Transform trans in planetsTransform) { 
                        if(Vector3.Distance(tr.position, trans.position) < distanceLimit) { _overlapping = true; break; }
                    }
                }
                _limit--;
            } while (_limit > 0 && _overlapping);

            tr.parent = Game.Manager.PlanetsHolder.transform;
            planetsTransform.Add(tr);

            Planet p = tr.GetComponent<Planet>();
            if (p != null) { game.planets.Add(p); }
            
            // Planets 0 to 2 are the factions' homes, with planetId 5. Every other planet gets a
            // random planetId from 0 to 6 and factionId 3.
            if (j < 3) { p.planetId = 5; p.factionId = j; }
            else { p.planetId = Random.Range(0, 7); p.factionId = 3; }
            p.SendMessage("Init");
        }
    }

    private Vector3 RandomCoordinate(float width, float height)
    {
        Vector3 tmp = Vector3.zero;
        tmp.x = Random.Range(-width, width);
        tmp.y = Random.Range(-height, height);

        return tmp;
    }

    /// <summary>
    /// Splits -width..width into three equal strips and returns a point inside strip id. The y
    /// value comes from the height field, not from a parameter. With width 5500, strip 1 spans
    /// about -1833 to 1833.
    /// </summary>
    private Vector3 RandomSector(float width, int id)
    {
        float sectorWidth = width * 2 / 3;
        float sectorStart = -width + (sectorWidth*id);
        float sectorEnd = sectorStart + sectorWidth;

        Vector3 tmp = Vector3.zero;
        tmp.x = Random.Range(sectorStart, sectorEnd);
        tmp.y = Random.Range(-height, height);

        return tmp;
    }

    /// <summary>
    /// Each research and production item receives the player's faction index as its Init argument.
    /// </summary>
    private void InitializeResearch()
    {
        foreach (GameObject i in researchItems)
        {i.SendMessage("Init", Game.Manager.SelectedFactionIndex);}
        foreach (GameObject i in productionItems)
        {i.SendMessage("Init", Game.Manager.SelectedFactionIndex);}
    }

    private void InitializeCamera()
    {
        Game.ingameCamera.SendMessage("Init");
    }
}
