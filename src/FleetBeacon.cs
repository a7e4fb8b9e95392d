/*
 * A fleet rally marker that is a child of a Faction. Enabling it adds one to the faction's fleet
 * count and zeroes its strength. Disabling it removes one and unassigns that faction's ships whose
 * fleetId matches. It scales with camera zoom, never below twice its original size.
 */
using UnityEngine;

public class FleetBeacon : MonoBehaviour
{
	public int id;
	public int strength;

	float scale;
	Vector3 defaultScale;
	
	Transform t;
	Faction faction;
	
	void Awake ()
	{
		t = transform;
		defaultScale = t.localScale;
		Transform parent = transform.parent;
		faction = parent.GetComponent<Faction>();
		strength = 0;
	}
	
	// Update is called once per frame
	void Update () {
		scale = Game.ingameCamera.orthographicSize / 1000f;
		scale = Mathf.Max(2f, scale);
		t.localScale = defaultScale * scale;
	}
	
	void OnEnable ()
	{
		faction.fleetsCount++;
		strength = 0;
	}
	
	void OnDisable ()
	{
		faction.fleetsCount--;
		foreach(Ship s in faction.ships)
		{
			if(s.fleetId == id)
			{
				s.fleetId = -1;
			}
		}
	}
}
