using UnityEngine;

public class BackgroundScaler : MonoBehaviour
{
	Transform t;

	// Use this for initialization
	void Start () {
		t = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Background scale follows camera zoom, 1 at orthographic size 500, eased toward the
		// target.
		Vector3 scale = Vector3.one * (Game.ingameCamera.orthographicSize / 500f);
		t.localScale = Vector3.Slerp(t.localScale, scale, Time.deltaTime * 10f);
	}
}
