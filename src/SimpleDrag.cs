using UnityEngine;
using Lean;

public class SimpleDrag : MonoBehaviour
{
    /// <summary>
    /// -5 is ~(1 &lt;&lt; 2): every layer bit set except layer 2.
    /// </summary>
    public LayerMask LayerMask = -5; // Everything but the 'Ignore Raycast' layer

    private LeanFinger draggingFinger;

    /// <summary>
    /// The events are static, so they must be unhooked in OnDisable.
    /// </summary>
    protected virtual void OnEnable()
    {
        // Hook into the OnFingerDown and OnFingerUp events
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerUp += OnFingerUp;
    }

    protected virtual void OnDisable()
    {
        // Unhook from the OnFingerDown and OnFingerUp events
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerUp -= OnFingerUp;
    }

    protected virtual void LateUpdate()
    {
        // The code below uses the LeanTouch.MoveObject method instead of simply adding the finger's DeltaScreenPosition to transform.position,

        // Because that would cause the GameObject to 'lag' behind by one frame (because the position would be updated *before* the Input events).

        // Calling this in LateUpdate is perfect to move the object while also preventing this lag.
        if (draggingFinger != null)
        {
          LeanTouch.MoveObject(transform, draggingFinger.DeltaScreenPosition);
        }
    }

    public void OnFingerDown(LeanFinger finger)
    {
        // Raycast information
        Ray ray = finger.GetRay();
        RaycastHit hit;

        // Was this finger pressed down on the collider?
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, LayerMask) == true && hit.collider.gameObject == gameObject)
        {
            // Record the finger so we can move the object in LateUpdate
            draggingFinger = finger;
        }
    }

    public void OnFingerUp(LeanFinger finger)
    {
        // Only the finger that started the drag can end it.
        if (finger == draggingFinger)
        {
            draggingFinger = null;
        }
    }
}
