using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{
    public Text HealthText;
    public Text ScoreText;
    Health healthScript;
    Score scoreScript;
    GameObject player;
    float TmpTimeScale;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("player");
        if(player != null)
        {
            healthScript = player.GetComponent<Health>();
            scoreScript = player.GetComponent<Score>();
            // The time scale at start; DebugPause saves the scale again each time it pauses.
            TmpTimeScale = Time.timeScale;
        }     
    }

    // Update is called once per frame
    void Update()
    {
        // Without a tagged player the labels are never updated.
        if(player == null)
        {
            return;
        }
        HealthText.text = "Health: " + healthScript.health;
        // Score is shown against a fixed target of 100.
        ScoreText.text = "Repair Gauge " + scoreScript.score + "/100";
    }

    public void StartLevel(string LevelName)
    {
        SceneManager.LoadScene(LevelName);
    }

    public void DebugPause()
    {
        // Toggles between fully paused and the time scale saved when it paused.
        if (Time.timeScale != 0)
        {
            TmpTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = TmpTimeScale;
        }
    }
}
