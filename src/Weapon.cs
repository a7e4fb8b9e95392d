using UnityEngine;

public class Weapon : MonoBehaviour
{

    public GameObject projectilePrefab;
    public int id;
    public bool reset;

    public AudioClip sfx;
    // Enviroment Sounds
    private AudioSource sfxPlayer;

    private CircleCollider2D sensor;
    private Transform t;
    private Transform target;
    private Transform[] projectiles;
    private bool isDying;

    // Weapon Strats
    private int ammoCounter;
    // Base Pow
    private int range;
    private int speed;
    private float hitPoints;
    private float damage;
    private float delay;
    private float duration;
    private float rof;
    // Timers
    private float rofTimer;
    private float cooldown;
    private float cooldownTimer;

    public Transform Target
    {
        get { return target; }
    }
    public float Range
    {
        get { return range; }
    }
    public float Speed
    {
        get { return speed; }
    }
    public float HitPoints
    {
        get { return hitPoints; }
    }
    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }
    public float Duration
    {
        get { return duration; }
    }

    void Start()
    {
        // Fetch Upgrades
        range = Game.Manager.data.weaponsDB[id].range;
        speed = Game.Manager.data.weaponsDB[id].speed;
        hitPoints = Game.Manager.data.weaponsDB[id].hitPoints;
        damage = Game.Manager.data.weaponsDB[id].damage;
        rof = Game.Manager.data.weaponsDB[id].rof;
        duration = Game.Manager.data.weaponsDB[id].duration;
        cooldown = Game.Manager.data.weaponsDB[id].cooldown;
        // Burst weapons wait for the shot's duration plus the cooldown before firing again.
        delay = cooldown + duration;

        // Checkout External Behavior
        ammoCounter = 0;
        isDying = false;
        sfxPlayer = GetComponent<AudioSource>();
        t = transform;

        // Calculate Ammo
        int ammo;
        // Pool size covers the shots in flight across the full range. For example, Range 600,
        // Speed 300 and rof 2 give 4, plus one spare when projectiles have hit points. A rof of 0
        // fires a single reusable projectile.
        if(rof == 0)
            ammo = 1;
        else if(hitPoints > 0)
            ammo = Mathf.CeilToInt(Range / Speed * rof + 1);
        else
            ammo = Mathf.CeilToInt(Range / Speed * rof);

        // Create Ammo
        projectiles = new Transform[ammo];
        for(int i=0; i<ammo; i++)
        {
            projectiles[i] = Instantiate(projectilePrefab).transform;
            projectiles[i].parent = transform;
            projectiles[i].SendMessage("Init");
        }
        // Setup Sensor Radar
        sensor = GetComponent<CircleCollider2D>();
        // Scanning starts small and grows toward range in SensorPing.
        sensor.radius = 24f;

        // Upgrade weapon prefab to be matching parent's Ship Size
        Invoke("UpgradeWeapon", 0.5f);
    }


    /// <summary>
    /// Start reloads base damage before this runs again, so a Reset doesn't stack the size bonus.
    /// </summary>
    void UpgradeWeapon()
    {
        // Get Ship
        Ship shipParent = transform.parent.GetComponent<Ship>();
        float sizeUp = 1 + (shipParent.Size / 10);

        // Upgrade Weapon
        damage *= sizeUp;
    }


    // Update is called once per frame
    void Update()
    {
        // Freezeframe?
        if(Game.Manager.Pause || isDying)
            return;

        // Reset Weapon
        if(reset)
            Reset();

        // What weapon are we?
        Turret();
		
		// Counting Timers
		rofTimer += Time.deltaTime;
        cooldownTimer += Time.deltaTime;
	}

    void Reset()
    {
        // Destroy all projectiles
        for(int i=0; i<projectiles.Length; i++)
            Destroy(projectiles[i].gameObject);

        reset = false;
        // (Re)Start everything
        Start();
    }

    void Turret()
    {
        if(target == null)
        {
            SensorPing();
            return;
        }

        // Already dead?
        if(target.gameObject.layer == gameObject.layer)
        {
            target = null;
            // Inform parent
            t.parent.SendMessage("ClearTarget", SendMessageOptions.DontRequireReceiver);
            return;
        }

        // Distance to target
        float distance = (Vector3.Distance(target.position, t.position)-50);
        if(distance > Range)
        {
            target = null;
            return;
        }
        // Rotatation
        Vector3 direction = target.position - t.position;
        // Weapon id 8 fires without turning to face the target.
        if(id != 8)
            t.rotation = Quaternion.LookRotation(Vector3.forward, direction);

        FireWeapon();
    }

    void FireWeapon()
    {
        // Continuesly Fire? / Burst Fire?
        if(rof > 0)
        {
            // rof is shots per second, so a rof of 2 fires every 0.5 seconds.
            if(rofTimer < 1 / rof)
                return;
        }
        else if(cooldownTimer < delay)
            return;

        // FIRE!
        sfxPlayer.PlayOneShot(sfx);

        // Shoot that fucking bullet
        projectiles[ammoCounter].gameObject.SetActive(true);
        // Last minute detach from Ship
        if(speed < 9999)
            projectiles[ammoCounter].parent = null;

        // Next in line
        ammoCounter++;
        // The pool is reused in order, so the oldest projectile gets reactivated.
        if(ammoCounter >= projectiles.Length)
            ammoCounter = 0;

        // Reset Rate Of Fire
        rofTimer = 0;
        cooldownTimer = 0;
    }

    /// <summary>
    /// Scanning pauses entirely while fps is below 25.
    /// </summary>
    void SensorPing()
    {
		// Darksiders Effect
		if(Game.Manager.fps < 25)
			return;

        // Increase Scanner Radar
        if(sensor.radius >= range)
            sensor.radius = range;
        else
            sensor.radius += Time.deltaTime * 100f;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Sadly it seems Laser are the only entity that detect Triggers
        if(coll.isTrigger)
        {
            // Only Laser may react to triggers
            if(id > 2 || id == 0)
                return;

            // Allow Laser to Hit Missles only :(
            if(coll.gameObject.tag != "M")
                return;
        }

        // Set Target
        target = coll.transform;
        // Shorter Radius than Weapon Range
        sensor.radius = 1;

        // Inform parent
        t.parent.SendMessage("SetAttackTarget", target, SendMessageOptions.DontRequireReceiver);
    }

    void IsDying()
    {
        isDying = true;
    }
}
