/*
 * Builds one level's gameplay objects from its tile map and then runs them each frame. Init walks
 * the object layer row by row, left to right, and turns each tile id into an enemy, sensor,
 * pickup, platform, background image or start/end marker. Some of these are built from
 * neighbouring tiles that the scan has already visited, such as blocks of checkpoint tiles and
 * direction arrows. Update then drives the enemies near the view, the sensors still in play and
 * every platform, and afterwards advances animations. Draw renders everything. The contact
 * callbacks handed to the created objects apply damage, pickups and checkpoints to the player, and
 * SaveState, ResetToSaved and ResetToStart snapshot or restore the player and every list together.
 * Init must run first, because it sets the player and level references that the other methods
 * read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input.Touch;
using Edgeland;

namespace BallSpill
{
    /// <summary>
    /// Holds every object built from one level map. Init only appends to the lists and never clears
    /// them.
    /// </summary>
    class EnemyManager
    {
        /// <summary>
        /// Enemies in map scan order. Update walks this list by index, and the contact handlers
        /// search it by fixture id.
        /// </summary>
        public List<EnemyObject> enemyList = new List<EnemyObject>();
        /// <summary>
        /// Falling death sensors and breakable tiles. Each one is also held in sensorList or
        /// platformsList, so it gets its Update there and its UpdateAni through this list.
        /// </summary>
        public List<I_AnimatedObject> aniBlox = new List<I_AnimatedObject>();
        public List<StaticObject> staticList = new List<StaticObject>();
        public List<PlatformObject> platformsList = new List<PlatformObject>();
        /// <summary>
        /// Sensors and pickups share this list. A sensor whose Update returns true is parked at
        /// (-50,-50), and the X &gt; 0 test in Update skips it from then on.
        /// </summary>
        public List<SensorObject> sensorList = new List<SensorObject>();
        private Level levelRef;
        public Player playerRef;
        public List<CircleBlast> aliveBlastsRef;
        /// <summary>
        /// Picks spike textures, rock depths and flags, and the level 33 start position.
        /// </summary>
        private Random rand = new Random();
        /// <summary>
        /// Used only to pick the ice variant of a falling spike.
        /// </summary>
        private Random r = new Random();
        public List<Texture2D> objectTextures;
        private LevelType levelType = LevelType.Stone;
        /// <summary>
        /// Pixel position of every StartPosition tile, in scan order. Only ResetToSaved reads it,
        /// and only on level 33.
        /// </summary>
        public List<Vector2> startPos = new List<Vector2>();
        /// <summary>
        /// Each FallingDeathRange tile overwrites this, so it ends at the last such tile in scan
        /// order.
        /// </summary>
        public Vector2 endPos = Vector2.Zero;
        /// <summary>
        /// Opacity of the checkpoint flash. SaveState sets it to 1, and Draw lowers it by 0.05 per
        /// call while it is positive.
        /// </summary>
        float checkflashAlpha = 0f;

        
        /**************************************************************************
        ******************** Initialization of level Objects & AI *****************
        **************************************************************************
        ***************************************************************************/


        public void Init(Level _level, List<Texture2D> objectTextures, World physicsWorld, Player player, bool enemiesOnly, Texture2D[] images)
        {
            // The tests run in order, so level 31 is always Stone. Level 32 is Ice unless it
            // already falls within the stone range. Any other id past LAST_ICE_LEVEL is Lava.
            levelRef = _level;
            if (levelRef.levelID <= GameSettings.LAST_STONE_LEVEL || levelRef.levelID == 31)
                levelType = LevelType.Stone;
            else if (levelRef.levelID <= GameSettings.LAST_ICE_LEVEL || levelRef.levelID == 32)
                levelType = LevelType.Ice;
            else
                levelType = LevelType.Lava;

            // Pie counter. Pies get ids in scan order (top row first, left to right), and these
            // ids index the saved taken-pie data. After the scan it holds the pie total.
            ushort pID = 0;
            
            this.objectTextures = objectTextures;
            playerRef = player;            
            // Both layers are indexed [row, column], so mapH bounds the first index and mapW the
            // second.
            int[,] objectMap = _level.layersFromXML[GameSettings.OBJECT_LAYER];

            int[,] graphicMap = _level.layersFromXML[GameSettings.GRAPHIC_LAYER];
            

            Vector2 fullWorldPos;

            for (int mapH = 0; mapH < _level.mapH; mapH++)
            {
                for (int mapW = 0; mapW < _level.mapW; mapW++)
                {
                    int objectId = objectMap[mapH, mapW];
                    // Pixel position of the tile's top-left corner. For example, column 3, row 2
                    // gives (3*TILE_SIZE, 2*TILE_SIZE). Physics values divide pixel values by
                    // SCALE.
                    fullWorldPos = new Vector2((mapW * GameSettings.TILE_SIZE), (mapH * GameSettings.TILE_SIZE));

                    switch (objectId)
                    {
                        case IDRegisterObjects.TriangleBot: // Static Triangle
                            enemyList.Add(new TriangleBot(physicsWorld, fullWorldPos, new EnemyEventHandler(EnemyManager_Event), objectTextures[(int)ObjectTextureID.TriangleBot], objectTextures[(int)ObjectTextureID.TriangleBotEyes],objectTextures[(int)ObjectTextureID.TriEnDeath], true));
                            break;
                        case IDRegisterObjects.AttackSquare: // Alt Triangle
                            enemyList.Add(new AttackSquare(physicsWorld, fullWorldPos, new EnemyEventHandler(EnemyManager_Event), objectTextures[(int)ObjectTextureID.AttackSquare], objectTextures[(int)ObjectTextureID.AttackSquareEyes], objectTextures[(int)ObjectTextureID.AttackSquareDeath], false));
                            break;
                        case IDRegisterObjects.PentaMonster: // Penta
                            enemyList.Add(new PentaMonster(physicsWorld, fullWorldPos, new EnemyEventHandler(EnemyManager_Event), objectTextures[(int)ObjectTextureID.PentaMonster], objectTextures[(int)ObjectTextureID.PentaSplints], objectTextures[(int)ObjectTextureID.PentaEyes], objectTextures[(int)ObjectTextureID.PentaDeath]));
                            break;
                        case IDRegisterObjects.BounceSensor: // Diagonal
                            AddBounce(mapW, mapH, objectMap, physicsWorld, fullWorldPos);
                            break;
                        case IDRegisterObjects.SpikesSensor: // Spikes
                            // Sensor kinds differ mainly in their collision category, and
                            // Sensor_Event tells them apart by that category alone.
                            sensorList.Add(new MultiSensor(physicsWorld, fullWorldPos, Category.Cat15, new SensorEventHandler(Sensor_Event), BodyType.Kinematic, graphicMap[mapH, mapW]));
                            break;
                        case IDRegisterObjects.ReturnSensor: // Saw Static
                            sensorList.Add(new MultiSensor(physicsWorld, fullWorldPos, Category.Cat12, new SensorEventHandler(Sensor_Event), BodyType.Dynamic, graphicMap[mapH, mapW]));
                            break;
                        case IDRegisterObjects.Pickup_Blast: // BlastPickup
                            sensorList.Add(new PickupObject(physicsWorld, fullWorldPos, IDRegisterObjects.Pickup_Blast, new PickupEventHandler(Pickup_Event), graphicMap[mapH, mapW], objectTextures[(int)ObjectTextureID.Pickup_Blast], false));
                            break;
                        case IDRegisterObjects.Pickup_Shield: // ShieldPickup
                            sensorList.Add(new PickupObject(physicsWorld, fullWorldPos, IDRegisterObjects.Pickup_Shield, new PickupEventHandler(Pickup_Event), graphicMap[mapH, mapW], objectTextures[(int)ObjectTextureID.Pickup_Shield], false));
                            break;
                        case IDRegisterObjects.Pickup_Spikes: // SpikesPickup
                            sensorList.Add(new PickupObject(physicsWorld, fullWorldPos, IDRegisterObjects.Pickup_Spikes, new PickupEventHandler(Pickup_Event), graphicMap[mapH, mapW], objectTextures[(int)ObjectTextureID.Pickup_Spikes], false));
                            break;
                        case IDRegisterObjects.Pickup_Health: // Health
                            sensorList.Add(new PickupObject(physicsWorld, fullWorldPos, IDRegisterObjects.Pickup_Health, new PickupEventHandler(Pickup_Event), graphicMap[mapH, mapW], objectTextures[(int)ObjectTextureID.Pickup_Health], true));
                            break;
                        case IDRegisterObjects.DeathSensor: // Menu
                            // Each death tile picks one of two spike textures at random.
                            // Sensor_Event treats Cat5 as the lethal category.
                            sensorList.Add(new MultiSensor(physicsWorld, fullWorldPos, Category.Cat5, new SensorEventHandler(Sensor_Event), BodyType.Kinematic, graphicMap[mapH, mapW], objectTextures[rand.NextDouble() > 0.5 ? (int)ObjectTextureID.Spike1 : (int)ObjectTextureID.Spike2]));
                            break;
                        case IDRegisterObjects.FallingDeathSensor: // Falling Death
                            AddFallingDeathSensor(objectMap, mapW, mapH, _level.mapH, physicsWorld, fullWorldPos);
                            // AddFallingDeathSensor always appends exactly one sensor, so the last
                            // entry is the new one. It must implement I_AnimatedObject or this
                            // cast throws.
                            aniBlox.Add((I_AnimatedObject)sensorList[sensorList.Count - 1]);
                            break;
                        case IDRegisterObjects.MomentumSensor: // Push Static
                            sensorList.Add(new MultiSensor(physicsWorld, fullWorldPos, Category.Cat8, new SensorEventHandler(Sensor_Event), BodyType.Dynamic, graphicMap[mapH, mapW]));
                            break;
                        case IDRegisterObjects.SlipperySensor: // Push Static
                            sensorList.Add(new MultiSensor(physicsWorld, fullWorldPos, Category.Cat19, new SensorEventHandler(Sensor_Event), BodyType.Dynamic, graphicMap[mapH, mapW]));
                            break;
                        case IDRegisterObjects.FinishSensor: // Debug
                            // Cat6 is the category that Sensor_Event answers by setting the
                            // player's pauseTime.
                            sensorList.Add(new MultiSensor(physicsWorld, fullWorldPos, Category.Cat6, new SensorEventHandler(Sensor_Event), BodyType.Kinematic, graphicMap[mapH, mapW], objectTextures[(int)ObjectTextureID.Finis32x32]));
                            break;
                        case IDRegisterObjects.CheckpointSensor: // Checkpoint
                            AddCheckpoint(mapW, mapH, objectMap, physicsWorld, fullWorldPos);
                            break;
                        case IDRegisterObjects.Pie: // Pies
                            // The taken flag is read from saved data only once the level has been
                            // played. That array is indexed by pID, so it needs an entry for every
                            // pie met so far.
                            sensorList.Add(new PickupObject(physicsWorld, fullWorldPos, IDRegisterObjects.Pie, new PickupEventHandler(Pickup_Event), graphicMap[mapH, mapW], objectTextures[(int)ObjectTextureID.Pie], false,
                                pID, (ushort)levelRef.levelID, UserData.isPlayed((ushort)levelRef.levelID) ? UserData.GetTakenPies((ushort)levelRef.levelID)[pID] : false));
                            pID++;
                            break;
                        case IDRegisterObjects.Image1: // Static Background 1
                            // Background images use a fixed depth of 0.8, and images[0] to
                            // images[4] must be present.
                            staticList.Add(new StaticObject(fullWorldPos, images[0], 0f, 0.8f, true));
                            break;
                        case IDRegisterObjects.Image2: // Static Background 2
                            staticList.Add(new StaticObject(fullWorldPos, images[1], 0f, 0.8f, true));
                            break;
                        case IDRegisterObjects.Image3: // Static Background 3
                            staticList.Add(new StaticObject(fullWorldPos, images[2], 0f, 0.8f, true));
                            break;
                        case IDRegisterObjects.Image4: // Static Background 4
                            staticList.Add(new StaticObject(fullWorldPos, images[3], 0f, 0.8f, true));
                            break;
                        case IDRegisterObjects.Image5: // Static Background 5
                            staticList.Add(new StaticObject(fullWorldPos, images[4], 0f, 0.8f, true));
                            break;
                        case IDRegisterObjects.ObjImage1: // Static Rock 1
                            // Places the image's bottom-centre at (16,32) from the tile corner.
                            // For example, a 64x48 image on the tile at (0,0) lands at (16-32,
                            // 32-48) = (-16,-16). Depth and the last flag are each a coin toss.
                            staticList.Add(new StaticObject(fullWorldPos + new Vector2(16, 32) - new Vector2(images[5].Width / 2, images[5].Height), images[5], 0f, rand.NextDouble() <= 0.5 ? 0.002f : 0.9f, false, rand.NextDouble() <= 0.5 ? false : true));
                            break;
                        case IDRegisterObjects.ObjImage2: // Static Rock 2
                            staticList.Add(new StaticObject(fullWorldPos + new Vector2(16, 32) - new Vector2(images[6].Width / 2, images[6].Height), images[6], 0f, rand.NextDouble() <= 0.5 ? 0.002f : 0.9f, false, rand.NextDouble() <= 0.5 ? false : true));
                            break;
                        case IDRegisterObjects.ObjImage3: // Static Rock 3
                            staticList.Add(new StaticObject(fullWorldPos + new Vector2(16, 32) - new Vector2(images[7].Width / 2, images[7].Height), images[7], 0f, rand.NextDouble() <= 0.5 ? 0.002f : 0.9f, false, rand.NextDouble() <= 0.5 ? false : true));
                            // On lava levels, rocks 3 and 4 are moved 3 pixels down after being
                            // added, through the list's last element.
                            if (levelType == LevelType.Lava)
                                staticList[staticList.Count - 1].position += new Vector2(0, 3);
                            break;
                        case IDRegisterObjects.ObjImage4: // Static Rock 4
                            staticList.Add(new StaticObject(fullWorldPos + new Vector2(16, 32) - new Vector2(images[8].Width / 2, images[8].Height), images[8], 0f, rand.NextDouble() <= 0.5 ? 0.002f : 0.9f, false, rand.NextDouble() <= 0.5 ? false : true));
                            if (levelType == LevelType.Lava)
                                staticList[staticList.Count - 1].position += new Vector2(0, 3);
                            break;
                        case IDRegisterObjects.ObjImage5: // Static Flake
                            // The flake image is optional, and a null slot skips the tile. Its
                            // bottom sits 47 pixels below the tile's top instead of 32.
                            if (images[9] != null)
                                staticList.Add(new StaticObject(fullWorldPos + new Vector2(16, 47) - new Vector2(images[9].Width / 2, images[9].Height), images[9], 0f, 0.9f, false, rand.NextDouble() <= 0.5 ? false : true));
                            break;
                        case IDRegisterObjects.FallingTile: // Falling tile
                            platformsList.Add(new FallingTile(physicsWorld, fullWorldPos, objectTextures[(int)ObjectTextureID.FallingTile]));
                            break;
                        case IDRegisterObjects.BreakableTile: // Breakable Tile
                            
                            float rot;
                            // isInCorner reads the neighbours above, below, left and right, and
                            // the next line reads left and right, so the tile needs a cell on each
                            // side inside the map.
                            bool isInCorner = this.isInCorner(mapW, mapH, objectMap, out rot);
                            // The bool argument is true when the left or right neighbour is also a
                            // breakable tile.
                            platformsList.Add(new BreakableTile(physicsWorld, fullWorldPos, player, objectTextures[isInCorner ? (int)ObjectTextureID.BreakableTileCorner : (int)ObjectTextureID.BreakableTile], objectId == objectMap[mapH, mapW - 1] || objectId == objectMap[mapH, mapW + 1], false, levelType));
                            if (isInCorner)
                                platformsList[platformsList.Count - 1].rotation = rot;
                            aniBlox.Add((I_AnimatedObject)platformsList[platformsList.Count - 1]);
                            break;
                        case IDRegisterObjects.DownArrow: // Down Pull   
                            // Arrow tiles act on objects created earlier in the scan; see
                            // ApplyDirection.
                            ApplyDirection(Directon.Down, mapW, mapH, objectMap, physicsWorld, fullWorldPos, enemiesOnly);
                            break;
                        case IDRegisterObjects.UpArrow: // Up Pull
                            ApplyDirection(Directon.Up, mapW, mapH, objectMap, physicsWorld, fullWorldPos, enemiesOnly);
                            break;
                        case IDRegisterObjects.LeftArrow: // Left Pull
                            ApplyDirection(Directon.Left, mapW, mapH, objectMap, physicsWorld, fullWorldPos, enemiesOnly);
                            break;
                        case IDRegisterObjects.RightArrow: // Right Pull
                            ApplyDirection(Directon.Right, mapW, mapH, objectMap, physicsWorld, fullWorldPos, enemiesOnly);
                            break;
                        case IDRegisterObjects.StartPosition: // Start Pos
                            startPos.Add(fullWorldPos);
                            break;
                        case IDRegisterObjects.FallingDeathRange: // End Pos
                            endPos = fullWorldPos;
                            break;
                        default:
                            break;
                    }
                }
            }
            // The level always gets the counted total. UserData records it only while the level is
            // unplayed, so the stored total is the one from the first load.
            _level.totalPies = pID;
            if (!UserData.isPlayed((ushort)_level.levelID))
                UserData.SetTotalPies((ushort)_level.levelID, pID);
            // Trims each list's capacity to its count once the map is read. A later Add would grow
            // the list again.
            enemyList.Capacity = enemyList.Count;
            sensorList.Capacity = sensorList.Count;
            platformsList.Capacity = platformsList.Count;
            staticList.Capacity = staticList.Count;
        }
        
        

        /// <summary>
        /// Tests the neighbour pairs in a fixed order and returns on the first match: up+right
        /// gives 0, down+right gives π/2, up+left gives -π/2 and down+left gives π. A tile with
        /// breakable neighbours up, right and down gets 0, because the first test wins. With no
        /// match it returns false and rot stays 0.
        /// </summary>
        private bool isInCorner(int x, int y, int[,] m, out float rot)
        {
            rot = 0f;
            int objectId = IDRegisterObjects.BreakableTile;
            if (m[y - 1, x] == objectId && m[y, x + 1] == objectId)//top left
            {
                rot = 0f;return true;
            }
            if (m[y + 1, x] == objectId && m[y, x + 1] == objectId) //bottom left
            {
                rot = (float)Math.PI / 2f;return true;
            }
            if (m[y - 1, x] == objectId && m[y, x - 1] == objectId)//top right
            {
                rot = -(float)Math.PI / 2f;return true;
            }
            if (m[y + 1, x] == objectId && m[y, x - 1] == objectId) //bottom right
            {
                rot = (float)Math.PI;return true;
            }
            return false;
        }

        /// <summary>
        /// Creates one sensor per block of checkpoint tiles, at the block's tile with no checkpoint
        /// to its right or below it. The width counts the run leftward in that row, and the height
        /// counts the run upward in that column, both including the tile itself. For example, a
        /// block 3 wide and 2 tall gives a sensor at its bottom-right tile with 3 and 2.
        /// </summary>
        private void AddCheckpoint(int x, int y, int[,] objectMap, World physicsWorld, Vector2 fullWorldPos)
        {
            if (objectMap[y, x + 1] != IDRegisterObjects.CheckpointSensor && objectMap[y + 1, x] != IDRegisterObjects.CheckpointSensor) //Top left corner
            {
                int testX = x - 1;
                int testY = y - 1;

                float wDivider = 1f;
                float hDivider = 1f;
                // Each count stops at index 0 or at the first non-checkpoint tile.
                while (testX >= 0)
                {
                    if (objectMap[y, testX] != IDRegisterObjects.CheckpointSensor)
                        break;
                    wDivider++;
                    testX--;
                }
                while (testY >= 0)
                {
                    if (objectMap[testY, x] != IDRegisterObjects.CheckpointSensor)
                        break;
                    hDivider++;
                    testY--;
                }
                // Sensor_Event treats Cat20 as a checkpoint and passes this sensor's fixture id to
                // SaveState.
                sensorList.Add(new MultiSensor(physicsWorld, fullWorldPos, Category.Cat20, new SensorEventHandler(Sensor_Event), BodyType.Kinematic, 0, null, false, wDivider, hDivider));

            }
        }

        /// <summary>
        /// Looks down the column for a FallingDeathRange tile and counts the tiles strictly
        /// between. For example, a spike in row 2 with the marker in row 7 stops at testY 7 with
        /// yDistance 4.
        /// </summary>
        private void AddFallingDeathSensor(int[,] objectMap, int x, int y, int mapH, World physicsWorld, Vector2 fullWorldPos)
        {
            int testY = y + 1;
            float yDistance = 0;

            while (testY < mapH && objectMap[testY, x] != IDRegisterObjects.FallingDeathRange) //79 == endpos
            {
                testY++;
                yDistance++;
            }
            // If the scan hit the map bottom without a marker, the fall length is 10 tiles.
            if (testY == mapH) // End wasnt found
            {
                yDistance = 10;
            }
            int iceVariation = 0;
            if (levelType == LevelType.Ice)
            {
                // Next(1,5) returns 1 to 4, which selects one of the four texture slots after
                // FallingSpike. The base FallingSpike texture is passed as well whenever a variant
                // is used, and null otherwise.
                iceVariation = r.Next(1, 5);
            }
            // Converts the fall length from tiles to physics units: tiles * TILE_SIZE / SCALE.
            sensorList.Add(new FallingDeathSensor(physicsWorld, yDistance * GameSettings.TILE_SIZE / GameSettings.SCALE, fullWorldPos, new SensorEventHandler(Sensor_Event), objectTextures[(int)ObjectTextureID.FallingSpike + iceVariation], levelType, iceVariation > 0 ? objectTextures[(int)ObjectTextureID.FallingSpike] : null));

        }

        /// <summary>
        /// Creates one bounce sensor per horizontal run, at the run's rightmost tile, with the run
        /// length as its width. For example, four tiles in a row give one sensor on the fourth tile
        /// with width 4.
        /// </summary>
        private void AddBounce(int x, int y, int[,] objectMap, World pw, Vector2 pos)
        {
            if (objectMap[y, x + 1] != IDRegisterObjects.BounceSensor) //Top left corner
            {
                int testX = x - 1;

                int wDivider = 1;
                while (objectMap[y, testX] == IDRegisterObjects.BounceSensor)
                {
                    wDivider++;
                    testX--;
                }
                sensorList.Add(new BounceSensor(pw, pos, new SensorEventHandler(Sensor_Event), wDivider));
            }
        }

        private void ApplyDirection(Directon d, int x, int y, int[,] objectMap, World pw, Vector2 pos, bool enemiesOnly)
        {
            // Gives a gravity to every enemy that does not have one yet. Enemies are created in
            // the same scan, so an arrow reaches only enemies found before it (rows above, or
            // further left in its row). The first arrow to reach an enemy decides its gravity,
            // since later arrows skip non-zero gravity.
            foreach (EnemyObject e in enemyList)
            {
                if (e.objectGravity == Vector2.Zero)
                {
                    // Up negates GRAVITY. Left and Right put GRAVITY's Y value on the X axis, so a
                    // sideways pull is as strong as the downward one.
                    if (d == Directon.Up)
                        e.objectGravity = -GameSettings.GRAVITY;
                    else if (d == Directon.Down)
                        e.objectGravity = GameSettings.GRAVITY;
                    else if (d == Directon.Left)
                        e.objectGravity = new Vector2(-GameSettings.GRAVITY.Y, 0);
                    else if (d == Directon.Right)
                        e.objectGravity = new Vector2(GameSettings.GRAVITY.Y, 0);
                }
            }

            // With enemiesOnly set, no platforms are built and no sensor rotations change.
            if (enemiesOnly)
                return;

            // A platform tile to the left of or above the arrow makes the arrow that platform's
            // direction marker.
            if (objectMap[y, x - 1] == IDRegisterObjects.MovingPlatform || objectMap[y - 1, x] == IDRegisterObjects.MovingPlatform)
            {
                Vector2 dir = Vector2.Zero;
                int testX = x - 1;
                int testY = y - 1;

                // The width counts platform tiles leftward in the arrow's row. The height starts
                // at 1 and adds the platform tiles above, in column x-1. For example, platforms at
                // x-3..x-1 with one more above x-1 give a width of 3 and a height of 2. When only
                // the tile above is a platform, the width count of 0 is raised to 1.
                float wDivider = 0f;
                float hDivider = 1f;
                while (testX >= 0 && objectMap[y, testX] == IDRegisterObjects.MovingPlatform)
                {
                    testX--;
                    wDivider++;
                }
                while (testY >= 0 && objectMap[testY, x - 1] == IDRegisterObjects.MovingPlatform)
                {
                    testY--;
                    hDivider++;
                }

                
                if (wDivider == 0)
                    wDivider = 1;
                if (hDivider == 0)
                    hDivider = 1;

                // Turns the arrow into a unit vector in screen axes, with y pointing down.
                if (d == Directon.Up)
                    dir = new Vector2(0, -1);
                else if (d == Directon.Down)
                    dir = new Vector2(0, 1);
                else if (d == Directon.Left)
                    dir = new Vector2(-1, 0);
                else if (d == Directon.Right)
                    dir = new Vector2(1, 0);

                platformsList.Add(new MovingPlatform(pw, pos, wDivider, hDivider, dir, objectTextures[(int)ObjectTextureID.MovingTile]));
            }
            else if (objectMap[y, x - 1] == IDRegisterObjects.ElevatorPlatform || objectMap[y - 1, x] == IDRegisterObjects.ElevatorPlatform)
            {
                int testX = x - 1;
                int testY = y - 1;

                float wDivider = 0f;
                float hDivider = 1f;
                Vector2 dir = Vector2.Zero;
                while (objectMap[y, testX] == IDRegisterObjects.ElevatorPlatform)
                {
                    testX--;
                    wDivider++;
                }
                while (testY >= 0 && objectMap[testY, x - 1] == IDRegisterObjects.ElevatorPlatform)
                {
                    testY--;
                    hDivider++;
                }

                if (wDivider == 0)
                    wDivider++;
                if (hDivider == 0)
                    hDivider++;


                if (d == Directon.Up)
                    dir = new Vector2(0, -1);
                else if (d == Directon.Down)
                    dir = new Vector2(0, 1);
                else if (d == Directon.Left)
                    dir = new Vector2(-1, 0);
                else if (d == Directon.Right)
                    dir = new Vector2(1, 0);

                platformsList.Add(new ElevatorPlatform(pw, pos, wDivider, hDivider, dir, new ElevatorEventHandler(Elevator_Event), objectTextures[(int)ObjectTextureID.ElevatorTile]));
            }
            else
            {
                // With no platform beside the arrow, every sensor created so far that still has
                // rotation -1 takes this arrow's direction: Up 0, Down π, Right π/2, Left 3π/2.
                // Once set, later arrows leave it alone.
                foreach (SensorObject s in sensorList)
                {
                    if (s.rotation == -1f)// neighbour check returned all 0
                    {                        
                        if (d == Directon.Up)
                            s.rotation = 0;
                        else if (d == Directon.Down)
                            s.rotation = (float)Math.PI;
                        else if (d == Directon.Right)
                            s.rotation = (float)Math.PI / 2;
                        else if (d == Directon.Left)
                            s.rotation = (float)(((Math.PI / 2)) * 3);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the player first, then platforms, enemies and sensors.
        /// </summary>
        public void ResetToStart()
        {
            playerRef.ResetToStart();
            foreach (PlatformObject po in platformsList)
                po.ResetToStart();
            foreach (EnemyObject eO in enemyList)
                eO.ResetToStart();
            foreach (SensorObject sO in sensorList)
                sO.ResetToStart();
        }

        public void ResetToSaved()
        {
            if (levelRef.levelID == 33)
            {
                // On level 33 the respawn point is a random StartPosition tile, converted to
                // physics units and written into the player's saved slot before the player
                // restores from it. startPos must hold at least one entry here.
                playerRef.sC.l_saved[1] = startPos[rand.Next(0, startPos.Count)] / GameSettings.SCALE;
            }
            playerRef.ResetToSaved();
            foreach (PlatformObject po in platformsList)
                po.ResetToSaved();
            foreach (EnemyObject eO in enemyList)
                eO.ResetToSaved();
            foreach (SensorObject sO in sensorList)
                sO.ResetToSaved();
        }

        /// <summary>
        /// Checkpoints pass their fixture id, so the id identifies the checkpoint.
        /// </summary>
        public void SaveState(int pointFixID)
        { 
            // Touching the checkpoint already saved at does nothing. Id 1 always saves, without
            // the flash or the sound.
            if(pointFixID != playerRef.pointSavedAt || pointFixID == 1)
            {
                if (pointFixID != 1)
                {
                    checkflashAlpha = 1f;
                    AudioManager.PlaySound("Checkpoint");
                }
                playerRef.pointSavedAt = pointFixID;
                playerRef.SaveState();
                // Each element is cast to I_DynamicObject as the loop reads it.
                foreach (I_DynamicObject sO in sensorList)
                {
                    sO.SaveState();
                }
                foreach (I_DynamicObject pO in platformsList)
                {
                    pO.SaveState();
                }
                foreach (I_DynamicObject eO in enemyList)
                {
                    eO.SaveState();
                }
            }
        }

        private void UpdateAniObjects(double time)
        {
            // Every enemy animates each frame, including those that Update put to sleep.
            foreach (I_AnimatedObject aniO in aniBlox)
            {
                aniO.UpdateAni(time);
            }
            foreach (I_AnimatedObject aniO in enemyList)
            {
                aniO.UpdateAni(time);
            }
        }

        /**************************************************************************
        ***************Update 
        **************************************************************************
        ***************************************************************************/

        int enemyLS = 0;
        int perFrame = 6;
        /// <summary>
        /// Moves a window of perFrame enemies and clamps it to the last index. With 10 enemies it
        /// returns 6, then 9 (12 clamped), then resets from 9 to 0 and returns 6 again.
        /// </summary>
        private int StopID()
        {
            if (enemyLS == enemyList.Count - 1)
                enemyLS = 0;
           

            enemyLS += perFrame;
            if (enemyLS >= enemyList.Count)
                enemyLS = enemyList.Count - 1;
            return enemyLS;
        }

        Rectangle testRec;
        public void Update(GameTime gameTime, Vector2 ballPos, World physicsWorld, List<CircleBlast> _aliveBlasts, Vector2 offset)
        {
            aliveBlastsRef = _aliveBlasts;

            // The view rectangle is in pixels and starts at the offset minus (100,50). Enemy body
            // positions are multiplied by SCALE before being tested against it.
            testRec = new Rectangle((int)offset.X - 100, (int)offset.Y - 50, 1680, 970);

            #region ENEMIES
            for (int i = 0; i < enemyList.Count; i++)
            {                
                // updateAnyway makes an enemy run even when it is outside the rectangle.
                if (testRec.Contains((int)(GameSettings.SCALE * enemyList[i].body.Position.X), (int)(GameSettings.SCALE * enemyList[i].body.Position.Y)) || enemyList[i].updateAnyway)
                {
                    if(!enemyList[i].Fixture.Body.Awake)
                        enemyList[i].Fixture.Body.Awake = true;
                    // An enemy at zero or less hP is killed here and counted once; the isRemoved
                    // test gates the call.
                    if(!enemyList[i].isRemoved && enemyList[i].hP <= 0)
                    {
                        enemyList[i].Die();
                        UserData.IncKillCount();
                    }
                    // The order is Update, then ApplyG (gravity), then WakeUp for an enemy left
                    // sleeping.
                    enemyList[i].Update(ballPos, gameTime.ElapsedGameTime.TotalMilliseconds);
                    enemyList[i].ApplyG();
                    if(enemyList[i].sleeping)
                    enemyList[i].WakeUp();
                }
                else
                {
                    if (enemyList[i].Fixture.Body.AngularVelocity > 0 && enemyList[i].sleeping)
                        Console.WriteLine(i + " penta angV: " + enemyList[i].Fixture.Body.AngularVelocity);

                    // Out-of-view enemies are put to sleep. One already asleep gets Sleep again
                    // only while its angular velocity is positive.
                    if (!enemyList[i].sleeping || enemyList[i].Fixture.Body.AngularVelocity > 0)
                        enemyList[i].Sleep();
                }
            }

            #endregion
            #region SENSORS

            foreach (SensorObject so in sensorList)
            {
                // Parked sensors sit at negative X, so this test skips them, as it does any sensor
                // at X <= 0.
                if (so.Fixture.Body.Position.X > 0)
                {
                    if (so.Update(gameTime.ElapsedGameTime.TotalMilliseconds, ballPos))
                    {
                        // A sensor whose Update returns true is made static and moved off the map
                        // to (-50,-50).
                        so.Fixture.Body.BodyType = BodyType.Static;
                        so.Fixture.Body.Position = new Vector2(-50, -50);
                    }
                }
            }
            #endregion
            #region PLATFORMS
            // animBlocks
            for (int i = 0; i < platformsList.Count; i++)
            {
                // Every platform updates each frame regardless of view, then receives the same
                // rectangle for TestInView.
                platformsList[i].Update(gameTime.ElapsedGameTime.TotalMilliseconds);
                platformsList[i].TestInView(testRec);
            }
            #endregion
            
            // Animations advance after all movement for the frame.
            UpdateAniObjects(gameTime.ElapsedGameTime.TotalMilliseconds);
        }


        #region EVENTS
        /// <summary>
        /// Only the player collects. The hidden flag makes each pickup's sound and effect apply
        /// once, and the method returns if it is already hidden.
        /// </summary>
        private void Pickup_Event(PickupObject s, Fixture dynObj)
        {
            if (dynObj.FixtureId == playerRef.Fixture.FixtureId)
            {
                if (!s.hidden)
                {
                    s.hidden = true;
                    if (s.pickUpID == IDRegisterObjects.Pie)
                        AudioManager.PlaySound("PiePickup", false, 0.4f);
                    else if (s.pickUpID == IDRegisterObjects.Pickup_Blast || s.pickUpID == IDRegisterObjects.Pickup_Shield || s.pickUpID == IDRegisterObjects.Pickup_Spikes)
                        AudioManager.PlaySound("shieldblastspikepickup");
                    else
                        AudioManager.PlaySound("Pickup");
                }
                else
                    return;

                if (s.pickUpID == IDRegisterObjects.Pie)
                {
                    // A pie is added to this round's list only if it is not already listed and not
                    // marked taken in saved data.
                    if(playerRef.piesThisRound.IndexOf(s.pieID) == -1 && !UserData.isPieTaken((ushort)levelRef.levelID, s.pieID))
                        playerRef.piesThisRound.Add(s.pieID);
                }
                else if (s.pickUpID == IDRegisterObjects.Pickup_Blast)
                    playerRef.isBlastAvailable = true;
                else if (s.pickUpID == IDRegisterObjects.Pickup_Spikes)
                {
                    // The spikes pickup also refills the shield to 100.
                    playerRef.isSpikesAvailable = true;
                    playerRef.hPShield = 100;
                }
                else if(s.pickUpID == IDRegisterObjects.Pickup_Shield)
                {
                    playerRef.hPShield = 100;
                    playerRef.isShieldAvailable = true;
                }
                else if (s.pickUpID == IDRegisterObjects.Pickup_Health)
                    playerRef.hP=100;

            }

        }
        /// <summary>
        /// Player contacts are dispatched on the sensor's category: Cat6 pauses, Cat5 deals lethal
        /// damage, and Cat20 saves at the checkpoint. Other fixtures react only to Cat12.
        /// </summary>
        private void Sensor_Event(SensorObject s, Fixture dynObj)
        {
            
            if (dynObj.FixtureId == playerRef.Fixture.FixtureId)
            {
                if (s.Fixture.CollisionCategories == Category.Cat6) // Menu
                {
                    playerRef.pauseTime = true;
                }
                else if (s.Fixture.CollisionCategories == Category.Cat5 && !playerRef.inDebug && !s.crashed) // Spikes
                {                    
                    playerRef.TakeDamage(101);
                    AudioManager.PlaySound("SpikeDeath");
                }
                else if(s.Fixture.CollisionCategories == Category.Cat20) //Checkpoint
                    SaveState(s.Fixture.FixtureId);
            }
            else
            {
                // A Cat12 sensor reverses an enemy that touches it, or reverses or stops a
                // platform that touches it.
                if (s.Fixture.CollisionCategories == Category.Cat12) // push obstacle moving
                {                   
                    if (getEnemyByID(dynObj.FixtureId) != null)
                        getEnemyByID(dynObj.FixtureId).Reverse();
                    else if (getPlatformByID(dynObj.FixtureId) != null)
                    {
                        PlatformObject p = getPlatformByID(dynObj.FixtureId);

                        // A platform moving more vertically than horizontally ignores a sensor
                        // whose centre is more than half its totalLength away in pixels. For
                        // example, with totalLength 96, a sensor 50 pixels off is ignored.
                        if (Math.Abs(p.Fixture.Body.LinearVelocity.X) < Math.Abs(p.Fixture.Body.LinearVelocity.Y))  // Elevator        
                            if (Math.Abs(s.Fixture.Body.Position.X - p.Fixture.Body.Position.X) * GameSettings.SCALE > p.totalLength / 2)
                                return;

                        // The platform is reversed before the code below reads its velocity, so
                        // the rider code sees the new velocity.
                        p.ReverseOrStop();
                        // Applies only when the player is riding this platform.
                        if (dynObj == playerRef.returnIfOn)
                        {
                            if (Math.Abs(p.Fixture.Body.LinearVelocity.Y) > 0.01f) //e elevator
                                playerRef.body.LinearVelocity = new Vector2(playerRef.body.LinearVelocity.X, p.body.LinearVelocity.Y);
                            else if (!playerRef.rotating && (playerRef.body.LinearVelocity.X < 0) == (p.body.LinearVelocity.X > 0))
                                playerRef.body.LinearVelocity = new Vector2(playerRef.body.LinearVelocity.X + p.body.LinearVelocity.X, playerRef.body.LinearVelocity.Y);
                        }

                    }
                }
            }
        }

        private void Elevator_Event(ElevatorPlatform e, Fixture playerFix)
        {
            // Only the player's touch starts an elevator.
            if (playerFix.FixtureId == playerRef.Fixture.FixtureId)
            {
                e.Start();
            }
           
        }

        #endregion
        #region MISC
        /// <summary>
        /// These lookups do a linear search by fixture id and return the first match, or null when
        /// there is none.
        /// </summary>
        public PlatformObject getPlatformByID(int testID)
        { 
            foreach(PlatformObject p in platformsList)
            {
                if (p.Fixture.FixtureId == testID)
                    return p;
            }
            return null;
        }
        public SensorObject getSensorByID(int testID)
        {
            foreach (SensorObject s in sensorList)
            {
                if (s.Fixture.FixtureId == testID)
                    return s;
            }
            return null;
        }
        public EnemyObject getEnemyByID(int testID)
        {

            foreach (EnemyObject e in enemyList)
            {
                if (e.Fixture.FixtureId == testID)
                    return e;
            }
            return null;
        }



        #endregion
        public void EnemyManager_Event(EnemyObject enemy, Fixture fB)
        {
            // Only player contacts count: the player takes the enemy's damage, and the hit sound
            // plays when it is not empty.
            if (fB.FixtureId == playerRef.Fixture.FixtureId)
            {
                playerRef.TakeDamage(enemy.damage);
                if (enemy.hitSound != String.Empty)
                    AudioManager.PlaySound(enemy.hitSound);

                if (playerRef.spikesOn)
                {
                    // With spikes on, the enemy loses 100 hP, and the hP check in Update kills it
                    // the next time it is processed.
                    enemy.hP -= 100;
                    // Pushes the enemy away from the player. For example, enemy (5,3) and player
                    // (4,3) give v = (1,0) and a force of (30,0).
                    v = enemy.Fixture.Body.Position - fB.Body.Position;
                    enemy.Fixture.Body.ApplyForce(v * 30);
                }


            }
        }

        /// <summary>
        /// These fields are overwritten on each call and read only within that call.
        /// </summary>
        Vector2 v;
        float _x = 0f, _y = 0f;

        internal void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            if(checkflashAlpha > 0f)
            {
                // The flash fades by 0.05 per draw, so from 1 it lasts about 20 frames.
                checkflashAlpha -= 0.05f;
                spriteBatch.Draw(objectTextures[(int)ObjectTextureID.Checkpoint], Vector2.Zero, null, Color.White * checkflashAlpha, 0, Vector2.Zero, 1f, SpriteEffects.None, 0.89f);
            }
            foreach (PlatformObject po in platformsList)
            {
                po.Draw(spriteBatch, offset);
            }

            foreach (EnemyObject eO in enemyList)
            {
                eO.Draw(spriteBatch, offset);
            }

            foreach (SensorObject sO in sensorList)
            {
                sO.Draw(spriteBatch, offset);
            }
            foreach (StaticObject stO in staticList)
            {
                _x = stO.position.X - offset.X;
                _y = stO.position.Y - offset.Y;
                // Positions are made relative to the view, and an image is skipped when it lies
                // outside these fixed bounds. For example, a rock at x 1500 with offset 0 gives x
                // >= 1480 and is not drawn.
                if(! (_x +200 <= 0 || _y + 200 <= 0 || _x >= 1480f || _y >= 920f))
                    stO.Draw(spriteBatch, offset);
            }
        }

    }
}
