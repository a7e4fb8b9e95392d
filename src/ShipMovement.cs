/*
 * Steers a Ship: targeting decisions run every 0.1 s in Update, while FixedUpdate applies rotation
 * and thrust. The assigned fleet beacon, plus a random offset refreshed every 10 s, takes
 * priority. Otherwise the ship heads for its attack target, and failing that returns to its idle
 * position once timer2 passes 15 s. Throttle drops with heading error and near the target; the
 * ship turns only beyond 30 units and thrusts only forward.
 */
using UnityEngine;

public class ShipMovement : MonoBehaviour
{
	private Rigidbody2D rig;
	private Ship s;
	
	private float angle;
	private float throttle;
	private float distance;
	public float Throttle
	{
		get { return throttle; }
	}
	
	public float delay;
	public float timer, timer2;
	
	Vector3 targetPos = Vector3.zero;
	
	Vector3 direction = Vector3.zero;
	Quaternion heading;
	
	//To prevent fleet overlap
	Vector3 randomPos = Vector3.one;
	
	void Awake ()
	{
		rig = GetComponent<Rigidbody2D>();
		s = GetComponent<Ship>();
		targetPos = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Game.Manager.Pause)
		{
			return;
		}
		
		timer2 += Time.deltaTime;
		
		delay += Time.deltaTime;
		// Limits steering decisions to ten per second.
		if (delay < 0.1f)
		{
			return;
		}
		delay = 0;
		
		// Ship.t is assigned in Ship.Init, so nothing is steered before the ship is initialised.
		if (s.t == null)
		{
			return;
		}
		
		NormalFlight();
		// A size-based throttle above 1 is cut back to 1 here. FixedUpdate thrusts only when
		// throttle is positive.
		throttle = Mathf.Clamp(throttle, -0.1f, 1);
	}
	
	void FixedUpdate ()
	{
		if(Game.Manager.Pause)
		{
			return;
		}
		
		//With GradualRotation applied, the angle may not fully rotated, which leaves the ship never goes forward
		distance = Vector3.Distance(targetPos, s.t.position);
		if(distance > 30)
		{
			direction = targetPos - s.t.position;
			if(direction != Vector3.zero)
			{
				angle = Vector3.Angle(direction, s.t.up);
				heading = Quaternion.LookRotation(Vector3.forward, direction);
				// Slerping by frame time covers only part of the remaining angle each step, easing
				// the ship toward its heading.
				s.t.rotation = Quaternion.Slerp(s.t.rotation, heading, Time.deltaTime);
			}
		}
		
		if(s.AttackTarget != null)
		{
			// While engaged, the ship flies at half throttle at most.
			throttle = Mathf.Min(throttle, 0.5f);
		}
		if (throttle > 0)
		{	
			rig.AddRelativeForce(new Vector2(0, 1) * s.Speed * throttle);
		}
	}
	
	void NormalFlight ()
	{
		if (s.fleetId >= 0)
		{
			if (timer2 > 10)
			{
				// The offset lies within a 350-unit radius, so ships in one fleet spread around
				// the beacon.
				randomPos = Random.insideUnitCircle * 350.0f;
				timer2 = 0;
			}
			targetPos = s.Faction.fleetBeacons[s.fleetId].transform.position + randomPos;
		}
		else
		{	
			if (s.AttackTarget != null)
			{
				targetPos = s.AttackTarget.position;
			}
			else
			{
				// timer2 is reset only in the fleet branch, so once past 15 s an unassigned ship
				// without a target keeps heading to its IdlePos.
				if (timer2 > 15f)
				{
					targetPos = s.IdlePos;
				}
			}
		}
		
		if(targetPos == Vector3.zero)
		{
			return;
		}
		
		// angle and distance come from the last FixedUpdate. For example, 35° off gives 10/36 ≈
		// 0.28. Beyond 200 units and within 5°, the throttle keeps its previous value.
		if (angle > 5)
		{	
			throttle = 10f / (angle + 1f);
			throttle = Mathf.Min(throttle, 1.0f);
		}
		else if (distance <= 200)
		{	
			// Slows in proportion to distance inside 200 units: a size-2 ship at distance 50 gets
			// 50 / 100 = 0.5.
			throttle = distance / (200f / s.Size);
			throttle = Mathf.Min(throttle, s.Size);
		}
	}
}
