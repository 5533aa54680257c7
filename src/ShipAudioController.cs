using UnityEngine;

public class ShipAudioController : MonoBehaviour
{
    public static ShipAudioController Instance;
    public AudioSource shipEngineSource;
    public AudioSource boatHitSource;
    public AudioSource charHitSource;
    public AudioClip[] shipHitSfx;
    public AudioClip shipHitCharSfx;
    int lastHitSfxIndex = -1;

    // Start is called before the first frame update
    void Start()
    {
        
        // Set in Start, so callers in another Start may still see null.
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void PlayBoatHitSfx()
    {
        // Only the first three clips in shipHitSfx are used; the array needs at least three
        // entries.
        int myIndex = Random.Range(0, 3); // Get random SFX
        if (myIndex == lastHitSfxIndex) // Prevent repetition
        {
            // Steps to the next index, wrapping 2 to 0, so the same clip never plays twice in a
            // row.
            myIndex = (myIndex + 1) % 3; // Change to different clip
        }

        boatHitSource.PlayOneShot(shipHitSfx[myIndex]);

        lastHitSfxIndex = myIndex; // Record last sound
    }

    public void PlayCharHitSfx()
    {
        charHitSource.PlayOneShot(shipHitCharSfx);
    }
}
