/*
 * Each test checks one rule of the game against exact numbers: how the map file becomes the grid,
 * how fire spreads and burns, how air temperature moves, which condition ends a game and which
 * colour each overlay mode picks. Fires are set by hand after a start and read after Step, so each
 * check covers exactly one simulation step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// the rules the game rests on: the map file, the fire, the game-over reasons and the overlay colours
public class RuleTests : Game
{
    [Fact]
    public void MapFileGivesSizesTypesAndCounts()
    {
        StartGameOnMap("3,2\r\n1,3\r\n3,3\r\n1,1\r\n");
        Assert.Equal((3, 2), (Initialize.gridSizeX, Initialize.gridSizeZ));
        // the file's first line gives the sizes 3 and 2, and the next three lines are read row by
        // row into 1,3 then 3,3 then 1,1.
        Assert.Equal(new[] { 1, 3, 3, 3, 1, 1 }, Cells.Select(c => c.ObjectType));
        Assert.Equal(3, Initialize.mapInitialTreeCount);
        Assert.Equal(3 * 4500 + 3 * 50, Initialize.mapInitialCalories);
    }

    [Fact]
    public void FireCatchesOnlyNextToFire()
    {
        Run("click btnStartGame");
        // fires sit on even rows up to 6, so odd rows up to 7 touch a fire while rows from 8 on
        // touch none.
        SetFires(c => c.XGridPos % 2 == 0 && c.XGridPos <= 6);
        Step();
        Assert.Contains(Cells, c => c.XGridPos % 2 == 1 && c.XGridPos <= 7 && c.IsOnFire);
        // row 8 touches only row 7, which catches during the same step, so one step does not pass
        // fire on twice.
        Assert.DoesNotContain(Cells, c => c.XGridPos >= 8 && c.IsOnFire);
        // from the first cells of the rows, and from the last cell of the next row
        Simulation.fireNeighborModifier = 100f;
        int last = Initialize.gridSizeZ - 1;
        SetFires(c => c.ZGridPos == 0 || (c.XGridPos == 10 && c.ZGridPos == last));
        Step();
        Assert.Contains(Cells, c => c.ZGridPos == 1 && c.IsOnFire);
        Assert.Contains(Cells, c => c.XGridPos == 9 && c.ZGridPos >= last - 1 && c.IsOnFire);
    }

    [Fact]
    public void BurningCellLosesItsCaloriesAndGoesOutAtZero()
    {
        Run("click btnStartGame");
        SetFires(c => c == Cells[0]);
        // one step's burn leaves exactly 0 calories, yet the cell is still on fire after that
        // step; it goes out at the next.
        Cells[0].Calories = Simulation.calorieBurnRate;
        Step();
        Assert.True(Cells[0].IsOnFire);
        Assert.Equal(0, Cells[0].Calories);
        Step();
        Assert.False(Cells[0].IsOnFire);
        Step();
        Assert.False(Cells[0].IsOnFire);
        // the third step checks the cell stays out and its particles have stopped.
        Assert.False(ParticlesPlay(0));
    }

    [Fact]
    public void AirTemperatureRisesOnFireAndAveragesElsewhere()
    {
        Run("click btnStartGame");
        // burning is the cell at x 2, z 2 and calm the cell at x 8, z 5, both away from the grid's
        // edges.
        int sizeZ = Initialize.gridSizeZ, burning = 2 * sizeZ + 2, calm = 8 * sizeZ + 5;
        SetFires(c => c == Cells[burning]);
        float[] air = Cells.Select(c => c.TemperatureAir).ToArray();
        Step();
        Assert.Equal(800f, Cells[burning].TemperatureObject);
        // the air moves halfway towards 800, so air at 20 becomes 410.
        Assert.Equal(800f - (800f - air[burning]) / 2, Cells[burning].TemperatureAir, 3);
        // Around averages the air read before the step over the rows above, at and below a cell,
        // at the given z offsets: nine cells inside, six at a row's end.
        float Around(int cell, int[] zOffsets) => new[] { -sizeZ, 0, sizeZ }.SelectMany(row => zOffsets, (row, z) => air[cell + row + z]).Average();
        Assert.Equal(Around(calm, new[] { -1, 0, 1 }), Cells[calm].TemperatureAir, 3);
        // the first and the last cell of a row average over the cells beside them
        Assert.Equal(Around(8 * sizeZ, new[] { 0, 1 }), Cells[8 * sizeZ].TemperatureAir, 3);
        Assert.Equal(Around(9 * sizeZ - 1, new[] { -1, 0 }), Cells[9 * sizeZ - 1].TemperatureAir, 3);
    }

    [Fact]
    public void TimeRunningOutEndsTheGame()
    {
        // with the speed at 10 and each burn 100 calories, cell 0 burns beyond the 181.5 seconds
        // (10890 frames) that pass.
        Run("slide sldSimulationSpeed 10", "click btnStartGame");
        // a fire that outlasts the time
        Simulation.calorieBurnRate = 100;
        SetFires(c => c == Cells[0]);
        Run("wait 181.5");
        Assert.Equal("Tiden løb ud!", Text("gameOverText"));
        Assert.Equal(Simulation.score.ToString(), Text("gameOverScore"));
    }

    [Theory]
    [InlineData(true, "Ingen levende træer tilbage!")]
    [InlineData(false, "Der er ikke flere ildebrande tilbage!")]
    public void NoTreeOrNoFireLeftEndsTheGame(bool everyCellBurns, string reason)
    {
        Run("click btnStartGame");
        // when every cell burns, the first case's text is expected, and when none burn, the
        // second's, each after one step.
        SetFires(c => everyCellBurns);
        Step();
        Assert.Equal(reason, Text("gameOverText"));
        Assert.Equal(Simulation.score.ToString(), Text("gameOverScore"));
    }

    [Fact]
    public void OverlayColoursFollowEachModesReading()
    {
        Run("click btnStartGame", "key Alpha1");
        SetFires(c => c == Cells[0]);
        Step();
        AssertColours(initialize => initialize.calorieColors, c => c.Calories / Initialize.maxCalories);
        Run("key Alpha2");
        Assert.Equal("TemperatureAir", Text("txtOverviewMode"));
        Step();
        AssertColours(initialize => initialize.heatColors, c => c.TemperatureAir / Initialize.maxTemperatureAir);
        Run("key Alpha4");
        Assert.Equal("TemperatureObject", Text("txtOverviewMode"));
        Step();
        AssertColours(initialize => initialize.heatColors, c => c.TemperatureObject / Initialize.maxTemperatureAir);
    }

    static void AssertColours(System.Func<Initialize, Color[]> scale, System.Func<GridCell, float> share)
    {
        Color[] colours = scale(Initialize);
        // a share is scaled by the colour count and cut down to an index, so 0.5 with 10 colours
        // picks colour 5.
        Assert.All(Enumerable.Range(0, Cells.Count), i => Assert.Equal(colours[(int)(share(Cells[i]) * colours.Length)], Initialize.gridCubeList[i].StateCube.GetComponent<Renderer>().material.color));
    }
}
