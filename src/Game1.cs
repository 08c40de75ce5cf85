/*
 * Builds and runs the game. The constructor creates the graphics device manager, adds the screen
 * manager with a background screen and a press-start screen, initializes audio, vibration and user
 * data, and adds the overlay component. Initialize applies the graphics settings and adds gamer
 * services, and LoadContent loads every preload texture and then the sounds and music. Per-frame
 * work is left to the components, which base.Update and base.Draw call.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace BallSpill
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Paths are relative to Content. LoadContent adds them to preLoadTexture in this order, so
        /// inserting an entry shifts the index of every later texture.
        /// </summary>
        private static readonly string[] preloadAssets =
        {
            "gradient",
            "Grafikk\\Static\\goldS",
            "Grafikk\\Static\\authorS",
            "Grafikk\\Static\\silverS",
            "Grafikk\\Static\\bronzeS",
            "Grafikk\\Pickups\\pie",
            "Grafikk\\Static\\GUI\\klokke",
            "Grafikk\\Static\\LevelIcons\\keyhole1",
            "Grafikk\\Static\\LevelIcons\\keyhole2",
            "Grafikk\\Static\\LevelIcons\\keyhole3",
            "Grafikk\\Static\\LevelIcons\\keyhole1open",
            "Grafikk\\Static\\LevelIcons\\keyhole2open",
            "Grafikk\\Static\\LevelIcons\\keyhole3open",
            "Grafikk\\Static\\LevelIcons\\selectshine",
            "Grafikk\\Static\\LevelIcons\\Key",
            //1
            "Grafikk\\Static\\Level Pics\\1",
            "Grafikk\\Static\\Level Pics\\2",
            "Grafikk\\Static\\Level Pics\\3",
            "Grafikk\\Static\\Level Pics\\4",
            "Grafikk\\Static\\Level Pics\\5",
            "Grafikk\\Static\\Level Pics\\6",
            "Grafikk\\Static\\Level Pics\\7",
            "Grafikk\\Static\\Level Pics\\8",
            "Grafikk\\Static\\Level Pics\\9",
            "Grafikk\\Static\\Level Pics\\10",
            //11
            "Grafikk\\Static\\Level Pics\\11",
            "Grafikk\\Static\\Level Pics\\12",
            "Grafikk\\Static\\Level Pics\\13",
            "Grafikk\\Static\\Level Pics\\14",
            "Grafikk\\Static\\Level Pics\\15",
            "Grafikk\\Static\\Level Pics\\16",
            "Grafikk\\Static\\Level Pics\\17",
            "Grafikk\\Static\\Level Pics\\18",
            "Grafikk\\Static\\Level Pics\\19",
            "Grafikk\\Static\\Level Pics\\20",
            //21
            "Grafikk\\Static\\Level Pics\\21",
            "Grafikk\\Static\\Level Pics\\22",
            "Grafikk\\Static\\Level Pics\\23",
            "Grafikk\\Static\\Level Pics\\24",
            "Grafikk\\Static\\Level Pics\\25",
            "Grafikk\\Static\\Level Pics\\26",
            "Grafikk\\Static\\Level Pics\\27",
            "Grafikk\\Static\\Level Pics\\28",
            "Grafikk\\Static\\Level Pics\\29",
            "Grafikk\\Static\\Level Pics\\30",
            "Grafikk\\Static\\Level Pics\\31",
            "Grafikk\\Static\\Level Pics\\32",
            "Grafikk\\Static\\Level Pics\\33",
            "Grafikk\\Tutorial\\tut1_movement",
            "Grafikk\\Tutorial\\tut2_jumping",
            "Grafikk\\Tutorial\\tut3_shields1",
            "Grafikk\\Tutorial\\tut4_shields2",
            "Grafikk\\Tutorial\\tut5_shields3",
            "Grafikk\\Tutorial\\tut6_blast"
        };

        static GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ScreenManager screenManager;
        SafeAreaOverlay safeAreaOverlay;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferMultiSampling = true;
            // MonoGame then asks for 32 samples and fails where the display offers fewer; the
            // Xbox 360 multisamples 4 times, which is asked for instead.
            graphics.PreparingDeviceSettings += (s, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;

            // The back buffer uses the fixed screen size that BreakableTile's culling also reads.
            graphics.PreferredBackBufferWidth = GameSettings.SCREEN_WIDTH;
            graphics.PreferredBackBufferHeight = GameSettings.SCREEN_HEIGHT;

            screenManager = new ScreenManager(this);
            this.Components.Add(screenManager);
            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new PressStartScreen(), null);

            AudioManager.Initialize(this);
            VibrationManager.Initialize(this);
            // Runs here, so the static user data exists before Initialize and LoadContent.
            UserData.Initialize();

            InitSafeArea();
        }

        private void InitSafeArea()
        {
            safeAreaOverlay = new SafeAreaOverlay(this);
            Components.Add(safeAreaOverlay);
        }

        public static GamerServicesComponent GamerServices
        { get; private set; }
        protected override void Initialize()
        {
            this.IsMouseVisible = false;

            // Applies the back buffer and multisampling choices made in the constructor before the
            // components initialize.
            graphics.ApplyChanges();

            base.Initialize();
            // Created after base.Initialize, so its Initialize is called directly below.
            GamerServices = new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this);
            Components.Add(GamerServices);
            GamerServices.Initialize();
        }

        protected override void LoadContent()
        {
            // A fresh list on each load, so reloading doesn't append to earlier textures.
            screenManager.preLoadTexture = new List<Texture2D>();

            foreach (string s in preloadAssets)
            {
                screenManager.preLoadTexture.Add(Content.Load<Texture2D>(s));
            }

            AudioManager.LoadSounds();
            AudioManager.LoadMusic();
            // Used only by Draw below.
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            // Draws the drawable components in DrawOrder, so the overlay with DrawOrder 10000
            // comes after every lower one.
            base.Draw(gameTime);
            // When the screen manager turns drawGUI off, nothing more is drawn this frame.
            if (!screenManager.drawGUI)
            {
                return;
            }

            spriteBatch.Begin();

            spriteBatch.End();
        }
    }
}
