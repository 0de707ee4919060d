/*
 * Builds the fire grid for a round. StartInit can first read a CSV map whose first two values give
 * the grid size and whose remaining values give one object type per cell. It then creates, for
 * each cell, a GridCell with random air temperature and humidity, a GridObject holding any grass
 * or tree prefab, and a hidden state cube. The three lists stay index-aligned with cell ID.
 * Finally it sets random cells on fire and starts Simulation and then Player, which read these
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

using System.IO;
using Random = UnityEngine.Random;

public class Initialize : MonoBehaviour
{
    //Init
    public int gridSizeX;
    public int gridSizeZ;
    /// <summary>
    /// The offsets shift each prefab inside its cell. Player finds a cell by truncating position /
    /// gridSizeModifier, so an offset below gridSizeModifier keeps each object inside its own cell.
    /// </summary>
    public float gridOffsetX = 0.75f;
    public float gridOffsetZ = 0.75f;
    public float gridSizeModifier = 1f;

    //Prefab Objects
    public GameObject cube;
    public GameObject tree;
    public GameObject grass;

    //Colors
    public Color[] heatColors = new Color[12];
    public Color[] humidityColors = new Color[10];
    public Color[] calorieColors = new Color[11];

    //Gets
    public float maxTemperatureAir = 1300;
    public float maxHumidityAir = 85;
    public float maxCalories = 5001;

    // Lists
    public GridCell gridCell_error;
    public List<GridCell> gridCellList;
    public List<GridCube> gridCubeList;
    public List<GridObject> gridObjectList;

    // Get the map
    public bool useMap = true;
    public string mapPath = "C:\\Users\\VelroRio\\Documents\\Unity learn\\Create with Code\\Fire Fighter\\Maps\\Map3.csv";
    private int numberOfFires;

    /// <summary>
    /// These hold the sum of GetCalories over all cells and the number of type-3 cells. Both are
    /// reset and recomputed on every StartInit.
    /// </summary>
    public float mapInitialCalories = 0;
    public int mapInitialTreeCount;






    //Possible Spawn Points and Objects
    public List<int> possibleSpawnPointID;
    /// <summary>
    /// Holds the object type for each cell, filled from the map in x-major order: every z for x =
    /// 0, then every z for x = 1, and so on.
    /// </summary>
    public List<int> mapObjects;

    // Ref to script
    Simulation simulation;
    Player player;
    public StartUp startUp;

    /// <summary>
    /// Preconditions: startUp must be assigned, and when useMap is set, mapPath must name a
    /// readable file. mapObjects must hold at least gridSizeX * gridSizeZ values, or the grid loop
    /// indexes past its end.
    /// </summary>
    public void StartInit()
    {
        Cursor.visible = false;

        
        numberOfFires = startUp.numberOfFires;

        if (useMap)
        {
            string readInList = "";
            int readCounter = 0;
            System.IO.StreamReader sr = new System.IO.StreamReader(mapPath);
            // Reads one character at a time. A comma or a carriage return ends the current token;
            // every other character, including a line feed, is appended to it.
            while (sr.Peek() >= 0)
            {
                char[] read = new char[1];
                sr.Read(read, 0, read.Length);

                if ((read[0] != ',') & (read[0] != '\r'))
                {
                    readInList = readInList + read[0].ToString();
                }
                else
                {
                    // Empty tokens, such as a comma just before a line end, are skipped and don't
                    // advance readCounter.
                    if (readInList.Length != 0)
                    {
                        readCounter = readCounter + 1;
                        // Example: "3,2,\r\n1,3,1,2,1,1,\r\n" gives gridSizeX 3 and gridSizeZ 2,
                        // then six object types. A token that begins with a line feed still
                        // parses, because int.Parse accepts leading white space by default.
                        if (readCounter == 1)
                        {
                            gridSizeX = int.Parse(readInList);
                        }
                        if (readCounter == 2)
                        {
                            gridSizeZ = int.Parse(readInList);
                        }

                        if (readCounter > 2)
                        {
                            mapObjects.Add(int.Parse(readInList));
                        }
                        // A value is stored only once a separator follows it, so the file's last
                        // value needs a trailing comma or carriage return.
                        readInList = "";
                    }
                }
                
            }

            sr.Close();
        }

        // Rebuilt on every call. CreateCalorieColors writes indices 0 to 10 directly, so it needs
        // steps of at least 11.
        heatColors = CreateHeatColors(12);
        humidityColors = CreateHumidityColors(10);
        calorieColors = CreateCalorieColors(11);


        // New lists are made on every call. Player takes references to these lists in StartPlayer,
        // which runs only after they are filled.
        gridCellList = new List<GridCell>();
        gridCubeList = new List<GridCube>();
        gridObjectList = new List<GridObject>();

        mapInitialCalories = 0;
        mapInitialTreeCount = 0;

        int mapCount = 0;

        // Outer x and inner z match the map order, so the n-th value read belongs to ID = x *
        // gridSizeZ + z, and each list index equals the cell ID. For example, with gridSizeZ = 2,
        // cell (1, 1) has ID 3 and sits at list entry 3.
        for (int x = 0; x < gridSizeX; x++)
        {
            for (int z = 0; z < gridSizeZ; z++)
            {
                var calories = GetCalories(mapObjects[mapCount]);
                mapInitialCalories = mapInitialCalories + calories;
                // Random.Range(18, 22) is the int overload and gives 18 to 21. Humidity uses the
                // float overload, between 50 and maxHumidityAir.
                GridCell newGridCell = new GridCell
                {
                    ID = x * gridSizeZ + z,
                    XGridPos = x,
                    ZGridPos = z,
                    TemperatureAir = Random.Range(18, 22),
                    HumidityAir = Random.Range(50f, maxHumidityAir),
                    Calories = calories,
                    ObjectType = mapObjects[mapCount],
                };
                
                GridObject newGridObject = new GridObject();

                // Type 1 places grass just below ground (y = -0.4 with modifier 1). Type 3 places
                // a tree and adds to the tree count. Type 2 gets calories but no prefab, and any
                // other type gets neither, so Obstacle stays null.
                switch (mapObjects[mapCount])
                {
                    case 1:
                        newGridObject.Obstacle = Instantiate(grass, new Vector3((x * gridSizeModifier) + gridOffsetX, -gridSizeModifier/2 + 0.1f, (z * gridSizeModifier) + gridOffsetZ), grass.transform.rotation);
                        
                        break;
                    case 3:
                        newGridObject.Obstacle = Instantiate(tree, new Vector3((x * gridSizeModifier) + gridOffsetX, 0, (z * gridSizeModifier) + gridOffsetZ), tree.transform.rotation);
                        mapInitialTreeCount= mapInitialTreeCount + 1;
                        break;
                    default:
                        break;
                }


                GridCube newGridCube = new GridCube
                {
                    StateCube = Instantiate(cube, new Vector3((x * gridSizeModifier) + gridOffsetX, 0.3f, (z * gridSizeModifier) + gridOffsetZ), cube.transform.rotation),
                };

                // Each cell gets a state cube at height 0.3, and its renderer starts switched off.
                newGridCube.StateCube.GetComponent<Renderer>().enabled = false;

                if (newGridCell.ObjectType == 1)
                {
                    possibleSpawnPointID.Add(newGridCell.ID);
                }

                gridCellList.Add(newGridCell);
                gridCubeList.Add(newGridCube);
                gridObjectList.Add(newGridObject);
                mapCount++;
            }
        }

        // Random.Range with ints excludes the upper bound, so each pick is 0 to mapObjects.Count -
        // 1. The same cell can be picked more than once, so fewer than numberOfFires distinct
        // cells may start burning.
        for (int i = 0; i < numberOfFires; i++)
        {
            int rndFire = Random.Range(0, mapObjects.Count);
            gridCellList[rndFire].IsOnFire = true;
        }

        // Sentinel cell with ID and grid position -1. The int Random.Range calls give humidity 50
        // to 84 and calories 20 to 99, and the constructor's defaults fill the other fields.
        gridCell_error = new GridCell();
        gridCell_error.ID = -1;
        gridCell_error.XGridPos = -1;
        gridCell_error.ZGridPos = -1;
        gridCell_error.TemperatureAir = -1f;
        gridCell_error.HumidityAir = Random.Range(50, 85);
        gridCell_error.Calories = Random.Range(20, 100);


        //find and start scripts
        simulation = GameObject.Find("GameManager").GetComponent<Simulation>();
        player = GameObject.Find("Player").GetComponent<Player>();
        
        simulation.SimulationStartUp();
        player.StartPlayer();
    }
    /// <summary>
    /// Ramps from green to red. g = i / steps runs from 1/steps to 1, red = 2g and green = 2(1 -
    /// g). With 12 steps, index 5 (g = 0.5) is (1, 1, 0) and index 11 is (2, 0, 0); components
    /// above 1 are kept as they are.
    /// </summary>
    private Color[] CreateHeatColors(int steps) 
    {
        Color[] heatColors = new Color[steps];
        for (int i = 1; i < steps + 1; i++) 
        {
            float g = (float)i / steps;
            heatColors[i - 1] = new Color(2f * g, 2f * (1 - g), 0f);
        }
        return heatColors;
    }

    /// <summary>
    /// Runs from strong blue to white. With 10 steps, index 0 is (0.1, 0.1, 1) and index 9 is (1,
    /// 1, 1).
    /// </summary>
    private Color[] CreateHumidityColors(int steps)
    {
        Color[] humidityColors = new Color[steps];
        for (int i = 1; i < steps + 1; i++)
        {
            float g = (float)i / steps;
            humidityColors[i-1] = new Color(g, g, 1f);
        }
        return humidityColors;
    }

    /// <summary>
    /// A fixed table at indices 0 to 10 whatever steps is, ending in pure green at index 10.
    /// </summary>
    private Color[] CreateCalorieColors(int steps) 
    {
        Color[] calorieColors = new Color[steps];
        calorieColors[10] = new Color(0f, 1f, 0f);
        calorieColors[9] = new Color(55f / 255f, 234f / 255f, 19f / 255f);
        calorieColors[8] = new Color(94f / 255f, 212f / 255f, 35f / 255f);
        calorieColors[7] = new Color(120f / 255f, 191f / 255f, 48f / 255f);
        calorieColors[6] = new Color(132f / 255f, 170f / 255f, 57f / 255f);
        calorieColors[5] = new Color(134f / 255f, 149f / 255f, 62f / 255f);
        calorieColors[4] = new Color(128f / 255f, 128f / 255f, 64f / 255f);
        calorieColors[3] = new Color(106f /255f, 99f / 255f, 62f / 255f);
        calorieColors[2] = new Color(85f / 255f, 76f / 255f, 57f / 255f);
        calorieColors[1] = new Color(64f / 255f, 56f / 255f, 48f / 255f);
        calorieColors[0] = new Color(43f / 255f, 48f / 255f, 35f / 255f);
        return calorieColors;
    }

    int FFMap(int gridSizeX, int gridsizeY)
    {
        return 1;
    }

    /// <summary>
    /// Maps object type to fuel: type 1 gives 50, type 2 gives 2000, type 3 gives 4500, and any
    /// other type gives 0.
    /// </summary>
    int GetCalories(int objectType)
    {
        int calories = 0;
        switch (objectType)
        {
            case 1:
                calories = 50;
                break;
            case 2:
                calories = 2000;
                break;
            case 3:
                calories = 4500;
                break;
            default:
                break;
        }

        return calories;
    }


}



/// <summary>
/// Per-cell simulation state. The constructor leaves IgnitionPoint at 0 and sets TemperatureObject
/// to 20.
/// </summary>
public class GridCell
{
    public float TemperatureAir { get; set; }
    public float HumidityAir { get; set; }
    public bool IsOnFire { get; set; }
    public int XGridPos { get; set; }
    public int ZGridPos { get; set; }

    public int ObjectType { get; set; }
    public int ID { get; set; }

    public float TemperatureObject { get; set; }
    public int Calories { get; set; }
    public int IgnitionPoint { get; set; }

    /// <summary>
    /// StartInit's initializer replaces the air temperature, humidity and object type set here;
    /// IsOnFire and TemperatureObject keep these defaults. gridCell_error uses the defaults for
    /// every field it doesn't set.
    /// </summary>
    public GridCell()
    {
        this.TemperatureAir = 20;
        this.HumidityAir = 85;
        this.IsOnFire = false;
        this.ObjectType = 1;
        this.TemperatureObject = 20f;
    }
}
/// <summary>
/// One state cube per cell, kept at the same list index as its GridCell.
/// </summary>
public class GridCube
{
    public GameObject StateCube { get; set; }

    
}

/// <summary>
/// The prefab placed on the cell, or null when the cell's type has none.
/// </summary>
public class GridObject
{
    public GameObject Obstacle { get; set; }
}
