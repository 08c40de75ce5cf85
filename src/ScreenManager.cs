using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using EasyStorage;

namespace BallSpill
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen instances. It
    /// keeps the stack of screens, calls their Update and Draw methods, and routes input to the
    /// topmost active screen. It also holds the state the screens share: fonts, preloaded
    /// textures, the level being played and the storage device.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// The screen stack, bottom first.
        /// </summary>
        public List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        SpriteBatch spriteBatch;
        SpriteFont font;
        SpriteFont tipsFont;
        Texture2D blankTexture;

        bool isInitialized;

        /// <summary>
        /// Textures Game1 loads at start-up; screens read them by index.
        /// </summary>
        public List<Texture2D> preLoadTexture;

        /// <summary>
        /// Whether the ball and the HUD are drawn.
        /// </summary>
        public bool drawGUI = true;

        /// <summary>
        /// The level chosen or being played, counted from 1.
        /// </summary>
        public ushort LevelNum;

        /// <summary>
        /// The world (1 stone, 2 ice, 3 lava) whose background and song the menus use.
        /// </summary>
        public ushort LevelTier;

        public SharedSaveDevice sharedSaveDevice;

        /// <summary>
        /// The global high scores; null in the trial.
        /// </summary>
        public OnlineLeaderboardManager OnlineLeaderboardManager;

        #endregion

        #region Properties

        /// <summary>
        /// A sprite batch shared by all the screens.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        /// <summary>
        /// The font of the menus.
        /// </summary>
        public SpriteFont Font
        {
            get { return font; }
        }

        /// <summary>
        /// The smaller font of the level tips.
        /// </summary>
        public SpriteFont TipsFont
        {
            get { return tipsFont; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            isInitialized = true;
        }

        /// <summary>
        /// Loads the shared content, then the content of the screens added before the device
        /// existed.
        /// </summary>
        protected override void LoadContent()
        {
            ContentManager content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = content.Load<SpriteFont>("Fonts\\menufont");
            tipsFont = content.Load<SpriteFont>("Fonts\\LevelFont");

            blankTexture = new Texture2D(GraphicsDevice, 1, 1);
            blankTexture.SetData(new Color[] { Color.White });

            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        /// <summary>
        /// Unloads the content of every screen.
        /// </summary>
        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Reads the input, keeps the music going and updates each screen from the top down;
        /// the topmost active screen gets the input.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            input.Update();

            AudioManager.UpdateMusic(LevelTier, false);

            // A copy, because screens add or remove screens while they update.
            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // The first active screen takes the input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        otherScreenHasFocus = true;
                    }

                    // An active screen that is not a popup covers the screens beneath it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        /// <summary>
        /// Draws every screen that is not hidden, bottom first.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new screen; its content is loaded now if the manager's own is.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        /// <summary>
        /// Removes a screen at once. Normally screens call GameScreen.ExitScreen instead, so they
        /// can transition off.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// A copy of the screen stack, so callers may remove screens while they walk it.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Darkens the whole screen. It draws into the sprite batch its caller has already begun;
        /// alpha 1 or more is fully black.
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), null,
                             Color.Black * alpha, 0, Vector2.Zero, SpriteEffects.None, 1);
        }

        #endregion
    }

    /// <summary>
    /// Game component that turns rumble off when the duration set by the last Vibrate call runs
    /// out; it tracks one pad at a time.
    /// </summary>
    class VibrationManager : GameComponent
    {
        private static VibrationManager vibrationManager = null;

        /// <summary>
        /// Countdown in milliseconds; -1 means idle, so the pad is not sent a stop command every
        /// frame.
        /// </summary>
        private static double countdown = 0;
        private static PlayerIndex playerIndex = PlayerIndex.Three;

        public VibrationManager(Game game)
            : base(game)
        {

        }

        public static void Initialize(Game game)
        {
            vibrationManager = new VibrationManager(game);
            game.Components.Add(vibrationManager);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (countdown == -1)
                return;

            if (countdown > 0)
                countdown -= gameTime.ElapsedGameTime.Milliseconds;
            else
            {
                // Reaching zero or below stops the vibration once and returns to the idle state.
                GamePad.SetVibration(playerIndex, 0, 0);
                countdown = -1;
            }

        }

        /// <summary>
        /// Same strength on both motors.
        /// </summary>
        public static void Vibrate(PlayerIndex? playerIndex, float speed, double duration)
        {
            
            VibrationManager.Vibrate(playerIndex, speed, speed, duration);
           
        }
        public static void Vibrate(PlayerIndex? index, float left, float right, double duration)
        {
            // index must not be null. A new call replaces the pad and duration of any rumble still
            // running, and the earlier pad is never stopped.
            playerIndex = index.Value;
            GamePad.SetVibration(playerIndex, left, right);

            countdown = duration;
        }
    }

    class LocalHighScoreMenuScreen : MenuScreen
    {
        MenuEntry exitMenuEntry;

        List<double> times = new List<double>();
        Vector2[] positions;
        ContentManager content;

        public LocalHighScoreMenuScreen(ScreenManager screenManager)
            : base("")
        {
            menuLayout = MenuLayout.List;
            if (content == null)
                content = new ContentManager(screenManager.Game.Services, "Content");

            goldTex = screenManager.preLoadTexture[1];
            authorTex = screenManager.preLoadTexture[2];
            silverTex = screenManager.preLoadTexture[3];
            bronzeTex = screenManager.preLoadTexture[4];
            allPiesTexture = screenManager.preLoadTexture[5];
            // 33 slots, one per level; times starts at int.MaxValue, which means not played.
            positions = new Vector2[33];
            Vector2 offsetPos = new Vector2(250, 80);
            
            for (int i = 0; i < 33; i++)
            {
                times.Add(int.MaxValue);
                // Columns of ten levels 305 pixels apart with rows 50 pixels apart; level 12 (i =
                // 11) sits at offset (305, 50).
                positions[i] = offsetPos + new Vector2((float)Math.Floor(i / 10.0f) * 305, 50 * i - (float)Math.Floor(i / 10.0f) * 500); 
            }

            // The last three levels share one row below the three columns instead of starting a
            // fourth column.
            positions[30] = offsetPos + new Vector2(0, 550);
            positions[31] = offsetPos + new Vector2(305, 550);
            positions[32] = offsetPos + new Vector2(610, 550);

            foreach (LevelSaveData data in UserData.LevelData)
            { 
                // LevelID is 1-based, so it must lie between 1 and 33 or the indexer throws.
                times[data.LevelID - 1] = UserData.GetBestTime(data.LevelID);
            }

            TransitionOffTime = TimeSpan.Zero;

            exitMenuEntry = new MenuEntry("Back", null);
            exitMenuEntry.Selected += OnCancel;
            exitMenuEntry.Position = new Vector2(120, 620);
            MenuEntries.Add(exitMenuEntry);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        Texture2D goldTex, authorTex, silverTex, bronzeTex, allPiesTexture;
        Texture2D medalTex;
        public override void Draw(GameTime gameTime)
        {

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont spriteFont = ScreenManager.Font;
            spriteBatch.Begin();

            exitMenuEntry.Position = new Vector2(120, 620);
            exitMenuEntry.Draw(this, true, gameTime, MenuLayout.List, 0);


            for (UInt16 i = 0; i < times.Count; i++)
            {
                Color color = times[i] != int.MaxValue ? Color.Wheat : Color.Gray;
                spriteBatch.DrawString(spriteFont, "Level " + (i + 1) + ": " + 
                    (UserData.isUnlocked((ushort)(i+1)) ? Converter.ClockStringFromMS(times[i]) : "Not Unlocked!" ),
                    positions[i], color, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 1);

                if (times[i] != int.MaxValue)
                {
                    // Cleared every iteration so a slow level does not inherit the previous
                    // level's medal.
                    medalTex = null;
                    Double bestTime = UserData.GetBestTime((UInt16)(i + 1));

                    // Medal thresholds are multiples of the author time: under 1x author, under
                    // 1.2x gold, under 1.6x silver, under 3x bronze, and no medal otherwise.
                    if (bestTime < AuthorTimes.Times[i] * GameSettings.AUTHOR)
                        medalTex = authorTex;
                    else if (bestTime < AuthorTimes.Times[i] * GameSettings.GOLD)
                        medalTex = goldTex;
                    else
                        if (bestTime < AuthorTimes.Times[i] * GameSettings.SILVER)
                            medalTex = silverTex;
                        else
                            if (bestTime < AuthorTimes.Times[i] * GameSettings.BRONZE)
                                medalTex = bronzeTex;

                    if (medalTex != null)
                        spriteBatch.Draw(medalTex, positions[i] + new Vector2(-55, 0), Color.White);

                    if (UserData.isAllPiesCollected((ushort)(i + 1)))
                        spriteBatch.Draw(allPiesTexture, positions[i] + new Vector2(10, 30), Color.White);

                    spriteBatch.DrawString(spriteFont, "Pies: " + UserData.GetPiesCollected((ushort)(i+1)) +" of " + UserData.GetPiesTotal((ushort)(i + 1)), positions[i] + new Vector2(50, 30), color, 0, Vector2.Zero,0.5f,SpriteEffects.None,1);

                }
            }

            spriteBatch.End();
        }
    }
}
