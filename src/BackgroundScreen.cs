#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace BallSpill
{
    /// <summary>
    /// A screen that draws the background image of the current tier
    /// behind the menus.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        #region Fields

        ContentManager content;
       
        private Texture2D[] backgroundTexture;
        private Texture2D blackTexture;
        
        #endregion

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            
            // Keeps the manager's tier in step with the saved progress before other screens read
            // it.
            if (ScreenManager.LevelTier != UserData.CurrentTier())
            {
                ScreenManager.LevelTier = UserData.CurrentTier();
            }

            blackTexture = content.Load<Texture2D>("background");

            // Each slot holds the background for one tier, and Draw indexes the array by tier - 1,
            // so tiers must be 1 to 3.
            backgroundTexture = new Texture2D[3];

            backgroundTexture[0] = content.Load<Texture2D>("Grafikk\\BG\\T1-O-H");
            backgroundTexture[1] = content.Load<Texture2D>("Grafikk\\BG\\T2-O-H");
            backgroundTexture[2] = content.Load<Texture2D>("Grafikk\\BG\\T3-O-H");
        }


        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            if (content != null)
            {
                content.Unload();
            }
        }


        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of this background screen. Unlike most screens,
        /// this should not transition off even if it has been covered by
        /// another screen: it is supposed to be covered, after all! This
        /// overload forces the coveredByOtherScreen parameter to false in
        /// order to stop the base Update method wanting to transition off.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Passing false keeps this screen from transitioning off while menus sit on top of it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            spriteBatch.Begin();

            // The tint is scaled by TransitionAlpha so the background fades with its transition,
            // then dimmed to 40% so the menus stand out.
            spriteBatch.Draw(backgroundTexture[UserData.CurrentTier() - 1], fullscreen, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha) * 0.4f);

            spriteBatch.End();
        }


        #endregion
    }
}
