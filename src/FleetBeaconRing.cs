/*
 * Pulses a ring: it scales to pulseRadius while fading alpha to zero over duration, repeating in
 * clamp loops. The tweens pause while the ring is off-screen and resume when it becomes visible.
 */
using UnityEngine;

public class FleetBeaconRing : MonoBehaviour
{
	public float pulseRadius;
	public float duration;
	
	GameObject go;
	
	// Use this for initialization
	void Start () {
		
		go = gameObject;
		LeanTween.scale(go, new Vector3(pulseRadius, pulseRadius, 1), duration).setEase(LeanTweenType.easeOutQuad).setLoopType(LeanTweenType.clamp);
		LeanTween.alpha(go, 0, duration).setEase(LeanTweenType.easeOutQuad).setLoopType(LeanTweenType.clamp);
	}
	
	void OnBecameVisible ()
	{
		LeanTween.resume(go);
	}
	
	void OnBecameInvisible ()
	{
		LeanTween.pause(go);
	}
}
