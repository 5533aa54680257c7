/*
 * Moves the player ship with a 2D rigidbody, switching its drag between two values to change
 * speed, and fires hook projectiles toward taps. Awake caches the rigidbody before Start sets the
 * starting velocity. Update only records taps; FixedUpdate uses them, advances a shoot cooldown,
 * forces minimum drag and locks the drag toggle inside an x range, and picks a damage sprite from
 * Health. Once health reaches zero, the ship turns kinematic and sinks.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipController : MonoBehaviour
{
    public float dragmax = 1f;
    public float dragmin;
    public float shootDelay = 1f;
    float timeSinceLastShoot = 0;
    bool tapped;
    public GameObject parabolicHook;
    public Camera cam;
    public float speed = 5f;
    public bool parabolicHookActive = true;
    public bool scaleSpeedByDist = true;
    public float parabolicHookSpeed = 10f;
    private Gun gun;
    public float hackstart = -1f;
    public float hackend = -1f;
    Rigidbody2D rig;
    public AudioSource shootSound;

    Score score;
    SpriteRenderer rend;
    Sprite notDamaged;
    public Sprite damegedLittle;
    public Sprite damegedMedium;
    public Sprite damagedBig;
    public Sprite deadsprite;
    Health h;
    public GameObject tapEffectPrefab;

    public bool dead = false;
    float oldDrag;
    bool startedhack = false;
    bool endedhack = false;
    public GameObject toggle;
    Toggle tog;
    public int sailorcount = 0;

    public float timeAlive = 0f;

    // Start is called before the first frame update
    void Start()
    {
        // Awake has already filled rig, since Awake runs before Start.
        rig.bodyType = RigidbodyType2D.Dynamic;
        rig.velocity = new Vector2(speed, 0);
        score = gameObject.GetComponent<Score>();
        rend = gameObject.GetComponent<SpriteRenderer>();
        h = gameObject.GetComponent<Health>();
        notDamaged = rend.sprite;
        tog = toggle.GetComponent<Toggle>();
        gun = gameObject.GetComponentInChildren<Gun>();
    }

    public void CollectSailor(int type)
    {
        score.GainScore(100);
        ++sailorcount;
    }

    void Awake()
    {
        rig = gameObject.GetComponent<Rigidbody2D>();
    }

    public void ToggleDrag(bool pressed)
    {
        // Pressed selects dragmin, so the ship loses speed more slowly; released selects dragmax.
        rig.drag = pressed ? dragmin : dragmax;
    }

    void FixedUpdate()
    {
        timeAlive += Time.fixedDeltaTime;
        if (dead)
        {
            // Sinking ignores physics at one unit per second, and returning here skips the damage
            // sprites and shooting.
            rig.bodyType = RigidbodyType2D.Kinematic;
            this.transform.position += Time.fixedDeltaTime * new Vector3(0, -1);
            return;
        }
        else if (this.transform.position.x > hackstart &&
            this.transform.position.x < hackend)
        {
            // The first step in the range saves the current drag and locks the toggle; later steps
            // only reapply dragmin.
            if (!startedhack)
            {
                startedhack = true;
                oldDrag = rig.drag;
                tog.interactable = false;
            }

            rig.drag = dragmin;
        }
        else if (this.transform.position.x > hackend && startedhack && !endedhack)
        {
            // Runs once, on the first step past hackend after entering the range, and restores the
            // drag saved on entry.
            endedhack = true;
            rig.drag = oldDrag;
            tog.interactable = true;
        }

        // Health 60 fails the under-50 test but passes under-75, giving the little-damage sprite;
        // 80 restores the sprite saved in Start.
        int health = h.SeeHealth();
        if (health <= 0)
        {
            rend.sprite = deadsprite;
            // The next FixedUpdate takes the sinking branch.
            dead = true;
        }
        else if (health < 25)
        {
            rend.sprite = damagedBig;
        }
        else if (health < 50)
        {
            rend.sprite = damegedMedium;
        }
        else if (health < 75)
        {
            rend.sprite = damegedLittle;
        }
        else
        {
            rend.sprite = notDamaged;
        }

        timeSinceLastShoot += Time.fixedDeltaTime;
        // Update holds a tap for this step; Time.fixedDeltaTime above zero keeps input out while paused.
        if (tapped && parabolicHook != null && parabolicHookActive && timeSinceLastShoot > shootDelay && Time.fixedDeltaTime > 0)
        {
            // Aims from the gun to the pointer's world position; with scaleSpeedByDist the
            // unnormalized vector makes farther taps throw faster, e.g. a tap 3 units away gives
            // speed 3 × 10 = 30.
            Vector3 mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 0;
            Vector3 dir = mousePos - gun.transform.position;
            if (!scaleSpeedByDist)
            {
                dir.Normalize();
            }
            if (dir.y > -10000)
            {
                GameObject hookObj = Instantiate(parabolicHook, gun.transform.position, Quaternion.identity);
                Vector2 tapPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Instantiate(tapEffectPrefab, tapPosition, Quaternion.identity);
                Rigidbody2D hookRig = hookObj.GetComponent<Rigidbody2D>();
                hookRig.velocity = dir * parabolicHookSpeed;
                // Subtracting the ship's z rotation turns the world aim angle into one relative to
                // the ship.
                gun.SetOrientation(-transform.eulerAngles.z + Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
                timeSinceLastShoot = 0;
                shootSound.Play();
            }
        }
        // Cleared on every step, so a tap blocked by the cooldown is dropped rather than queued.
        tapped = false;
    }

    void Update()
    {
        // A tap waits for the next physics step, which a frame may lack; none waits while paused.
        tapped |= Input.GetMouseButtonDown(0) && Time.timeScale > 0;
    }
}
