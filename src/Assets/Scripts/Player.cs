/*
 * Drives the first-person player once the round has started. It handles mouse look, WASD movement
 * through a CharacterController, Escape to end the game, number keys to set Simulation's overview
 * mode, left click to throw water on a cell, and Space to inspect a cell and repaint the terrain.
 * StartPlayer must run after Initialize has built the grid, because it caches that component's
 * cell and object lists. Update then maps raycast hits back to cell IDs from world position and
 * edits those shared cells directly.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;


public class Player : MonoBehaviour
{
    private CharacterController controller;

    float lrSpeed;
    float fbSpeed;


    /// <summary>
    /// Chooses which mouse axes turn the player in Update. Any value other than MouseXAndY or
    /// MouseX falls into the pitch-only branch.
    /// </summary>
    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2

    }
    public RotationAxes axes = RotationAxes.MouseXAndY;

    public float sensitivityX = 15f;
    public float sensitivityY = 15f;


    public float minimumX = -360f;
    public float maximumX = 360f;

    /// <summary>
    /// Pitch limits in degrees. rotationY is clamped to this range and applied negated, because a
    /// positive x rotation in Unity tilts the view down.
    /// </summary>
    public float minimumY = -60f;
    public float maximumY = 60f;

    /// <summary>
    /// Pitch accumulated across frames; clamping this running total keeps the view within the
    /// limits.
    /// </summary>
    float rotationY = 0F;

    StartUp startup;
    public GameOver gameOver;

    public TextMeshProUGUI txtOverviewMode;

    public TextMeshProUGUI txtTemperatureAir;
    public TextMeshProUGUI txtHumidityAir;
    public TextMeshProUGUI txtCalories;
    public TextMeshProUGUI txtRayTempVar;
    public TextMeshProUGUI txtRayGridVar;
    public TextMeshProUGUI txtWaterVar;

    Initialize initialize;
    Simulation simulation;

    List<GridCell> gridCellList;
    List<GridObject> gridObjectList;

    /// <summary>
    /// Only finds the StartUp on the GameMenu object. Update reads startup.isGameStarted every
    /// frame, so that object must exist.
    /// </summary>
    private void Start()
    {
        startup = GameObject.Find("GameMenu").GetComponent<StartUp>();
        
    }

    /// <summary>
    /// Initialize.StartInit calls this after the grid is built. The lists stored here are the same
    /// List objects Initialize holds, so changes made here land in Initialize's lists.
    /// </summary>
    public void StartPlayer()
    {
        initialize = GameObject.Find("Initialize").GetComponent<Initialize>();
        simulation = GameObject.Find("GameManager").GetComponent<Simulation>();

        gridCellList = initialize.gridCellList;
        gridObjectList = initialize.gridObjectList;

        txtWaterVar.text = startup.water.ToString();
    }
    
    void Update()
    {
        CharacterController player = GetComponent<CharacterController>();

        // All input is ignored until StartUp marks the game started; GameOverStart clears the flag
        // again.
        if (startup.isGameStarted)
        {
            if (axes == RotationAxes.MouseXAndY)
            {
                float rotationX = Input.GetAxis("Mouse X");
                // Yaw is added to the current angle each frame and has no limit, while pitch comes
                // from the clamped running total.
                float yRot = player.transform.localEulerAngles.y + rotationX * sensitivityX;
                rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
                if (startup.gameMode == 0)
                {
                    player.transform.localEulerAngles = new Vector3(-rotationY, yRot, 0);
                }
                if (startup.gameMode == 1)
                {
                    player.transform.localEulerAngles = new Vector3(-rotationY, yRot, 0);
                }
            }
            else if (axes == RotationAxes.MouseX)
            {
                float rotationX = Input.GetAxis("Mouse X");
                player.transform.Rotate(0, rotationX * sensitivityX, 0);
            }
            else
            {
                rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
                // In pitch-only mode, game mode 0 keeps the current yaw and game mode 1 resets yaw
                // to 0.
                if (startup.gameMode == 0)
                {
                    player.transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
                }
                if (startup.gameMode == 1)
                {
                    player.transform.localEulerAngles = new Vector3(-rotationY, 0, 0);
                }
            }

            // Each held key calls SimpleMove on its own, along the player's facing. The move is
            // scaled by Time.deltaTime and by a speed from StartUp: fbSpeed for W/S and lrSpeed
            // for A/D.
            if (Input.GetKey(KeyCode.S))
            {
                Vector3 moveDirection = transform.TransformDirection(Vector3.back);
                player.SimpleMove(moveDirection * Time.deltaTime * startup.fbSpeed);

            }

            if (Input.GetKey(KeyCode.W))
            {
                Vector3 moveDirection = transform.TransformDirection(Vector3.forward);
                player.SimpleMove(moveDirection * Time.deltaTime * startup.fbSpeed);


            }
            if (Input.GetKey(KeyCode.A))
            {
                Vector3 moveDirection = transform.TransformDirection(Vector3.left);
                player.SimpleMove(moveDirection * Time.deltaTime * startup.lrSpeed);

            }
            if (Input.GetKey(KeyCode.D))
            {
                Vector3 moveDirection = transform.TransformDirection(Vector3.right);
                player.SimpleMove(moveDirection * Time.deltaTime * startup.lrSpeed);
            }
            // Reason 3 selects the quit message. GameOverStart clears isGameStarted, so this
            // branch runs only once even while Escape stays held.
            if (Input.GetKey(KeyCode.Escape))
            {
                simulation.isGameOver = true;
                gameOver.GameOverStart(3, simulation.score);
            }

            //Overview Mode

            if (Input.GetKey(KeyCode.Alpha1))
            {
                simulation.overviewMode = 0;
                txtOverviewMode.text = "Calories";
            }
            if (Input.GetKey(KeyCode.Alpha2))
            {
                simulation.overviewMode = 1;
                txtOverviewMode.text = "TemperatureAir";
            }
            if (Input.GetKey(KeyCode.Alpha3))
            {
                simulation.overviewMode = 2;
                txtOverviewMode.text = "Off";
            }
            if (Input.GetKey(KeyCode.Alpha4))
            {
                simulation.overviewMode = 3;
                txtOverviewMode.text = "TemperatureObject";
            }

            //Water throw
            if (Input.GetMouseButtonDown(0) && startup.water > 0)
            {
                startup.water--;
                txtWaterVar.text = startup.water.ToString();
                RaycastHit hitWater;
                Ray rayWater = new Ray(transform.position, transform.forward);
                Debug.DrawRay(transform.position, transform.forward, Color.red);

                if (Physics.Raycast(rayWater, out hitWater))
                {
                    GameObject hitObjectWater = hitWater.collider.gameObject;
                    if (hitObjectWater.name != "Terrain")
                    {
                        // Distance is measured to the hit object's pivot, not to the hit point.
                        float distance = Vector3.Distance(transform.position, hitWater.transform.position);
                        // Turns the hit object's world position into a cell ID by truncating
                        // position / gridSizeModifier on each axis, which reverses Initialize's
                        // placement. With modifier 1, offset 0.75 and gridSizeZ 10, an object at
                        // (2.75, 1.75) gives 2 * 10 + 1 = 21.
                        var getID = ((int)(hitObjectWater.transform.position.x / initialize.gridSizeModifier) * initialize.gridSizeZ) + (int)(hitObjectWater.transform.position.z / initialize.gridSizeModifier);
                        Debug.Log(getID);
                        Debug.Log("Water to throw: Distance: " + distance + " GameObjectName: " + hitObjectWater.name + " x: " + hitObjectWater.transform.position.x + " z: " + hitObjectWater.transform.position.z + " ID: " + getID + " isOnFire: " + gridCellList[getID].IsOnFire);
                        // Clears the cell's fire flag. If the cell has a prefab, that prefab must
                        // carry a ParticleSystem, which is then stopped; a cell without a prefab
                        // only has its flag cleared.
                        gridCellList[getID].IsOnFire = false;
                        if (gridObjectList[getID].Obstacle != null)
                        {
                            gridObjectList[getID].Obstacle.GetComponent<ParticleSystem>().Stop();
                        }
                    }
                }
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                RaycastHit hit;
                // Space inspects whatever the view ray hits first, terrain included, and uses the
                // same ID formula as the water throw.
                Ray ray = new Ray(transform.position, transform.forward);

                if (Physics.Raycast(ray, out hit))
                {
                    GameObject hitObject = hit.collider.gameObject;
                    float distance = Vector3.Distance(transform.position, hit.transform.position);
                    var getID = ((int)(hitObject.transform.position.x / initialize.gridSizeModifier) * initialize.gridSizeZ) + (int)(hitObject.transform.position.z / initialize.gridSizeModifier);
                    Debug.Log("Distance: " + distance + " GameObjectName: " + hitObject.name + " x: " + hitObject.transform.position.x + " z: " + hitObject.transform.position.z + " ID: " + getID);

                    if (startup.gameMode == 0)
                    {
                        txtRayTempVar.text = gridCellList[getID].TemperatureAir + " / " + gridCellList[getID].TemperatureObject;
                        // The grid coordinates shown here come from the hit point, shifted by 0.5
                        // and truncated, not from the ID.
                        txtRayGridVar.text = "(" + (int)(hit.point.x - 0.5) + "," + (int)(hit.point.z - 0.5) + ") ID: " + getID + " Dist: " + distance;
                    }

                    //Splat alphamaps
                    TerrainData td = Terrain.activeTerrain.terrainData;
                    Debug.Log("TerrainSize: " + td.size);

                    float[,,] splat_map = Terrain.activeTerrain.terrainData.GetAlphamaps(0, 0, td.alphamapWidth, td.alphamapHeight);

                    Debug.Log("Alphmap: W: " + td.alphamapWidth + " / H: " + td.alphamapHeight + " / Resolution: " + td.alphamapResolution);

                    Debug.Log("Hit point:" + hit.point);
                    // Converts world x and z into alphamap samples. For example, a resolution of
                    // 513 over a 512-unit terrain gives factor 1, so a hit at x = 100 maps to
                    // sample 100.
                    float factor = (td.alphamapResolution - 1) / td.size[0];
                    Debug.Log("factor: " + factor);


                    // Writes a 10 by 10 block starting 50 samples past the hit's sample on both
                    // axes. The array is indexed [z, x, layer], and the terrain needs at least
                    // three layers for index 2.
                    for (int yOffset = 0; yOffset < 10; yOffset++)
                    {
                        for (int xOffset = 0; xOffset < 10; xOffset++)
                        {
                            splat_map[yOffset + 50 + (int)(hit.point.z * factor), xOffset + 50 + (int)(hit.point.x * factor), 0] = 0;
                            splat_map[yOffset + 50 + (int)(hit.point.z * factor), xOffset + 50 + (int)(hit.point.x * factor), 1] = 0;
                            // Every sample in the block gets layers 0 and 1 set to 0 and layer 2
                            // set to 3.
                            splat_map[yOffset + 50 + (int)(hit.point.z * factor), xOffset + 50 + (int)(hit.point.x * factor), 2] = 3;
                        }
                    }

                    // The whole alphamap read above is written back from (0, 0), so only the
                    // edited block changes.
                    td.SetAlphamaps(0, 0, splat_map);
                }
            }
        }
    }
}
