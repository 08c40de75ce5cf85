/*
 * Runs one playable level. LoadContent picks a stone, ice or lava theme from the level number and
 * loads that theme's textures, then builds the tile engine, the physics world, the enemy and
 * weapon managers and the shared static Player. It finishes with the parallax background and the
 * clouds. Each Update first handles pause, death and restart. While the level timer is positive it
 * steps physics, enemies, weapons and the player, and it recentres the camera offset. Draw reads
 * that offset for the background, clouds, entities, tiles and a medal icon. Special player hP
 * values choose between a checkpoint reset and a full restart.
 */
using Edgeland;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BallSpill
{
    /// <summary>
    /// Hosted by ScreenManager, which calls LoadContent once and then Update, HandleInput and Draw
    /// every frame.
    /// </summary>
    public class GameState : GameScreen
    {
        //Physicsshit
        public const int TILE_SIZE = 32;
        public const int _BALL_R = 16;
        /// <summary>
        /// Recreated by InitFirstTime; Draw draws nothing at all while this is still null.
        /// </summary>
        private WeaponManager _weaponManager;

        /// <summary>
        /// Pixels per physics unit: a body at X = 10 sits at pixel 1280, and UpdateOffset and the
        /// fall check convert with this factor.
        /// </summary>
        public const int SCALE = 128;

        /// <summary>
        /// Created in LoadContent; its _physicsWorld is the single world handed to the tile engine,
        /// the enemy and weapon managers and the player.
        /// </summary>
        private PhysicsManager _physicsManager;
        
        //Put here, since the offset should be updated before drawing elements
        private Vector2 offset = Vector2.Zero, maxOffset = Vector2.Zero;

        /// <summary>
        /// Rises by 1/32 per update while another screen covers this one and falls back the same
        /// way, so a full fade takes 32 updates.
        /// </summary>
        float pauseAlpha;
        
        //LEVEL-STUFF START
        private Boolean drawGraphics = true;
        //Visningsstørrelsen til bakgrunnsbildet
        private Vector2 _bgScale;
        private Vector2 _bgFlip = new Vector2(1f, 1f);
        //Grafisk representasjon av bakgrunnen
        public Texture2D _bgTexture;
        //Posisjonen til bakgrunnen
        Vector2 bgPos = Vector2.Zero;
        /// <summary>
        /// The medal textures sit at pixel (70, 77), and Draw picks one by comparing the running
        /// timer against the level's reference time.
        /// </summary>
        Texture2D goldTex, silverTex, bronzeTex, medal;
        

        //TileEngine
        private Edgeland.TileEngine _tileEngine;
        /// <summary>
        /// Both are chosen by the theme index _ti and passed to TileEngine.InitNewLevel.
        /// </summary>
        private Texture2D _tilesTexture, _bordersTexture;
        //\LEVEL-STUFF SLUTT
                
        //Enemies
        private EnemyManager _enemyManager;
        
        //TextureHandling
        GraphicsDevice graphicsDevice;
        /// <summary>
        /// Filled in LoadContent in a fixed order and passed to EnemyManager.Init, so positions
        /// matter: index 3 is a null placeholder, index 10 the pentagon body, 21 the breakable
        /// corner, and the falling-spike entries start at 25 (five on ice, one otherwise).
        /// </summary>
        public List<Texture2D> objectTextures = new List<Texture2D>();
        /// <summary>
        /// Three weapon icons in the order blast, spikes, shield, given to WeaponManager.
        /// </summary>
        public List<Texture2D> wGUITextures = new List<Texture2D>();
        /// <summary>
        /// Eleven textures in a fixed order (ball first, clock last), handed to player.Init.
        /// </summary>
        List<Texture2D> _playerTextures;


        //PauseScreen
        Texture2D _pauseBarTexture;
        Microsoft.Xna.Framework.Rectangle _bgDesRect = Microsoft.Xna.Framework.Rectangle.Empty;

        /// <summary>
        /// Static, so every GameState shares one Player object across levels; InitFirstTime
        /// re-initialises it for the current world.
        /// </summary>
        private static Player player = new Player();
        
        Texture2D _blastTexture;
        
        /// <summary>
        /// Exposes the shared static player to code outside this screen.
        /// </summary>
        public static Player PlayerInstance 
        {
            get
            {
                return player;
            }
        }

        /// <summary>
        /// Needs the fields set in LoadContent. It clears the world and rebuilds the level bodies
        /// into it, then creates fresh enemy and weapon managers. The enemy manager must be
        /// initialised before the player, because the player's alternative start position comes
        /// from enemyManager.startPos.
        /// </summary>
        public void InitFirstTime()
        {
            confirmNextMessageBox = null;
            // Empties the world first, so bodies already built by InitNewLevel or a previous call
            // are not duplicated by CreateLevel.
            _physicsManager._physicsWorld.Clear();
            _tileEngine.CreateLevel(_tileEngine.level, _physicsManager._physicsWorld);
            _enemyManager = new EnemyManager();
            _weaponManager = new WeaponManager(_physicsManager._physicsWorld, player, _blastTexture, wGUITextures);
			_tileEngine.level.bgSpeed = 0.8f;
            // Copies the screen's level number into the level data before the enemy manager reads
            // that level.
            this._tileEngine.level.levelID = this.levelID;
            this._enemyManager.Init(this._tileEngine.level, this.objectTextures, this._physicsManager._physicsWorld, player, false, this.images);
            // Only valid after Init has run, since Init is what fills startPos.
            player.startPosAlt = _enemyManager.startPos;
            player.Init(this._playerTextures, this._physicsManager._physicsWorld, (ushort)this._tileEngine.level.levelID);
        }

        /// <summary>
        /// Full restart from the level start: it drops pending forces, puts enemies back at their
        /// start states and returns the clouds to their first positions.
        /// </summary>
        public void RestartLevel()
        {
            _physicsManager._physicsWorld.ClearForces();
            #region enemies
            _enemyManager.ResetToStart();
            #endregion

            ResetClouds();

        }

        /// <summary>
        /// Reloads the last saved checkpoint state when the player has one; otherwise it falls back
        /// to a full restart.
        /// </summary>
        private void ResetLevel()
        {
            if (player.stateSaved)
            {
                _enemyManager.ResetToSaved();
            }
            else
            {
                RestartLevel();
            }
        }

        /// <summary>
        /// How many background copies are drawn across and down; LoadBg recomputes them from the
        /// needed scale.
        /// </summary>
        ushort bgX = 1, bgY = 1;
        /// <summary>
        /// Per-copy flips, recomputed in Draw for each background copy.
        /// </summary>
        SpriteEffects seV, seH;

        ushort levelID = 1;
        /// <summary>
        /// Theme index, set in LoadContent: 1 selects the stone assets, 2 ice and 3 lava.
        /// </summary>
        int _ti = 1;
		
        /// <summary>
        /// Only stores the level path and number; nothing is loaded until LoadContent. Zero
        /// transition times mean the screen appears and leaves without a fade.
        /// </summary>
        public GameState(string XMLPath, ushort levelID)
        {
            this.levelID = levelID;
            this.XMLPath = XMLPath;

            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }

        //How sensitive the BackgroundLayer is to camera movement
        private float _bgSpeed = 0.4f;
        
        Random _rand;

        public override void LoadContent()
        {
                // Reuses an existing content manager, so the assets are loaded through the same
                // manager that UnloadContent later unloads.
                if (content == null)
                {
                    content = new ContentManager(ScreenManager.Game.Services, "Content");
                }

                graphicsDevice = ScreenManager.GraphicsDevice;
                infoFont = content.Load<SpriteFont>("Fonts\\fpsFont");
                playerFont = content.Load<SpriteFont>("Fonts\\menufont");
                //LEVEL-STUFF START
                #region Load Tileset textures
                if(levelID <= GameSettings.LAST_STONE_LEVEL || levelID == 31)
                {
                    // Levels up to LAST_STONE_LEVEL use stone, and so does level 31. Level 32 goes
                    // with ice even though it lies past LAST_ICE_LEVEL. Every other level falls
                    // through to lava.
                    _ti = 1;
                }
                else if(levelID <= GameSettings.LAST_ICE_LEVEL || levelID == 32)
                {
                    _ti = 2;
                }
                else
                {
                    _ti = 3;
                }
                if(_ti == 1)
                {
                    _tilesTexture = content.Load<Texture2D>("Grafikk\\Tiles\\Tilesets\\StoneTileset");
                    _bordersTexture = content.Load<Texture2D>("Grafikk\\Tiles\\Tilesets\\StoneBorders");
                }
                else if(_ti == 2)
                {
                    _tilesTexture = content.Load<Texture2D>("Grafikk\\Tiles\\Tilesets\\IceTileset");
                    _bordersTexture = content.Load<Texture2D>("Grafikk\\Tiles\\Tilesets\\IceBorders");
                }
                else
                {
                    _tilesTexture = content.Load<Texture2D>("Grafikk\\Tiles\\Tilesets\\LavaTileset");
                    _bordersTexture = content.Load<Texture2D>("Grafikk\\Tiles\\Tilesets\\LavaBorders");
                }
                #endregion
                #region GUI
                // Loaded before InitFirstTime, which hands this list to the new WeaponManager.
                wGUITextures.Add(content.Load<Texture2D>("Grafikk\\Static\\GUI\\BlastAvalible"));
                wGUITextures.Add(content.Load<Texture2D>("Grafikk\\Static\\GUI\\SpikesAvalible"));
                wGUITextures.Add(content.Load<Texture2D>("Grafikk\\Static\\GUI\\ShieldAvalible"));
                #endregion
                #region Player texture loadings
                //Load GUI:
                _playerTextures = new List<Texture2D>();
                //Load playerball:
                _playerTextures.Add(content.Load<Texture2D>("Grafikk\\ball"));
                //Load healthbar weapon(pausescreen):
                _playerTextures.Add(content.Load<Texture2D>("Grafikk\\Static\\GUI\\hp"));
                _playerTextures.Add(content.Load<Texture2D>("Grafikk\\Static\\GUI\\hphp"));
                //Load Spike-texture:
                _playerTextures.Add(content.Load<Texture2D>("Grafikk\\ballspike"));
                //Load Shield-texture:
                _playerTextures.Add(content.Load<Texture2D>("Grafikk\\ballshield"));
                //Loadplayer-overlay
                _playerTextures.Add(content.Load<Texture2D>("Grafikk\\BallOver"));
                //Load eyes
                _playerTextures.Add(content.Load<Texture2D>("Grafikk\\Ball_Eyes"));
                //Load bouncing ball:
                _playerTextures.Add(content.Load<Texture2D>("Grafikk\\Ani\\lavabounce"));
                //Load healthbar:
                _playerTextures.Add(content.Load<Texture2D>("Grafikk\\Static\\GUI\\hpgui"));
                //Load Pie
                _playerTextures.Add(content.Load<Texture2D>("Grafikk\\Pickups\\pie"));
                //Load Clock
                _playerTextures.Add(content.Load<Texture2D>("Grafikk\\Static\\GUI\\klokke"));
                //Load Medaljes
                goldTex = content.Load<Texture2D>("Grafikk\\Static\\goldS");
                silverTex = content.Load<Texture2D>("Grafikk\\Static\\silverS");
                bronzeTex = content.Load<Texture2D>("Grafikk\\Static\\bronzeS");
                #endregion

                // Passed to WeaponManager in InitFirstTime, so it must be loaded before that call.
                _blastTexture = content.Load<Texture2D>("Grafikk\\Weapons\\Blast");
               
                //Load Enemy textures
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Enemies\\TriEn"));
                // Indices 1 and 2 hold the theme's two spike textures.
                if(_ti == 1)
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Spikes\\Obj_SpikeStone1"));
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Spikes\\Obj_SpikeStone2"));
                }
                else if(_ti == 2)
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Spikes\\Obj_SpikeIce1"));
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Spikes\\Obj_SpikeIce2"));
                }
                else
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Spikes\\Obj_SpikeLava1"));
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Spikes\\Obj_SpikeLava2"));
                }
                // Keeps slot 3 filled, so every later texture stays at its expected index.
                objectTextures.Add(null); //FIRE_SPIKE
                if(_ti == 2)
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Tiles\\platform2"));
                }
                else if(_ti == 3)
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Tiles\\platform3"));
                }
                else
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Tiles\\platform"));
                }
                // Index 5 always holds the stone platform, whatever the theme; index 4 holds the
                // themed one.
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Tiles\\platform"));
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\checkflash"));
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Enemies\\TriEnEyes"));
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Pickups\\pie"));
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Enemies\\AttackSquare"));
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Enemies\\En_Penta_Body"));    //10
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Pickups\\Pickup_Blast"));
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Pickups\\Pickup_Spikes"));
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Pickups\\Pickup_HP"));
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Finish32x32"));
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Pickups\\Pickup_Shield"));
                if (_ti == 2)
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Tiles\\BreakableTileIce"));
                }
                else if (_ti == 3)
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Tiles\\BreakableTileLava"));
                }
                else
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Tiles\\BreakableTileStone"));
                }                    //BREAKABLE_TILE
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Enemies\\AttackSquareEyes"));
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Tiles\\Tile_Falling"));
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Enemies\\En_Pe_Eyes"));
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Enemies\\Penta_splints"));
                // Every theme adds exactly one texture here, so the entries after it keep their
                // positions.
                if (_ti == 1)
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Tiles\\BreakableTileLavaCorner"));
                }
                else if (_ti == 2)
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Tiles\\BreakableTileLavaCorner"));
                }
                else if (_ti == 3)
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Tiles\\BreakableTileLavaCorner"));
                } //BREAKABLECORNER_TILE
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Enemies\\AttackSquareDeath")); //A_DEATH
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Enemies\\En_Penta_Death")); //P_DEATH
                objectTextures.Add(content.Load<Texture2D>("Grafikk\\Enemies\\TriEnDeath")); //T_DEATH
                // Ice adds five falling-spike textures (indices 25 to 29) while stone and lava add
                // one, so the list length depends on the theme.
                if (_ti == 1)
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Spikes\\FallspikeStone"));
                }
                else if (_ti == 2)
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Spikes\\FallingIceAni"));
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Spikes\\Obj_FallingSpike21"));
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Spikes\\Obj_FallingSpike22"));
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Spikes\\Obj_FallingSpike23"));
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Spikes\\Obj_FallingSpike24"));
                }
                else
                {
                    objectTextures.Add(content.Load<Texture2D>("Grafikk\\Spikes\\FallingLava"));
                }

                // Ten slots of decoration textures. For ice (_ti = 2) the first loop loads
                // "Grafikk\Static\2\1" to "3" into slots 0 to 2, and the second loads Obj1 to Obj4
                // into slots 5 to 8, leaving slots 3, 4 and 9 null. Stone fills every slot.
                images = new Texture2D[10];
                for (int i = 0; i < (_ti == 2 ? 3 : 5); i++)
                {
                    images[i] = content.Load<Texture2D>("Grafikk\\Static\\" + _ti + "\\" + (i + 1));
                }
                for (int i = 5; i < (_ti == 1 ? 10 : 9); i++)
                {
                    images[i] = content.Load<Texture2D>("Grafikk\\Static\\" + _ti + "\\Obj" + (i - 4));
                }
                // Built after all textures are loaded, because InitNewLevel needs the tileset
                // textures and the physics world.
                _tileEngine = new Edgeland.TileEngine();
                _physicsManager = new PhysicsManager();

                _rand = new Random();

                // Loads the level from XMLPath; InitFirstTime then clears the world and builds the
                // bodies again from the loaded level.
                _tileEngine.InitNewLevel(_tilesTexture, _bordersTexture, _physicsManager._physicsWorld, XMLPath, levelID, new LevelData());
                InitFirstTime();
                
                // Runs last, since the background scale depends on the level size read from the
                // tile engine.
                LoadBg();
        }

        bool isHorizontal = true;

        /// <summary>
        /// Picks one background per theme, from one set when level.autofill is off and another when
        /// it is on. It then sizes the background to cover the screen plus the parallax travel, and
        /// creates the clouds only for levels without autofill.
        /// </summary>
        private void LoadBg()
        {
            isHorizontal = _tileEngine.level.mapH < _tileEngine.level.mapW;
            int id = _tileEngine.level.levelID;

            if (!_tileEngine.level.autofill)
            {
                if(id <= GameSettings.LAST_STONE_LEVEL || id == 31)
                {
                    _bgTexture = content.Load<Texture2D>("Grafikk\\BG\\T1-O-H");
                }
                else if(id <= GameSettings.LAST_ICE_LEVEL || id == 32)
                {
                    _bgTexture = content.Load<Texture2D>("Grafikk\\BG\\T2-O-H");
                }
                else
                {
                    _bgTexture = content.Load<Texture2D>("Grafikk\\BG\\T3-O-H");
                }

            }
            else
            {
                if (id <= GameSettings.LAST_STONE_LEVEL || id == 31)
                {
                    _bgTexture = content.Load<Texture2D>("Grafikk\\BG\\BG_T1-U-H");
                }
                else if (id <= GameSettings.LAST_ICE_LEVEL || id == 32)
                {
                    _bgTexture = content.Load<Texture2D>("Grafikk\\BG\\BG_T2-U-H");
                }
                else
                {
                    _bgTexture = content.Load<Texture2D>("Grafikk\\BG\\BG_T3-U");
                }

            }

            // Computes maxOffset, which the scales below need. On first load _clouds is still
            // null, so no cloud moves here.
            UpdateOffset();
            // Draw shifts the background by (1 - _bgSpeed) times the camera offset. With _bgSpeed
            // 0.4 and a map 2000 pixels wider than the screen, it must stretch to the screen width
            // plus 1200 pixels.
            float yScale = ((GameSettings.SCREEN_HEIGHT + maxOffset.Y * (1 - _bgSpeed))) / _bgTexture.Height;
            float xScale = ((GameSettings.SCREEN_WIDTH + maxOffset.X * (1 - _bgSpeed))) / _bgTexture.Width;

            // Clouds
            if (!_tileEngine.level.autofill)
            {
                // Exactly five clouds; ResetClouds assumes the same count.
                _clouds = new Cloud[5];
                _cloudsPos = new Vector2[5];
                for (int i = 0; i < 5; i++)
                {
                    // The "{0}" ends up before the number: for lava with i = 0 the asset is
                    // "skyer31", and for the other themes "skyer1".
                    _clouds[i].texture = content.Load<Texture2D>(string.Format("Grafikk\\BG\\skyer{0}" + (i + 1), _ti == 3 ? "3" : string.Empty));
                    // Random.Next(1, 4) returns 1 to 3, giving a parallax factor of 0.1 to 0.3.
                    _clouds[i].speed = _rand.Next(1, 4)/10f;
                    // Horizontal drift of 0.3 to 1.1 pixels per update, since the upper bound 12
                    // is excluded.
                    _clouds[i].velocity = new Vector2(_rand.Next(3, 12) / 10f, 0);
                    // Each cloud's travel range grows with its own parallax factor, the same way
                    // the background size does.
                    _clouds[i].maxPos = new Vector2(
                        GameSettings.SCREEN_WIDTH + maxOffset.X * (1 - _clouds[i].speed),
                        GameSettings.SCREEN_HEIGHT + maxOffset.Y * (1 - _clouds[i].speed));
                    // The start is random across the full width but only in the top half of the
                    // height.
                    _clouds[i].pos = new Vector2((float)_rand.NextDouble() * _clouds[i].maxPos.X,
                        (float)_rand.NextDouble() * (_clouds[i].maxPos.Y / 2));
                    // Gives 0.2 to 0.9, because Next(2, 10) yields 2 to 9.
                    _clouds[i].alpha = (float)(_rand.Next(2, 10) / 10.0);
                    if (_clouds[i].alpha > 1f)
                        _clouds[i].alpha = 1f;
                    // Saves the start position so ResetClouds can return the cloud there.
                    _cloudsPos[i] = _clouds[i].pos;
                }
            }

            _bgScale = new Vector2(xScale, yScale);

            bgX = 1; bgY = 1;
            // Trades stretch for repetition: an X scale of 5 becomes 2.5 and then 1.25 with bgX =
            // 4, covering the same width with four less-stretched copies.
            while (_bgScale.X > 2.0f)
            {
                _bgScale.X /= 2.0f;
                bgX *= 2;
            }
            // Vertical tiling only happens on autofill levels that are not lava; otherwise a
            // single stretched row is drawn.
            while (_bgScale.Y > 2.0f && _tileEngine.level.autofill && _ti != 3)
            {
                _bgScale.Y /= 2.0f;
                bgY *= 2;
            }

            // Publishes the unscaled background size to the level data.
            _tileEngine.level.bgSize = new Vector2(_bgTexture.Width, _bgTexture.Height);

        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        ContentManager content;

        /// <summary>
        /// While set, Update returns right after the pause fade and does nothing else; it is
        /// cleared once the box goes inactive.
        /// </summary>
        MessageBoxScreen confirmNextMessageBox;

        string XMLPath;

		/// <summary>
		/// The previous states allow edge detection, so a held key fires only once.
		/// </summary>
		KeyboardState ks, prevKs;
        GamePadState gs, prevGs;
		
        /// <summary>
        /// Each frame it handles the guide and pause overlay, the death and restart rules, then the
        /// simulation step, and finally the timer and level end. Everything except the pause fade
        /// and the start menu is skipped while another screen covers this one.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // An open system guide opens the pause menu and skips the whole update.
            if (Guide.IsVisible && !coveredByOtherScreen)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(ScreenManager), ControllingPlayer);
				return;
            }
            // Requires ControllingPlayer to have a value; otherwise .Value throws.
            gs = GamePad.GetState(ControllingPlayer.Value);
            ks = Keyboard.GetState();

            if(coveredByOtherScreen)
            {
                // Fades the dim overlay in while covered.
                pauseAlpha = Math.Min(pauseAlpha + 1f/32, 1);
                // A Start or Escape still held from closing the screen on top is not a new press.
                prevGs = gs;
                prevKs = ks;
            }
            else
            {
                pauseAlpha = Math.Max(pauseAlpha - 1f/32, 0); 
            }

            #region pause
            // Leaves after the fade step, so no simulation runs behind an open message box.
            if(confirmNextMessageBox != null)
            {
                if(!confirmNextMessageBox.IsActive)
                    confirmNextMessageBox = null;
                return;
            }
            #endregion
            // The player reads this flag to hide its GUI; HandleInput also checks it to block
            // input.
            player.isCovered = coveredByOtherScreen;
            if (!coveredByOtherScreen)
            {
                // Fires only on the frame the key or button goes down, since the previous state
                // must still be up.
                if ((ks.IsKeyDown(Keys.Escape) && prevKs.IsKeyUp(Keys.Escape)) ||
                    (gs.IsButtonDown(Buttons.Start) && prevGs.IsButtonUp(Buttons.Start)))
                {
                    ScreenManager.AddScreen(new PauseMenuScreen(ScreenManager), ControllingPlayer);
                }

                // hP works as a signal: a value strictly between -999 and -900 (say -950) asks for
                // a checkpoint reset without counting a death, and -999 or below forces a full
                // restart that zeroes the timer and reopens the start menu.
                if (player.hP > -999 && player.hP < -900)
                {
                    ResetLevel();
                }
                else if (player.hP <= -999)
                {
                    this.RestartLevel();
                    player.timer = 0;
                    setStart = true;
                }
                else if(   (player.hP <= 0 && (player.dieTimer > 250 || player.pauseTime))
                       || (player.Fixture.Body.Position.Y * SCALE > TILE_SIZE * _tileEngine.level.mapH))
                {
                    #region death
                    // Counts a death only for a real death or a fall. A fall is when the body's
                    // pixel Y passes the map height; with mapH 20 that is past 640 pixels.
                    if (player.hP > -900)
                    {
                        player.deathCount += 1;
                        UserData.IncDeathCount();
                    }
                    ResetLevel();
                    // After a reset with the timer at 0, it runs one step so the world shows the
                    // reset positions, then returns before the timer advances.
                    if (player.timer == 0)
                    {
                        AudioManager.PlaySound("Restart");
                        UpdateOffset();
                        _physicsManager.UpdatePhysics(gameTime);
                        _enemyManager.Update(gameTime, player.Fixture.Body.Position, _physicsManager._physicsWorld, _weaponManager._aliveBlasts, offset);
                        _weaponManager.Update(_enemyManager.enemyList, _physicsManager._physicsWorld, gameTime.ElapsedGameTime.TotalMilliseconds);
                        player.Update();
                        player.UpdateAni(gameTime.ElapsedGameTime.TotalMilliseconds);
                        return;
                    }
                    #endregion
                }
                //Hvis level har blitt genrert riktig
                if (_physicsManager != null)
                {
                    //Update camera-offset
                    UpdateOffset();
                    //Update physics-engine elements
                    if (player.timer > 0)
                    {
                        _physicsManager.UpdatePhysics(gameTime);
                        _enemyManager.Update(gameTime, player.Fixture.Body.Position, _physicsManager._physicsWorld, _weaponManager._aliveBlasts, offset);
                        _weaponManager.Update(_enemyManager.enemyList, _physicsManager._physicsWorld, gameTime.ElapsedGameTime.TotalMilliseconds);
                        player.isCovered = coveredByOtherScreen;
                        player.Update();
                        player.UpdateAni(gameTime.ElapsedGameTime.TotalMilliseconds);
                    }
                }


                // Once the player signals pauseTime, the timer stops and the level-end screen is
                // requested.
                if (!player.pauseTime)
                {
                    player.timer += gameTime.ElapsedGameTime.TotalMilliseconds;
                }
                else
                {
                    setLevelEnd();
                }

                // Updated only when this screen is uncovered; the covered branch above does it
                // too.
                prevGs = gs;
                prevKs = ks;
            }
            // True when the screen is created and after a full restart, so the first update puts
            // StartMenuScreen on top.
            if (setStart)
            {
                setStart = false;
                ScreenManager.AddScreen(new StartMenuScreen(ScreenManager), ControllingPlayer);
            }
        }
        
        //Handle playerinput
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // The controlling player's index selects that player's keyboard and gamepad states.
            int playerIndex = (int)ControllingPlayer.Value;

            var keyboardState = input.CurrentKeyboardStates[playerIndex];
            var gamePadState = input.CurrentGamePadStates[playerIndex];

            // Counts as disconnected only if the pad was connected before and is not now.
            bool gamePadDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[playerIndex];

            if (Guide.IsVisible || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(ScreenManager), ControllingPlayer);
            }


            #region handleplayerinput

            // Input reaches the player only when it is uncovered and alive; the last argument
            // tells it the timer is still negative.
            if(!player.isCovered && player.hP > 0)
                player.HandleInput(offset, _physicsManager, _weaponManager, input, player.timer < 0, ControllingPlayer);
            #endregion
        }

        /// <summary>
        /// Opens LevelEndScreen with the final time, the pies collected against the level total,
        /// and the death count, then gives the player an empty pie list.
        /// </summary>
        private void setLevelEnd()
        {
            if (confirmNextMessageBox == null)
            {
                ScreenManager.AddScreen(new LevelEndScreen(ScreenManager, player.timer, levelID, player.piesThisRound, _tileEngine.level.totalPies, ControllingPlayer.HasValue ? ControllingPlayer.Value : PlayerIndex.One, player.deathCount), ControllingPlayer);
                player.piesThisRound = new List<ushort>();
            }
        }
        /// <summary>
        /// Pre-increments LevelNum before building the path, so with LevelNum 3 it loads
        /// "Content/Levels/Level 4.xml" as level 4.
        /// </summary>
        private void ConfirmNextMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameState("Content/Levels/Level " + ++ScreenManager.LevelNum + ".xml", ScreenManager.LevelNum));
        }

        Boolean setStart = true;
        /// <summary>
        /// A struct, so code updates _clouds[i] fields in place through the array index, while
        /// foreach works on copies.
        /// </summary>
        private struct Cloud
        {
            public Texture2D texture;
            public Vector2 pos;
            public float speed;
            public float alpha;
            public Vector2 velocity;
            public Vector2 maxPos;
        }
        private Cloud[] _clouds;
        private Vector2[] _cloudsPos;

        /// <summary>
        /// Moves the clouds one step, then computes the camera offset. The offset keeps the player
        /// near the screen point (640, 360) but is clamped to the range from 0 to maxOffset.
        /// </summary>
        private void UpdateOffset()
        {
            // Clouds
            if (_clouds != null)
            {
                for (int i = 0; i < _clouds.Length; i++)
                {
                    // A cloud that drifts past 0 or its maxPos.X reverses direction and moves back
                    // on the next step.
                    _clouds[i].pos += _clouds[i].velocity;
                    if (_clouds[i].pos.X < 0f || _clouds[i].pos.X > _clouds[i].maxPos.X)
                    {
                        _clouds[i].velocity *= -1;
                    }
                }
            }

            // Largest scroll in pixels: a 60-tile-wide map is 1920 pixels, minus the screen width.
            maxOffset = new Vector2(_tileEngine.level.mapW * TILE_SIZE, _tileEngine.level.mapH * TILE_SIZE) - new Vector2(GameSettings.SCREEN_WIDTH, GameSettings.SCREEN_HEIGHT);
            
            // A map shorter or narrower than the screen gets a limit of 0 on that axis, so the
            // camera stays pinned to the top or the left.
            if (maxOffset.Y < 0)
                maxOffset.Y = 0;
            if (maxOffset.X < 0)
                maxOffset.X = 0;

            //Find the players position
            offset.X = (int)(player.Fixture.Body.Position.X * SCALE) - 640;
            // A body at (10, 5) gives pixels (1280, 640), so the offset is (640, 280) before
            // clamping; the int cast drops fractional pixels.
            offset.Y = (int)(player.Fixture.Body.Position.Y * SCALE) - 360;
            
            //Check top border
            if (offset.Y < 0)
                offset.Y = 0;
            //Check bottom border
            else if (offset.Y > maxOffset.Y)
                offset.Y = maxOffset.Y;

            // Same clamp as the vertical one, so the camera never shows past the left or right map
            // edge.
            if (offset.X < 0)
                offset.X = 0;
            else if (offset.X > maxOffset.X)
                offset.X = maxOffset.X;
        }

        /// <summary>
        /// Moves clouds back to their saved start positions but keeps their current drift
        /// direction. Like LoadBg, it only touches the clouds on levels without autofill.
        /// </summary>
        private void ResetClouds()
        {
            if (!_tileEngine.level.autofill)
            {
                for (int i = 0; i < 5; i++)
                {
                    _clouds[i].pos = _cloudsPos[i];
                }
            }
        }

        SpriteFont infoFont, playerFont;

		/// <summary>
		/// Ten decoration textures from LoadContent, passed to EnemyManager.Init; unused slots stay
		/// null.
		/// </summary>
		private Texture2D[] images;


        public override void Draw(GameTime gameTime)
        {
            //Clears the frame
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            // All drawing below shares this batch between one Begin and one End.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            
            // Draws nothing while the managers are not built or a full restart is pending (hP at
            // or below -999); only the black clear remains.
            if (_weaponManager != null && player.hP > -999)
            {
            //Begin spritebatchdrawing
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
            //Tegn bakgrunn:

            for (int i = 1; i <= bgX; i++)
            {
                // The loops run from 1, so the first copy sits at (0, 0) before the parallax
                // shift.
                for (int j = 1; j <= bgY; j++)
                {
                    // The shift is -(1 - _bgSpeed) times the offset: with offset X 1000 and
                    // _bgSpeed 0.4, the first copy starts at X -600.
                    bgPos = _bgSpeed * offset - offset + new Vector2(_bgTexture.Width * (i-1) * _bgScale.X, _bgTexture.Height * (j - 1) * _bgScale.Y);
                    // Skips copies lying wholly off screen.
                    if (bgPos.X > -_bgTexture.Width*_bgScale.X && bgPos.Y > -_bgTexture.Height * _bgScale.Y && 
                        bgPos.Y < GameSettings.SCREEN_HEIGHT && bgPos.X < GameSettings.SCREEN_WIDTH)
                    {
                        seV = SpriteEffects.None; seH = SpriteEffects.None;
                        // Every second copy in each direction is mirrored, so neighbouring copies
                        // meet along matching edges.
                        if (j % 2 == 0) seV = SpriteEffects.FlipVertically; 
                        if(i % 2 == 0) seH = SpriteEffects.FlipHorizontally;
                        spriteBatch.Draw(_bgTexture, bgPos, null, Color.White, 0f, Vector2.Zero, _bgScale,  seH | seV, 0);
                    }
                }
            }
            // Clouds
            if (_clouds != null)
            {
                foreach (Cloud cloud in _clouds)
                {
                    // Each cloud scrolls by its own parallax factor and is tinted by its alpha.
                    spriteBatch.Draw(cloud.texture, cloud.pos + cloud.speed * offset - offset, null, Color.White * cloud.alpha, 0f, Vector2.Zero, 1, SpriteEffects.None, 0.000001f);
                }
            }
            if (ScreenManager.drawGUI)
            {
                if (!player.isCovered)
                    _weaponManager.Draw(spriteBatch, offset);
                //Draw player
                player.Draw(spriteBatch, offset);
            }
                //Draw objects
                _enemyManager.Draw(spriteBatch, offset);
                _tileEngine.DrawTiles(spriteBatch, offset);
                if(ScreenManager.drawGUI && !player.isCovered)
                {
                    player.DrawInfo(spriteBatch, offset, playerFont);
                    // Reads the reference time at levelID - 1, so level 1 uses Times[0]. Gold,
                    // silver and bronze are tested in that order, and no medal is drawn once the
                    // timer passes the bronze threshold.
                    if (player.timer < AuthorTimes.Times[levelID - 1] * GameSettings.GOLD)
                    {
                        spriteBatch.Draw(goldTex, new Vector2(70, 77), null, Color.White, 0.0f, Vector2.Zero, 0.8f, SpriteEffects.None, 1);
                    }
                    else if (player.timer < AuthorTimes.Times[levelID - 1] * GameSettings.SILVER)
                    {
                        spriteBatch.Draw(silverTex, new Vector2(70, 77), null, Color.White, 0.0f, Vector2.Zero, 0.8f, SpriteEffects.None, 1);
                    }
                    else if (player.timer < AuthorTimes.Times[levelID - 1] * GameSettings.BRONZE)
                    {
                        spriteBatch.Draw(bronzeTex, new Vector2(70, 77), null, Color.White, 0.0f, Vector2.Zero, 0.8f, SpriteEffects.None, 1);
                    }
                }

                //The Pause-menu fade-out effect
                TransitionPosition = 0;
                // TransitionPosition was just set to 0, so only pauseAlpha can start the fade
                // here.
                if (TransitionPosition > 0 || pauseAlpha > 0)
                {
                    // At full pauseAlpha the weight is 0.5, halfway between 1 - TransitionAlpha
                    // and 1; the result is raised by a factor of 1.3 before the fade.
                    float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                    ScreenManager.FadeBackBufferToBlack(alpha * 1.3f);
                }
                // Inside the guard, so End is only called when Begin was.
                spriteBatch.End();
            }
        }

    }
}
