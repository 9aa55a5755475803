/*
 * Links cells on a rectangular board: two cells with the same non-negative value link when a route
 * of at most three straight segments joins them through cells whose value is negative. SearchGrid
 * runs a breadth-first search that counts segments instead of cells, filling a distance grid and a
 * predecessor grid. GetPath walks the predecessor grid back into a list of points. IsConnected
 * tests one chosen pair, FindConnected looks for any linkable pair, and Shuffle redistributes the
 * values over the occupied cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace lianliankan
{
    /// <summary>
    /// A cell coordinate: x is the row, bounded by the grid height, and y is the column, bounded by
    /// the width.
    /// </summary>
    public class IntPoint
    {
        public int x;
        public int y;
        public IntPoint()
        {
            x = 0;
            y = 0;
        }
        public IntPoint(int xValue, int yValue)
        {
            x = xValue;
            y = yValue;
        }
    }

    public class GridUtil
    {
        // modify distance and predecessor
        private static bool TryEnqueue(GridInterface grid,
            GeneralIntegerGrid distance, GeneralIntegerGrid predecessor,
            IntPoint p, IntPoint q, Queue<IntPoint> queue, int n, int m)
        {
            // Leaving the board ends the ray, and returning false stops the caller's loop in this
            // direction.
            if (q.x >= n || q.x < 0 || q.y >= m || q.y < 0)
            {
                return false;
            }
            // set distance and predecessor
            if (distance.GetValue(q) < 0 ||
                    distance.GetValue(p) + 1 < distance.GetValue(q))
            {
                // A negative distance counts as unreached; a reached cell is only rewritten when
                // the new segment count is smaller. An occupied cell also gets a distance here,
                // which is how a target tile is reached, but it is not enqueued, so no route
                // continues through it.
                distance.SetValue(q, distance.GetValue(p) + 1);
                // The predecessor is the ray's origin packed as row*width+column: with width 5,
                // point (2,3) is stored as 13, and GetPath decodes 13/5=2 and 13%5=3.
                predecessor.SetValue(q, p.x * m + p.y);
                if (grid.GetValue(q) < 0)
                {
                    queue.Enqueue(q);
                }
            }
            // This is true only for an empty cell, so the ray runs past empty cells and stops at
            // the first occupied cell or at the edge.
            return grid.GetValue(q) < 0;
        }

        private static void SearchGrid(GridInterface grid, IntPoint st,
            GeneralIntegerGrid distance, GeneralIntegerGrid predecessor)
        {
            int n = grid.GetHeight();
            int m = grid.GetWidth();

            Queue<IntPoint> queue = new Queue<IntPoint>();
            queue.Enqueue(st);
            distance.SetValue(st, 0);
            // Pointing the start at itself marks the root where GetPath's walk ends.
            predecessor.SetValue(st, st.x * m + st.y);

            while (queue.Count() > 0)
            {
                IntPoint p = queue.Dequeue();
                // A cell reached by three segments is not extended, so no route has more than
                // three segments, which means at most two turns.
                if (distance.GetValue(p) >= 3)
                {
                    continue;
                }
                // Each loop with an empty body walks outward from p in one direction until
                // TryEnqueue returns false. Every cell on the ray is one segment further from the
                // start than p.
                for (int i = 1; TryEnqueue(grid, distance, predecessor, p,
                    new IntPoint(p.x - i, p.y), queue, n, m); i++) ;
                for (int i = 1; TryEnqueue(grid, distance, predecessor, p,
                    new IntPoint(p.x + i, p.y), queue, n, m); i++) ;
                for (int i = 1; TryEnqueue(grid, distance, predecessor, p,
                    new IntPoint(p.x, p.y - i), queue, n, m); i++) ;
                for (int i = 1; TryEnqueue(grid, distance, predecessor, p,
                    new IntPoint(p.x, p.y + i), queue, n, m); i++) ;
            }
        }

        private static List<IntPoint> GetPath(GeneralIntegerGrid predecessor,
            IntPoint p, IntPoint q)
        {
            int n = predecessor.GetHeight();
            int m = predecessor.GetWidth();

            List<IntPoint> list = new List<IntPoint>();
            while (true)
            {
                // Predecessors are ray origins, so the list holds only the endpoints and turning
                // points of the route, collected from q backward.
                list.Add(q);
                int pre = predecessor.GetValue(q);
                int x = pre / m;
                int y = pre % m;
                // A predecessor that points to the cell itself marks the search start.
                if (x == q.x && y == q.y)
                    break;
                q = new IntPoint(x, y);
            }
            list.Reverse();
            return list;
        }

        public static List<IntPoint> IsConnected(GridInterface grid,
            IntPoint st, IntPoint ed)
        {
            // Different values never link, so the search is skipped.
            if (grid.GetValue(st) != grid.GetValue(ed))
            {
                return null;
            }
            GeneralIntegerGrid distance = new GeneralIntegerGrid(
                grid.GetHeight(), grid.GetWidth());
            GeneralIntegerGrid predecessor = new GeneralIntegerGrid(
                grid.GetHeight(), grid.GetWidth());
            // search grid
            SearchGrid(grid, st, distance, predecessor);
            // A distance of 0 means ed is st itself, which gives a one-point list. A negative
            // distance means the search never reached ed.
            if (distance.GetValue(ed) >= 0 && distance.GetValue(ed) <= 3)
            {
                return GetPath(predecessor, st, ed);
            }
            return null;
        }

        /// <summary>
        /// Runs one full search per occupied cell and returns the path of the first linkable pair
        /// in row-major order, or null when no pair links.
        /// </summary>
        public static List<IntPoint> FindConnected(GridInterface grid)
        {
            int n = grid.GetHeight();
            int m = grid.GetWidth();
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    IntPoint st = new IntPoint(i, j);
                    if (grid.GetValue(st) < 0)
                    {
                        continue;
                    }
                    GeneralIntegerGrid distance = new GeneralIntegerGrid(
                        grid.GetHeight(), grid.GetWidth());
                    GeneralIntegerGrid predecessor = new GeneralIntegerGrid(
                        grid.GetHeight(), grid.GetWidth());
                    // search grid
                    SearchGrid(grid, st, distance, predecessor);
                    for (int k = 0; k < n; k++)
                    {
                        for (int l = 0; l < m; l++)
                        {
                            IntPoint ed = new IntPoint(k, l);
                            if (grid.GetValue(ed) != grid.GetValue(st))
                            {
                                continue;
                            }
                            int dis = distance.GetValue(ed);
                            // Requiring dis > 0 keeps st from matching itself.
                            if (dis > 0 && dis <= 3)
                            {
                                return GetPath(predecessor, st, ed);
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Each value keeps its count, so pairs stay matchable. Only the cells that were occupied
        /// are written in the result.
        /// </summary>
        public static GridInterface Shuffle(GridInterface grid)
        {
            int n = grid.GetHeight();
            int m = grid.GetWidth();
            int[] list = new int[n * m];
            int idx = 0;
            // store list of first copy
            GeneralIntegerGrid first = new GeneralIntegerGrid(n, m);
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    int val = grid.GetValue(i, j);
                    first.SetValue(i, j, val);
                    if (val >= 0)
                    {
                        // idx ends as the number of occupied cells, and only list[0..idx) is used.
                        list[idx++] = val;
                    }
                }
            }
            // random reorder this value
            Random rnd = new Random((int)DateTime.Now.Ticks % 1000003);
            // Swaps a random slot with slot 0, 4*idx times. When idx is 0 the body never runs.
            for (int i = 0; i < idx * 4; i++)
            {
                int x = rnd.Next(idx);
                int temp = list[0];
                list[0] = list[x];
                list[x] = temp;
            }
            // store list of second copy
            GeneralIntegerGrid copy = new GeneralIntegerGrid(n, m);
            int j1 = 0;
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    if (first.GetValue(i, j) >= 0)
                    {
                        // Cells are refilled in the same row-major order they were read in, so j1
                        // ends equal to idx.
                        copy.SetValue(i, j, list[j1++]);
                    }
                }
            }
            return copy;
        }
    }

    /// <summary>
    /// Callers here treat a negative value as an empty cell and any other value as a tile kind.
    /// </summary>
    public interface GridInterface
    {
        int GetWidth();
        int GetHeight();
        int GetValue(IntPoint p);
        int GetValue(int x, int y);
    }
}
