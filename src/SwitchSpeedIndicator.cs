using UnityEngine;
using UnityEngine.UI;

public class SwitchSpeedIndicator : MonoBehaviour
{
    public Toggle toggleRef;
    public GameObject indicator;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SwitchIndicator()
    {
        // Turns by 180 either way, so the indicator flips each time the toggle changes regardless
        // of its state.
        if (toggleRef.isOn)
        {
            indicator.transform.Rotate(new Vector3(0, 0, 180));
        }
        else
        {
            indicator.transform.Rotate(new Vector3(0, 0, -180));
        }
    }
}
