#region File Desceription
//-----------------------------------------------------------------------------
// CreditsScreen.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
#endregion

namespace BallSpill
{
    /// <summary>
    /// Shows the credits image over a darkened background,
    /// with a single entry to go back.
    /// </summary>
    class CreditsScreen : MenuScreen
    {
        #region Fields
        Texture2D creditsTexture;
        Texture2D gradientTexture;
        Texture2D stopwatchTexture;
        Texture2D awardTexture;
        #endregion

        #region Initialization
        public event EventHandler<PlayerIndexEventArgs> Accepted;


        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        MenuEntry exitMenuEntry;

        public CreditsScreen(ScreenManager screenManager)
            : base("")
        {
            IsPopup = false;

            // Fades in over 0.2 seconds and leaves with no transition.
            TransitionOnTime = TimeSpan.FromSeconds(.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }

        #endregion
        /// <summary>
        /// Loads from the game's shared ContentManager rather than a screen-owned one, then builds
        /// the single Back entry that Draw reads as MenuEntries[0].
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            // Drawn stretched across the whole screen with a black tint at 0.8 opacity, so it acts
            // as a dimming layer under the credits image.
            gradientTexture = content.Load<Texture2D>("background");

            creditsTexture = content.Load<Texture2D>("Grafikk\\credits");



            exitMenuEntry = new MenuEntry("Back", null);





            // Choosing Back runs the inherited cancel handler, so it behaves like the cancel
            // input.
            exitMenuEntry.Selected += OnCancel;


            exitMenuEntry.Position = new Vector2(120, 620);

            // As the only entry it sits at index 0, which is the index Draw uses.
            MenuEntries.Add(exitMenuEntry);
        }
        #region Draw

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            // Sized from GameSettings rather than the viewport, so the dimming layer covers the
            // game's fixed resolution.
            Rectangle bgOverlayRect = new Rectangle(0, 0, GameSettings.SCREEN_WIDTH, GameSettings.SCREEN_HEIGHT);


            // Default Begin draws in call order: the dim layer first, the credits image on top of
            // it, then the entry.
            spriteBatch.Begin();
            

            //draw bg            
            spriteBatch.Draw(gradientTexture, bgOverlayRect, Color.Black*0.8f);
            //draw credits
            spriteBatch.Draw(creditsTexture, Vector2.Zero, Color.White);




                    // Always drawn as selected with List layout, since it is the only entry.
                    MenuEntries[0].Draw(this, true, gameTime,MenuLayout.List, 0);





            spriteBatch.End();
        }
        #endregion
    }
}
