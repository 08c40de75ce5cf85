/*
 * Reads a text tile map into a row-by-column int array. The first line gives the row count, the
 * second the column count, and every later line is one row of two-digit cell codes. When a Level
 * is supplied, its map size in tiles and its pixel size are filled in from the same dimensions.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace BallSpill
{
    public static class LoadTXT
    {
        public static int[,] Load(string path, Edgeland.Level level)
        {

            int[,] map;

            using (StreamReader sr = new StreamReader(path))
            {
                // The first line read is the first dimension (rows, mapH) and the second is
                // columns (mapW).
                map = new int[Convert.ToInt32(sr.ReadLine()), Convert.ToInt32(sr.ReadLine())]; // read first two lines

                if (level != null)
                {
                    level.mapW = map.GetLength(1);
                    level.mapH = map.GetLength(0);
                }

                String line;
                int x = 0; int y = 0;

                while ((line = sr.ReadLine()) != null)
                {

                    int count = 0;
                    string s = "";
                    // Each pair of characters is one cell. For example, "010203" gives 1, 2, 3. A
                    // trailing single character is dropped, a pair that is not digits throws
                    // FormatException, and rows or cells beyond the declared size throw
                    // IndexOutOfRangeException.
                    foreach (char c in line)
                    {

                        count++;
                        s += Convert.ToString(c);

                        if (count == 2)
                        {
                            map[y, x] = Convert.ToInt32(s);
                            x++;
                            s = "";
                            count = 0;
                        }

                    }
                    y++;
                    x = 0;
                }

                if (level != null)
                {
                    // Pixel size is tiles times TILE_SIZE on each axis.
                    level.levelSize = new Vector2(level.mapW * GameSettings.TILE_SIZE, level.mapH * GameSettings.TILE_SIZE);
                }



            }
            return map;
        }
    }
}
