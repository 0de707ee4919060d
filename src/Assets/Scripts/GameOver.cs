/*
 * Shows the end-of-game panel. GameOverStart hides the HUDs, stops gameplay input by clearing
 * startup.isGameStarted, fills in the reason and score, and wires up the back button. BackToMain
 * then hides the panel, reloads the current scene and calls startup.Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class GameOver : MonoBehaviour
{
    private Simulation simulation;
    private Initialize initialize;

    public StartUp startup;
    public Button buttonBack;

    public GameObject debugHUD;
    public GameObject normalHUD;

    public TextMeshProUGUI gameOverText;
    public TextMeshProUGUI gameOverScore;

    string gameOverConditionText;

    void Start()
    {
        simulation = GameObject.Find("GameManager").GetComponent<Simulation>();
        initialize = GameObject.Find("Initialize").GetComponent<Initialize>();
        // Needs startup to be assigned in the inspector; this line only fetches the StartUp on
        // that same object again.
        startup = startup.GetComponent<StartUp>();
    }

    void Update()
    {
        
    }

    public void GameOverStart (int reason, double score)
    {
        gameObject.SetActive(true);

        Cursor.visible = true;
        if (debugHUD != null)
        {
        debugHUD.SetActive(false);
        }
        if (normalHUD != null)
        {
        normalHUD.SetActive(false);
        }

        // Player.Update checks this flag before any input, so clearing it stops look, movement and
        // key handling from the next frame.
        startup.isGameStarted = false;
        

        // Player sends reason 3 on Escape. A code outside 0 to 3 leaves the previous message in
        // place.
        switch (reason)
        {
            case 0:
                gameOverConditionText = "Tiden løb ud!";
                break;
            case 1:
                gameOverConditionText = "Ingen levende træer tilbage!";
                break;
            case 2:
                gameOverConditionText = "Der er ikke flere ildebrande tilbage!";
                break;
            case 3:
                gameOverConditionText = "Du afsluttede spillet";
                break;
            default:
                break;
        }

        gameOverText.text = gameOverConditionText;
        gameOverScore.text = score.ToString();
        buttonBack.onClick.AddListener(BackToMain);


    }



    void BackToMain()
    {
        gameObject.SetActive(false);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        startup.Start();
    }
}
