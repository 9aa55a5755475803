/*
 * Stores a rectangular integer grid behind GridInterface, with every cell starting at -1. The
 * first index (IntPoint x) is the row and the second (y) is the column.
 */
namespace lianliankan
{
    public class GeneralIntegerGrid:GridInterface
    {
        private int[,] values;
        private int n, m;
        /// <summary>
        /// h becomes the first array dimension, so GetHeight returns h and GetWidth returns w.
        /// </summary>
        public GeneralIntegerGrid(int h, int w)
        {
            values = new int[h, w];
            n = h;
            m = w;
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    values[i, j] = -1;
                }
            }
        }

        public int GetWidth()
        {
            return m;
        }

        public int GetHeight()
        {
            return n;
        }

        public int GetValue(IntPoint p)
        {
            return values[p.x, p.y];
        }

        public int GetValue(int x, int y)
        {
            return values[x,y];
        }

        
        public void SetValue(IntPoint p, int value)
        {
            values[p.x, p.y] = value;
        }

        public void SetValue(int x, int y, int value)
        {
            values[x,y] = value;
        }
    }
}
