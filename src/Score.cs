/*
 * Keeps a running point total that starts at zero and grows by each gain.
 */
using UnityEngine;

public class Score : MonoBehaviour
{
    public int score = 0;

    public void GainScore(int points)
    {
        score += points;
    }
}
