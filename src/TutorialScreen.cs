/*
 * Shows a list of tutorial topics with a picture for the highlighted one. Six topic entries plus
 * Back are placed in a fixed column. Draw uses the selected index to pick one of six preloaded
 * textures and draws it at the origin, under the entries. The topic entries have no Selected
 * handler, so only Back leaves the screen, through OnCancel. Zero transition times make the screen
 * appear and close at once.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BallSpill
{
    class TutorialScreen : MenuScreen
    {
        private MenuEntry movementMenuEntry;
        private MenuEntry jumpingMenuEntry;
        private MenuEntry shields1MenuEntry;
        private MenuEntry shields2MenuEntry;
        private MenuEntry shields3MenuEntry;
        private MenuEntry blastMenuEntry;
        private Texture2D[] tutTexture;

        public TutorialScreen(ScreenManager screenManager)
            : base("")
        {
            // Set here because the constructor reads preLoadTexture from ScreenManager just below.
            ScreenManager = screenManager;

            // Create our menu entries.
            movementMenuEntry = new MenuEntry("Movement", null);
            jumpingMenuEntry = new MenuEntry("Jumping", null);
            shields1MenuEntry = new MenuEntry("Shields I", null);
            shields2MenuEntry = new MenuEntry("Shields II", null);
            shields3MenuEntry = new MenuEntry("Shields III", null);
            blastMenuEntry = new MenuEntry("Blast", null);

            MenuEntry backMenuEntry = new MenuEntry("Back", null);

            // Slots 48 to 53 of the preloaded textures, in the same order as the six topic
            // entries, so entry i shows tutTexture[i].
            tutTexture = new Texture2D[6];
            tutTexture[0] = ScreenManager.preLoadTexture[48];
            tutTexture[1] = ScreenManager.preLoadTexture[49];
            tutTexture[2] = ScreenManager.preLoadTexture[50];
            tutTexture[3] = ScreenManager.preLoadTexture[51];
            tutTexture[4] = ScreenManager.preLoadTexture[52];
            tutTexture[5] = ScreenManager.preLoadTexture[53];

            // Hook up menu event handlers.
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(movementMenuEntry);
            MenuEntries.Add(jumpingMenuEntry);
            MenuEntries.Add(shields1MenuEntry);
            MenuEntries.Add(shields2MenuEntry);
            MenuEntries.Add(shields3MenuEntry);
            MenuEntries.Add(blastMenuEntry);
            MenuEntries.Add(backMenuEntry);

            // Rows are 50 pixels apart from y 160: Movement is at (170, 160) and Blast at (170,
            // 410); Back, at index 6, would be at 460 until the extra 100 below moves it to 560.
            for (int i = 0; MenuEntries.Count > i; i++)
                MenuEntries[i].Position = new Vector2(170, 160 + i * 50);

            backMenuEntry.Position += new Vector2(0, 100);

            TransitionOffTime = TimeSpan.FromSeconds(0);
            TransitionOnTime = TimeSpan.FromSeconds(0);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        { base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen); }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            base.OnCancel(playerIndex);
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            // Back is at index 6, past the six textures, so no picture shows while it is
            // highlighted.
            if(selectedEntry < tutTexture.Length) {
                // The picture is drawn at the origin before the entries, in the same batch, so
                // they are drawn over it.
                spriteBatch.Draw(tutTexture[selectedEntry], Vector2.Zero, Color.White);
            }

            for (int i = 0; MenuEntries.Count > i; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                    // Each entry is drawn with a flag that tells whether it is the highlighted
                    // one.
                    menuEntry.Draw(this, i == selectedEntry, gameTime, MenuLayout.List, 0);
            }
            spriteBatch.End();
        }
    }
}
