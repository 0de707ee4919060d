using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System;

/// <summary>
/// Runs the fire spread on the grid built by Initialize, one step every simulationSpeed seconds,
/// keeps the HUD totals current, and ends the game when the timer runs out, no counted trees
/// remain, or nothing is burning.
/// </summary>
public class Simulation : MonoBehaviour
{
    // 0: calories, 1: temperature, 2: hide, 3: height
    public int overviewMode = 2;

    private int simulationSpeed;
    public float temperatureAir;
    public int xGridPos;
    public int zGridPos;
    private float[,] cacheTemperatureAir = new float[3, 2];
    public int calorieBurnRate;

    private Initialize initialize;
    private StartUp startup;
    public GameOver gameOver;
    private GameObject player;

    private List<GridCell> gridCellList_current;

    private List<GridCube> gridCubeList;
    private List<GridObject> gridObjectList;

    public int runIterations;
    public int iteration;
    public float mapCurrentCalories;
    public float mapCurrentTreeCount;

    int randomID;
    int spawnPositionID;

    public float gameStartTimeStamp;
    public double score;
    public float fireTreshold;
    public float fireNeighborModifier;
    public bool isGameOver;
    public int gameOverType;

    public TextMeshProUGUI txtTimeVar;
    public TextMeshProUGUI txtTreeLeftVar;
    public TextMeshProUGUI txtCaloriesLeftVar;

    /// <summary>
    /// gets called at the start(scene) and gets startup script and the player gameObject
    /// </summary>
    public void Start()
    {
        startup = GameObject.Find("GameMenu").GetComponent<StartUp>();
        player = GameObject.Find("Player");
        // -99 marks "not read yet"; once the game has started, Update swaps in the initial map
        // totals.
        mapCurrentCalories = -99;
        mapCurrentTreeCount = -99;
        txtTimeVar.text = GetTimeString(startup.gameDuration);
    }

    /// <summary>
    /// gets called when game is started and gets some start up stavriables and launches the simulation and the game timer
    /// </summary>
    public void SimulationStartUp()
    {
        simulationSpeed = startup.simulationSpeed;

        initialize = GameObject.Find("Initialize").GetComponent<Initialize>();

        // These are the same list objects Initialize holds, so writing to the cells here changes
        // Initialize's cells too.
        gridCellList_current = initialize.gridCellList;

        gridCubeList = initialize.gridCubeList;
        gridObjectList = initialize.gridObjectList;

        // Real time since startup ignores Time.timeScale, so pausing via timeScale does not stop
        // the game clock.
        gameStartTimeStamp = Time.realtimeSinceStartup;

        // select random spawn position for player
        randomID = UnityEngine.Random.Range(0, initialize.possibleSpawnPointID.Count);
        // Random.Range with ints excludes the upper bound, so any entry can be chosen; the list
        // must not be empty.
        spawnPositionID = initialize.possibleSpawnPointID[randomID];
        // Grid position scaled to world units, e.g. XGridPos 4 with gridSizeModifier 10 gives x =
        // 40.
        player.transform.position = new Vector3(gridCellList_current[spawnPositionID].XGridPos * initialize.gridSizeModifier, 1f, gridCellList_current[spawnPositionID].ZGridPos * initialize.gridSizeModifier);

        // launch simulation
        StartCoroutine(Simulate());

        // launch gameoverall - timer
        StartCoroutine(TimerFunction());
    }

    /// <summary>
    /// gets called every frame, updating texts in the HUD
    /// </summary>
    public void Update()
    {
        // update HUD element after simulation started
        if (startup.isGameStarted == true)
        {
            // at starting/simulation start, these vars are set to -99
            if (mapCurrentCalories == -99)
            {
                mapCurrentCalories = initialize.mapInitialCalories;
            }

            if (mapCurrentTreeCount == -99)
            {
                mapCurrentTreeCount = initialize.mapInitialTreeCount;
            }

            // update text
            txtTreeLeftVar.text = mapCurrentTreeCount + " / " + initialize.mapInitialTreeCount + " : " + (int)(mapCurrentTreeCount * 100 / initialize.mapInitialTreeCount) + " %";
            // Percent of the initial calories, 3 decimals. Simulate passes this value to
            // GameOverStart, so it reflects the last frame, not the step that ended the game.
            score = Math.Round(((mapCurrentCalories * 100) / initialize.mapInitialCalories),3);
            // Shown in millions, e.g. 2,345,678 becomes 2.35.
            txtCaloriesLeftVar.text = Math.Round(mapCurrentCalories / 1000000, 2) + " mio. / " + Math.Round(initialize.mapInitialCalories / 1000000, 2) + " mio. : " + score + " %";
        }
    }


    /// <summary>
    /// gameTimer, also if = 0 game is lost
    /// </summary>
    /// <returns></returns>
    IEnumerator TimerFunction()
    {
        // Checked only once, when the coroutine starts.
        if (startup.isGameStarted == true)
        {
            while (!isGameOver)
            {
                // wait a sec
                yield return new WaitForSeconds(1);

                // calc the rest game time
                float currentTime = startup.gameDuration - (Time.realtimeSinceStartup - gameStartTimeStamp);
                txtTimeVar.text = GetTimeString(currentTime);

                // check if game lost because timer reached end
                if (currentTime < 0)
                {
                    gameOverType = 0;
                    isGameOver = true;
                    gameOver.GameOverStart(gameOverType, score);
                    break;
                }
            }
        }

    }

    /// <summary>
    /// Calculate the state after a predefine time. gets started as coroutine from SimulationStartUp(). only updates the underlying grid not the overlay. 
    /// also updates the current score(calories, tree count)
    /// </summary>
    /// <returns></returns>
    IEnumerator Simulate()
    {
        // iteration is never reset here, so a second run continues from the old count.
        while (iteration < runIterations && !isGameOver)
        {
            yield return new WaitForSeconds(simulationSpeed);

            // used to store values and only update later that we dont change the state in the while iteration
            List<float> updatedTemperatureAir = new();
            List<bool>  updatedIsOnFire = new();
            List<int>   updatedCalories = new();

            // Totals are rebuilt from scratch every step.
            mapCurrentCalories = 0;
            mapCurrentTreeCount = 0;
            int numberOfTreesOnFire = 0;

            for (int j = 0; j < initialize.gridCellList.Count; j++)
            {
                // if object burned eithre 
                if (gridCellList_current[j].IsOnFire == true)
                {
                    // keep track of how many trees are on fire
                    numberOfTreesOnFire++;

                    // set the temperature of the object in the cell on fire
                    gridCellList_current[j].TemperatureObject = 800;

                    // set the air temperatur of the cell on fire
                    updatedTemperatureAir.Add(gridCellList_current[j].TemperatureObject - ((gridCellList_current[j].TemperatureObject - gridCellList_current[j].TemperatureAir) / 2));

                    // extinghuish fire if calories are = 0
                    if (gridCellList_current[j].Calories < 1)
                    {
                        updatedIsOnFire.Add(false);
                    }
                    else
                    {
                        updatedIsOnFire.Add(true);
                    }

                    // lauch the fire particle object
                    if (gridObjectList[j].Obstacle != null)
                    {
                        gridObjectList[j].Obstacle.GetComponent<ParticleSystem>().Play(); 
                    }

                    // burn the tree cells calories
                    updatedCalories.Add(Mathf.Max(gridCellList_current[j].Calories - calorieBurnRate,0));

                    // update current calorie count
                    mapCurrentCalories += Mathf.Max(gridCellList_current[j].Calories - calorieBurnRate, 0);               

                }
                else
                {
                    // not on fire

                    // update av cell temperature air
                    updatedTemperatureAir.Add(GetAverageTemp(gridCellList_current, j));

                    // stop fire animation if still launched
                    try
                    {
                        gridObjectList[j].Obstacle.GetComponent<ParticleSystem>().Stop();
                    }
                    catch (Exception ex)
                    {

                    }

                    // update current tree count
                    if (gridCellList_current[j].ObjectType == 3 && gridCellList_current[j].Calories == 4500)
                    {
                        mapCurrentTreeCount++;
                    }

                    // check if cell is on fire
                    if (gridCellList_current[j].Calories > 0)
                    {
                        // Neighbours' IsOnFire still holds last step's values because updates are
                        // deferred, so fire advances at most one ring per step.
                        updatedIsOnFire.Add(CheckFireStart(gridCellList_current, j));
                    }
                    else
                    {
                        updatedIsOnFire.Add(false);
                    }

                    updatedCalories.Add(gridCellList_current[j].Calories);
                    mapCurrentCalories += gridCellList_current[j].Calories;
                }
            }

            // check if game lost because no trees left
            if (mapCurrentTreeCount == 0)
            {
                isGameOver = true;
                gameOverType = 1;
                gameOver.GameOverStart(gameOverType, score);
            }

            // check if game lost because no fires left
            if (numberOfTreesOnFire == 0)
            {
                isGameOver = true;
                gameOverType = 2;
                gameOver.GameOverStart(gameOverType, score);
            }

            // update the map cells with the newly calculated values
            UpdateGridCells(gridCellList_current, updatedTemperatureAir ,updatedIsOnFire , updatedCalories);

            // update map cell visuals (colors)
            for (int i = 0; i < gridCubeList.Count; i++)
            {
                Renderer cubeRenderer = gridCubeList[i].StateCube.GetComponent<Renderer>();

                switch (overviewMode)
                {
                    // color scheme for calories
                    case 0:
                        cubeRenderer.enabled = true;
                        // The index stays inside the palette only while Calories is below
                        // maxCalories.
                        cubeRenderer.material.color = initialize.calorieColors[(int)(gridCellList_current[i].Calories / initialize.maxCalories * initialize.calorieColors.Length)];
                        break;

                    // color scheme for temperature air
                    case 1:
                        // e.g. 410 / 820 = 0.5; with 10 colours this gives index 5.
                        float heatAirPercentage = gridCellList_current[i].TemperatureAir / initialize.maxTemperatureAir;

                        cubeRenderer.enabled = true;
                        cubeRenderer.material.color = initialize.heatColors[(int)(heatAirPercentage * initialize.heatColors.Length)];
                        break;

                     // hide state cubes
                     case 2:
                        cubeRenderer.enabled = false;
                        break;

                    // color scheme for temperatur object
                    case 3:
                        // Also scaled by maxTemperatureAir. Burning objects are set to 800, so
                        // that maximum must exceed 800 to stay inside the palette.
                        float heatObjectPercentage = gridCellList_current[i].TemperatureObject / initialize.maxTemperatureAir;

                        cubeRenderer.enabled = true;
                        cubeRenderer.material.color = initialize.heatColors[(int)(heatObjectPercentage * initialize.heatColors.Length)];
                        break;
                }
                   
            }

            iteration++;  
        }
    }

    /// <summary>
    /// method to calculate the average temperature air of the cell and its surrounding cells
    /// </summary>
    /// <param name="_gridCellList"></param>
    /// <param name="ID"></param>
    /// <returns></returns>
    private float GetAverageTemp(List<GridCell> _gridCellList, int ID) 
    { 
        int numberOfNeighbours = 0;
        float sumTemperatureAir = 0f;

        int gridPositionX = _gridCellList[ID].XGridPos;
        int gridPositionZ = _gridCellList[ID].ZGridPos;

        // row x-1
        for (int zOffset = -1; zOffset < 2; zOffset++)
        {
            // not first row and not before the first cell
            if ((gridPositionX > 0) && (gridPositionZ + zOffset >= 0) && (gridPositionZ + zOffset < initialize.gridSizeZ))
            {
                numberOfNeighbours++;
                // The neighbour at x-1 lies gridSizeZ entries earlier in the list.
                sumTemperatureAir += _gridCellList[ID + zOffset - initialize.gridSizeZ].TemperatureAir;
            }
        }

        // row x
        for (int zOffset = -1; zOffset < 2; zOffset++)
        {
            // first row, last row
            if ((gridPositionZ + zOffset >= 0) && (gridPositionZ + zOffset < initialize.gridSizeZ))
            {
                numberOfNeighbours++;
                sumTemperatureAir += _gridCellList[ID + zOffset].TemperatureAir;
            }
        }

        // row x+1
        for (int zOffset = -1; zOffset < 2; zOffset++)
        {
            // not last row and not before the first cell
            if ((gridPositionX < initialize.gridSizeX - 1) && (gridPositionZ + zOffset >= 0) && (gridPositionZ + zOffset < initialize.gridSizeZ))
            {
                numberOfNeighbours++;
                sumTemperatureAir += _gridCellList[ID + zOffset + initialize.gridSizeZ].TemperatureAir;
            }
        }

        return sumTemperatureAir / numberOfNeighbours;
    }

    /// <summary>
    /// method to check if a fire start on a cell, is influenced from the surrounding
    /// </summary>
    /// <param name="_gridCellList"></param>
    /// <param name="ID"></param>
    /// <returns></returns>
    private bool CheckFireStart(List<GridCell> _gridCellList, int ID)
    {
        int numberOfNeighbours = 0;
        float sumTemperatureAir = 0f;
        int numberOfOnFireNeighbours = 0;

        bool isCellOnFire = false;

        int gridPositionX = _gridCellList[ID].XGridPos;
        int gridPositionZ = _gridCellList[ID].ZGridPos;

        // row x-1
        for (int zOffset = -1; zOffset < 2; zOffset++)
        {
            // not first row and not before the first cell
            if ((gridPositionX > 0) && (gridPositionZ + zOffset >= 0) && (gridPositionZ + zOffset < initialize.gridSizeZ))
            {
                numberOfNeighbours++;
                sumTemperatureAir += _gridCellList[ID + zOffset - initialize.gridSizeZ].TemperatureAir;

                // keeping track of how many surrounding fields are on fire
                if (_gridCellList[ID + zOffset - initialize.gridSizeZ].IsOnFire)
                {
                    numberOfOnFireNeighbours++;
                }
            }
        }

        // row x
        for (int zOffset = -1; zOffset < 2; zOffset++)
        {
            // first row, last row
            if ((gridPositionZ + zOffset >= 0) && (gridPositionZ + zOffset < initialize.gridSizeZ))
            {
                numberOfNeighbours++;
                sumTemperatureAir += _gridCellList[ID + zOffset].TemperatureAir;

                // keeping track of how many surrounding fields are on fire
                if (_gridCellList[ID + zOffset].IsOnFire)
                {
                    numberOfOnFireNeighbours++;
                }
            }
        }

        // row x+1
        for (int zOffset = -1; zOffset < 2; zOffset++)
        {
            // not last row and not before the first cell
            if ((gridPositionX < initialize.gridSizeX - 1) && (gridPositionZ + zOffset >= 0) && (gridPositionZ + zOffset < initialize.gridSizeZ))
            {
                numberOfNeighbours++;
                sumTemperatureAir += _gridCellList[ID + zOffset + initialize.gridSizeZ].TemperatureAir;

                // keeping track of how many surrounding fields are on fire
                if (_gridCellList[ID + zOffset + initialize.gridSizeZ].IsOnFire)
                {
                    numberOfOnFireNeighbours++;
                }
            }
        }

        float averageTemperatureAir = sumTemperatureAir / numberOfNeighbours;

        // With no burning neighbour the cell never ignites.
        if (numberOfOnFireNeighbours > 0)
        {
            float randomValue = UnityEngine.Random.Range(0.0f, 1.0f);

            // add number of on fire neighbours to threshold
            float factor = 1 + (numberOfOnFireNeighbours * fireNeighborModifier);

            // With fireNeighborModifier 0.5, 2 burning neighbours give factor 2; a fireTreshold of
            // 0.8 then ignites when randomValue > 0.4, a 60 % chance. If fireTreshold >= factor,
            // the cell can never ignite.
            if (randomValue * factor > fireTreshold)
            {
                isCellOnFire = true;
            }
            else
            {
                isCellOnFire = false;
            }
        }

        return isCellOnFire;
    }

    /// <summary>
    /// The three lists need at least copyToList.Count entries, in cell order.
    /// </summary>
    private void UpdateGridCells(List<GridCell> copyToList, List<float> updatedTemperatureAir, List<bool> updatedIsOnFire, List<int> updatedCalories)
    {
        // copy the updated values into the grid cells
        for (int i = 0; i < copyToList.Count; i++)
        {
            copyToList[i].TemperatureAir = updatedTemperatureAir[i];
            copyToList[i].IsOnFire = updatedIsOnFire[i];
            copyToList[i].Calories = updatedCalories[i];
        }
    }


    /// <summary>
    /// Formats as mm:ss and drops hours: 3725 s gives "02:05".
    /// </summary>
    string GetTimeString(float sec)
    {
        string seconds = Convert.ToInt32(sec % 60).ToString("00");
        string minutes = (Math.Floor(sec / 60) % 60).ToString("00");

        return minutes + ":" + seconds;
    }
}
