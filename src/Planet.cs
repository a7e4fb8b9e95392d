/*
 * A capturable planet that feeds its owner's economy and builds ships. Init draws industry,
 * commerce and research at 75–100% of the database values and books them into the faction.
 * ChangeOwner moves those bookings from the old owner to the new one and resets stability. A
 * coroutine ticks once per second: it accrues production per queue slot, launches paid-off ships
 * and regenerates stability unless the planet was hit recently. Commerce revenue always equals
 * commerce × Stability, so every change to stability is bracketed by removing and re-adding that
 * share.
 */
using System;
using System.Collections;
using UnityEngine;

public class Planet : MonoBehaviour
{
	public int planetId = 0;
	public int factionId = 0;
	
	/// <summary>
	/// Stored on a 0–100 scale, while Stability reports it as 0–1. Hits push it below zero, and
	/// capture happens under -10, so Stability can briefly be negative.
	/// </summary>
	private float stability = 0; //0-100
	public float Stability
	{
		get	{ return stability / 100f; }
	}
	
	public SpriteRenderer planetSymbol;
	public SpriteRenderer stabilityIndicator;
	public Transform spawnPivot;
	
	public PlanetWeapon[] weapons;
	
	private Faction faction;
	private Transform spawnPoint;
	/// <summary>
	/// Production accumulated per queue slot, four slots in all; fillRatio exposes each slot's
	/// progress toward its cost.
	/// </summary>
	private float[] productionPoints;
	public float[] fillRatio;
	
	private float planetValue;
	private float industry;
	public float Industry
	{
		get{ return industry; }
	}
	private float commerce;
	public float Commerce
	{
		get{ return commerce; }
	}
	private float research;
	public float Research
	{
		get{ return research; }
	}
	public float PlanetValue
	{
		get{ return planetValue; }
	}
	
	/// <summary>
	/// Each hit raises this, up to 3, and each tick lowers it by 1. Stability regenerates only
	/// while it is 0.
	/// </summary>
	private int underAttackTimer = 0;
	
	void Start ()
	{
		// The pivot's first child is the launch point. LaunchShip rotates the pivot, which moves
		// this point around the planet.
		spawnPoint = spawnPivot.GetChild(0);
	}
	
	void Init ()
	{
		underAttackTimer = 0;
		// Stability starts full (Stability = 1), so the whole commerce added below equals the
		// commerce × Stability share that later steps remove.
		stability = 100;
		faction = Game.Manager.factions[factionId];
		ChangeColor();
		productionPoints = new float[4];
		fillRatio = new float[4];
		// Example: a database industry of 20 yields a value between 15 and 20.
		industry = UnityEngine.Random.Range(0.75f, 1f) * Game.Manager.data.planetsDB[planetId].industry;
		commerce = UnityEngine.Random.Range(0.75f, 1f) * Game.Manager.data.planetsDB[planetId].commerce;
		research = UnityEngine.Random.Range(0.75f, 1f) * Game.Manager.data.planetsDB[planetId].research;
		// Example: 15 + 10 + 5 gives a planet value of 300.
		planetValue = (industry + commerce + research) * 10f;
		// A flat revenue bonus of planetId / 10 in float division, so planet 7 adds 0.7.
		faction.revenue += planetId / 10.0f;
		faction.revenue += commerce;
		faction.researchGenerated += research;
		faction.history.planetCount++;
		faction.history.planetValue += planetValue;
		
		for (int i = 0; i < weapons.Length; ++i)
		{
			weapons[i].ChangeOwner(factionId);
		}
		
		StopCoroutine("IntervalUpdate");
		StartCoroutine("IntervalUpdate");
	}
	
	void ChangeOwner(int newFactionId)
	{
		// The tick stops first so no production or stability change lands between the removal and
		// re-adding passes.
		StopCoroutine("IntervalUpdate");
		//Substracting existing ownership faction
		faction.revenue -= planetId / 10.0f;
		// Stability still holds the old value here, so this removes exactly the commerce share the
		// old owner was credited.
		faction.revenue -= commerce * Stability;
		faction.history.planetCount--;
		faction.researchGenerated -= research;
		faction.history.planetValue -= planetValue;
		
		factionId = newFactionId;
		// Faction layers start at 10; Hit recovers the faction id from a shooter's layer with
		// layerId - 10.
		gameObject.layer = newFactionId + 10;
		faction = Game.Manager.factions[factionId];
		// A new owner starts at zero stability, so the commerce added below is zero until
		// stability regenerates.
		stability = 0;
		ChangeColor();
		productionPoints = new float[4];
		fillRatio = new float[4];
		//Adding existing ownership faction
		faction.revenue += planetId / 10.0f;
		faction.revenue += commerce * Stability;
		faction.history.planetCount++;
		faction.researchGenerated += research;
		faction.history.planetValue += planetValue;
		
		for (int i = 0; i < weapons.Length; ++i)
		{
			weapons[i].ChangeOwner(factionId);
		}
		
		StartCoroutine("IntervalUpdate");
		//To prevent listing not found error
		Game.Manager.FactionUpdate();
		Game.Manager.planetOwnershipUpdate = true;
	}
	
	void ChangeColor()
	{
		Color c = Game.Manager.ColorSelection[faction.colorId];
		c.a = 0.5f;
		for (int i = 0; i < weapons.Length; ++i)
		{
			Transform weaponsRing = weapons[i].transform.parent;
			SpriteRenderer sr = weaponsRing.GetComponent<SpriteRenderer>();
			sr.color = c;
		}
		planetSymbol.color = c;
		c.a = 1;
		stabilityIndicator.color = c;
	}
	
	IEnumerator IntervalUpdate ()
	{
		while (true)
		{
			if (Game.Manager.Pause || Game.Manager.Finish)
			{
				yield return new WaitForSeconds(1.0f);
				continue;
			}
			// Production advances only while the faction's net income is positive.
			if (faction.revenue - faction.expenses - faction.LargeFleetPenalty > 0)
			{
				for (int i = 0; i < 4; ++i)
				{
					// Slots at or above the tech level are locked, so tech level 2 uses slots 0
					// and 1.
					if (i >= faction.techLevel)
					{
						continue;
					}
					int id = faction.productionQueueId[i];
					float productionCost = Game.Manager.data.shipsDB[id].productionCost;
					
					if (factionId == 3)	//Special Treatment for Neutral Force
					{
						// Faction 3 fills only slot 0, at half industry regardless of stability,
						// and pays the base cost.
						if (i == 0)
						{
							productionPoints[i] += industry * 0.5f;
						}
					}
					else
					{
						// Lower slots get dearer as tech rises: at tech level 3, slot 0 costs 3×
						// base, slot 1 costs 2× and slot 2 costs 1×. Each tick adds industry
						// scaled by stability.
						productionCost *= (faction.techLevel - i);
						productionPoints[i] += industry * Stability;
					}
					
					if (productionPoints[i] >= productionCost)
					{
						// A launch from slot i needs revenue above 2·i. Otherwise the points are
						// held at the cost, so the slot waits full without piling up extra.
						if (faction.revenue > 2*i)
						{
							productionPoints[i] -= productionCost;
							LaunchShip(id, i);
							//Additional Role for Neutral Force
							if (factionId == 3)
							{
								//Replace production queue randomly after launch
								faction.productionQueueId[i] = UnityEngine.Random.Range(0, 3);
							}
						}
						else 
						{
							productionPoints[i] = productionCost;
						}
					}
					// While a slot waits for revenue, its ratio stays at 1.
					fillRatio[i] = productionPoints[i] / productionCost;
				}
			}
			
			underAttackTimer--;
			if (underAttackTimer < 0)
			{
				underAttackTimer = 0;
			}
			
			Color c = stabilityIndicator.color;
			c.a = Stability;
			stabilityIndicator.color = c;
			
			// The default regeneration rate, for faction ids other than 0–2.
			float generateStability = 0.3f;
			switch (factionId)
			{
				case 0:	//Unity
					generateStability = 1.3f;
					break;
				case 1:	//Republic
					generateStability = 0.5f;
					break;
				case 2:	//Pirate
					generateStability = 0.7f;
					break;
			}
			
			//Reset commerce to 0 when planet stability is still 0
			faction.revenue -= commerce * Stability;
			// Example: commerce 10, faction 0 and stability 50 → 51.3 gives revenue −5 then +5.13,
			// keeping the commerce × Stability share exact.
			if (underAttackTimer == 0)
			{
				stability += generateStability;
				stability = Mathf.Min(stability, 100);
			}
			faction.revenue += commerce * Stability;
			
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	void LaunchShip (int id, int i)
	{
		// Position, parent and ids are set before Init is sent, because Ship.Init reads shipId and
		// factionId.
		GameObject go = Instantiate(Game.Manager.shipPrefabs[id]);
		Transform t = go.transform;
		t.position = spawnPoint.position;
		t.rotation = spawnPoint.rotation;
		t.parent = Game.Manager.ShipsHolder.transform;
		go.name = Game.Manager.data.shipsDB[id].type;
		Ship s = go.GetComponent<Ship>();
		s.shipId = id;
		s.factionId = factionId;
		// Builds are tallied by production slot index.
		faction.history.builtShipsCount[i]++;
		
		go.SendMessage("Init");
		
		// Turning the pivot 105° after each launch makes successive ships appear at different
		// points around the planet.
		spawnPivot.Rotate(new Vector3(0, 0, 105), Space.Self);
	}
	
	void HitBy (Weapon w)
	{
		if (w == null)
		{
			return;
		}
		
		float dmg;
		//For Continuous Beam
		if (w.Speed == 10000f)
		{
			// A speed of exactly 10000 marks a beam whose Damage is a per-second rate, so it is
			// scaled by frame time.
			dmg = w.Damage * Time.deltaTime;
		}
		else
		{
			dmg = w.Damage;
		}
		Hit(dmg, w.gameObject.layer);
	}
	
	void Hit (float dmg, int layerId)
	{
		// Commerce follows stability, so the damage takes its share of revenue away.
		faction.revenue -= commerce * dmg / 100f;
		stability -= dmg;
		// Capture happens once stability drops below -10. The shooter's layer, 10 + faction id,
		// names the new owner.
		if (stability < -10)
		{
			ChangeOwner(layerId - 10);
		}
		// Hits on the selected faction's planets flag a battle situation on the manager.
		if (factionId == Game.Manager.SelectedFactionIndex && (Game.Manager != null)) 
		{
			Game.Manager.battleSituation = true;
		}
		// With the cap at 3, stability regeneration resumes on the third tick after the last hit.
		underAttackTimer++;
		if (underAttackTimer > 3)
		{
			underAttackTimer = 3;
		}
	}
}
