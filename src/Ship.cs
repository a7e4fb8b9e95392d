/*
 * A combat ship spawned by Planet.LaunchShip. Init loads stats from the ships database, scales
 * hull and shield by size, adds a shield bubble when the ship has shields, and books upkeep, fleet
 * capacity and value with its faction; OnDestroy reverses those bookings and records a loss. Fleet
 * assignment picks the nearest eligible beacon and tracks the load in each beacon's strength.
 * Damage drains shield before hull, and at zero hull the ship explodes and is destroyed 0.5 s
 * later. A once-a-second coroutine regenerates shield, repairs hull when the ship has not been hit
 * recently, and darkens the sprite as hull drops.
 */
using UnityEngine;
using System.Collections;

public class Ship : MonoBehaviour
{
	public int shipId = 0;
	public int factionId = 0;
	
	/// <summary>
	/// -1 means unassigned. FleetBeacon also resets this to -1 when its beacon is disabled.
	/// </summary>
	public int fleetId = 0;
	
	/// <summary>
	/// Current values in points; Hull and Shield give the maxima.
	/// </summary>
	private float hull = 0; //0-100
	private float shield = 0; //0-100
	private float sizeModifier;
	
	public SpriteRenderer graphic;
	public Transform t;
	public GameObject explosionPrefab;
	public GameObject shieldPrefab;
	
	Faction faction;
	public Faction Faction
	{
		get{ return faction; }
	}
	private ShipsDatabase sdb;
	private Transform attackTarget;
	public Transform AttackTarget
	{
		get{ return attackTarget; }
		set{ attackTarget = value; }
	}
	private Vector3 idlePos = Vector3.zero;
	public Vector3 IdlePos
	{
		get { return idlePos; }
		set { idlePos = value; }
	}
	
	private Transform explosionT;
	
	private int size;
	public int Size
	{
		get { return size; }
	}
	
	private int underAttackTimer = 0;
	
	public float Hull
	{
		get { return sdb.hull * sizeModifier; }
	}
	public float HullRatio
	{
		get { return hull / Hull; }
	}
	
	public float Shield
	{
		get { return sdb.shield * sizeModifier; }
	}
	public float ShieldRatio
	{
		get { return shield / Shield; }
	}
	
	public float Speed
	{
		// Example: a database speed of 5 gives 35, which ShipMovement uses as the thrust force.
		get { return sdb.speed * 7.0f; }
	}
	
	void Init ()
	{
		t = transform;
		
		underAttackTimer = 0;
		
		sdb = Game.Manager.data.shipsDB[shipId];
		
		size = sdb.size;
		// size / 10 is integer division, so sizes 0–9 give a modifier of 1 and sizes 10–19 give 2.
		sizeModifier = 1 + (size / 10);
		
		hull = Hull;
		shield = Shield;
		graphic.sprite = Game.Manager.shipSprites[shipId];
		faction = Game.Manager.factions[factionId];
		graphic.color = Game.Manager.ColorSelection[faction.colorId];
		
		if(shield > 0)
		{
			GameObject newShield = Instantiate(shieldPrefab, t.position, t.rotation);
			newShield.transform.parent = t;
			
			// Ids fall into classes: 0–2 corvettes, 3–8 frigates, 9–17 destroyers, and 18 and up
			// cruisers. OnDestroy sorts losses with the same split.
			if(shipId < 3)	//Corvette
			{
				newShield.transform.localScale = new Vector3(0.75f, 0.75f, 1);
			}
			else if(shipId < 9) //Frigate
			{
				newShield.transform.localScale = Vector3.one;
			}
			else if(shipId < 18) //Destroyer
			{
				newShield.transform.localScale = new Vector3(1.5f, 1.5f, 1);
			}
			else //Cruiser
			{
				newShield.transform.localScale = new Vector3(2, 2, 1);
			}
			
			// Init is sent only after parenting and scaling, because ShieldField.Init reads its
			// parent Ship and its current scale.
			newShield.SendMessage("Init");
		}
		
		StartCoroutine("IntervalUpdate");
		// Applies layer 10 + faction id to this object and every descendant. Planet.Hit and
		// ShieldField use that layer to tell sides apart.
		InitLayer(t, factionId);
		
		faction.ships.Add(this);
		faction.maxFleetsStrength += sdb.fleetPoints;
		faction.expenses += sdb.maintenanceCost;
		faction.history.fleetValue += sdb.fleetPoints;
		
		// The ship starts unassigned, and its spawn point becomes its idle position.
		fleetId = -1;
		idlePos = t.position;
	}
	
	void InitLayer(Transform t, int id)
	{
		t.gameObject.layer = id + 10;
		if (t.childCount > 0)
		{
			for (int i = 0; i < t.childCount; ++i)
			{
				InitLayer(t.GetChild(i), id);
			}
		}
	}
	
	public void FleetUpdate ()
	{
		//Search for the nearest fleets that has enough space
		float minDistance = 999999;
		int target = -1;
		
		// Any current assignment is released first so the ship's points are never counted on two
		// beacons.
		if(fleetId >= 0)
		{
			faction.fleetBeacons[fleetId].strength -= sdb.fleetPoints;
			fleetId = -1;
		}
		for(int i = 0; i < 4; ++i)
		{
			// A beacon qualifies when it is active and below an equal share of fleet capacity. For
			// example, 120 points across 3 active beacons admits beacons below 40.
			if(faction.fleetBeacons[i].gameObject.activeSelf
				&& faction.fleetBeacons[i].strength < (faction.maxFleetsStrength / faction.fleetsCount))
			{
				float d = Vector3.Distance(t.position, faction.fleetBeacons[i].transform.position);
				if(d < minDistance)
				{
					minDistance = d;
					target = i;
				}
			}
		}
		
		if(target >= 0)
		{
			fleetId = target;
			faction.fleetBeacons[fleetId].strength += sdb.fleetPoints;
		}
	}
	
	public void AIFleetUpdate ()
	{
		//Search for the nearest fleets that has enough space
		float minDistance = 999999;
		int target = -1;
		
		if(fleetId >= 0)
		{
			faction.fleetBeacons[fleetId].strength -= sdb.fleetPoints;
			fleetId = -1;
		}
		
		//Use more fleets as the number of ships grows
		int fleetCount = 1;
		if(faction.ships.Count > 60)
		{
			fleetCount = 4;
		}
		else if(faction.ships.Count > 36)
		{
			fleetCount = 3;
		}
		else if(faction.ships.Count > 20)
		{
			fleetCount = 2;
		}
		
		//Neutral has less aggressiveness if the option is turned off
		for(int i = 0; i < fleetCount; ++i)
		{
			// A beacon still at the origin counts as unplaced. Placed ones are switched on, which
			// counts them in the faction's fleet total.
			if(faction.fleetBeacons[i].transform.position != Vector3.zero)
			{
				faction.fleetBeacons[i].gameObject.SetActive(true);
				
				float max;
				if(factionId == 3)
				{
					if(Game.Manager.AggresiveNeutral)
					{
						max = faction.maxFleetsStrength / fleetCount;
					}
					else
					{
						// With the option off, neutral beacons accept half the capacity.
						max = (faction.maxFleetsStrength / fleetCount) * 0.5f;
					}
				}
				else
				{
					max = faction.maxFleetsStrength / fleetCount;
				}
				if(faction.fleetBeacons[i].strength < max)
				{
					float d = Vector3.Distance(t.position, faction.fleetBeacons[i].transform.position);
					if(d < minDistance)
					{
						minDistance = d;
						target = i;
					}
				}
			}
		}
		
		if(target >= 0)
		{
			fleetId = target;
			faction.fleetBeacons[fleetId].strength += sdb.fleetPoints;
		}
	}
	
	void OnDestroy ()
	{
		//To prevent ship already destroyed if loading another game
		if(faction != null)
		{
			faction.expenses -= sdb.maintenanceCost;
			faction.maxFleetsStrength -= sdb.fleetPoints;
			if(shipId < 3)	//Corvette
			{
				faction.history.destroyedShipsCount[0]++;
			}
			else if(shipId < 9) //Frigate
			{
				faction.history.destroyedShipsCount[1]++;
			}
			else if(shipId < 18) //Destroyer
			{
				faction.history.destroyedShipsCount[2]++;
			}
			else //Cruiser
			{
				faction.history.destroyedShipsCount[3]++;
			}
			// Only 75% of the fleet points come off the value history, so a lost ship leaves a
			// quarter of its value recorded.
			faction.history.fleetValue -= sdb.fleetPoints * 0.75f;
			
			if(fleetId >= 0)
			{
				// Frees this ship's share of its beacon's capacity.
				faction.fleetBeacons[fleetId].strength -= sdb.fleetPoints;
			}
			faction.ships.Remove(this);
		}
		
		idlePos = Vector3.zero;
		StopAllCoroutines();
	}
	
	void HitBy (Weapon w)
	{
		// Only the first attacker becomes the target; SetAttackTarget also keeps an existing one.
		if(attackTarget == null)
		{
			SetAttackTarget(w.transform);
		}
		
		float dmg;
		//For Continuous Beam
		if(w.Speed == 10000f)
		{
			dmg = w.Damage * Time.deltaTime;
		}
		else
		{
			dmg = w.Damage;
		}
		Hit(dmg);
	}
	
	void Hit (float dmg)
	{
		// A ship at zero hull is waiting for its delayed destroy, so later hits only keep the
		// explosion placed on the ship.
		if(hull <= 0)
		{
			explosionT.position = t.position;
			//Skip hitting to prevent memory inaccessible error
			return;
		}
		
		// Each hit lands wholly on shield or on hull. A 30-damage hit on 10 shield leaves the
		// shield at -20 and the hull untouched.
		if(shield <= 0)
		{
			hull -= dmg;
		}
		else
		{
			shield -= dmg;
		}
		
		if(hull <= 0)
		{
			GameObject go = Instantiate(explosionPrefab, t.position, t.rotation);
			explosionT = go.transform;
			
			// IsDying reaches every component on this object and its children, and no receiver is
			// required.
			gameObject.BroadcastMessage("IsDying", SendMessageOptions.DontRequireReceiver);
			// The 0.5 s delay leaves time for IsDying handlers; hits in between take the early
			// return above.
			Object.Destroy(gameObject, 0.5f);
		}
		if(factionId == Game.Manager.SelectedFactionIndex && (Game.Manager != null)) 
		{
			Game.Manager.battleSituation = true;
		}
		underAttackTimer++;
		if(underAttackTimer > 3)
		{
			underAttackTimer = 3;
		}
	}
	
	void SetAttackTarget (Transform target)
	{
		if(attackTarget != null)
		{
			return;
		}
		attackTarget = target;
	}
	
	void ClearTarget ()
	{
		attackTarget = null;
	}
	
	IEnumerator IntervalUpdate ()
	{
		while(true)
		{
			RepairShield();
			
			// Hull repairs only on ticks where the timer was already 0. After a hit at the cap of
			// 3, repair resumes on the fourth tick.
			underAttackTimer--;
			if(underAttackTimer < 0)
			{
				underAttackTimer = 0;
				RepairHull();
			}
			
			Color c = Game.Manager.ColorSelection[faction.colorId];
			// Brightness runs from 50% at zero hull to 100% at full, so a HullRatio of 0.4 gives
			// 0.7.
			c *= 0.5f + HullRatio * 0.5f;
			c.a = 1;
			graphic.color = c;
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	void RepairShield ()
	{
		if(Shield == 0)
		{
			return;
		}
		// Regenerates 0.15 × size per second, so a size-0 ship never recharges.
		shield += 0.15f * size;
		shield = Mathf.Min(shield, Shield);
	}
	
	void RepairHull ()
	{
		// Hull repairs a flat 0.5 per tick, capped at the maximum.
		hull += 0.5f;
		if(hull > Hull)
		{
			hull = Hull;
		}
	}
}
