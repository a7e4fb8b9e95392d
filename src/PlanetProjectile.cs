/*
 * Flies a pooled shot for the PlanetWeapon on its parent. Init copies that weapon's speed, damage
 * and range and parks the object; each activation then moves it straight along its local up axis.
 * The shot ends when it outlives its duration or touches a non-trigger collider, which receives
 * Hit with the damage. RemoveThis then returns it to the parent, reset and inactive, or destroys
 * it if the parent is gone.
 */
using UnityEngine;
using static Game;

public class PlanetProjectile : MonoBehaviour
{
    int layer;
    int speed;

    float lifetime;
    float damage;
    float duration;
    
    Transform t;
    Transform parent;

    bool initializing = true;

	void Init()
	{
        parent = transform.parent;
        PlanetWeapon w = parent.GetComponent<PlanetWeapon>();

        speed = (int)w.speed;
        damage = w.damage;

        // Range 800 at speed 400 gives a 2 second flight.
        duration = w.range / w.speed;
        t = transform;

        SetLayer(parent);
        RemoveThis();
	}

    void SetLayer(Transform parent)
    {
        layer = parent.gameObject.layer;
        gameObject.layer = layer;
    }

	void Update()
	{
        if (initializing || Manager.Pause)
			return;

		t.Translate(0f, speed * Time.deltaTime, 0f, Space.Self);
        lifetime += Time.deltaTime;

        if (lifetime > duration)
			RemoveThis();
	}

    void RemoveThis()
    {
        lifetime = 0;
        
        if (parent == null)
        {
            Destroy(gameObject);
            return;
        }

        t.parent = parent;
        t.localPosition = Vector3.zero;
        t.localEulerAngles = Vector3.zero;
        initializing = false;
        gameObject.SetActive(false);
    }

	void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.isTrigger)
            return;

		var target = coll.transform.parent;
        
		if (target != null)
        {
			target.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
        }
        
		else
        {
			coll.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
        }

        RemoveThis();
	}
}
