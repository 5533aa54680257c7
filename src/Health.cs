/*
 * Holds a health value, starting at 100, and reads it back.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
    public int health = 100;

    public int SeeHealth()
    {
        return health;
    }
}
