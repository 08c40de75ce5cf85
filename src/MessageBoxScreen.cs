using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BallSpill
{
    /// <summary>
    /// Popup with a message and two button choices: A raises Accepted, B raises Cancelled, and
    /// either closes it.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;
        Texture2D gradientTexture, aTexture, bTexture;
        #endregion
        string usageText;
        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, string AString, string BString)
            : this(message, true, AString, BString)
        { }


        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText, string AString, string BString)
        {
            if (includeUsageText)
            {
                // The two captions are put on separate lines and start with a space so they line
                // up to the right of the button icons drawn beside them.
                usageText = " " + AString + "\n " + BString;
            }
            else
            {
                usageText = string.Empty;
            }

            this.message = message;

            // As a popup, the screens below it keep drawing.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            // Uses the game-wide ContentManager, so the textures are shared between message boxes
            // and not unloaded when this one closes.
            ContentManager content = ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>(@"background");

            aTexture = content.Load<Texture2D>(@"Grafikk\Buttons\xboxControllerButtonA");
            bTexture = content.Load<Texture2D>(@"Grafikk\Buttons\xboxControllerButtonB");
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport port = ScreenManager.GraphicsDevice.Viewport;

            Vector2 viewportSize = new Vector2(port.Width, port.Height);
            Vector2 textSize = font.MeasureString(message);
            // The message and captions are centred on the viewport, then raised so the button rows
            // fit underneath.
            Vector2 textPosition = (viewportSize - textSize) / 2;

            Vector2 textPositionB = (viewportSize - font.MeasureString(usageText)) / 2;
            textPosition.Y -= 50;
            textPositionB.Y -= 30;

            // The backdrop uses the fixed 1280x720 game size, not the viewport.
            Rectangle backgroundRectangle = new Rectangle(0, 0, GameSettings.SCREEN_WIDTH, GameSettings.SCREEN_HEIGHT);

            // Fade the popup alpha during transitions.
            Color color = Color.Wheat * TransitionAlpha;

            spriteBatch.Begin();
            spriteBatch.Draw(gradientTexture,
                backgroundRectangle, color * .7f);

            spriteBatch.DrawString(font, message, textPosition, color);

            // Without usage text, no captions or button icons are drawn.
            if (usageText != string.Empty)
            {
                spriteBatch.DrawString(font, usageText, textPositionB + new Vector2(35, 50), color);

                // The icons are drawn at half scale with full opacity, so they do not fade with
                // the transition; the 53 and 102 offsets line them up with the two caption lines.
                spriteBatch.Draw(aTexture, textPositionB + new Vector2(0, 53), null, Color.White, 0f, Vector2.Zero, .5f, SpriteEffects.None, 1);
                spriteBatch.Draw(bTexture, textPositionB + new Vector2(0, 102), null, Color.White, 0f, Vector2.Zero, .5f, SpriteEffects.None, 1);
            }
            spriteBatch.End();
        }


        #endregion
    }
}
