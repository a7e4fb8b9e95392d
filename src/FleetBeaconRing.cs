using UnityEngine;

/// <summary>
/// Pulsing ring that grows and fades in a loop; tweens pause while off screen.
/// </summary>
public class FleetBeaconRing : MonoBehaviour
{
	public float pulseRadius;
	public float duration;
	
	GameObject go;
	
	// Use this for initialization
	void Start () {
		
		go = gameObject;
		LeanTween.scale(go, new Vector3(pulseRadius, pulseRadius, 1), duration).setLoopType(LeanTweenType.easeOutQuad);
		LeanTween.alpha(go, 0, duration).setLoopType(LeanTweenType.easeOutQuad);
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
