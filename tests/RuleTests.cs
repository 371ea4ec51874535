/*
 * Checks the rules the game's jobs depend on, each by calling MapData, Field or Timer directly
 * after a seeded farm has loaded. The map's grid turns positions into cell indexes and tracks how
 * many plots are enabled against a limit. Plots count as ready or dead only when all of their
 * crops are. The timer reports its end once for each start.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>
/// The rules that the jobs rest on: the map's grid, a plot's ready and dead states, the timer.
/// </summary>
public class RuleTests
{
    [Fact]
    public void gridMapsPointsToCellsAndCountsFreeOnes()
    {
        farm(31);
        MapData map = MapData.get();
        // The point at x -24 lands in column 0 and the one at x 4.9 lands in column 2. Cell (2, 2)
        // is where the house stands, so it has no plot, and cells outside 0..4 do not exist.
        Vec2i corner = map.getNearestField(new Vector3(-24, 0, 24.9f));
        Assert.Equal((0, 4), (corner.x, corner.y));
        Vec2i house = map.getNearestField(new Vector3(4.9f, 0, -4.9f));
        Assert.Equal((2, 2), (house.x, house.y));
        Assert.True(map.doesFieldExists(corner));
        Assert.False(map.doesFieldExists(house));
        Assert.False(map.doesFieldExists(new Vec2i { x = 5, y = 0 }));
        Assert.False(map.doesFieldExists(new Vec2i { x = 0, y = -1 }));

        for (int i = 1; i < 25; i++)
        {
            // This enables indexes 0 to 24 except 12, which is the house cell, so 24 cells are on.
            map.m_enabledFields[i == 12 ? 0 : i] = true;
        }
        map.m_maxField = 25;
        // With every existing cell enabled there is no free cell. After cell 0 is turned off, 23
        // are enabled: that count is below a limit of 25 but equal to a limit of 23.
        Assert.False(map.hasFreeField());
        map.m_enabledFields[0] = false;
        Assert.True(map.hasFreeField());
        map.m_maxField = 23;
        Assert.False(map.hasFreeField());
    }

    [Fact]
    public void closestHarvestablePlotSkipsClaimedOnes()
    {
        farm(32);
        MapData map = MapData.get();
        Field near = map.getField(1, 2);
        Field far = map.getField(4, 2);
        // An x of -1 means no plot can be harvested.
        Assert.Equal(-1, map.getClosestHarvestableField(Vector3.zero).x);
        foreach (Field field in new[] { near, far })
        {
            field.gameObject.SetActive(true);
            field.plant(CropType.Turnip);
        }
        run(10.1f);
        Vec2i found = map.getClosestHarvestableField(Vector3.zero);
        Assert.Equal((1, 2), (found.x, found.y));
        // Plot (1, 2) is closer to the origin than (4, 2), so it wins until it is flagged, and
        // after that the search skips it.
        near.m_flaged = true;
        found = map.getClosestHarvestableField(Vector3.zero);
        Assert.Equal((4, 2), (found.x, found.y));
    }

    [Fact]
    public void plotIsReadyAndDeadOnlyWhenEveryCropIs()
    {
        farm(33);
        Field field = MapData.get().getField(0, 0);
        field.gameObject.SetActive(true);
        field.plant(CropType.Strawberry);
        // Crops in the same plot ripen at different times, so the plot only counts as ready, and
        // later as dead, once every crop has.
        Assert.True(waitFor(() => field.m_crops.Any(crop => crop.isFullyGrown()), 10.1f));
        Assert.False(field.isReadyToHarvest());
        Assert.True(waitFor(field.isReadyToHarvest, 10));
        field.setBasketIcon();
        Assert.True(waitFor(() => field.m_crops.Any(crop => crop.isDead()), 20.1f));
        Assert.False(field.isFullyDead());
        Assert.True(waitFor(field.isFullyDead, 20));
    }

    [Fact]
    public void timerEndsOncePerStart()
    {
        farm(34);
        Timer timer = new Timer();
        Assert.False(timer.isEndedOnce());
        timer.start(0.05f);
        // The third step is the first one after which isEndedOnce returns true, and a second call
        // right after returns false until start runs again.
        timer.step();
        timer.step();
        Assert.False(timer.isEndedOnce());
        timer.step();
        Assert.True(timer.isEndedOnce());
        Assert.False(timer.isEndedOnce());
        timer.start(0.01f);
        timer.step();
        Assert.True(timer.isEndedOnce());
    }
}
