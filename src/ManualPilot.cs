using UnityEngine;

/// <summary>
/// Keyboard steering for one body: A/D turn, W/S thrust along the local up axis.
/// </summary>
public class ManualPilot : MonoBehaviour
{
	public int turnRate = 1;		//angle per frame
	public int speed = 1;   		//forward speed
	int turnDirection; //1 = ccw, -1 = cw
	int throttle;	//-1 = backward, 1 = forward 

	public Rigidbody2D rig;
	
	// Update is called once per frame
	void Update ()
	{
		Turn ();
		Move ();
	}
	
	void Turn ()
	{
		if (Input.GetKey (KeyCode.A))
		{
			turnDirection = 1;
		}
		else if (Input.GetKey (KeyCode.D))
		{
			turnDirection = -1;
		}
		else
		{
			turnDirection = 0;
		}
		
		//rotate the object over time according to speed, axis and direction
		transform.Rotate (Vector3.forward, turnDirection * turnRate);
	}
	
	void Move ()
	{
		if (Input.GetKey (KeyCode.W))
		{
			throttle = 1;
		}
		else if (Input.GetKey (KeyCode.S))
		{
			throttle = -1;
		}
		else
		{
			throttle = 0;
		}
		
		// Force is applied every frame while a key is held.
		rig.AddRelativeForce (new Vector2 (0, 1) * speed * throttle);
	}
}
