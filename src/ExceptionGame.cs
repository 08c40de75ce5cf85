#region File Description
//-----------------------------------------------------------------------------
// ExceptionGame.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics;
using Microsoft.Xna.Framework.Storage;
using System.IO;
#endregion

namespace BallSpill
{
    /// <summary>
    /// Fallback game that reports an unexpected error and shows its details on request.
    /// </summary>
    public class ExceptionGame : Game
    {
        #region Fields
        const string errorTitle = "Unexpected Error";
        const string errorMessage = "The game had an unexpected error and had to shut down. " +
            "We're sorry for the inconvenience.";
        /// <summary>
        /// Button order matters: the callback in Update treats index 1, Exit to Dashboard, as the
        /// exit choice and any other result as a request to view details.
        /// </summary>
        readonly static string[] errorButtons = { "View Error Details", "Exit to Dashboard" };

        readonly Exception exception;
        /// <summary>
        /// shownMessage stops Update from opening the box more than once; displayException is set
        /// by the box callback and makes Draw print the exception.
        /// </summary>
        bool shownMessage, displayException;

        SpriteBatch batch;
        SpriteFont font;


        #endregion

        /// <summary>
        /// Takes the exception to display and sizes the back buffer to the game's usual resolution
        /// from GameSettings.
        /// </summary>
        public ExceptionGame(Exception e)
        {
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = GameSettings.SCREEN_WIDTH;
            graphics.PreferredBackBufferHeight = GameSettings.SCREEN_HEIGHT;

            exception = e;
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// The Guide needs a gamer services component: if Game1 has none, a new one is added before
        /// base.Initialize; otherwise the existing Game1.GamerServices is reused and added after
        /// it.
        /// </summary>
        protected override void Initialize()
        {
            if (Game1.GamerServices == null)
                Components.Add(new GamerServicesComponent(this));

            base.Initialize();
            if (Game1.GamerServices != null)
                Components.Add(Game1.GamerServices);
        }

        protected override void LoadContent()
        {
            batch = new SpriteBatch(GraphicsDevice);
            font = Content.Load<SpriteFont>("Fonts/fpsFont");
        }

        protected override void Update(GameTime gameTime)
        {



            // shownMessage only becomes true once the box has actually been started, so while the
            // Guide is visible or the call throws, each later Update tries again.
            if (!shownMessage)
            {
                // Workaround for an issue in XNA Game Studio 3.1:
                // in a game with no gamer required at startup, it will throw an exception
                // if the guide is open with no local signed in gamer!
                try
                {
                    if (!Guide.IsVisible)
                    {
                        Guide.BeginShowMessageBox(0, errorTitle, errorMessage, errorButtons, 0,
                            MessageBoxIcon.Error,
                            result =>
                            {
                                // EndShowMessageBox gives the chosen button index, or null if the
                                // box was dismissed; 1 exits, while 0 or null switches to showing
                                // the details.
                                if (Guide.EndShowMessageBox(result) == 1)
                                    Exit();
                                else
                                    displayException = true;
                            }, null);

                        shownMessage = true;
                    }
                }
                catch // Suppress any errors
                {
                }
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            // Drawn at the top-left of the title-safe area as one unwrapped string; until the
            // details are requested the screen stays black.
            if (displayException)
            {
                Vector2 position = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X,
                    GraphicsDevice.Viewport.TitleSafeArea.Y);
                batch.Begin();
                batch.DrawString(font, exception.ToString(), position, Color.White);
                batch.End();
            }
            base.Draw(gameTime);

        }
    }
}
