/*
 * Flies a pooled missile or torpedo that belongs to a launcher with a Weapon component. Init reads
 * that weapon's stats and parks the object under it, inactive. Once activated, Update steers it
 * toward the weapon's Target until its flight time runs out, it hits a non-trigger collider or its
 * hull is shot down. Every ending goes through RemoveThis, which spawns an explosion and, 0.6
 * seconds later, has Reload return the object to its parent, reset and inactive. An object whose
 * parent is gone is destroyed instead.
 */
using UnityEngine;

public class Missile : Ammo
{
    public bool isTorpedo;
    public GameObject explosion;

    /// <summary>
    /// Stays true until the first Reload, so during setup Update ignores the object and RemoveThis
    /// skips the explosion.
    /// </summary>
    bool initializing = true;
    bool isDying;

    float acceleration;
    float hull;
    int layer;
    int speed;
    BoxCollider2D boxColl;
	Transform t;

    public Transform Parent { get { return parent; } }
    
    void Init()
    {
        parent = transform.parent;
        w = parent.GetComponent<Weapon>();
        speed = (int)w.Speed;

        hull = w.HitPoints;
        hull *= 0.5f;

        damage = w.Damage;
        // Twice the time needed to cover Range at Speed: Range 1000 and Speed 200 give 10 seconds.
        duration = w.Range / w.Speed * 2f;

        t = transform;
        boxColl = GetComponent<BoxCollider2D>();

        layer = parent.gameObject.layer;
        gameObject.layer = layer;

        RemoveThis();
    }

    void Update()
	{
        if (initializing || Game.Manager.Pause || isDying)
            return;

        if (isTorpedo)
            TorpedoTracking();

        else
            MissileTracking();

        lifetime += Time.deltaTime;

        if (lifetime > duration)
            RemoveThis();
	}

    void RemoveThis() 
    {
        if (isDying)
            return;

        isDying = true;
        // Reset so the next launch speeds up again from rest.
        acceleration = 0f;
        boxColl.enabled = false;

        if (!initializing)
        {
            Instantiate(explosion, t.position, t.rotation);

            if (parent == null)
            {
                Destroy(gameObject);
            }

            else
            {
                // The collider is already off and isDying blocks Update, so the object stays where
                // it is until Reload parks it.
                Invoke("Reload", 0.6f);
            }
        }
        
        else
        {
            Reload();
        }
    }

    void Reload()
    {
        if (parent == null)
        {
            Destroy(gameObject);
            return;
        }

        t.parent = parent;
        t.localPosition = Vector3.zero;
        t.localEulerAngles = Vector3.zero;
        hull = w.HitPoints;
        lifetime = 0f;
        initializing = false;
        boxColl.enabled = true;
        // Cleared here so that a later launch can be ended again by RemoveThis.
        isDying = false;
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.isTrigger)
            return;

        if (coll.tag == "Planet")
        {
            coll.SendMessage("HitBy", w, SendMessageOptions.DontRequireReceiver);
            RemoveThis();
        }

        else
        {
            // Ship colliders are children of the ship object, which receives the hit; a collider
            // with no parent, such as a missile in flight, receives it itself.
            Transform target = coll.transform.parent != null ? coll.transform.parent : coll.transform;
            if (w != null)
            {
                target.SendMessage("HitBy", w, SendMessageOptions.DontRequireReceiver);
            }

            else
            {
                target.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
            }
            
            RemoveThis();
        }
    }

    void HitBy(Weapon w) 
    {
        var dmg = 0f;
        // A weapon whose Speed is exactly 10000 has its Damage scaled by the frame time, so Damage
        // 50 at 0.02 seconds deals 1 per frame.
        if (w.Speed == 10000) {
            dmg = w.Damage * Time.deltaTime;
        } else {
            dmg = w.Damage;
        }
        Hit(dmg);
    }

    void Hit(float dmg) 
    {
        hull -= dmg;

        if (hull <= 0f)
            RemoveThis();
    }

    void MissileTracking()
    {
        // Speed eases toward its top value by a deltaTime share each frame: going from 0 toward
        // 200 at 0.02 seconds, it reaches 4 after one frame.
        acceleration = Mathf.Lerp(acceleration, speed, Time.deltaTime);
		t.Translate(0f, acceleration * Time.deltaTime, 0f, Space.Self);

        if (w.Target != null)
        {
            var direction = w.Target.position - t.position;
            Quaternion lookRotation = Quaternion.LookRotation(Vector3.forward, direction);
            t.rotation = Quaternion.Slerp(t.rotation, lookRotation, Time.deltaTime);
        }
	}

    void TorpedoTracking()
    {
        // Works as MissileTracking does, but speeds up at half the rate and turns at a quarter of
        // the rate.
        acceleration = Mathf.Lerp(acceleration, speed, Time.deltaTime * 0.5f);
        t.Translate(0f, acceleration * Time.deltaTime, 0f, Space.Self);

        if (w.Target != null)
        {
            var direction = w.Target.position - t.position;
            Quaternion lookRotation = Quaternion.LookRotation(Vector3.forward, direction);
            t.rotation = Quaternion.Slerp(t.rotation, lookRotation, Time.deltaTime * 0.25f);
        }
    }
}
