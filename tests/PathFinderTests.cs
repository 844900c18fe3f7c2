/*
 * Checks the grid path finder on a 5×5 map whose column 2 is blocked except at row 4. Paths come
 * back ordered from the end cell to the start and hold only non-zero cells; without diagonals they
 * move one cell at a time. Blocked, out-of-range and unreachable targets give null.
 */
using System;
using System.Linq;
using System.Windows;
using QXSceneEditor.Tools.AStar;
using Xunit;

namespace QXSceneEditor.Tests
{
    public class PathFinderTests
    {
        [Fact]
        public void FindsContiguousPathsRoundWallsFromEndToStart()
        {
            byte[,] grid = new byte[5, 5];
            // Cells with x = 2 and y < 4 are 0 (blocked); every other cell is 1.
            for (int x = 0; x < 5; x++) for (int y = 0; y < 5; y++) grid[x, y] = (byte)(x == 2 && y < 4 ? 0 : 1);
            // The start (0.6,0.2) falls in cell (0,0). The detour runs down column 0 (5 cells),
            // along row 4 through (1,4), (2,4) and (3,4) (3 cells), and up column 4 (5 cells), for
            // 13 in all.
            var path = new PathFinderFast(grid) { Diagonals = false, HeuristicEstimate = 100 }.FindPath(new Point(0.6, 0.2), new Point(4, 0));
            Assert.Equal((4, 0), (path[0].X, path[0].Y));
            Assert.Equal((0, 0), (path[^1].X, path[^1].Y));
            Assert.Equal(13, path.Count);
            Assert.All(path, n => Assert.NotEqual(0, grid[n.X, n.Y]));
            Assert.All(path.Zip(path.Skip(1)), s => Assert.Equal(1, Math.Abs(s.First.X - s.Second.X) + Math.Abs(s.First.Y - s.Second.Y)));

            var diagonal = new PathFinderFast(grid) { Diagonals = true, HeuristicEstimate = 100 }.FindPath(new Point(0, 0), new Point(4, 0));
            // Diagonal steps shorten the same detour to 9 cells, and a start equal to the end
            // gives a single node.
            Assert.Equal(9, diagonal.Count);
            Assert.Single(new PathFinderFast(grid).FindPath(new Point(1, 1), new Point(1, 1)));

            // A blocked target (2,0) and a target outside the grid (5,0) both give null. Closing
            // (2,4) then cuts the map in two, so (4,0) can no longer be reached.
            Assert.Null(new PathFinderFast(grid).FindPath(new Point(0, 0), new Point(2, 0)));
            Assert.Null(new PathFinderFast(grid).FindPath(new Point(0, 0), new Point(5, 0)));
            grid[2, 4] = 0;
            Assert.Null(new PathFinderFast(grid).FindPath(new Point(0, 0), new Point(4, 0)));
        }
    }
}
