using System;
using System.Collections.Generic;
using System.Windows;

namespace QXSceneEditor.Tools.AStar
{
    /// <summary>
    /// A cell of a found path.
    /// </summary>
    public struct PathFinderNode
    {
        public int X, Y;
        public PathFinderNode(int x, int y) { X = x; Y = y; }
    }

    /// <summary>
    /// A* path finder over grid[x, y]: a cell whose value is 0 is blocked, any other can be walked.
    /// A side step costs 100 and a diagonal one 141; the heuristic is HeuristicEstimate times the
    /// distance to the end (Manhattan, or diagonal distance when Diagonals is on).
    /// </summary>
    public class PathFinderFast
    {
        private readonly byte[,] grid;
        public bool Diagonals { get; set; } = true;
        public int HeuristicEstimate { get; set; }

        public PathFinderFast(byte[,] grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// The path between the whole cells of start and end, from the end at index 0 to the start
        /// at the last index; null when the end cannot be reached.
        /// </summary>
        public List<PathFinderNode> FindPath(Point start, Point end)
        {
            int width = grid.GetLength(0), height = grid.GetLength(1);
            int sx = (int)start.X, sy = (int)start.Y, ex = (int)end.X, ey = (int)end.Y;
            if (ex < 0 || ey < 0 || ex >= width || ey >= height || grid[ex, ey] == 0) return null;
            int[,] cost = new int[width, height];
            PathFinderNode?[,] parent = new PathFinderNode?[width, height];
            bool[,] closed = new bool[width, height];
            for (int x = 0; x < width; x++) for (int y = 0; y < height; y++) cost[x, y] = int.MaxValue;
            PriorityQueue<PathFinderNode, int> open = new PriorityQueue<PathFinderNode, int>();
            cost[sx, sy] = 0;
            open.Enqueue(new PathFinderNode(sx, sy), 0);
            while (open.TryDequeue(out PathFinderNode node, out _))
            {
                if (closed[node.X, node.Y]) continue;
                closed[node.X, node.Y] = true;
                if (node.X == ex && node.Y == ey)
                {
                    List<PathFinderNode> path = new List<PathFinderNode>();
                    for (PathFinderNode? n = node; n != null; n = parent[n.Value.X, n.Value.Y]) path.Add(n.Value);
                    return path;
                }
                for (int dx = -1; dx <= 1; dx++)
                {
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        int x = node.X + dx, y = node.Y + dy;
                        if ((dx == 0 && dy == 0) || (!Diagonals && dx != 0 && dy != 0)) continue;
                        if (x < 0 || y < 0 || x >= width || y >= height || grid[x, y] == 0 || closed[x, y]) continue;
                        int newCost = cost[node.X, node.Y] + (dx != 0 && dy != 0 ? 141 : 100);
                        if (newCost >= cost[x, y]) continue;
                        cost[x, y] = newCost;
                        parent[x, y] = node;
                        int distanceX = Math.Abs(ex - x), distanceY = Math.Abs(ey - y);
                        int distance = Diagonals ? Math.Max(distanceX, distanceY) : distanceX + distanceY;
                        open.Enqueue(new PathFinderNode(x, y), newCost + HeuristicEstimate * distance);
                    }
                }
            }
            return null;
        }
    }
}
