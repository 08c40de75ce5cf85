/*
 * Holds game-wide constants and builds three-point Vertices lists for triangle shapes. Pixel
 * lengths are divided by GameSettings.SCALE before the offset is added, so the offset must already
 * be in those scaled units. Both triangle builders put the first corner at the offset and differ
 * only in which other corners they pick.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Contacts;


namespace BallSpill
{
    public static class GameSettings
    {
        public const int SCREEN_WIDTH = 1280;
        public const int SCREEN_HEIGHT = 720;
        /// <summary>
        /// Divisor from pixels to the units of the vertex lists built below; a 32-pixel tile
        /// becomes 32 / 128 = 0.25.
        /// </summary>
        public const int SCALE = 128;
        public const int TILE_SIZE = 32;
        public const int TILEMAP_SIZE = 8;
        public const int SCREEN_WIDTH_TILES = 41;
        public const int SCREEN_HEIGHT_TILES = 24;
        public const int BALL_R = 16;

        public const float MAX_LINEAR_VELOCITY = 7f;
        public const float MAX_ANGULAR_VELOCITY = 40f;

        public static Vector2 GRAVITY = new Vector2(0, 9.8f); // jordas gravitasjonsakselerasjon

        public static int PHYSIC_LAYER = 1;
        public static int GRAPHIC_LAYER = 0;

        public static int OBJECT_LAYER = 2;

        public const float START_TIME = 0f;

        public const int LAST_STONE_LEVEL = 10;
        public const int LAST_ICE_LEVEL = 20;
        public const int LAST_LAVA_LEVEL = 30;

        /// <summary>
        /// Multipliers on a level's author time that give the medal limits, as the pause menu uses
        /// them: an author time of 50000 gives 60000 for gold, 80000 for silver and 150000 for
        /// bronze.
        /// </summary>
        public const float AUTHOR = 1f;
        public const float GOLD = 1.2f;
        public const float SILVER = 1.6f;
        public const float BRONZE = 3f;
    }

    public static class EnemyFactory
    {
        #region BAD GUYZ

        /// <summary>
        /// Creates a triangle front
        /// </summary>
        internal static Vertices EquilateralTriangleVertices(TileShape trigType, Vector2 offset, float width)
        {
            Vertices vert = new Vertices(3);
            Vector2 v1, v2, v3;
            v1 = offset;

            v2 = new Vector2(width, 0)/GameSettings.SCALE + offset;
            // The apex sits half the width across and width·√3/2 along Y, so all three sides are
            // equal; for width 128 the corners are offset, offset+(1,0) and offset+(0.5, about
            // 0.866).
            v3 = new Vector2(width / 2f, width * (float)(Math.Sqrt(3)/2)) / GameSettings.SCALE + offset;

            vert.Add(v1);
            vert.Add(v2);
            vert.Add(v3);

            return vert;
        }

        internal static Vertices IsoscelesTriangleVertices(TileShape trigType, Vector2 offset, float width)
        {
            Vertices vert = new Vertices(3);
            Vector2 v1, v2, v3;
            v1 = offset;

            v2 = new Vector2(width, 0) / GameSettings.SCALE + offset;
            v3 = new Vector2(0, width) / GameSettings.SCALE + offset;
            // These are the four corners of a square with sides of width; each Diagonal case below
            // keeps three of them, dropping v4, v3, v2 and v1 in turn, and any other TileShape
            // value returns an empty list.
            Vector2 v4 = new Vector2(width, width) / GameSettings.SCALE + offset;

            if (trigType == TileShape.Diagonal1)
            {
                vert.Add(v1);
                vert.Add(v2);
                vert.Add(v3);
            }
            if (trigType == TileShape.Diagonal2)
            {
                vert.Add(v1);
                vert.Add(v2);
                vert.Add(v4);
            }
            if (trigType == TileShape.Diagonal3)
            {
                vert.Add(v1);
                vert.Add(v4);
                vert.Add(v3);
            }
            if (trigType == TileShape.Diagonal4)
            {
                vert.Add(v2);
                vert.Add(v4);
                vert.Add(v3);
            }
            return vert;
        }
        #endregion

    }

}
