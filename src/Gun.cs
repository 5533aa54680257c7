/*
 * Sets its object's z rotation to an angle, keeping x and y.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    public void SetOrientation(float degrees)
    {
        Vector3 eulerRotation = transform.eulerAngles;
        eulerRotation.z = degrees;
        transform.eulerAngles = eulerRotation;
    }
}
