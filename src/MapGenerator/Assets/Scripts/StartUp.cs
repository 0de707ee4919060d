/*
 * Runs the start menu. Start hides both HUDs and wires the three buttons. Either start method
 * hides the menu, shows its HUD, fills the public settings that Simulation reads (isGameStarted,
 * simulationSpeed) and then calls Initialize.StartInit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartUp : MonoBehaviour
{

    private Initialize initialize;
    private Simulation simulation;

    public float fbSpeed;
    public float lrSpeed;

    public GameObject debugHUD;
    public GameObject normalHUD;

    public Button btnStartGame;
    public Button btnQuitGame;
    public Button btnStartGameDebug;


    public bool isGameStarted;
    public int gameMode;
    public int water;
    public int gameDuration;
    public int simulationSpeed;
    public int numberOfFires;

    Slider sldSimulationSpeed;
    Slider sldNumberOfFires;

    public TextMeshProUGUI simulationSpeedVar;
    public TextMeshProUGUI numberOfFiresVar;

    public void Start()
    {
        // Both HUDs start hidden, and the chosen start method later shows one of them.
        if (debugHUD != null)
        {
            debugHUD.SetActive(false);
        }
           
        if (normalHUD != null)
        {
            normalHUD.SetActive(false);
        }

        this.gameObject.SetActive(true);

        initialize = GameObject.Find("Initialize").GetComponent<Initialize>();

        // transform.Find searches only direct children, so the sliders must be immediate children
        // with exactly these names.
        sldNumberOfFires = transform.Find("sldNumberOfFires").GetComponent<Slider>();
        sldSimulationSpeed = transform.Find("sldSimulationSpeed").GetComponent<Slider>();

        btnStartGame.onClick.AddListener(StartGame);
        btnQuitGame.onClick.AddListener(QuitGame);
        btnStartGameDebug.onClick.AddListener(StartGameDebug);
    }

    public void StartGame()
    {
        this.gameObject.SetActive(false);

        normalHUD.SetActive(true);

        // Simulation.Update refreshes the HUD only once this flag is set.
        isGameStarted = true;
        gameMode = 1;
        water = 1000;
        fbSpeed = 200f;
        lrSpeed = 100f;

        // The cast truncates the slider value, for example 2.7 becomes 2. Simulation.Simulate
        // waits this many seconds between steps.
        simulationSpeed = (int)sldSimulationSpeed.value;
        numberOfFires = (int)sldNumberOfFires.value;

        initialize.StartInit();
    }

    public void StartGameDebug()
    {
        this.gameObject.SetActive(false);

        debugHUD.SetActive(true);

        isGameStarted = true;
        // Debug mode has gameMode 0, against 1 for a normal game, and both speeds are fifteen
        // times higher: 3000/200 and 1500/100.
        gameMode = 0;
        water = 1000;
        fbSpeed = 3000f;
        lrSpeed = 1500f;
        simulationSpeed = (int)sldSimulationSpeed.value;
        numberOfFires = (int)sldNumberOfFires.value;

        initialize.StartInit();
    }

    // wird in der UI an einen Slider gebunden, um die Einstellungen anzuzeigen
    public void UpdateSimulationSpeed(Slider slider)
    {
        simulationSpeedVar.text = slider.value.ToString();
    }

    public void UpdateNumberOfFires(Slider slider)
    {
        numberOfFiresVar.text = slider.value.ToString();
    }

    public void QuitGame()
    {
        // Spiel beenden
        Application.Quit();
    }
}
