/*
 * A draggable UI handle that places one of the selected faction's fleet beacons. It is visible and
 * draggable only while its id is below the faction's tech level, which is rechecked on the
 * manager's tech-level and player updates. Releasing it activates beacon [id] at the world point
 * under the handle, then fades the handle back to its start. RemoveFleet hides that beacon again
 * unless a fleet locator is held.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Lean;

public class FleetBeaconDropper : MonoBehaviour
{
	public int id;
	
	bool locatorActive = false;

	bool dragging;
	
	public Text fleetLabel;
	
	Image img;
	Transform t;
	Vector3 defaultPos;
	Vector3 screenPoint;
    Vector3 offset;
	
	// Use this for initialization
	void Start ()
	{
		t = transform;
		defaultPos = t.position;
		img = GetComponent<Image>();
		Game.Manager.techLevelUpdate += BeaconDropperUpdate;
		Game.Manager.playerUpdate += BeaconDropperUpdate;
	}
	
	void BeaconDropperUpdate ()
	{
		// Example: tech level 2 enables the droppers with ids 0 and 1, while id 2 turns
		// transparent and ignores drags.
		if(id < Game.Manager.factions[Game.Manager.SelectedFactionIndex].techLevel)
		{
			img.color = new Color(1, 1, 1, 1);
			locatorActive = true;
		}
		else
		{
			img.color = new Color(1, 1, 1, 0);
			locatorActive = false;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!dragging)
		{
			return;
		}
		LeanTouch.MoveObject(t, LeanTouch.ScaledDragDelta, Game.mainCamera);
	}
	
	void OnDestroy ()
	{
		// The handlers are unsubscribed only while the manager still exists, so it holds no
		// delegates to a destroyed dropper.
		if(Game.Manager != null)
		{
			Game.Manager.techLevelUpdate -= BeaconDropperUpdate;
			Game.Manager.playerUpdate -= BeaconDropperUpdate;
		}
		StopAllCoroutines();
	}

	public void StartDrag ()
	{
		if(!locatorActive)
		{
			return;
		}
		dragging = true;
	}
	
	public void EndDrag ()
	{
		if(!locatorActive)
		{
			return;
		}
		dragging = false;
		fleetLabel.text = "-";
		
		// Stopping first keeps two Reset coroutines from overlapping their fades and snap-back
		// when drags end in quick succession.
		StopCoroutine("Reset");
		StartCoroutine("Reset");
		
		// The handle's position is converted as a screen point. Z is zeroed so the beacon sits on
		// the 2D play plane.
		Vector3 touchPos = Game.ingameCamera.ScreenToWorldPoint(transform.position);
		touchPos.z = 0;
		Game.Manager.factions[Game.Manager.SelectedFactionIndex].fleetBeacons[id].gameObject.SetActive(true);
		Game.Manager.factions[Game.Manager.SelectedFactionIndex].fleetBeacons[id].transform.position = touchPos;
	}
	
	public void RemoveFleet ()
	{
		if(Game.Manager.FleetLocatorHeld)
		{
			return;
		}
		
		dragging = false;
		fleetLabel.text = (id + 1).ToString();
		Game.Manager.factions[Game.Manager.SelectedFactionIndex].fleetBeacons[id].gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Fades the handle out over 0.2 s, moves it back to its start while it is invisible, then
	/// fades it in again.
	/// </summary>
	IEnumerator Reset ()
	{
		img.CrossFadeAlpha(0f, 0.2f, true);
		yield return new WaitForSeconds(0.2f);
		
		t.position = defaultPos;
		img.CrossFadeAlpha(1, 0.2f, true);
	}
}
