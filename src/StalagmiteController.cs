/*
 * Drops a stalagmite when the player ship comes close horizontally or something on layer 11 enters
 * its trigger, and plays a break animation before removing it. Awake maps the sprite name to a
 * break code that Die passes to the animator's BreakCode integer. Die makes the body static, waits
 * nine seconds for the animation, then destroys the object; without an animator it destroys at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StalagmiteController : MonoBehaviour
{
    Rigidbody2D ourRig;
    public bool fallsWhenPlayerApproaches = false;
    public bool falling = false;
    GameObject playerShip;
    public float PlayerCloseThreshold = 2;
    public bool destroyable = false;
    Animator an;
    int id = 1;
    int breakCodeId;
    public Sprite[] defaults;

    void Awake()
    {
        ourRig = GetComponent<Rigidbody2D>();
        an = gameObject.GetComponent<Animator>();
        //find out which sprite to use
        string img = GetComponent<SpriteRenderer>().sprite.name;
        breakCodeId = Animator.StringToHash("BreakCode");
        // An unrecognized sprite name keeps the default code of 1, the same as Stalagmite04.
        if (img == "Stalagmite01")
        {
            id = 2;
        }
        else if (img == "Stalagmite02")
        {
            id = 3;
        }
        else if (img == "Stalagmite03")
        {
            id = 4;
        }
        else if (img == "Stalagmite04")
        {
            id = 1;
        }
        else if (img == "Stalagmite05")
        {
            id = 5;
        }
        else
        {
            Debug.Log("You are using on outdated stalagmite sprite, please switch the sprite");
        }   
    }

    // Start is called before the first frame update
    void Start()
    {
        GameObject[] tmp = GameObject.FindGameObjectsWithTag("player");
        if (tmp.Length == 0)
        {
            Debug.Log("Couldn't Find Player");
        }
        else
        {
            // Only the first player-tagged object is tracked; if none exists, playerShip stays
            // null.
            playerShip = tmp[0];
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The falling flag makes this check fire once; it is the same drop that a layer 11 hit
        // triggers.
        if (!falling && fallsWhenPlayerApproaches)
        {
            if (Mathf.Abs(transform.position.x - playerShip.transform.position.x) < PlayerCloseThreshold)
            {
                ourRig.bodyType = RigidbodyType2D.Dynamic;
                falling = true;
                // The Vector3 converts to a Vector2, giving a straight downward speed of 10 units
                // per second.
                ourRig.velocity = new Vector3(0, -10, 0);
            }
        }
    }

    IEnumerator Die()
    {
        if (an != null)
        {
            an.SetInteger(breakCodeId, id);
            ourRig.bodyType = RigidbodyType2D.Static;
            yield return new WaitForSeconds(9);
        }
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {

        // Layer 11 hits make it fall; destroyable ones also start breaking, and the Static Die sets
        // after the Dynamic here holds them in place.
        if (collision.gameObject.layer == 11)
        {
            ourRig.bodyType = RigidbodyType2D.Dynamic;
            falling = true;
            ourRig.velocity = new Vector3(0, -10, 0);

            if (destroyable)
            {
                StartCoroutine(Die());
            }
        }

        // Contact with any object that has a Health component starts breaking, whether or not
        // destroyable is set.
        Health target = collision.gameObject.GetComponent<Health>();
        if (target != null)
        {
            StartCoroutine(Die());
        }
    }
}
