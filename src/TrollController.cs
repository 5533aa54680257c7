/*
 * While the player-tagged object is within distanceToActivate, this throws prefab copies in random
 * directions at a fixed speed. The timer starts at 2, above the default delay of 1, so the first
 * throw comes on the first frame in range; out of range, the timer pauses rather than resets.
 */
using UnityEngine;

public class TrollController : MonoBehaviour
{
    public GameObject throwableObject;
    GameObject target;
    public float throwDelay = 1f;
    public float speed = 10;
    float throwtime = 2;
    public float distanceToActivate = 20;

    // Start is called before the first frame update
    void Start()
    {
        target = GameObject.FindGameObjectWithTag("player");
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 targetPos = target.transform.position;
        float distance = Vector3.Distance(targetPos, transform.position);
        if (distance < distanceToActivate)
        {
            throwtime += Time.deltaTime;
            if (throwtime > throwDelay)
            {
                throwtime = 0;
                GameObject newObj = Instantiate(throwableObject, this.transform.position, Quaternion.identity);
                Rigidbody2D rig = newObj.GetComponent<Rigidbody2D>();
                Vector2 dir = Random.insideUnitCircle;
                // Normalizing gives every throw the same speed, whatever the length of the sampled
                // point.
                dir.Normalize();
                rig.velocity = dir * speed;
            }
        }

    }
}
