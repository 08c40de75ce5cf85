/*
 * Shows a popup over a dimmed background with up to three lines of text, an optional award image,
 * and a pulsing Continue prompt beside an A-button icon. The constructor only stores the strings,
 * so LoadContent must run before Draw because it loads every texture that Draw uses. HandleInput
 * raises Accepted on menu select or Cancelled on menu cancel, and exits the screen in either case.
 * Draw centres each element on the viewport and shifts it by fixed pixel offsets; the second
 * line's position depends on whether an award image was loaded.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion
namespace BallSpill
{
    #region Header
    /// <summary>
    /// Used for displaying a small notification when the player has earned a point with their time, which awards an amount of awards
    /// </summary>
    #endregion
    class NewRecordScreen : GameScreen
    {
        #region Fields
        /// <summary>
        /// LoadContent compares this against five exact, case-sensitive names. Any other value,
        /// null included, leaves awardTexture null, so Draw skips the image and keeps the second
        /// line centred.
        /// </summary>
        private string award;
        private string message;
        private string message2;
        private string message3;
        private Texture2D gradientTexture;
        private Texture2D stopwatchTexture;
        private Texture2D awardTexture;
        private Texture2D aButtonTexture;
        #endregion

        #region Events
        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;
        #endregion
        #region Initialization
        /// <summary>
        /// message2 defaults to an empty string, so Draw can measure and draw it without a check.
        /// message3 defaults to null, which Draw reads as no third line.
        /// </summary>
        public NewRecordScreen(string message, string award, string message2 = "", string message3 = null)
        {
            this.message3 = message3;
            this.message2 = message2;
            this.message = message;
            this.award = award;
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }

        #endregion
        #region Methods
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>("background");
            stopwatchTexture = content.Load<Texture2D>(@"Grafikk\Static\GUI\klokke");
            aButtonTexture = content.Load<Texture2D>(@"Grafikk\Buttons\xboxControllerButtonA");

            switch (award)
            {
                case "Author":
                    awardTexture = content.Load<Texture2D>(@"Grafikk\Static\author");
                    break;
                case "Gold":
                    awardTexture = content.Load<Texture2D>(@"Grafikk\Static\gold");
                    break;
                case "Silver":
                    awardTexture = content.Load<Texture2D>(@"Grafikk\Static\silver");
                    break;
                case "Bronze":
                    awardTexture = content.Load<Texture2D>(@"Grafikk\Static\bronze");
                    break;
                case "AllPies":
                    awardTexture = content.Load<Texture2D>(@"Grafikk\Static\AllPies");
                    break;
                default:
                    break;
            }
        }

        /*  Checks if the player has pressed 'select' (A) or 'cancel' (B) to get rid of the popup */
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Select is tested first, so if select and cancel both register in one update, only
            // Accepted is raised.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                /* Raise the accepted event, then exit the message box. */
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                /* Raise the cancelled event, then exit the message box. */
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }

        /*  This is not a transparent screen, unlike many popups. This is to have more focus on the
        actual popup itself, when it's showing. This was done by overwriting the default 'Draw'-method */
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;
            // The first line is centred, then raised 250 pixels. With a 720-pixel-high viewport
            // and 40-pixel-tall text, its top lands at (720 - 40) / 2 - 250 = 90.
            textPosition.Y -= 250;
            Rectangle fullscreen = new Rectangle(0, 0, GameSettings.SCREEN_WIDTH, GameSettings.SCREEN_HEIGHT);
            Vector2 textSize2 = font.MeasureString(message2);
            Vector2 textPosition2 = (viewportSize - textSize2) / 2;
            Rectangle awardRectangle = new Rectangle();

            if (awardTexture != null)
            {
                textPosition2.Y -= 180;
                // The award image keeps its native size and is centred horizontally with its top
                // at Y = 300. For example, a 200-pixel-wide image on a 1280-wide viewport starts
                // at X = 640 - 100 = 540.
                awardRectangle = new Rectangle((int)viewportSize.X / 2 - awardTexture.Width / 2, 300, awardTexture.Width, awardTexture.Height);
            }

            Color color = Color.Wheat * TransitionAlpha;

            spriteBatch.Begin();
            spriteBatch.Draw(gradientTexture, fullscreen, color * 0.8f);

            if (awardTexture != null)
            {
                spriteBatch.Draw(awardTexture, awardRectangle, Color.White);
            }

            spriteBatch.DrawString(font, message, textPosition, color);
            spriteBatch.DrawString(font, message2, textPosition2, Color.Yellow * TransitionAlpha);
            if (message3 != null)
            {
                // The third line reuses the second line's position plus 40 pixels, so it follows
                // the award-dependent offset.
                spriteBatch.DrawString(font, message3, textPosition2 + new Vector2(0.0f, 40.0f), Color.Gray * TransitionAlpha);
            }

            string text = "Continue";

            Vector2 promptOffset = new Vector2(0f, 260.0f);
            // The prompt is centred using its unscaled measured size, then moved 260 pixels down.
            Vector2 pos = promptOffset + ((viewportSize - font.MeasureString(text)) / 2);

            double time = gameTime.TotalGameTime.TotalSeconds;
            float pulsate = (float)Math.Sin(time * 6) + 1;
            // sin(time * 6) + 1 ranges from 0 to 2, so scale swings between 0.6 and 0.7 about once
            // every 1.05 seconds. The text is drawn at twice this scale and the icon at the scale
            // itself.
            float scale = 0.6f + pulsate * 0.05f;

            spriteBatch.DrawString(font, text, pos + new Vector2(20.0f, 0.0f), Color.Yellow * TransitionAlpha, 0, Vector2.Zero, scale * 2, SpriteEffects.None, 1);
            spriteBatch.Draw(aButtonTexture, pos + new Vector2(-60, 0), null, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 1);
            spriteBatch.End();
        }
        #endregion
    }
}
