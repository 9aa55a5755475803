/*
 * Tests GridUtil's rules for joining tiles, its hint search and its shuffle on small boards built
 * from strings. Board builds each grid and Cells turns a returned path into coordinate pairs.
 * IsConnected and FindConnected are expected to give either a path through the cells where the
 * line turns, or null. Points are (row, column), as Board fills them.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace lianliankan
{
    public class GridUtilTests
    {
        // Each string is a row: '.' is an empty cell, a digit is the picture of a tile.
        private static GeneralIntegerGrid Board(params string[] rows)
        {
            // The width comes from the first row, so every row should be as long as the first.
            // Unset cells stand for empty ones, and the shuffle test reads an empty cell as a
            // value below zero.
            GeneralIntegerGrid grid = new GeneralIntegerGrid(rows.Length, rows[0].Length);
            for (int i = 0; i < rows.Length; i++)
            {
                for (int j = 0; j < rows[i].Length; j++)
                {
                    if (rows[i][j] != '.')
                    {
                        // A digit character minus '0' gives its number, so '2' is stored as
                        // picture 2.
                        grid.SetValue(i, j, rows[i][j] - '0');
                    }
                }
            }
            return grid;
        }

        private static int[][] Cells(List<IntPoint> path)
        {
            // The path becomes plain int arrays so Assert.Equal can compare it element by element
            // against literal coordinates.
            return path.Select(p => new[] { p.x, p.y }).ToArray();
        }

        [Fact]
        public void EqualTilesJoinWithUpToTwoTurnsAndThePathListsEachTurningCell()
        {
            GeneralIntegerGrid straight = Board(
                ".....",
                ".1.1.",
                ".....");
            // A straight line has no turns, so the path holds only its two ends.
            Assert.Equal(new[] { new[] { 1, 1 }, new[] { 1, 3 } },
                Cells(GridUtil.IsConnected(straight, new IntPoint(1, 1), new IntPoint(1, 3))));

            GeneralIntegerGrid oneTurn = Board(
                ".....",
                ".1...",
                ".2.1.",
                ".....");
            // The path runs right along row 1 to (1,3) and turns down there, so that corner lies
            // between the ends.
            Assert.Equal(new[] { new[] { 1, 1 }, new[] { 1, 3 }, new[] { 2, 3 } },
                Cells(GridUtil.IsConnected(oneTurn, new IntPoint(1, 1), new IntPoint(2, 3))));

            // The 2 between them sends the path round the empty border row.
            GeneralIntegerGrid twoTurns = Board(
                ".....",
                ".121.",
                ".....");
            Assert.Equal(new[] { new[] { 1, 1 }, new[] { 0, 1 }, new[] { 0, 3 }, new[] { 1, 3 } },
                Cells(GridUtil.IsConnected(twoTurns, new IntPoint(1, 1), new IntPoint(1, 3))));
        }

        [Fact]
        public void TilesDoNotJoinWhenItTakesThreeTurnsOrEveryPathIsBlockedOrThePicturesDiffer()
        {
            // The only way round takes down, right, up and right again.
            GeneralIntegerGrid threeTurns = Board(
                "12.1",
                ".2.2",
                "...2",
                "2222");
            // Neither tile has an empty neighbour leading to the other within two turns, so no
            // path is expected.
            Assert.Null(GridUtil.IsConnected(threeTurns, new IntPoint(0, 0), new IntPoint(0, 3)));

            GeneralIntegerGrid blocked = Board(
                "222",
                "121",
                "222");
            // Every neighbour of both 1s is a 2.
            Assert.Null(GridUtil.IsConnected(blocked, new IntPoint(1, 0), new IntPoint(1, 2)));

            GeneralIntegerGrid differ = Board("1.2");
            // The cell between them is empty, but the pictures differ.
            Assert.Null(GridUtil.IsConnected(differ, new IntPoint(0, 0), new IntPoint(0, 2)));
        }

        [Fact]
        public void HintFindsAJoinablePairAndNeverPairsATileWithItself()
        {
            // The 1 at the top left is scanned first but is walled in, so the 2s are the pair.
            GeneralIntegerGrid grid = Board(
                "121",
                "2..");
            List<IntPoint> path = GridUtil.FindConnected(grid);
            // The path runs down from (0,1) and turns left at (1,1).
            Assert.Equal(new[] { new[] { 0, 1 }, new[] { 1, 1 }, new[] { 1, 0 } }, Cells(path));
        }

        [Fact]
        public void HintIsNullWhenNoPairJoins()
        {
            // No cell is empty, and each 1 or 2 is cut off from its twin by the other picture.
            Assert.Null(GridUtil.FindConnected(Board("1212")));
        }

        [Fact]
        public void ShuffleKeepsEmptyCellsEmptyAndEachPictureItsCount()
        {
            GeneralIntegerGrid grid = Board(
                "......",
                ".1122.",
                ".3.34.",
                ".4556.",
                ".6....");
            GridInterface shuffled = GridUtil.Shuffle(grid);
            List<int> before = new List<int>();
            List<int> after = new List<int>();
            for (int i = 0; i < grid.GetHeight(); i++)
            {
                for (int j = 0; j < grid.GetWidth(); j++)
                {
                    // A cell must be empty in both grids or in neither.
                    Assert.Equal(grid.GetValue(i, j) < 0, shuffled.GetValue(i, j) < 0);
                    before.Add(grid.GetValue(i, j));
                    after.Add(shuffled.GetValue(i, j));
                }
            }
            // The sorted values match only if each picture keeps its count, for example the two 4s
            // staying two.
            Assert.Equal(before.OrderBy(v => v), after.OrderBy(v => v));
        }
    }
}
