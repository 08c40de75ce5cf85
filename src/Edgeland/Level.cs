/*
 * Holds one level's map state: its size, the tile grid, the raw layer arrays and the textures.
 * TileEngine.InitNewLevel fills the ID, tier, size and layers, and CreateLevel then fills tileMap,
 * autofill and walkableTileID.
 */
using BallSpill;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;


namespace Edgeland
{
    public class Level
    {   
        public int mapW;        // width
        public int mapH;        // height
        public int walkableTileID;

        public Vector2 levelSize;
        public TileObject[,] tileMap; // collection of tiles 
        public List<int[,]> layersFromXML;
        public Texture2D tilesetTexture;
        public Texture2D bordersTexture;
        public Vector2 bgSize = Vector2.Zero;
        public float bgScale = 1f;
        public bool autofill = false;
        public float bgSpeed;
        public int levelID = 0;
        public ushort totalPies = 0;
        public ushort levelTier = 0;


    }
}
