using System;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The start: does Unity's part for the game's scripts on the stand-in in stubs/. It builds the scene, reads commands
// from standard input, one a line, runs the frames for each and prints the screen.
public static class Program
{
    public static string DefaultMapPath => Path.Combine(AppContext.BaseDirectory, "Maps", "Map3.csv");

    public static void Main(string[] args)
    {
        Open(args.Length > 0 ? args[0] : DefaultMapPath);
        Console.Write(Screen());
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Command(line);
            }
            catch (Exception exception)
            {
                Console.WriteLine("cannot " + line + ": " + exception.Message);
            }
            if (!Application.hasQuit)
            {
                Console.Write(Screen());
            }
        }
        Console.WriteLine("quit");
    }

    // registers the scene for SceneManager.LoadScene and opens it
    public static void Open(string mapPath)
    {
        SceneManager.AddScene(GameScene.Name, () => GameScene.Build(mapPath));
        SceneManager.LoadScene(GameScene.Name);
        Frames(1);
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length > 0 ? words[0] : "")
        {
            case "click":
                GameObject.Find(words[1]).GetComponent<Button>().onClick.Invoke();
                Frames(1);
                break;
            case "slide":
                GameObject.Find(words[1]).GetComponent<Slider>().value = Number(words[2]);
                Frames(1);
                break;
            case "key":
                KeyCode key = Enum.Parse<KeyCode>(words[1]);
                Input.SetKey(key, true);
                Frames(words.Length > 2 ? FrameCount(words[2]) : 1);
                Input.SetKey(key, false);
                break;
            case "mouse":
                Input.SetMouse(Number(words[1]), Number(words[2]), false);
                Frames(1);
                break;
            case "leftclick":
                Input.SetMouse(0f, 0f, true);
                Frames(1);
                break;
            case "wait":
                Frames(FrameCount(words[1]));
                break;
            default:
                throw new ArgumentException("commands: click NAME, slide NAME VALUE, key KEY [SECONDS], mouse DX DY, leftclick, wait SECONDS");
        }
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static int FrameCount(string seconds)
    {
        return Math.Max(1, (int)Math.Round(Number(seconds) * 60f));
    }

    // runs the frames, and after a scene load the frame that starts the new scene
    static void Frames(int count)
    {
        bool loaded = false;
        for (int i = 0; i < count || loaded; i++)
        {
            loaded = Engine.Frame();
        }
    }

    // each active text, the camera, and the map: a row of the map file a line, '*' where a cell burns, 'T' tree,
    // '.' grass, or each state cube's colour where the overlay shows
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        foreach (TextMeshProUGUI text in Object.FindObjectsOfType<TextMeshProUGUI>())
        {
            screen.AppendLine(text.gameObject.name + ": " + text.text);
        }
        Transform camera = GameObject.Find("Main Camera").transform;
        screen.AppendLine("camera: " + camera.position + " rotation " + camera.localEulerAngles);
        Initialize initialize = GameObject.Find("Initialize").GetComponent<Initialize>();
        for (int i = 0; initialize.gridCellList != null && i < initialize.gridCellList.Count; i++)
        {
            Renderer cube = initialize.gridCubeList[i].StateCube.GetComponent<Renderer>();
            GameObject obstacle = initialize.gridObjectList[i].Obstacle;
            if (cube.enabled)
            {
                screen.Append(Hex(cube.material.color.r) + Hex(cube.material.color.g) + Hex(cube.material.color.b) + " ");
            }
            else
            {
                screen.Append(obstacle != null && obstacle.GetComponent<ParticleSystem>().isPlaying ? '*' : initialize.gridCellList[i].ObjectType == 3 ? 'T' : '.');
            }
            if ((i + 1) % initialize.gridSizeZ == 0)
            {
                screen.AppendLine();
            }
        }
        return screen.ToString();
    }

    static string Hex(float channel)
    {
        return ((int)Math.Round(Math.Clamp(channel, 0f, 1f) * 255f)).ToString("X2");
    }
}
