/*
 * A pooled shot that takes speed, damage and range from the Weapon on its parent and flies along
 * its local up axis while the game is unpaused. When it hits something or its flight time runs
 * out, it tells what it struck and returns, inactive, under its weapon, or destroys itself if that
 * parent is gone.
 */
using UnityEngine;

public class Projectile : Ammo
{

    int layer;
    int speed;
    Transform t;
    bool initializing = true;

    void Init()
    {
        parent = transform.parent;
        w = parent.GetComponent<Weapon>();
        // Truncated to int, so a weapon Speed of 7.9 moves 7 units per second, while duration
        // still divides by 7.9.
        speed = (int)w.Speed;
        damage = w.Damage;

        // duration is equal to range over speed
        duration = w.Range / w.Speed;

        t = transform;

        layer = parent.gameObject.layer;
        gameObject.layer = layer;

        RemoveThis();
    }

    void Update()
    {
        // initializing starts true and is cleared only in RemoveThis, so a shot stays still until
        // it has once been returned to its weapon.
        if (initializing || Game.Manager.Pause)
            return;

        t.Translate(0f, speed * Time.deltaTime, 0f, Space.Self);        
        lifetime += Time.deltaTime;
        if (lifetime > duration)
            RemoveThis();
    }

    void RemoveThis()
    {
        lifetime = 0f;

        if(parent == null)
        {
            Destroy(gameObject);
            return;
        }

        // Zeroing local position and rotation puts the shot back at its weapon's origin, pointing
        // the weapon's way, for its next launch.
        t.parent = parent;
        t.localPosition = Vector3.zero;
        t.localEulerAngles = Vector3.zero;

        initializing = false;

        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Only non-trigger colliders count as hits.
        if (coll.isTrigger) return;
        
        if (coll.tag == "Planet")
        {
            coll.SendMessage("HitBy", w, SendMessageOptions.DontRequireReceiver);
            RemoveThis();
            return;
        }

        // When the struck collider has a parent, the message goes to that parent; HitBy passes the
        // whole weapon, and Hit is used only when no weapon is known.
        Transform parent = coll.transform.parent;
        if(parent != null)
        {
            if (w != null)
                parent.SendMessage("HitBy", w, SendMessageOptions.DontRequireReceiver);
            else
                parent.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            if(w != null)
                coll.SendMessage("HitBy", w, SendMessageOptions.DontRequireReceiver);
            else
                coll.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
        }
        RemoveThis();
    }
}
