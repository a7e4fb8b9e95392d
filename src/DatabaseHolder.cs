/*
 * Lookup tables stored as a ScriptableObject asset, holding per-planet yields, per-ship stats and
 * per-weapon stats. Planet reads planetsDB by its planetId and Ship reads shipsDB by its shipId,
 * so each list position is an id.
 */
using System.Collections.Generic;
using UnityEngine;

public class DatabaseHolder : ScriptableObject
{
	public List<WeaponDatabase> weaponsDB;
	public List<PlanetDatabase> planetsDB;
	public List<ShipsDatabase> shipsDB;
}

[System.Serializable]
public class PlanetDatabase
{
	public string 	type;
	public int industry;
	public int commerce;
	public int research;
}

[System.Serializable]
public class ShipsDatabase
{
	public string 	type;
	public int		allegiance;
	public int 		speed;
	public int 		hull;
	public int		shield;
	/// <summary>
	/// Added to the faction's fleet capacity while the ship exists, and to a beacon's strength
	/// while the ship is assigned to it.
	/// </summary>
	public int 		fleetPoints;
	public int 		productionCost;
	public int 		researchCost;
	/// <summary>
	/// Ship derives its sizeModifier from this with integer division by 10.
	/// </summary>
	public int 		size;
	/// <summary>
	/// Added to faction expenses when the ship spawns and removed when it is destroyed.
	/// </summary>
	public float	maintenanceCost;
}

[System.Serializable]
public class WeaponDatabase
{
	public string 	name;
	public int		id;
	public int		value;
	public int		range;		//affects terminating distance
	public int		direction;	//arc angle
	public int 		speed;
	public float	hitPoints;	//How much pixel will the projectile taken into account when doing comparison
	
	public float 	damage;
	public float	rof;		//rate of fire
	public float	duration;
	public float	cooldown;
	public float	dps;
}
