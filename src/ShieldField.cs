/*
 * A visual shield bubble under a Ship. The ship sends Init, which caches the parent Ship and
 * starts a once-a-second resize to the ship's shield ratio. Trigger contacts from other objects
 * flash the bubble turned toward the contact point. isTweening blocks overlapping flashes until
 * the ping-pong tween's completion callback clears it.
 */
using UnityEngine;
using System.Collections;

public class ShieldField : MonoBehaviour
{
	Ship s;
	Transform t;
	Vector3 defaultScale;
	bool isTweening = false;

	void Init ()
	{
		s = transform.parent.GetComponent<Ship>();
		t = transform;
		defaultScale = t.localScale;
		
		StartCoroutine("IntervalUpdate");
	}
	
	void OnTriggerEnter2D (Collider2D coll)
	{
		if(isTweening)
		{
			return;
		}
		
		if(!coll.isTrigger)
		{
			return;
		}
		
		//Layer determination
		if(coll.gameObject.layer == gameObject.layer || coll.gameObject.layer == 9)
		{
			return;
		}
		
		//List of approved objects
		if(coll.tag == "Weapon")
		{
			return;
		}
		
		Vector3 hitPos = coll.transform.position;
		AnimateShield(hitPos);
	}
	
	public void AnimateShield(Vector3 hitPos)
	{
		if(isTweening)
		{
			return;
		}
		
		Vector3 angleOfAttack = hitPos - t.position;
		// LookRotation with forward as the view axis points the shield's up vector at the hit.
		t.rotation = Quaternion.LookRotation(Vector3.forward, angleOfAttack);
		isTweening = true;
		// Alpha rises to 1 in 0.02 s and ping-pongs back once before Reset runs.
		LeanTween.alpha(gameObject, 1, 0.02f).setLoopPingPong(1).setOnComplete(Reset);
	}
	
	void Reset()
	{
		isTweening = false;
	}
	
	IEnumerator IntervalUpdate ()
	{
		while(true)
		{
			// Clamped so the bubble grows at most to its default scale and shrinks to nothing when
			// the shield is empty.
			float ratio = Mathf.Clamp(s.ShieldRatio, 0, 1);
			t.localScale = defaultScale * ratio;
			yield return new WaitForSeconds(1.0f);
		}
	}
}
