/*
 * Each test starts from the menu the base class opens, drives it with the start's command lines
 * and checks what the game set on texts, cells, the player and the camera. A command's seconds
 * become frames at 60 a second, so "wait 1.1" runs 66 frames and "key W 0.5" holds W for 30. Tests
 * that need a fire pattern overwrite IsOnFire after the start, and Step then waits for the
 * simulation to use it. Some tests open a second scene from a small map file partway through.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// one test for each thing the game does, from the menu through play to the game over
public class JobTests : Game
{
    [Fact]
    public void MenuOpensAndSlidersShowTheirValues()
    {
        // the base constructor loads the scene only, so the menu is up and both HUDs are missing
        // until a start button is clicked.
        Assert.True(Shown("GameMenu"));
        Assert.False(Shown("debugHUD"));
        Assert.False(Shown("normalHUD"));
        Run("slide sldNumberOfFires 7", "slide sldSimulationSpeed 4");
        Assert.Equal("7", Text("numberOfFiresVar"));
        Assert.Equal("4", Text("simulationSpeedVar"));
    }

    [Fact]
    public void StartGameBuildsTheMapLightsTheFiresAndSpawnsOnGrass()
    {
        // the test allows fewer fires than the slider's 4, and at least one.
        Run("slide sldNumberOfFires 4", "click btnStartGame");
        Assert.False(Shown("GameMenu"));
        Assert.True(Shown("normalHUD"));
        Assert.False(Shown("debugHUD"));
        Assert.Equal("1000", Text("txtWaterVar"));
        Assert.Equal(144, Cells.Count);
        Assert.InRange(Cells.Count(c => c.IsOnFire), 1, 4);
        Vector3 spawn = PlayerPosition;
        // cells are stored a row of gridSizeZ at a time, so a spawn at x 3, z 5 on a row of 12
        // reads cell 3 * 12 + 5 = 41.
        Assert.Equal(1, Cells[(int)spawn.x * Initialize.gridSizeZ + (int)spawn.z].ObjectType);
        // 66 frames give just over one second, enough for the clock to drop one second and the
        // simulation to take its first step.
        Run("wait 1.1");
        Assert.Equal("02:59", Text("txtTimeVar"));
        Assert.Equal(1, Simulation.iteration);
    }

    [Fact]
    public void DebugGameShowsTheDebugHudAndMovesFast()
    {
        Run("click btnStartGameDebug");
        Assert.True(Shown("debugHUD"));
        Assert.False(Shown("normalHUD"));
        Assert.Equal("1000", Text("txtWaterVar"));
        Vector3 start = PlayerPosition;
        Run("key W 0.5");
        // 30 frames covering more than 10 units is the speed the test expects of a debug game.
        Assert.True(Vector3.Distance(start, PlayerPosition) > 10f);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // Main stops reading once Application.hasQuit is set, so the second line is never run and
        // no screen follows the quit.
        Console.SetIn(new StringReader("click btnQuitGame\nclick btnStartGame\n"));
        Console.SetOut(output);
        Program.Main(new string[0]);
        // the console is put back before the asserts, so a failing assert still reports normally.
        Console.SetOut(console);
        Assert.True(Application.hasQuit);
        Assert.EndsWith("quit" + Environment.NewLine, output.ToString());
        // the water text only appears after a start, so its absence shows the start click never
        // ran.
        Assert.DoesNotContain("txtWaterVar: 1000", output.ToString());
    }

    [Fact]
    public void SimulationStepBurnsTheFiresAndCountsTheTrees()
    {
        Run("click btnStartGame");
        int[] burning = Enumerable.Range(0, Cells.Count).Where(i => Cells[i].IsOnFire).ToArray();
        int[] calories = Cells.Select(c => c.Calories).ToArray();
        // a tree counts as intact here only with its full 4500 calories and no fire.
        int intactTrees = Cells.Count(c => c.ObjectType == 3 && c.Calories == 4500 && !c.IsOnFire);
        Step();
        // Math.Max keeps the expected value at 0 when a cell had fewer calories than the burn
        // rate.
        Assert.All(burning, i => Assert.Equal(Math.Max(calories[i] - Simulation.calorieBurnRate, 0), Cells[i].Calories));
        Assert.All(burning, i => Assert.True(ParticlesPlay(i)));
        Assert.Equal(intactTrees, Simulation.mapCurrentTreeCount);
        // a cell without tree or grass burns on
        StartGameOnMap(MapWithoutObstacles);
        // only cell 1, the type 2 cell of the small map, burns; its 2000 calories then lose one
        // burn rate in the first step.
        SetFires(c => c.ObjectType == 2);
        Run("wait 1.1");
        Assert.Equal(1, Simulation.iteration);
        Assert.Equal(2000 - Simulation.calorieBurnRate, Cells[1].Calories);
    }

    [Fact]
    public void HudCountsDownTheTimeAndShowsTreesAndCaloriesLeft()
    {
        Run("click btnStartGame", "wait 2.1");
        Assert.Equal("02:58", Text("txtTimeVar"));
        Assert.StartsWith(Simulation.mapCurrentTreeCount + " / " + Initialize.mapInitialTreeCount + " : ", Text("txtTreeLeftVar"));
        Assert.EndsWith(" : " + Simulation.score + " %", Text("txtCaloriesLeftVar"));
        Assert.True(Simulation.score < 100);
    }

    [Fact]
    public void OverviewKeysShowAndHideTheStateCubes()
    {
        // "key Alpha1" holds the key for one frame, which is enough for the mode text; the cubes
        // only change at the next step.
        Run("click btnStartGame", "key Alpha1");
        Assert.Equal("Calories", Text("txtOverviewMode"));
        Step();
        Assert.All(Initialize.gridCubeList, c => Assert.True(c.StateCube.GetComponent<Renderer>().enabled));
        Run("key Alpha3");
        Assert.Equal("Off", Text("txtOverviewMode"));
        Step();
        Assert.All(Initialize.gridCubeList, c => Assert.False(c.StateCube.GetComponent<Renderer>().enabled));
    }

    [Fact]
    public void MouseTurnsAndKeysWalkWithTheCameraFollowing()
    {
        // the mouse move lasts one frame: EndFrame sets it back to zero afterwards.
        Run("click btnStartGame", "mouse 6 0");
        Transform camera = GameObject.Find("Main Camera").transform;
        Assert.Equal(90f, camera.localEulerAngles.y, 3);
        Vector3 start = PlayerPosition;
        Run("key W 1");
        // after the quarter turn, W moves along x and D along negative z, each by the distances
        // the test expects for 60 frames.
        Assert.Equal(start.x + 200f / 60f, PlayerPosition.x, 2);
        Assert.Equal(start.z, PlayerPosition.z, 2);
        Run("key D 1");
        Assert.Equal(start.z - 100f / 60f, PlayerPosition.z, 2);
        Assert.Equal(PlayerPosition, camera.position);
    }

    [Fact]
    public void LeftClickThrowsWaterOnTheFireAhead()
    {
        StartUp startUp = Find<StartUp>("GameMenu");
        Run("click btnStartGame");
        // every cell burns and every particle system plays, so only the cell the throw hits can
        // differ afterwards.
        SetFires(c => true);
        Initialize.gridObjectList.ForEach(o => o.Obstacle.GetComponent<ParticleSystem>().Play());
        Run("leftclick");
        // one throw takes one unit of water, from 1000 to 999.
        Assert.Equal("999", Text("txtWaterVar"));
        int doused = Assert.Single(Enumerable.Range(0, Cells.Count), i => !Cells[i].IsOnFire);
        Assert.False(ParticlesPlay(doused));
        Vector3 tile = Initialize.gridObjectList[doused].Obstacle.transform.position;
        // the doused tile lies ahead of the player along z, within one unit on x.
        Assert.True(Math.Abs(tile.x - PlayerPosition.x) < 1f && tile.z > PlayerPosition.z);
        // no water left: nothing is thrown
        startUp.water = 0;
        SetFires(c => true);
        Run("leftclick");
        Assert.Equal(0, startUp.water);
        Assert.All(Cells, c => Assert.True(c.IsOnFire));
        // looking down at the state cube of a cell without tree or grass
        StartGameOnMap(MapWithoutObstacles);
        SetFires(c => true);
        TextWriter console = Console.Error;
        StringWriter log = new StringWriter();
        // Debug.Log writes to Console.Error, so capturing it lets the test check that no exception
        // was logged while the ray hits a state cube.
        Console.SetError(log);
        Run("mouse 0 -3", "leftclick");
        Console.SetError(console);
        Assert.False(Cells[0].IsOnFire);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void SpaceInDebugShowsTheCellAheadAndPaintsTheTerrain()
    {
        Run("click btnStartGameDebug", "key Space");
        // the cell id is read from the text after "ID: " up to the next space.
        int id = int.Parse(Text("txtRayGridVar").Split("ID: ")[1].Split(' ')[0]);
        Assert.Equal(Cells[id].TemperatureAir + " / " + Cells[id].TemperatureObject, Text("txtRayTempVar"));
        Vector3 tile = Initialize.gridObjectList[id].Obstacle.transform.position;
        Assert.True(Math.Abs(tile.x - PlayerPosition.x) < 1f && tile.z > PlayerPosition.z);
        TerrainData terrain = Terrain.activeTerrain.terrainData;
        // the test expects a weight of 3 somewhere in the terrain's alphamaps after the Space
        // press.
        Assert.Contains(3f, terrain.GetAlphamaps(0, 0, terrain.alphamapWidth, terrain.alphamapHeight).Cast<float>());
    }

    [Fact]
    public void EscapeEndsTheGameWithReasonAndScoreAndStopsThePlayer()
    {
        Run("click btnStartGame", "key Escape");
        Assert.False(Shown("normalHUD"));
        Assert.Equal("Du afsluttede spillet", Text("gameOverText"));
        Assert.Equal(Simulation.score.ToString(), Text("gameOverScore"));
        Vector3 stopped = PlayerPosition;
        // 30 frames with W held must leave the player where it stopped.
        Run("key W 0.5");
        Assert.Equal(stopped, PlayerPosition);
        // 181 seconds outlast the game's clock, and the first game-over reason must still be
        // shown.
        Run("wait 181");
        Assert.Equal("Du afsluttede spillet", Text("gameOverText"));
    }

    [Fact]
    public void BackReloadsTheMenuWhereANewGameStarts()
    {
        Run("click btnStartGame", "key Escape");
        Initialize played = Initialize;
        Run("click buttonBack");
        Assert.True(Shown("GameMenu"));
        Assert.False(Shown("GameOver"));
        Assert.False(Shown("normalHUD"));
        // a new Initialize shows the scene was built again rather than reused.
        Assert.NotSame(played, Initialize);
        Run("click btnStartGame");
        Assert.True(Shown("normalHUD"));
        Assert.Equal("1000", Text("txtWaterVar"));
    }
}
