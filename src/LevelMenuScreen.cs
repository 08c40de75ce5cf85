#region File Descripsion
//-----------------------------------------------------------------------------
// LevelMenuScreen.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace BallSpill
{
    /// <summary>
    /// Level selection screen. Shows every level as a tile with its lock
    /// state and medals, and lets the player unlock and start levels.
    /// </summary>
    class LevelMenuScreen : MenuScreen
    {
        #region Fields
        /// <summary>
        /// Level tiles for levels 1 to 33; the same objects are added to MenuEntries, so a tile's
        /// index there is its level number minus one.
        /// </summary>
        private List<MenuEntry> levelME;
        /// <summary>
        /// Top-left corner of the level grid, in screen pixels.
        /// </summary>
        Vector2 gridPos;
        /// <summary>
        /// Tiles per row; the layout loop uses it for both the column and the row.
        /// </summary>
        int gridWidth;

        MenuEntry exitMenuEntry;


        Texture2D lock1Texture, lock2Texture, lock3Texture;
        Texture2D unlocked1Texture, unlocked2Texture, unlocked3Texture;
        Texture2D shineTexture;
        Texture2D keyTexture;
        Texture2D allPiesTexture;
        Texture2D stopwatchTexture;
        List<Texture2D> lvlPics;
        Texture2D authorTex, goldTex, silverTex, bronzeTex;
        SpriteFont levelFont;


        /// <summary>
        /// Screen-owned content manager, used here only for the level font; every texture comes
        /// from the ScreenManager's preLoadTexture list.
        /// </summary>
        ContentManager content;

        /// <summary>
        /// Level id remembered between selecting a locked level and accepting the unlock box, since
        /// the Accepted handler receives no level id.
        /// </summary>
        ushort triedID;
        /// <summary>
        /// Scratch field reused by the constructor and Draw to hold whichever themed texture the
        /// current level needs.
        /// </summary>
        Texture2D lockTex;



        double bestTime;
        /// <summary>
        /// Half the gold medal's size, used as the draw origin for every medal texture so medals
        /// center on the tile position.
        /// </summary>
        Vector2 medSenter;
        ushort piesCol;
        /// <summary>
        /// Pie total for the selected level, refreshed on each Draw.
        /// </summary>
        ushort piesTot;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public LevelMenuScreen(ScreenManager screenManager)
            : base("Levels")
        {


            // Create our menu entries.
            gridPos = new Vector2(150, 100);
            gridWidth = 5;


            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
            // Tiled keeps Draw from calling UpdateMenuEntryLocations, so the positions computed
            // below stay in place.
            menuLayout = MenuLayout.Tiled;


            if (content == null)
            {
                content = new ContentManager(screenManager.Game.Services, "Content");
            }

            levelFont = content.Load<SpriteFont>("Fonts\\LevelFont");


            #region Multiple Levels

            levelME = new List<MenuEntry>();

            lvlPics = new List<Texture2D>();

            for (int i = 1; i <= 33; i++)
            {

                // Level pictures sit at preLoadTexture 15 to 47: level 1 reads index 15 and level
                // 33 index 47, so lvlPics[i] belongs to level i + 1.
                lvlPics.Add(screenManager.preLoadTexture[14 + i]);

            }

            // Indices 1 to 14 hold the medal, pie, stopwatch, lock, unlocked, shine and key
            // textures assigned here.
            goldTex = screenManager.preLoadTexture[1];
            authorTex = screenManager.preLoadTexture[2];
            silverTex = screenManager.preLoadTexture[3];
            bronzeTex = screenManager.preLoadTexture[4];
            allPiesTexture = screenManager.preLoadTexture[5];
            medSenter = new Vector2(goldTex.Width, goldTex.Height) / 2;
            stopwatchTexture = screenManager.preLoadTexture[6];

            lock1Texture = screenManager.preLoadTexture[7];
            lock2Texture = screenManager.preLoadTexture[8];
            lock3Texture = screenManager.preLoadTexture[9];

            unlocked1Texture = screenManager.preLoadTexture[10];
            unlocked2Texture = screenManager.preLoadTexture[11];
            unlocked3Texture = screenManager.preLoadTexture[12];

            shineTexture = screenManager.preLoadTexture[13];
            keyTexture = screenManager.preLoadTexture[14];



            // Picks a theme per level: ids up to LAST_STONE_LEVEL plus 31 use set 1, ids up to
            // LAST_ICE_LEVEL plus 32 use set 2, the rest set 3; Draw repeats the same rule for
            // lock icons.
            for (int i = 1; i <= 33; i++)
            {
                if (i <= GameSettings.LAST_STONE_LEVEL || i == 31)
                {
                    lockTex = unlocked1Texture;
                }
                else if (i <= GameSettings.LAST_ICE_LEVEL || i == 32)
                {
                    lockTex = unlocked2Texture;
                }
                else
                {
                    lockTex = unlocked3Texture;
                }
                levelME.Add(new MenuEntry(i.ToString(), lockTex));

                // Every level tile shares one handler, which finds the level from the sender's
                // position in MenuEntries.
                levelME[levelME.Count - 1].Selected += new EventHandler<PlayerIndexEventArgs>(lvl_EntrySelected);
                MenuEntries.Add(levelME[levelME.Count - 1]);
            }



            Vector2 pos;
            float width = 64;
            float height = 64;
            int secondRow = 40;

            // Runs before the Menu entry is added, so only the 33 level tiles are placed. The
            // float counter makes i / gridWidth a fraction that is floored to a row. Rows hold
            // five tiles, and every ten tiles (two rows) add a 40 px gap. Tile 13 (i = 12): X =
            // 150 + 2 * 64 = 278, Y = 100 + 2 * 64 + 40 = 268.
            for (float i = 0; i < MenuEntries.Count; i++)
            {
                pos = gridPos;

                pos.X += i % gridWidth * width;
                // The last three tiles (31 to 33) are shifted two columns right. Tile 31 (i = 30):
                // X = 150 + 0 + 128 = 278, Y = 100 + 6 * 64 + 3 * 40 = 604.
                if (i >= 30)
                {

                    pos.X += (width * 2);
                }


                if (i > gridWidth - 1)
                    pos.Y += (float)Math.Floor((i / gridWidth)) * height;

                if(i >= 30)
                {
                //second row
                    pos.Y += 3 * secondRow;
                }
                else if (i >= 20)
                {
                    pos.Y += 2 * secondRow;
                }
                else if (i >= 10)
                {
                    pos.Y += secondRow;
                }
                MenuEntries[(int)i].Position = pos;
            }

            // The Menu entry is added last, at index 33, and keeps its own fixed position; Draw
            // skips lock and medal drawing for it.
            exitMenuEntry = new MenuEntry("Menu", null);





            exitMenuEntry.Selected += OnCancel;

            exitMenuEntry.Position = new Vector2(120, 620);

            MenuEntries.Add(exitMenuEntry);
            #endregion
        }


        #endregion

        #region Handle Input

        /// <summary>
        /// After the base cancel handling, adds a MainMenuScreen only if none is already on the
        /// screen list, matched by type name, so a second one is not stacked on top.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {

            base.OnCancel(playerIndex);

            foreach (GameScreen screen in ScreenManager.screens)
            {
                if (screen.GetType().Name == "MainMenuScreen")
                {
                    return;
                }
            }

            this.ScreenManager.AddScreen(new MainMenuScreen(), playerIndex);
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

        }

        void lvl_EntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The level id is the tile's MenuEntries index plus one, e.g. the fifth tile (index 4)
            // is level 5.
            ushort chosen = (ushort)(MenuEntries.IndexOf((MenuEntry)sender) + 1);


            // Three outcomes: a level that cannot be unlocked yet plays a bounce and, in trial
            // mode, opens the buy screen; a locked but unlockable level asks for confirmation when
            // credits are above zero; an unlocked level starts loading.
            if (!UserData.isUnlockable(chosen))
            {
                AudioManager.PlaySound("Bounce");
                //buy full game if in demo
                if (Guide.IsTrialMode)
                {
                    ScreenManager.AddScreen(new BuyScreen(ScreenManager), e.PlayerIndex);
                }
            }
            else
            {
                if ((!UserData.isUnlocked(chosen)))
                {
                    if (UserData.Data.credits > 0)
                    {
                        // Stored before the box opens because ConfirmUnlockMessageBoxAccepted
                        // reads it; Cancel has no handler, so declining leaves the level locked.
                        triedID = chosen;
                        MessageBoxScreen confirmUnlockMessageBox = new MessageBoxScreen("Unlock?", "Unlock", "Cancel");

                        confirmUnlockMessageBox.Accepted += ConfirmUnlockMessageBoxAccepted;


                        this.ScreenManager.AddScreen(confirmUnlockMessageBox, e.PlayerIndex);
                    }
                    else
                    {
                        AudioManager.PlaySound("Bounce");
                    }
                    return;
                }
                else
                {
                    // Kept on the ScreenManager as the current level, and also passed to GameState
                    // along with the level file path.
                    ScreenManager.LevelNum = chosen;


                    // The level file is picked by number, e.g. "Content/Levels/Level 7.xml".
                    LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameState(string.Format("Content/Levels/Level {0}.xml", ScreenManager.LevelNum),ScreenManager.LevelNum));
                }

            }
        }

        /// <summary>
        /// Unlocks the level saved in triedID when the player accepts the box.
        /// </summary>
        public void ConfirmUnlockMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {

            UserData.UnlockLevel(triedID, false, true);
        }

        #endregion


        #region Draw

        /// <summary>
        /// Draws the tiles, locks, medals and the selected level's side panel. BackToFront sorting
        /// orders sprites by layerDepth, 1 at the back and 0 at the front, so the depth arguments
        /// below, not the call order, decide what covers what.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Make sure our entries are in the right place before we draw them.
            if (menuLayout == MenuLayout.List)
                UpdateMenuEntryLocations();


            GraphicsDevice graphics = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);


            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                // A tile counts as selected only while this screen is active.
                bool isSelected = IsActive && (i == selectedEntry);

                // Status is looked up by level id, index plus one; the last index is the Menu
                // entry, and the branches below ignore its lookups.
                bool unlocked = UserData.isUnlocked((ushort)(i + 1));
                bool isPlayed = UserData.isPlayed((ushort)(i + 1));






                // Side panel for the selected tile, only when it is a level (ids 1 to 33) and not
                // the Menu entry.
                if (isSelected && i + 1<= 33)
                {

                    string time = "";
                    //player times



                    time += Converter.ClockStringFromMS(UserData.GetBestTime((ushort)(i + 1))).ToString() + "\n";
                    // A best time of int.MaxValue is treated as no recorded time: the stopwatch
                    // and pie count are hidden and the time text moves down from y 340 to 360.
                    if (UserData.GetBestTime((ushort)(i + 1)) != int.MaxValue)
                    {
                        spriteBatch.Draw(stopwatchTexture, new Rectangle(620, 345, 32, 32), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1f);
                    }

                    piesTot = UserData.GetPiesTotal((ushort)(i + 1));

                    spriteBatch.DrawString(levelFont, time, new Vector2(620 + 35, 340 + (UserData.GetBestTime((ushort)(i + 1)) == int.MaxValue ? 20 : 0)), Color.Wheat);


                    if (UserData.GetBestTime((ushort)(i + 1)) != int.MaxValue)
                    {
                        //Pies:

                        spriteBatch.Draw(allPiesTexture, new Rectangle(620, 385, 32, 32), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1f);


                        // Reads as collected over total, e.g. 3 of 5 pies gives "3/5".
                        time = UserData.GetPiesCollected((ushort)(i + 1)).ToString() + "/" + piesTot;

                        spriteBatch.DrawString(levelFont, time, new Vector2(620 + 35, 380), Color.Wheat);
                    }




                    //Level description
                    spriteBatch.DrawString(ScreenManager.TipsFont, (UserData.isUnlockable((ushort)(i + 1)) ? "Tip: \n" + Tips.LevelTips[i] : HowToUnlock(i + 1)), new Vector2(620f, 430), Color.Wheat);

                    // Guards the picture lookup in case lvlPics holds fewer entries than the
                    // selected index.
                    if (i < lvlPics.Count)
                    {
                        //Level picture
                        spriteBatch.Draw(lvlPics[i], new Vector2(620, 80), null, Color.White, 0f, Vector2.Zero, 0.90f, SpriteEffects.None, 0.9f);
                    }


                }



                // Same theme rule as the constructor, choosing the lock icon that matches the
                // tile's unlocked texture.
                if (i + 1 <= GameSettings.LAST_STONE_LEVEL || i + 1 == 31)
                {
                    lockTex = lock1Texture;
                }
                else if (i + 1 <= GameSettings.LAST_ICE_LEVEL || i + 1 == 32)
                {
                    lockTex = lock2Texture;
                }
                else
                {
                    lockTex = lock3Texture;
                }

                // The tile is drawn with its level id; locks and medals are layered onto it by
                // depth.
                menuEntry.Draw(this, isSelected, gameTime, menuLayout, (ushort)(i + 1));

                //Draw unlocked/locked levels, and medals.
                if (unlocked == false && i != MenuEntries.Count - 1)
                {
                    //Lock icon on top
                    spriteBatch.Draw(lockTex, menuEntry.Position, null, Color.White, 0f, new Vector2(32), 1f, SpriteEffects.None, isSelected ? 0.99f : 0.99998f);
                    // Locked tiles get a lock; if the level is not even unlockable yet, a 65%
                    // black copy is added on top, enlarged to 1.1 when selected, to darken it.
                    if (!UserData.isUnlockable((ushort)(i + 1))) //Darker lock icon
                    spriteBatch.Draw(lockTex, menuEntry.Position, null, Color.Black * .65f, 0f, new Vector2(32), isSelected ? 1.1f : 1f, SpriteEffects.None, isSelected ? 1f : 0.99999f);
                }
                else if(i != MenuEntries.Count - 1)
                {
                    // Draw Achievements
                    bestTime = UserData.GetBestTime((ushort)(i + 1));
                    // Medals test the best time against the level's author time scaled by each
                    // multiplier, strictest first, so only the best medal earned is drawn. Size is
                    // 48 px scaled by 0.9 (43 px), or by 1.1 when selected (52 px), centered on
                    // the tile via medSenter.
                    if (bestTime < AuthorTimes.Times[i] * GameSettings.AUTHOR)
                    {
                        //author
                        spriteBatch.Draw(authorTex, new Rectangle((int)menuEntry.Position.X, (int)menuEntry.Position.Y, (int)((isSelected ? 1.1f : 0.9f) * 48), (int)((isSelected ? 1.1f : 0.9f) * 48)), null, Color.White, 0f, medSenter, SpriteEffects.None, 0.9999999f);
                    }
                    else if(bestTime < AuthorTimes.Times[i] * GameSettings.GOLD)
                    {
                        //gold
                        spriteBatch.Draw(goldTex, new Rectangle((int)menuEntry.Position.X, (int)menuEntry.Position.Y, (int)((isSelected ? 1.1f : 0.9f) * 48), (int)((isSelected ? 1.1f : 0.9f) * 48)), null, Color.White, 0f, medSenter, SpriteEffects.None, 0.9999999f);
                    }
                    else if( bestTime < AuthorTimes.Times[i] * GameSettings.SILVER)
                    {
                        //silver
                        spriteBatch.Draw(silverTex, new Rectangle((int)menuEntry.Position.X, (int)menuEntry.Position.Y, (int)((isSelected ? 1.1f : 0.9f) * 48), (int)((isSelected ? 1.1f : 0.9f) * 48)), null, Color.White, 0f, medSenter, SpriteEffects.None, 0.9999999f);
                    }
                    else if (bestTime < AuthorTimes.Times[i] * GameSettings.BRONZE)
                    {
                        //bronze
                        spriteBatch.Draw(bronzeTex, new Rectangle((int)menuEntry.Position.X, (int)menuEntry.Position.Y, (int)((isSelected ? 1.1f : 0.9f) * 48), (int)((isSelected ? 1.1f : 0.9f) * 48)), null, Color.White, 0f, medSenter, SpriteEffects.None, 0.9999999f);
                    }


                    // All-pies badge drawn with its top-left corner at the tile position, 22 px or
                    // 27 px when selected (25 scaled by 0.9 or 1.1, truncated).
                    if (UserData.isAllPiesCollected((ushort)(i + 1)))
                    {
                        spriteBatch.Draw(allPiesTexture, new Rectangle((int)menuEntry.Position.X, (int)menuEntry.Position.Y, (int)((isSelected ? 1.1f : 0.9f) * 25), (int)((isSelected ? 1.1f : 0.9f) * 25)), null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1f);
                    }
                    }

            }


            // For a selected level tile, adds the shine and draws the tile again, or draws its
            // lock at 1.1 scale if the level is still locked.
            if ((selectedEntry + 1 <= 33))
            {
                spriteBatch.Draw(shineTexture, MenuEntries[  selectedEntry].Position, null, Color.White, 0f, new Vector2(37), 1f, SpriteEffects.None, 0.999991f);

                if (UserData.isUnlocked((ushort)(selectedEntry + 1)))
                {
                    MenuEntries[selectedEntry].Draw(this, true, gameTime, menuLayout, (ushort)(selectedEntry + 1));
                }
                else
                {
                    if ((selectedEntry + 1 <= GameSettings.LAST_STONE_LEVEL || selectedEntry + 1 == 31))
                    {
                        lockTex = lock1Texture;
                    }
                    else if (selectedEntry + 1 <= GameSettings.LAST_ICE_LEVEL || selectedEntry + 1 == 32)
                    {
                        lockTex = lock2Texture;
                    }
                    else
                    {
                        lockTex = lock3Texture;
                    }
                    spriteBatch.Draw(lockTex, MenuEntries[selectedEntry].Position, null, Color.White, 0f, new Vector2(32), 1.1f, SpriteEffects.None, 0.9999921f);
                }
            }
            float heading = (float)Math.Pow(TransitionPosition, 2);
            Vector2 headingPosition = new Vector2(graphics.Viewport.Width / 2, 80);

           var  headingColor = new Color(192, 192, 192) * TransitionAlpha;
            headingPosition.Y -= heading * 100;



            // Lifetime statistics, drawn at 0.6 scale and depth 0 so they sit in front.
            spriteBatch.DrawString(font, "Enemies circlified: " + UserData.Data.killCount, new Vector2(620, 600), Color.Gray, 0, Vector2.Zero, 0.6f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "Total Times Died: " + UserData.Data.deathCount, new Vector2(620, 620), Color.Gray, 0, Vector2.Zero, 0.6f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "Total Times Jumped: " + UserData.Data.jumpCount, new Vector2(835, 620), Color.Gray, 0, Vector2.Zero, 0.6f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "Total Progress: " + UserData.TotalProgress() + " %", new Vector2(835, 600), Color.Gray, 0, Vector2.Zero, 0.6f, SpriteEffects.None, 0);

            // Credit count, with the key icon beside it.
            spriteBatch.DrawString(font, UserData.Data.credits.ToString(),new Vector2(490,120), Color.Wheat,0,Vector2.Zero,0.7f,SpriteEffects.None,0);
            spriteBatch.Draw(keyTexture, new Vector2(510,120), null, Color.White, 0f, new Vector2(0), 1f, SpriteEffects.None, 1f);
            spriteBatch.End();
        }

        /// <summary>
        /// Text shown in the side panel instead of a tip when a level is not unlockable yet. Checks
        /// run in order: the trial limit beyond level 10, the three bonus levels, ice or lava
        /// levels while level 11 or 21 is not unlockable, then a general rule. E.g. level 15, with
        /// level 11 not unlockable, gives the stone message.
        /// </summary>
        private string HowToUnlock(int id)
        {
            if (Guide.IsTrialMode && id > 10)
            {
                return "Unlock full game to play this level.";
            }
            if (id == 31)
            {
                return "Complete all 10 stone levels to unlock.";
            };
            if (id == 32)
            {
                return "Complete all 10 ice levels to unlock.";
            };
            if (id == 33)
            {
                return "Complete all 10 lava levels to unlock.";
            };

            if ((!UserData.isUnlockable(11) && IsIce(id)))
            { return "Complete 8 stone levels to continue."; }
            if ((!UserData.isUnlockable(21) && IsLava(id)))
            { return "Complete 8 ice levels to continue."; }

            return "You can only unlock up to three levels above the highest completed.";
        }


        private bool IsStone(int id)
        {
            return (id < 11);
        }

        /// <summary>
        /// Ice levels are ids 11 to 20; IsLava below covers 21 to 30.
        /// </summary>
        private bool IsIce(int id)
        {
            return (id < 21 && id > 10);
        }

        private bool IsLava(int id)
        {
            return (id < 31 && id > 20);
        }
        #endregion
    }
}
