using UnityEngine;

public class Swing : MonoBehaviour
{
    public float speed;
    public float halfRangeDegrees;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Time.time drives the swing, so angle stays in plus or minus halfRangeDegrees,
        // oscillating with angular speed speed radians per second.
        float rotation = halfRangeDegrees * Mathf.Sin(speed * Time.time);
        Vector3 eulerRotation = this.transform.eulerAngles;
        eulerRotation.z = rotation;
        this.transform.eulerAngles = eulerRotation;
    }
}
