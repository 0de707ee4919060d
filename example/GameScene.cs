/*
 * Build makes every object of the scene and sets the fields the scripts would get from the
 * inspector. Each object comes from Add, which names a new GameObject, parents it and attaches one
 * component, so later lookups by name with GameObject.Find land on it. StartUp, Simulation, Player
 * and Initialize are joined through the same StartUp, GameOver and HUD objects, so they share one
 * menu, one end panel and one pair of HUDs.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The game's scene, built in code as the editor would load it: the objects that the scripts look up and the inspector values they read.
public static class GameScene
{
    /// <summary>
    /// Program registers Build under this name with SceneManager.AddScene and loads the scene by
    /// the same name, so both uses have to match.
    /// </summary>
    public const string Name = "FireFighter";

    /// <summary>
    /// Runs each time SceneManager loads this scene, after the old objects are dropped, so every
    /// call makes a fresh set; mapPath is the one Program.Open was given.
    /// </summary>
    public static void Build(string mapPath)
    {
        // Empty holders with no component. Only the player's two ray texts are parented under
        // debugHUD, so while it is inactive those texts are left out of GameObject.Find and
        // FindObjectsOfType.
        GameObject debugHUD = new GameObject("debugHUD");
        GameObject normalHUD = new GameObject("normalHUD");

        StartUp startUp = Add<StartUp>("GameMenu", null);
        Transform menu = startUp.transform;
        startUp.debugHUD = debugHUD;
        startUp.normalHUD = normalHUD;
        startUp.gameDuration = 180;
        startUp.btnStartGame = Add<Button>("btnStartGame", menu);
        startUp.btnStartGameDebug = Add<Button>("btnStartGameDebug", menu);
        startUp.btnQuitGame = Add<Button>("btnQuitGame", menu);
        startUp.numberOfFiresVar = Add<TextMeshProUGUI>("numberOfFiresVar", menu);
        startUp.simulationSpeedVar = Add<TextMeshProUGUI>("simulationSpeedVar", menu);
        // The starting value is set before the listener below is added, so it does not reach
        // UpdateNumberOfFires; AddSlider writes it to the text instead.
        Slider numberOfFires = AddSlider("sldNumberOfFires", menu, 1, 20, 3, startUp.numberOfFiresVar);
        numberOfFires.onValueChanged.AddListener(value => startUp.UpdateNumberOfFires(numberOfFires));
        Slider simulationSpeed = AddSlider("sldSimulationSpeed", menu, 1, 10, 1, startUp.simulationSpeedVar);
        simulationSpeed.onValueChanged.AddListener(value => startUp.UpdateSimulationSpeed(simulationSpeed));

        GameOver gameOver = Add<GameOver>("GameOver", null);
        // Made inactive, so it and the texts and button under it are skipped by GameObject.Find,
        // FindObjectsOfType and the frame's Update calls until it is activated.
        gameOver.gameObject.SetActive(false);
        gameOver.startup = startUp;
        gameOver.debugHUD = debugHUD;
        gameOver.normalHUD = normalHUD;
        gameOver.gameOverText = Add<TextMeshProUGUI>("gameOverText", gameOver.transform);
        gameOver.gameOverScore = Add<TextMeshProUGUI>("gameOverScore", gameOver.transform);
        gameOver.buttonBack = Add<Button>("buttonBack", gameOver.transform);

        Simulation simulation = Add<Simulation>("GameManager", null);
        simulation.runIterations = 1000;
        simulation.calorieBurnRate = 500;
        simulation.fireTreshold = 1f;
        simulation.fireNeighborModifier = 0.1f;
        simulation.gameOver = gameOver;
        simulation.txtTimeVar = Add<TextMeshProUGUI>("txtTimeVar", null);
        simulation.txtTreeLeftVar = Add<TextMeshProUGUI>("txtTreeLeftVar", null);
        simulation.txtCaloriesLeftVar = Add<TextMeshProUGUI>("txtCaloriesLeftVar", null);

        Player player = Add<Player>("Player", null);
        player.gameObject.AddComponent<CharacterController>();
        player.gameOver = gameOver;
        player.txtWaterVar = Add<TextMeshProUGUI>("txtWaterVar", null);
        player.txtOverviewMode = Add<TextMeshProUGUI>("txtOverviewMode", null);
        player.txtRayTempVar = Add<TextMeshProUGUI>("txtRayTempVar", debugHUD.transform);
        player.txtRayGridVar = Add<TextMeshProUGUI>("txtRayGridVar", debugHUD.transform);

        Add<FollowPlayer>("Main Camera", null);

        // The box runs from (0, -1.5, 0) to (40, -0.5, 40), which is the centre minus half the
        // size to the centre plus half, with the object left at the origin.
        Collider ground = Add<Collider>("Terrain", null);
        ground.center = new Vector3(20f, -1f, 20f);
        ground.size = new Vector3(40f, 1f, 40f);
        ground.gameObject.AddComponent<Terrain>().terrainData = new TerrainData(ground.size, 128, 3);

        // the prefabs: blank placeholders, under an inactive holder as they stand outside the scene in Unity
        GameObject prefabs = new GameObject("Prefabs");
        // An inactive holder keeps its placeholders out of lookups, raycasts and frames; copies
        // made from them with Object.Instantiate are new root objects and so are active.
        prefabs.SetActive(false);
        Initialize initialize = Add<Initialize>("Initialize", null);
        initialize.startUp = startUp;
        initialize.mapPath = mapPath;
        initialize.mapObjects = new List<int>();
        initialize.possibleSpawnPointID = new List<int>();
        initialize.cube = Placeholder("Cube", prefabs.transform, 1f, false);
        initialize.tree = Placeholder("Tree", prefabs.transform, 3f, true);
        initialize.grass = Placeholder("Grass", prefabs.transform, 3f, true);
    }

    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// minValue and maxValue are set before value because the setter clamps to them. A new slider
    /// has both at 0, so setting 3 first would leave it at 0; in this order, 3 stays 3 within the 1
    /// to 20 range.
    /// </summary>
    static Slider AddSlider(string name, Transform parent, float minValue, float maxValue, float value, TextMeshProUGUI shown)
    {
        Slider slider = Add<Slider>(name, parent);
        slider.minValue = minValue;
        slider.maxValue = maxValue;
        slider.value = value;
        shown.text = value.ToString();
        return slider;
    }

    // a tile of the grid: a box one cell wide, tall enough for the player's ray; tree and grass hold the fire
    static GameObject Placeholder(string name, Transform parent, float height, bool burns)
    {
        // The box is centred on the object, so a tile 3 high spans y from -1.5 to 1.5 around its
        // position.
        Collider collider = Add<Collider>(name, parent);
        collider.size = new Vector3(1f, height, 1f);
        collider.gameObject.AddComponent<Renderer>();
        if (burns)
        {
            collider.gameObject.AddComponent<ParticleSystem>();
        }
        return collider.gameObject;
    }
}
