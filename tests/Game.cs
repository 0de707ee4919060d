using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

// the stand-in's state is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test opens the scene as the start builds it, drives it with the start's commands and reads what the game set.
public abstract class Game
{
    protected Game()
    {
        // The scene state is static, so every test starts from the default map reopened here.
        Program.Open(Program.DefaultMapPath);
    }

    protected static Initialize Initialize => Find<Initialize>("Initialize");
    protected static Simulation Simulation => Find<Simulation>("GameManager");
    protected static List<GridCell> Cells => Initialize.gridCellList;
    protected static Vector3 PlayerPosition => GameObject.Find("Player").transform.position;

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Command(command);
        }
    }

    protected static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static string Text(string name)
    {
        return Find<TextMeshProUGUI>(name).text;
    }

    protected static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static bool ParticlesPlay(int cell)
    {
        return Initialize.gridObjectList[cell].Obstacle.GetComponent<ParticleSystem>().isPlaying;
    }

    // a map whose first row holds no tree or grass: an empty cell and a type 2 cell; then grass, the only spawn, and a tree
    protected const string MapWithoutObstacles = "2,2\r\n0,2\r\n1,3\r\n";

    // starts a game on a map file of these lines
    protected static void StartGameOnMap(string lines)
    {
        // The file must still exist when the start click runs, so it is deleted only afterwards.
        string path = Path.GetTempFileName();
        File.WriteAllText(path, lines);
        Program.Open(path);
        Run("click btnStartGame");
        File.Delete(path);
    }

    protected static void SetFires(Func<GridCell, bool> onFire)
    {
        foreach (GridCell cell in Cells)
        {
            cell.IsOnFire = onFire(cell);
        }
    }

    // the frames up to the simulation's next step, and the one whose Update shows it
    protected static void Step()
    {
        // This never returns if the iteration never changes.
        int iteration = Simulation.iteration;
        while (Simulation.iteration == iteration)
        {
            // Each "wait 0" runs a single frame, so the loop stops on the first frame after the
            // step.
            Run("wait 0");
        }
        Run("wait 0");
    }
}
