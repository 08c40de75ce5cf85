/*
 * Shows the online high score tables with a Back entry. The constructor loads a font and places
 * the existing menu entries on a five-column grid, with an extra vertical gap after each block of
 * ten entries. It then adds Back at a fixed spot. HandleInput lets left and right step through the
 * leaderboard manager's game type filter and rebuild its texts. Draw shows the first entry and
 * then hands the high score texts to ScreenManager.OnlineLeaderboardManager, which holds the
 * filter state and the score texts shared with this screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using BallSpill;

namespace Edgeland
{
    class GlobalHighScoreMenuScreen : MenuScreen
    {
        MenuEntry exitMenuEntry;

        TimeSpan bestTime = TimeSpan.Zero;

        private bool first = true;
        private bool userScores = true;
        private int tableID = 443;

        private bool fetching = false;
        private bool success = false;

        private Vector2 gridPos = new Vector2(150, 100);
        private int gridWidth = 5;

        SpriteFont levelFont;

        private ContentManager content;

        private bool initOL;
        private Texture2D lockTex;
        private Vector2 medSenter;
        private PlayerIndex p;

        public GlobalHighScoreMenuScreen(ScreenManager screenManager)
            : base("")
        {
            if (content == null)
                content = new ContentManager(screenManager.Game.Services, "Content");
            // The font comes from the ScreenManager passed in, because the ScreenManager property
            // is only set later, when AddScreen runs.
            levelFont = content.Load<SpriteFont>("Fonts\\LevelFont");

            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

            Vector2 entryPos;
            float pitch = 64;
            float distance = 64;
            int titleDistance = 40;

            // Grid layout worked for entry 12: X = 150 + (12 % 5) * 64 = 278, and Y = 100 +
            // floor(12 / 5) * 64 = 228. Since 12 is at least 10, one title gap of 40 is added,
            // giving Y = 268.
            for (float i = 0; i < MenuEntries.Count; i++)
            {

                entryPos = gridPos;
                entryPos.X += (i % gridWidth) * pitch;

                // Entries from index 30 on are moved two columns to the right.
                if (i >= 30)
                    entryPos.X += pitch * 2;

                if (i > gridWidth - 1)
                    entryPos.Y += (float)Math.Floor(i / gridWidth) * distance;

                // Each block of ten entries gets one more title gap than the block above it, so
                // entry 30 and later sit 120 pixels lower.
                if (i >= 30)
                    entryPos.Y += 3 * titleDistance;
                else if (i >= 20)
                    entryPos.Y += 2 * titleDistance;
                else if (i >= 10)
                    entryPos.Y += 1 * titleDistance;


                MenuEntries[(int)i].Position = entryPos;

                
            }
            // Back is added after the layout loop, so it keeps its own fixed position instead of a
            // grid cell.
            exitMenuEntry = new MenuEntry("Back", null);
            exitMenuEntry.Selected += OnCancel;
            exitMenuEntry.Position = new Vector2(120, 620);
            MenuEntries.Add(exitMenuEntry);
        }


        void InitGHS()
        { 
        
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        bool olIsInit = false;
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // Holding Y on the first gamepad sets olIsInit; once set, it is never cleared here.
            if (input.CurrentGamePadStates[0].IsButtonDown(Buttons.Y))
                olIsInit = true;

            OnlineLeaderboardManager ol = ScreenManager.OnlineLeaderboardManager;

            // Left wraps around: from 0 the filter is first raised to gametypes.Length and then
            // decremented, so with 4 types it goes 0 → 3.
            if (input.IsMenuLeft(null))
                if(ol.isHighscores)
                {
                    if (ol.gametypeFilter == 0)
                        ol.gametypeFilter = OnlineLeaderboardManager.gametypes.Length;

                    ol.gametypeFilter--;
                    // The texts are rebuilt at once so the next Draw shows the list for the new
                    // filter.
                    ol.BuildHighscoreTexts();
                }
                    
            // Right wraps around the other way: with 4 types, 3 is incremented to 4, which equals
            // the length, so it resets to 0.
            if (input.IsMenuRight(null))
                if (ol.isHighscores)
                {
                    ol.gametypeFilter++;

                    if (ol.gametypeFilter == OnlineLeaderboardManager.gametypes.Length)
                        ol.gametypeFilter = 0;

                    ol.BuildHighscoreTexts();
                }
        }

        /// <summary>
        /// Event handler for when a level entry is selected.
        /// </summary>
        void lvl_EntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The level ID is the sender's position in MenuEntries plus one, so the entry at index
            // 0 stands for level 1.
            UInt16 levelID = (UInt16)(MenuEntries.IndexOf((MenuEntry)sender) + 1);

            if (UserData.isPlayed(levelID))
            {
                bestTime = TimeSpan.FromMilliseconds(UserData.GetBestTime(levelID));
            }
            else
            {
                // TimeSpan.MaxValue marks a level that has not been played yet.
                bestTime = TimeSpan.MaxValue;
            }
        }

        double t;
        /// <summary>
        /// Draws the back entry and the online high score texts.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont spriteFont = ScreenManager.Font;
            // FrontToBack makes the batch order sprites by their layer depth instead of by call
            // order.
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
#region title

            MenuEntries[0].Draw(this, true, gameTime, MenuLayout.List, 0);
#endregion

            // The leaderboard manager can be null, and then only the entry is drawn.
            if (ScreenManager.OnlineLeaderboardManager != null)
            {
                ScreenManager.OnlineLeaderboardManager.DrawTexts(spriteBatch, spriteFont);
            }

            spriteBatch.End();
        }




    }
}
