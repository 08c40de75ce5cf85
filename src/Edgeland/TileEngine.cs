/*
 * Turns level layer data into a grid of tile objects with static Farseer physics bodies, and draws
 * the visible part of that grid. InitNewLevel must run first: it creates the Level, sets its tier
 * and fills its layer arrays either from a LevelData value or from an XML file. CreateLevel then
 * builds a TileObject for each cell. For each start marker in the physics layer, it asks
 * FindLength how far the run reaches, and CreateTile attaches one rectangle or polygon that covers
 * it. Borders are then computed over the full grid and empty cells are set to null, so DrawTiles
 * skips them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using BallSpill;

using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.Xml.Serialization;




namespace Edgeland
{
    public class TileEngine
    {
        /// <summary>
        /// The level built by InitNewLevel. CreateLevel reads the object layer, tileMap and border
        /// texture from this field, so the Level passed to CreateLevel should be this same object.
        /// </summary>
        public Level level;
        /// <summary>
        /// Scratch fields shared by FindLength and CreateTile; this makes those calls non-reentrant.
        /// </summary>
        public int levelNum = 9;
        /// <summary>
        /// Counts the cells that pass the non-empty check in CreateLevel; it is only ever
        /// incremented, so the printed total keeps growing across CreateLevel calls on one engine.
        /// </summary>
        private int tempTeller;
        /// <summary>
        /// Graphic tile ID of the cell being built, after autofill may have replaced it with 1.
        /// </summary>
        private int tileID;
        /// <summary>
        /// Pixels per physics unit: pixel positions are divided by it before they go to bodies, so
        /// a 32-pixel span becomes 0.25 units.
        /// </summary>
        private const int SCALE = 128;
        /// <summary>
        /// Raw graphic ID of the cell before any autofill replacement; a raw 32 keeps the cell from
        /// getting a position or body.
        /// </summary>
        private int orgTileID;

        /// <summary>
        /// Cursor, step and target ID that FindLength uses while walking a run; they are
        /// overwritten on every call.
        /// </summary>
        private int x;
        private int y;
        private int length;
        private int lookingFor;
        private Point step;
        /// <summary>
        /// Vertex list and corner points that CreateTile rebuilds for each diagonal polygon, in
        /// physics units relative to the start cell's top-left corner.
        /// </summary>
        private Vertices v;
        private Vector2 p1;
        private Vector2 p2;
        private Vector2 p3;
        private Vector2 p4;
        private Vector2 p5;
        private Vector2 p6;
        private Vector2 p7;
        private Vector2 p8;
        private Vector2 p9;


        /// <summary>
        /// Density passed to every fixture that CreateTile attaches.
        /// </summary>
        private float den = 1f;

        //      Constructs a tile engine ready to start loading a level. Let this handle Tilset textures and levels  /////////////////////////////////////////////////////////////////////////////////////////
        public TileEngine()
        {
        }


        // Init Create level and load in all 
        public void InitNewLevel(Texture2D tileset, Texture2D borders, World physicsWorld, string XMLPath, int levelID, BallSpill.LevelData levelData = new BallSpill.LevelData()){
            // Only prepares layer data; CreateLevel must be called afterwards to build tiles and
            // bodies.
            level = new Level();
            level.tilesetTexture = tileset;
            level.bordersTexture = borders;
            level.levelID = levelID;

            // The checks run in order: IDs up to LAST_STONE_LEVEL and ID 31 get tier 1, IDs up to
            // LAST_ICE_LEVEL and ID 32 get tier 2, and all others get tier 3.
            if (levelID <= GameSettings.LAST_STONE_LEVEL || levelID == 31)
                level.levelTier = 1;
            else if (levelID <= GameSettings.LAST_ICE_LEVEL || levelID == 32)
                level.levelTier = 2;
            else
                level.levelTier = 3;

            // A positive mapH means preloaded layer data was given; the default LevelData has mapH
            // 0, so the XML file at XMLPath is parsed instead.
            if (levelData.mapH > 0) {

                List<int[,]> parsedData = new List<int[,]>();
                int[,] arr;
                foreach (List<int[]> layer in levelData.layernums)
                {
                    // Cells with no entry stay 0, which CreateLevel treats as empty; an entry
                    // outside mapH by mapW throws IndexOutOfRangeException.
                    arr = new int[levelData.mapH, levelData.mapW];
                    foreach (var item in layer)
                    {
                        // Each entry is {physicsTileID, x, y}; the array is indexed [row, column], so y
                        // comes first.
                        arr[item[2], item[1]] = item[0];
                    }
                    // Layers keep their source order, because CreateLevel picks them by the
                    // GameSettings layer indices.
                    parsedData.Add(arr);
                }
                level.mapH = levelData.mapH;
                level.mapW = levelData.mapW;
                level.layersFromXML = parsedData;

            }
            else
                level.layersFromXML = ParseTileData(level, XMLPath);
        }


        /// <summary>
        /// Reads a LEVEL root whose MAPWIDTH and MAPHEIGHT attributes set the level's size, and
        /// whose LAYER children hold T elements with "id,x,y" text; it returns one [y, x] array per
        /// layer.
        /// </summary>
        private List<int[,]> ParseTileData(Level _level, string path)
        { 
            var xmlFileData = new List<int[,]>();

            XDocument loaded;
            try
            {
                loaded = XDocument.Load(path);
            }
            catch (Exception ex)
            {
                // A failed load is printed and thrown on, so the crash screen shows the load
                // error itself.
                loaded = null;
                Console.Write("Error" + ex.Message);
                throw;
            }

            // Layers are taken in document order, which matches the indices CreateLevel uses.
            var layers = loaded.Elements("LEVEL").Elements("LAYER").ToList();

            // A missing LEVEL element or attribute throws NullReferenceException here, and
            // non-numeric text throws FormatException from Convert.ToInt32.
            int w	= Convert.ToInt32(loaded.Element("LEVEL").Attribute("MAPWIDTH").Value);
            int h	= Convert.ToInt32(loaded.Element("LEVEL").Attribute("MAPHEIGHT").Value);

            _level.mapH = h;
            _level.mapW = w;

            int[,] arr;
            string[] xyz;

            foreach (var layer in layers)
            {
                arr = new int[h, w];
                var tiles = layer.Elements("T").ToList();

                foreach (var tile in tiles)
                {
                    xyz = tile.Value.ToString().Split(',');
                    // Text that does not split into exactly three parts is skipped and its cell
                    // stays 0; for example, "5,2,7" sets arr[7, 2] to 5.
                    if (xyz.Length == 3)
                    {
                        arr[Convert.ToInt32(xyz[2].Trim()), Convert.ToInt32(xyz[1].Trim())] = Convert.ToInt32(xyz[0].Trim());
                    }
                }
                xmlFileData.Add(arr); 
            }
            return xmlFileData;
        }

        // Create all Tiles

        public void CreateLevel(Level _level, World physicsWorld)
        {
            // Map size must already be set by InitNewLevel; walkableTileID starts at 0 and changes
            // only when autofill is on.
            _level.walkableTileID = 0;
            _level.tileMap = new TileObject[_level.mapH, _level.mapW];

            int c = 0;
            bool autoTile = false;

            // Autofill is on when the first or last cell of the top graphic row holds 31.
            var autofill = _level.layersFromXML[GameSettings.GRAPHIC_LAYER][0, 0] == 31 || _level.layersFromXML[GameSettings.GRAPHIC_LAYER][0, _level.mapW-1] == 31;
            _level.autofill = autofill;
            if(autofill)
                _level.walkableTileID = 32;

            TileType tileType = TileType.Normal;  

            for (int y = 0; y < _level.mapH; y++) {
                for (int x = 0; x < _level.mapW; x++) {

                    autoTile = false;

                        // Non-zero physics values are stored 32 above the IDRegisterTiles
                        // constants, so they are shifted down here; FindLength instead compares
                        // raw values against lookingFor + 32.
                        var physicsTileID	  = _level.layersFromXML[GameSettings.PHYSIC_LAYER ][y, x];
                        if (physicsTileID > 0)
                            physicsTileID -= 32;
                        tileID        = _level.layersFromXML[GameSettings.GRAPHIC_LAYER ][y, x]; 
                        orgTileID = tileID;

                    // Replace autofill tiles
                    if (autofill) {
                        // With autofill, empty cells and cells holding 31 are drawn as tile 1 and
                        // flagged autoTile, while orgTileID keeps the raw value for the checks
                        // below.
                        if (tileID == 31 || tileID == 0) {
                            autoTile = true;
                            tileID = 1;
                        }
                    }

                    // check for Slippery or Sticky or Bounce
                    tileType =  TileType.Normal;


                    // The sensor on the object layer decides the surface type, and the first match
                    // wins.
                    if (level.layersFromXML[GameSettings.OBJECT_LAYER][y, x] == IDRegisterObjects.BounceSensor) // Bounce
                        tileType = TileType.Bounce;
                    else if (level.layersFromXML[GameSettings.OBJECT_LAYER][y, x] == IDRegisterObjects.SlipperySensor) // Slippery
                        tileType = TileType.Slippery;
                    else if (level.layersFromXML[GameSettings.OBJECT_LAYER][y, x] == IDRegisterObjects.SpikesSensor) // Sticky
                        tileType = TileType.Sticky;
                    

                    // Every cell gets a TileObject here, even empty ones, so the border pass sees
                    // a full grid; the later pass sets the empty ones to null.
                    _level.tileMap[y, x] = new TileObject(tileID, orgTileID,autoTile, new Point(x, y), _level.layersFromXML[GameSettings.GRAPHIC_LAYER], x, y, tileType);


                    // Only drawn cells get a position and possibly a body; under autofill, empty
                    // cells carry tileID 1, so they pass too unless their raw ID is 32.
                    if (tileID != 0  && orgTileID != 32)
                    {
                       
                        tempTeller++;

                        // Centre of the cell in pixels, converted to physics units; for example,
                        // if TILE_SIZE and objectSize are 32, cell (3, 2) gives (112, 80) pixels,
                        // which is (0.875, 0.625) units, and tile.position gets the pixel value
                        // back.
                        var position = new Vector2(x * GameSettings.TILE_SIZE, y * GameSettings.TILE_SIZE) + _level.tileMap[y, x].objectSize/2 ;
                        position = position / SCALE;
                        _level.tileMap[y, x].position = position * SCALE;


                        
                        // Only start markers map to a shape below; end markers and other IDs stay
                        // TileShape.Null and get a texture but no body, because the start cell's
                        // body spans the whole run.
                        if (physicsTileID != 0) { 

                            var tileShape = TileShape.Null;

                            switch (physicsTileID)
                            {
                                // Square Tile Horizontal / lenght flexisble
                                case IDRegisterTiles.SFullH: tileShape = TileShape.FullH; break;
                                case IDRegisterTiles.SFullV: tileShape = TileShape.FullV; break;
                                // diagonal
                                case IDRegisterTiles.SDiagonal1: tileShape = TileShape.Diagonal1; break;
                                case IDRegisterTiles.SDiagonal2: tileShape = TileShape.Diagonal2; break;
                                case IDRegisterTiles.SDiagonal3: tileShape = TileShape.Diagonal3; break;
                                case IDRegisterTiles.SDiagonal4: tileShape = TileShape.Diagonal4; break;
                                // double Diagonal 2+2 
                                case IDRegisterTiles.SDoubleDiagonal3: tileShape = TileShape.DoubleDiagonal3; break;
                                case IDRegisterTiles.SDoubleDiagonal4: tileShape = TileShape.DoubleDiagonal4; break;
                                case IDRegisterTiles.SDoubleDiagonal2: tileShape = TileShape.DoubleDiagonal2; break;
                                case IDRegisterTiles.SDoubleDiagonal1: tileShape = TileShape.DoubleDiagonal1; break;
                                // double Diagonal 1 + 2
                                case IDRegisterTiles.SDoubleDiagonal5: tileShape = TileShape.DoubleDiagonal5; break;
                                case IDRegisterTiles.SDoubleDiagonal6: tileShape = TileShape.DoubleDiagonal6; break;
                                case IDRegisterTiles.SDoubleDiagonal7: tileShape = TileShape.DoubleDiagonal7; break;
                                case IDRegisterTiles.SDoubleDiagonal8: tileShape = TileShape.DoubleDiagonal8; break;
                            }

                            _level.tileMap[y, x].Texture = _level.tilesetTexture; 

                            // FindLength gives the run length counted from the start cell, or 1
                            // when no end marker is reached, so an unmatched start still gets a
                            // one-cell body.
                            if (tileShape != TileShape.Null) 
                                this.CreateTile(physicsWorld, _level.tileMap[y, x], this.FindLength(x, y, physicsTileID,_level),position, tileShape);
                        }
                    }
                    c++;
                }
            }



            // Borders are built only once the whole grid exists, because each tile is handed the
            // full tileMap and its size.
            foreach(TileObject item in _level.tileMap){
                if(item != null)
                    item.UpdateBorders(level.tileMap,level.bordersTexture, level.mapW, level.mapH,level.levelID > GameSettings.LAST_STONE_LEVEL, level.levelTier);
            }

            ushort delc = 0;
            for (int y = 0; y < _level.mapH; y++) {
                for (int x = 0; x < _level.mapW; x++) {
                    // Cells whose tileID is 0 or 32 are dropped after the borders are built, so
                    // DrawTiles sees null there; autofill cells hold 1 and remain.
                    if (level.tileMap[y, x].tileID == 0 || level.tileMap[y, x].tileID == 32) {
                        if (level.tileMap[y, x] != null)
                        {
                            level.tileMap[y, x] = null;
                            delc++;
                        }
                    }
                }
            }

            // Debug output: cells that passed the non-empty check, summed across calls, and cells
            // set to null in this call.
            Console.WriteLine("1: " + tempTeller);
            Console.WriteLine("2: " + delc);
        }


        //      Try find diagonal Length 
        private int FindLength(int _x, int _y,int _id, Level l) {
            
            // Walks from the start cell by its shape's step until it meets the matching end
            // marker; for example, SFullH at x = 2 with its end at x = 5 returns 4, one for each
            // cell from start to end inclusive.
            this.x = _x;
            this.y = _y;
            this.length = 1;
            this.lookingFor = 0;
            this.step = new Point(0, 0);

            switch (_id)
            {   //	Up 
                case IDRegisterTiles.SFullH: this.lookingFor = IDRegisterTiles.EFullH; this.step = new Point(1, 0); break;
                case IDRegisterTiles.SFullV: this.lookingFor = IDRegisterTiles.EFullV; this.step = new Point(0, 1); break;
                // diagonal
                case IDRegisterTiles.SDiagonal1: this.lookingFor = IDRegisterTiles.EDiagonal1; this.step = new Point(1, -1); break;
                case IDRegisterTiles.SDiagonal2: this.lookingFor = IDRegisterTiles.EDiagonal2; this.step = new Point(1, 1); break;
                case IDRegisterTiles.SDiagonal3: this.lookingFor = IDRegisterTiles.EDiagonal3; this.step = new Point(1, 1); break;
                case IDRegisterTiles.SDiagonal4: this.lookingFor = IDRegisterTiles.EDiagonal4; this.step = new Point(1, -1); break;
                // 2 + 2 DD
                case IDRegisterTiles.SDoubleDiagonal3: this.lookingFor = IDRegisterTiles.EDoubleDiagonal3; this.step = new Point(2, -1); break;
                case IDRegisterTiles.SDoubleDiagonal4: this.lookingFor = IDRegisterTiles.EDoubleDiagonal4; this.step = new Point(2, 1); break;
                case IDRegisterTiles.SDoubleDiagonal2: this.lookingFor = IDRegisterTiles.EDoubleDiagonal2; this.step = new Point(2, 1); break;
                case IDRegisterTiles.SDoubleDiagonal1: this.lookingFor = IDRegisterTiles.EDoubleDiagonal1; this.step = new Point(2, -1); break;
                // 1 + 2 
                case IDRegisterTiles.SDoubleDiagonal5: this.lookingFor = IDRegisterTiles.EDoubleDiagonal5; this.step = new Point(1, -2); break;
                case IDRegisterTiles.SDoubleDiagonal6: this.lookingFor = IDRegisterTiles.EDoubleDiagonal6; this.step = new Point(1, 2); break;
                case IDRegisterTiles.SDoubleDiagonal7: this.lookingFor = IDRegisterTiles.EDoubleDiagonal7; this.step = new Point(1, 2); break;
                case IDRegisterTiles.SDoubleDiagonal8: this.lookingFor = IDRegisterTiles.EDoubleDiagonal8; this.step = new Point(1, -2); break;
            }
            // An ID that has no start entry leaves the step at zero and returns 0 instead of
            // looping on one cell.
            if (step == Point.Zero) return 0;
            // Every step moves at least one column right, so the walk ends at the right edge if
            // nothing else stops it; x never decreases, so only its upper bound is checked.
            while (true) {
                // length is the number of steps plus one, not the number of cells: with step (2,
                // 1), a start at (0, 0) and an end at (4, 2) give 3.
                this.length++;
                this.y += this.step.Y;
                this.x += this.step.X;
                // Leaving the map or meeting a raw 64 gives 1, the same as a single-cell run.
                if (this.y < 0 || this.y >= l.mapH || this.x >= l.mapW || l.layersFromXML[GameSettings.PHYSIC_LAYER][this.y, this.x] == 64)
                    return 1;
                if (l.layersFromXML[GameSettings.PHYSIC_LAYER][this.y, this.x] == this.lookingFor + 32)
                    return this.length;
            }
        }

        //      Create Single Solid Tiles  ///////////////////////////////////////////////////////////////////////////////////////// 
        public void CreateTile(World physicsWorld, TileObject tile, float length, Vector2 position, TileShape tileShape) {
            // A straight run becomes one box, 0.25 units for each cell, whose centre is moved half
            // the run past the start cell; for example, FullH with length 4 shifts 1.5 tiles right
            // and is 1.0 unit wide and 0.25 high.
            if (tileShape == TileShape.FullH || tileShape == TileShape.FullV) {
                tile.body = new Body(physicsWorld);
                if (tileShape == TileShape.FullH) {
                    tile.body.Position = position + new Vector2(GameSettings.TILE_SIZE*(length - 1) / 2, 0) / SCALE;
                    tile.Fixture = FixtureFactory.AttachRectangle(0.25f * length, 0.25f, den, Vector2.Zero, tile.body);
                }
                else if (tileShape == TileShape.FullV) {
                    // Vertical runs shift downward instead, because y grows down the map.
                    tile.body.Position = position + new Vector2(0 , GameSettings.TILE_SIZE * (length - 1) / 2) / SCALE;
                    tile.Fixture = FixtureFactory.AttachRectangle(0.25f , 0.25f * length, den, Vector2.Zero, tile.body);
                }
            }
            else if (tileShape == TileShape.Diagonal1 || tileShape == TileShape.Diagonal2 || tileShape == TileShape.Diagonal3 || tileShape == TileShape.Diagonal4) {
                //      Create the Single Diagonal tiles   ///////////////////////////////////////////////////////////////////////////////////////// 
                tile.diagonal = true;

                // Moves from the cell centre back to its top-left corner, so the polygon vertices
                // below can start at the origin.
                position -= tile.objectSize / (2*SCALE);

                tile.body = new Body(physicsWorld);
                tile.body.Position = position;
                

                this.v = new Vertices(4);
                this.p1 = new Vector2(0, 0);			// Top left corner of first 1x1 tile
                this.p2 = new Vector2(32,0) / SCALE; // top right corner if first tile 
                this.p3 = new Vector2(0, 32) / SCALE; // bottom left 
                this.p4 = new Vector2(32,32) / SCALE; // right corner of relevant tile
                // p5 is the top-right corner of the run's last cell when the run climbs one row
                // per column; for example, length 3 gives (0.75, -0.5).
                this.p5 = new Vector2(32*length, -32 * (length - 1)) / SCALE;	// right corner of end tile


                // Each case gives a triangle for length 1 and a quadrilateral for longer runs; for
                // example, Diagonal1 with length 3 yields (0, 0), (0.5, -0.5), (0.75, -0.5), (0,
                // 0.25).
                switch (tileShape) {
                    case TileShape.Diagonal1:
                        this.v.Add(p1);
                        if (length > 1)
                            this.v.Add(p5 - p2);
                        this.v.Add(p5);
                        this.v.Add(p3);
                        break;
                    case TileShape.Diagonal2:
                        this.v.Add(p1);
                        this.v.Add(p2);
                        // Diagonal2 descends; with length 2 it yields (0, 0), (0.25, 0), (0.5,
                        // 0.25), (0.5, 0.5).
                        if (length > 1)
                            this.v.Add(p4*length - p3);
                        this.v.Add(p4* length);
                        break;
                    case TileShape.Diagonal3:
                        this.v.Add(p1);
                        this.v.Add(p4 * length);
                        if (length > 1)
                            this.v.Add(p4*length - p2);
                        this.v.Add(p3);
                        break;
                    case TileShape.Diagonal4:
                        this.v.Add(p5);
                        if (length > 1)
                            this.v.Add(p5 + p3);
                        this.v.Add(p4);
                        this.v.Add(p3);
                        break;
                }
                tile.Fixture = FixtureFactory.AttachPolygon(this.v, den, tile.body);
            }
            else if (tileShape == TileShape.DoubleDiagonal1 || tileShape == TileShape.DoubleDiagonal2 || tileShape == TileShape.DoubleDiagonal3 || tileShape == TileShape.DoubleDiagonal4 || tileShape == TileShape.DoubleDiagonal5 || tileShape == TileShape.DoubleDiagonal6 || tileShape == TileShape.DoubleDiagonal7 || tileShape == TileShape.DoubleDiagonal8) {
                //      Create the Double Diagonal tiles   ///////////////////////////////////////////////////////////////////////////////////////
                tile.diagonal = true;

                position = position - tile.objectSize / (2* SCALE);

                tile.body = new Body(physicsWorld);
                tile.body.Position = position;

                this.v = new Vertices(4);
                this.p1 = new Vector2(0, 0);			// Top left corner of first 1x1 tile
                this.p2 = new Vector2(32, 0) / SCALE; // top right corner if first tile 
                this.p3 = new Vector2(0, 32) / SCALE; // bottom left 
                // p4 to p8 are corners of the two-cell pieces; p8 moves one column right and two
                // rows up, the same as the step used by DoubleDiagonal5 and DoubleDiagonal8.
                this.p4 = new Vector2(32,64) / SCALE;
                this.p5 = new Vector2(64, 0) / SCALE;
                this.p6 = new Vector2(64, 32) / SCALE;
                this.p7 = new Vector2(0, 64) / SCALE;
                this.p8 = new Vector2(32, -64) / SCALE;
                // p9 is the top-right corner of the last cell in a run that rises one row per two
                // columns; for example, length 2 gives (1, -0.25).
                this.p9 = new Vector2(2*length * 32,-32*(length - 1)) / SCALE;	// right corner of end tile


                // As with single diagonals, length 1 gives a triangle and longer runs a
                // quadrilateral; for example, DoubleDiagonal1 with length 2 yields (0, 0), (0.5,
                // -0.25), (1, -0.25), (0, 0.25).
                switch (tileShape) {
                    case TileShape.DoubleDiagonal1:
                        this.v.Add(p1);
                        this.v.Add(length > 1 ? p9 - p5 : p5);
                        if (length > 1)
                            this.v.Add(p9);
                        this.v.Add(p3);
                        break;
                    case TileShape.DoubleDiagonal2:
                        this.v.Add(p1);
                        this.v.Add(p6*length);
                        if (length > 1)
                            this.v.Add(p6 *length - p5);
                        this.v.Add(p3);
                        break;
                    case TileShape.DoubleDiagonal3:
                        this.v.Add(p3);
                        this.v.Add(p9);
                        if (length > 1)
                            this.v.Add(p9 + p3);

                        this.v.Add(p6);
                        break;
                    case TileShape.DoubleDiagonal4:
                        this.v.Add(p1);
                        this.v.Add(p5);
                        if (length > 1)
                            this.v.Add(p6*length - p3);
                        this.v.Add(p6 * length);
                        break;
                    case TileShape.DoubleDiagonal5:
                        // Points are moved up the run by (length - 1) times p8; with length 2 this
                        // gives (0.5, -0.5), (0.5, 0), (0.25, 0.5), (0, 0.5).
                        this.v.Add(p2 + (length-1)*p8);
                        if (length > 1)
                            this.v.Add(p4 + (length - 1) * p8);
                        this.v.Add(p4);
                        this.v.Add(p7);
                        break;
                    case TileShape.DoubleDiagonal6:
                        this.v.Add(p1);
                        this.v.Add(p2);
                        if (length > 1)
                            this.v.Add(p4 * length - p7);
                        this.v.Add(p4 * length);
                        break;
                    case TileShape.DoubleDiagonal7:
                        this.v.Add(p1);
                        this.v.Add(p4 * length);
                        if (length > 1)
                            this.v.Add(p4 * length - p2);
                        this.v.Add(p7);
                        break;
                    case TileShape.DoubleDiagonal8:
                        this.v.Add(p1);
                        if (length > 1)
                            this.v.Add(p2 + (length - 1) * p8 -p2);
                        this.v.Add(p2 + (length - 1) * p8);
                        this.v.Add(p7);
                        break;
                }
                tile.Fixture = FixtureFactory.AttachPolygon(this.v, den, tile.body);
            }

            // Every tile body is made static, with friction 1 and restitution 0, whatever its
            // shape.
            tile.Fixture.Body.BodyType = BodyType.Static;
            tile.Fixture.Friction		= 1f;
            tile.Fixture.Restitution	= 0f;
            tile.Fixture.Body.Mass		= 0f;

            if (tile.Fixture != null)
            {
                tile.Fixture.Body.CollisionCategories = FarseerPhysics.Dynamics.Category.Cat1;
            }

            // Tiles sit in Cat1 and collide only with bodies in categories 3, 5, 10, 13 and 24.
            tile.body.CollidesWith = FarseerPhysics.Dynamics.Category.Cat3 | FarseerPhysics.Dynamics.Category.Cat5 | FarseerPhysics.Dynamics.Category.Cat10 | FarseerPhysics.Dynamics.Category.Cat13 | FarseerPhysics.Dynamics.Category.Cat24;
                
        }
      
        public void DrawTiles(SpriteBatch spriteBatch, Vector2 offset)
        {

            // The offset in pixels divided by 32 gives the first visible column and row; for
            // example, an offset of (100, 40) starts at tile (3, 1). The cast truncates toward
            // zero, so offsets above -32 still start at 0, while lower ones give a negative index
            // and nothing is drawn.
            Point bgTilePos = new Point((int)(offset.X / 32f), (int)(offset.Y / 32f));
            
            // Only a screen-sized window of cells is visited; cells past the map edge and cells
            // set to null as empty are skipped.
            for (int i = 0; i < GameSettings.SCREEN_WIDTH_TILES; i++)   // x 
            {    
                for (int j = 0; j < GameSettings.SCREEN_HEIGHT_TILES; j++)  // y
                {
                    if (level.mapH > j + bgTilePos.Y && level.mapW > i + bgTilePos.X)
                        if (bgTilePos.Y >= 0 && bgTilePos.X >= 0 && level.tileMap[j + bgTilePos.Y, i + bgTilePos.X] != null)
                        {
                            level.tileMap[j + bgTilePos.Y, i + bgTilePos.X].drawPosition(offset);
                            level.tileMap[j + bgTilePos.Y, i + bgTilePos.X].Draw(spriteBatch, offset, level.layersFromXML[GameSettings.GRAPHIC_LAYER],level.tilesetTexture, level.bordersTexture);
                        }
                }           
            }
        }
    }//////////////////////////////////////////// END CLASS ////////////////////////////////////////////
}
