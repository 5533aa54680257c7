/*
 * Once the player-tagged object comes within five units horizontally, the serpent switches to its
 * seen state, sets the animator's SeesPlayer bool from it each frame, and destroys itself twelve
 * seconds after the first sighting.
 */
using UnityEngine;

public class SerpentController : MonoBehaviour
{
    Animator an;
    GameObject ship;
    bool seesShip = false;
    int id;
    float lifetime = 0f;

    // Start is called before the first frame update
    void Start()

    {
        an = gameObject.GetComponent<Animator>();
        ship = GameObject.FindGameObjectWithTag("player");
        id = Animator.StringToHash("SeesPlayer");
    }

    // Update is called once per frame
    void Update()
    {
        if (Mathf.Abs(transform.position.x - ship.transform.position.x) < 5)
        {
            // Nothing sets this back to false, so leaving range stops neither the animation nor
            // the countdown.
            seesShip = true;
        }
        an.SetBool(id, seesShip);
        if (seesShip)
        {
            lifetime += Time.deltaTime;
            if (lifetime > 12)
            {
                Destroy(gameObject);
            }
        }
    }
}
