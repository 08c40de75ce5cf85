/*
 * Shows a full-screen controls picture with one Back entry, which closes the screen through
 * OnCancel. LoadContent creates the screen's own ContentManager the first time it runs and loads
 * the picture through it. UnloadContent releases everything that manager loaded. Draw paints the
 * picture first and then the entry, all in a single sprite batch pass.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
namespace BallSpill
{
     class ControlsMenuScreen : MenuScreen
    {
         Texture2D controlsTexture;
         ContentManager content;

         public ControlsMenuScreen()
             : base("")
        {
            // Not a popup, so once this screen is active, ScreenManager.Update marks every screen
            // beneath it as covered.
            IsPopup = false;
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

            MenuEntry back = new MenuEntry("Back", null);
            back.Selected += OnCancel;
            back.Position = new Vector2(120, 620);
            MenuEntries.Add(back);
        }

         public override void LoadContent()
         {
             base.LoadContent();
             // The manager is created only once, so loading the content again reuses it and stays
             // paired with the Unload in UnloadContent.
             if (content == null)
                 content = new ContentManager(ScreenManager.Game.Services, "Content");
             controlsTexture = content.Load<Texture2D>("Grafikk\\controls");
         }

         public override void UnloadContent()
         {
             content.Unload();
         }

         public override void Draw(GameTime gameTime)
         {
             SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
             spriteBatch.Begin();
             // Drawn before the Back entry without depth sorting, so the entry is painted over
             // the image.
             spriteBatch.Draw(controlsTexture, Vector2.Zero, Color.White);
             MenuEntries[0].Draw(this, true, gameTime, MenuLayout.List, 0);
             spriteBatch.End();
         }

        

        
    }
}
