/*
 * Tests the BFSPath script through a helper that captures standard output, since the script
 * reports by logging. Each test attaches a fresh script to a new GameObject, calls Start and sets
 * the map size before anything else. The tests then check routes, logs, input checks, noise, the
 * search limits and the cost rounding. The destination is read back from BFSNode's static fields,
 * which is why the tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// BFSNode's start and finish are statics, and the logs are read from standard output.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BFSPathTests
{
    /// <summary>
    /// Runs the action with standard output captured, and returns what it logged.
    /// </summary>
    public static string Logs(Action action)
    {
        // The writer is restored in finally, so a throwing action doesn't leave later output
        // redirected into this test's writer.
        TextWriter stdout = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(stdout);
        }
        return writer.ToString();
    }

    private static BFSPath Attach(int width, int height)
    {
        BFSPath path = new GameObject().AddComponent<BFSPath>();
        path.Start();
        path.setMapSize(width, height);
        return path;
    }

    /// <summary>
    /// Checks that the route runs from the finish back to the start, one orthogonal cell a step.
    /// </summary>
    private static void AssertRoute(List<int> route, int sx, int sy, int fx, int fy)
    {
        // A shortest orthogonal route holds the distance plus one cells, two ints each; from 0.0
        // to 4.3 that is 2 * (4 + 3 + 1) = 16.
        Assert.Equal(2 * (Math.Abs(fx - sx) + Math.Abs(fy - sy) + 1), route.Count);
        Assert.Equal(new[] { fx, fy }, route.GetRange(0, 2));
        Assert.Equal(new[] { sx, sy }, route.GetRange(route.Count - 2, 2));
        for (int i = 2; i < route.Count; i += 2)
        {
            // Each pair must differ from the one before by exactly one step along x or y.
            Assert.Equal(1, Math.Abs(route[i] - route[i - 2]) + Math.Abs(route[i + 1] - route[i - 1]));
        }
    }

    [Fact]
    public void FindsARouteFromTheFinishBackToTheStart()
    {
        BFSPath path = Attach(5, 5);
        path.setDestination(0, 0, 4, 3);
        List<int> route = null;
        string logs = Logs(() => route = path.findPath());

        AssertRoute(route, 0, 0, 4, 3);
        Assert.Contains("Looking for a path between 0.0 and 4.3", logs);
        // 7 is the unweighted distance from 0.0 to 4.3, that is 4 + 3.
        Assert.Contains("Cost for 0.0 -> 7", logs);
        Assert.Contains("OPEN : 0.0(7), ", logs);
        Assert.Contains("PICKED : 0.0", logs);
        Assert.Contains("adding new (1.0)", logs);
        Assert.Contains("reading : ", logs);
    }

    [Fact]
    public void SearchesAfreshEachCall()
    {
        BFSPath path = Attach(5, 5);
        path.setDestination(0, 0, 4, 4);
        AssertRoute(path.findPath(), 0, 0, 4, 4);
        path.setDestination(4, 4, 0, 0);
        // Reversing the ends on the same script must give the reversed route, so no state from the
        // first search may carry over.
        AssertRoute(path.findPath(), 4, 4, 0, 0);
        // The safe budget holds for each search, not for all of them.
        for (int i = 0; i < 30; i++)
        {
            AssertRoute(path.findPath(), 4, 4, 0, 0);
        }
    }

    [Fact]
    public void PrintsTheOpenListAsPositionsAndCosts()
    {
        BFSPath path = Attach(5, 5);
        path.setDestination(0, 0, 4, 3);
        // Dropping "\r" makes the comparisons independent of the platform's line ending.
        string logs = Logs(() => path.findPath()).Replace("\r", "");
        // The finish is picked from the last open list; the rest stays open.
        string picked = "OPEN : 4.3(0), ";
        // The last open list printed is the one headed by the finish at cost 0; what follows it on
        // that line is what stays open after the search.
        int from = logs.LastIndexOf(picked) + picked.Length;
        string rest = logs.Substring(from, logs.IndexOf('\n', from) - from);
        Assert.Contains("3.2(2), ", rest);
        // After the search, print and printOpen both show that remaining open list, only under
        // different prefixes.
        Assert.Equal("-> " + rest + "\n", Logs(path.print).Replace("\r", ""));
        Assert.Equal("OPEN : " + rest + "\n", Logs(path.printOpen).Replace("\r", ""));
    }

    [Fact]
    public void RefusesBadMapSizesAndDestinationsAndKeepsTheOldOnes()
    {
        BFSPath path = Attach(5, 5);
        string logs = Logs(() =>
        {
            path.setMapSize(0, 5);
            path.setMapSize(5, -1);
        });
        // Both calls are rejected, one for a zero width and one for a negative height.
        Assert.Equal("Wrong params for map size !\nWrong params for map size !\n", logs.Replace("\r", ""));
        path.setDestination(1, 2, 4, 4);
        // Accepting x and y of 4 shows that the 5 by 5 size still holds after the rejected calls.
        Assert.Equal((1, 2, 4, 4), (BFSNode.startX, BFSNode.startY, BFSNode.finishX, BFSNode.finishY));

        // A coordinate equal to the size is out of range, so valid values run from 0 to size - 1.
        Assert.Contains("Wrong params for start node !", Logs(() => path.setDestination(5, 0, 0, 0)));
        Assert.Contains("Wrong params for start node !", Logs(() => path.setDestination(0, -1, 0, 0)));
        Assert.Contains("Wrong params for finish node !", Logs(() => path.setDestination(0, 0, 0, 5)));
        Assert.Contains("Wrong params for finish node !", Logs(() => path.setDestination(0, 0, -1, 0)));
        Assert.Equal((1, 2, 4, 4), (BFSNode.startX, BFSNode.startY, BFSNode.finishX, BFSNode.finishY));
    }

    [Fact]
    public void NoiseWeightsTheCostsUntilItIsCleared()
    {
        BFSPath path = Attach(6, 4);
        path.setDestination(0, 0, 4, 3);
        path.generateNoise();
        Assert.Equal(6, path.noiseArr.GetLength(0));
        Assert.Equal(4, path.noiseArr.GetLength(1));
        foreach (float value in path.noiseArr)
        {
            Assert.InRange(value, 0f, 1f);
        }
        List<int> route = null;
        string logs = Logs(() => route = path.findPath());
        // Math.Round also rounds .5 to even, so it matches the script's cost of the noise at 0.0
        // times the distance 7.
        Assert.Contains("Cost for 0.0 -> " + Math.Round(path.noiseArr[0, 0] * 7f), logs);
        Assert.Equal(new[] { 0, 0 }, route.GetRange(route.Count - 2, 2));

        path = Attach(6, 4);
        path.setDestination(0, 0, 4, 3);
        path.generateNoise();
        path.clearNoise();
        logs = Logs(() => route = path.findPath());
        Assert.Contains("Cost for 0.0 -> 7", logs);
        AssertRoute(route, 0, 0, 4, 3);
    }

    [Fact]
    public void StopsWhenTheSafeBudgetOrTheBacktrackRunsOut()
    {
        BFSPath path = Attach(5, 5);
        path.setDestination(0, 0, 4, 3);
        // A budget of 1 stops the search early, and findPath then returns null.
        path.safe = 1;
        List<int> route = new List<int>();
        Assert.Contains("safe", Logs(() => route = path.findPath()));
        Assert.Null(route);

        path = Attach(60, 1);
        path.setDestination(0, 0, 59, 0);
        Assert.Contains("sfc", Logs(() => route = path.findPath()));
        // On a 60 by 1 corridor the backtrack is cut short: 102 ints are 51 cells, running from
        // 59.0 down to 9.0 instead of reaching 0.0.
        Assert.Equal(102, route.Count);
        Assert.Equal(new[] { 59, 0 }, route.GetRange(0, 2));
        Assert.Equal(new[] { 9, 0 }, route.GetRange(100, 2));
    }

    [Fact]
    public void CostIsTheWeightedDistanceRoundedToEven()
    {
        Attach(8, 8).setDestination(0, 0, 5, 7);
        // With the finish at 5.7, the node 2.3 lies 3 + 4 = 7 away; 7 * 0.5 = 3.5 rounds to the
        // even 4.
        Assert.Equal(4, new BFSNode(2, 3, 2, 3, 0.5f).cost);
        Assert.Equal(4f, BFSNode.coalculateCost(2, 3, 0.5f));
        // The node 2.5 lies 3 + 2 = 5 away; 5 * 0.5 = 2.5 rounds to the even 2.
        Assert.Equal(2, new BFSNode(2, 5, 2, 5, 0.5f).cost);
    }
}
