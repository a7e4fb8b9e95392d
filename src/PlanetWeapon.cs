/*
 * Runs a planet turret. Its circle collider grows each frame while there is no target, and a
 * non-trigger collider that enters it becomes the target. The turret turns toward the target and
 * fires once it faces it within 15 degrees and the timer allows. It drops the target once it moves
 * out of range. Projectiles are created in Start, parked as children and used in turn.
 */
using UnityEngine;
using static Game;

public class PlanetWeapon : MonoBehaviour {

    public GameObject projectilePrefab;
    public AudioClip sfx;

    AudioSource sfxPlayer;
    CircleCollider2D sensor;
    float delay; 
    float rofTimer;
    float cooldownTimer;

    Transform t;
    Transform target;
    Transform[] projectiles;
    int ammoCounter;
    
    public float range;
    public float speed;
    public float damage;
    public float duration;
    public float rof;
    public float cooldown;

    public Transform Target { get { return target; } }

    void Start () 
    {
        if (!Manager.ArmedPlanets)
        {
            transform.parent.gameObject.SetActive(false);
            return;
        }

        // The wait between shots that is used when rof is zero.
        delay = cooldown + duration;
        ammoCounter = 0;
        t = transform;
        int amount;

        if (rof == 0)
        {
            amount = 1;
        }

        else
        {
            // Enough shots to cover one flight time of range/speed seconds at rof shots per
            // second: range 900, speed 300 and rof 2 give 6.
            amount = Mathf.CeilToInt(range / speed * rof);
        }

        projectiles = new Transform[amount];

        for (int i = 0; i < amount; i++) 
        {
            projectiles[i] = Instantiate(projectilePrefab).transform;
            // Parenting comes first because each projectile's Init reads the PlanetWeapon from its
            // parent.
            projectiles[i].parent = transform;
            projectiles[i].SendMessage("Init");
        }
        
        sensor = GetComponent<CircleCollider2D>();
        sensor.radius = 24f;
        sfxPlayer = GetComponent<AudioSource>();
    }

    void Update () 
    {
        if (Manager.Pause || !Manager.ArmedPlanets)
            return;

        Turret();
        rofTimer += Time.deltaTime;
        cooldownTimer += Time.deltaTime;
    }

    public void ChangeOwner(int id) 
    {
        // The layer is the owner id plus 10, and the projectiles take the same layer.
        gameObject.layer = id + 10;

        if (projectiles != null)
        {
            for (int i = 0; i < projectiles.Length; i++)
            {
                projectiles[i].gameObject.layer = id + 10;
            }
        }

        target = null;
    }

    void Turret()
    {
        if (target == null)
        {
            SensorPing();
            return;
        }

        // With the 50 unit margin, a target is kept until it is more than range plus 50 away.
        var dist = Vector3.Distance(target.position, t.position) - 50f;

        if (dist > range)
        {
            target = null;
            return;
        }

        Vector3 direction = target.position - t.position;

        Quaternion lookRotation = Quaternion.LookRotation(Vector3.forward, direction);

        t.rotation = Quaternion.Slerp(t.rotation, lookRotation, Time.deltaTime * 2f);

        if (Vector3.Angle(t.up, direction) < 15f)
        {
            FireWeapon();
        }
    }

    void FireWeapon()
    {
        if (rof > 0)
        {
            // With rof 2, shots are at least 0.5 seconds apart.
            if (rofTimer < 1f / rof)
                return;
        }

        else
        {
            if (cooldownTimer < delay)
                return;
        }

        sfxPlayer.PlayOneShot(sfx);
        // Detached so the shot flies on from the turret's current pose without following it.
        projectiles[ammoCounter].parent = null;
        projectiles[ammoCounter].gameObject.SetActive(true);
        ammoCounter++;

        if (ammoCounter >= projectiles.Length)
            ammoCounter = 0;

        rofTimer = 0f;
        cooldownTimer = 0f;
    }

    void SensorPing()
    {
        if (sensor.radius >= range)
        {
            sensor.radius = range;
        }

        else
        {
            sensor.radius += 100f * Time.deltaTime;
        }
    }

	void OnTriggerEnter2D(Collider2D coll) 
	{
        if (coll.isTrigger)
            return;

        target = coll.transform;
        // Shrinking the sensor means the sweep starts small again once this target is dropped.
        sensor.radius = 1f;
	}

}
