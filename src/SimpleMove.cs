using UnityEngine;
using Lean;

public class SimpleMove : MonoBehaviour
{
	/// <summary>
	/// There is no raycast or finger check, so any drag on screen moves this object.
	/// </summary>
	protected virtual void LateUpdate()
	{
		// The code below uses the LeanTouch.MoveObject method instead of simply adding the finger's DeltaScreenPosition to transform.position,
		
		// Because that would cause the GameObject to 'lag' behind by one frame (because the position would be updated *before* the Input events).
		
		// Calling this in LateUpdate is perfect to move the object while also preventing this lag.
		LeanTouch.MoveObject(transform, LeanTouch.DragDelta);
	}
}
