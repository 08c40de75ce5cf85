#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace BallSpill
{
    #region Header
    /// <summary>
    /// Shows a loading notification, which is shown when the ingame screen is loaded
    /// </summary>
    #endregion
    class LoadingScreen : GameScreen
    {
        #region Fields
        private bool loadingIsSlow;
        private bool otherScreensAreGone;

        private GameScreen[] screensToLoad;

        private ContentManager content;
        private Texture2D[] backgroundTexture;

        /// <summary>
        /// The constructor is private, so instances only come from Load.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            // The content check is always true here because each instance starts with no manager.
            // The backgrounds are loaded as soon as the screen is created.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);

            // Create our own content manager to load the background textures.
            if (content == null)
                content = new ContentManager(screenManager.Game.Services, "Content");
            // Draw indexes this array with LevelTier - 1, so LevelTier must be 1 to 3.
            backgroundTexture = new Texture2D[3];
            backgroundTexture[0] = content.Load<Texture2D>(@"Grafikk\BG\T1-O-H");
            backgroundTexture[1] = content.Load<Texture2D>(@"Grafikk\BG\T2-O-H");
            backgroundTexture[2] = content.Load<Texture2D>(@"Grafikk\BG\T3-O-H");
        }


        /* Creates the loading screen and adds it to the screenmanager */
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer,
                                params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad);

            // Exiting screens stay in the list until their transition ends. This screen waits for
            // them to leave in Draw.
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        #endregion
        #region Methods
        /* When the loading screen has the focus, the next screen depending on what the player clicked
        will be created, then the loading screen will remove itself and the new screen will take over */
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                           bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // This flag is set in Draw, so the swap happens on the first Update after a frame has
            // been drawn without the old screens.
            if (otherScreensAreGone)
            {
                // The loading screen is removed before the new screens are added. The new screens
                // are added in array order, and null entries are skipped.
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell the game's
                // timing mechanism that we have just finished a very long frame, and that
                // it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        /*  When the loading screen is showing there are other screens to be loaded,
        which needs focus.  */
        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off.  We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the
            // screens to be gone: in order for the transition to look good we must have
            // actually drawn a frame without them before we perform the load.
            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                // After this is set it never goes back to false. The screen removes itself on the
                // next Update.
                otherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

                const string message = "Loading...";
                Vector2 textSize = font.MeasureString(message);
                Vector2 textPosition = (viewportSize - textSize) / 2;
                // The text is 100 pixels below the centre, over the background.
                textPosition.Y += 100;

                Color color = Color.Wheat * TransitionAlpha;
                Rectangle fullscreen = new Rectangle(0, 0,
                    viewport.Width, viewport.Height);
                // Adjust the alpha of the background curtain based on the transition
                // timer so that the entering/leaving screen fades the background
                // in/out as desired.
                spriteBatch.Begin();
                // Every colour channel and the alpha come from TransitionAlpha, scaled by 0.4, so
                // the background fades in darkened.
                spriteBatch.Draw(backgroundTexture[ScreenManager.LevelTier - 1], fullscreen,
                    new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha) * 0.4f);
                spriteBatch.DrawString(font, message, textPosition, color);
                spriteBatch.End();
            }
        }
        #endregion
    }
}
