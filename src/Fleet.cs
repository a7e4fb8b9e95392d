/*
 * Plain data holder with a position, a points value and an active flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fleet {
	public Vector3 position;
	public float points;
	public bool active;
	public Fleet() {
		
	}
}
