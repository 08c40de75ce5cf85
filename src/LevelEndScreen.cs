/*
 * Builds the end-of-level menu and applies the finished run to saved progress. The constructor
 * does the bookkeeping at once: it marks a first play, tests the time against the stored best and
 * the medal thresholds, registers collected pies and, when it can, posts a high score. It leaves
 * flags that Update later turns into popups, shown one after another. Menu choices then save
 * progress before loading the next level, the level menu or the main menu, or close the screen for
 * a retry.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Edgeland;

namespace BallSpill
{
    /// <summary>
    /// Shown when a level is finished, records the result and
    /// gives the player options to retry, go on or quit.
    /// </summary>
    class LevelEndScreen : MenuScreen
    {
        #region Fields
        MenuEntry retryEntry;
        MenuEntry levelMenuEntry;
        MenuEntry exitMenuEntry;
        MenuEntry nextLevelEntry;
        ushort levelID;
        string medal = "";
        bool popupNewRecord;
        bool popupAllPies;
        /// <summary>
        /// message to message3 feed the new-record popup and message4 the all-pies popup.
        /// </summary>
        string message, message2, message3, message4, gameTips;
        string message5 = "";
        /// <summary>
        /// Gates Update so only one popup is pending at a time; cleared when a popup is shown and
        /// set again by PopupExit.
        /// </summary>
        bool update = true;
        /// <summary>
        /// Holds the level that Next Level tried, because the unlock confirmation handler runs
        /// later and needs it.
        /// </summary>
        ushort triedID;
        Vector2 gridPos = new Vector2(150, 125);
        #endregion

        #region Constructor

        public LevelEndScreen(ScreenManager screenManager, double time, ushort levelID, List<ushort> takenPies, ushort totalPies, PlayerIndex playerIndex, int deaths)
            : base("Time: " + Converter.ClockStringFromMS(time))
        {
            dontAcceptBack = true;
            menuLayout = MenuLayout.List;
            this.levelID = levelID;
            // The Random is seeded with the level number, so a given level always shows the same
            // tip.
            gameTips = Tips.GameTips[new Random(screenManager.LevelNum).Next(0, Tips.GameTips.Length)];
            if (!UserData.isPlayed(levelID))
            {
                UserData.FirstTimeThrough(levelID);
            }

            // Read before TestBestTime runs, so message3 shows the time that stood before this
            // run.
            double oldBest = UserData.GetBestTime(levelID);
            // A record popup needs both a new best and a time under the bronze threshold, the
            // level's author time times BRONZE; AuthorTimes is indexed from zero while level IDs
            // start at 1. Subtracting 0 * .25 leaves the time unchanged.
            if (UserData.TestBestTime(levelID, time - 0 * .25) && (time - (0 * .25)) < AuthorTimes.Times[levelID - 1] * GameSettings.BRONZE)
            {
                popupNewRecord = true;
                message = "New Best Time!";
                message2 = "New: " + Converter.ClockStringFromMS(time - 0 * .25);
                double newBest = UserData.GetBestTime(screenManager.LevelNum);

                // Thresholds are tested from Author down to Bronze, and the first one the new best
                // meets sets the medal.
                if (AuthorTimes.Times[screenManager.LevelNum - 1] * GameSettings.AUTHOR >= newBest)
                {
                    medal = "Author";
                }
                else if (AuthorTimes.Times[screenManager.LevelNum - 1] * GameSettings.GOLD >= newBest)
                {
                    medal = "Gold";
                }
                else if (AuthorTimes.Times[screenManager.LevelNum - 1] * GameSettings.SILVER >= newBest)
                {
                    medal = "Silver";
                }
                else if (AuthorTimes.Times[screenManager.LevelNum - 1] * GameSettings.BRONZE >= newBest)
                {
                    medal = "Bronze";
                }
                else
                {
                    medal = "None";
                }
                // Int32.MaxValue marks a level with no earlier time; then message3 stays null and
                // no Old line is passed.
                if (oldBest != Int32.MaxValue)
                    message3 = "Old: " + Converter.ClockStringFromMS(oldBest);
            }
            UserData.RegNewPies(levelID, takenPies);
            // Needs at least one pie taken in this run, so replaying a level whose pies were all
            // collected earlier shows no popup.
            if (UserData.isAllPiesCollected(levelID) && takenPies.Count > 0)
            {
                popupAllPies = true;
                message4 = "All " + UserData.GetPiesTotal(levelID) + " Pies Collected!";
            }
            // The full version keeps every finished run in the global high scores, in the form
            // OnlineLeaderboardManager reads back: the fastest time has the highest score, and the
            // deaths are the statistic.
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];
            // Skipped when no leaderboard manager exists or no gamer is signed in on this
            // controller.
            if (screenManager.OnlineLeaderboardManager != null && gamer != null)
            {
                Highscores2.Storage.Instance.AddHighscore(new Highscores2.Highscore
                {
                    Date = DateTime.Now,
                    Gamertag = gamer.Gamertag,
                    Gametype = "Level" + levelID,
                    Score = int.MaxValue - (int)time,
                    Statistic = deaths
                });
            }
            // Create our menu entries.
            retryEntry = new MenuEntry("Try Again", null);
            levelMenuEntry = new MenuEntry("Level Menu", null);
            nextLevelEntry = new MenuEntry("Next Level", null);
            exitMenuEntry = new MenuEntry("Exit", null);

            // Hook up menu event handlers.
            retryEntry.Selected += lvl_EntrySelected;
            levelMenuEntry.Selected += lvl_EntrySelected;
            nextLevelEntry.Selected += lvl_EntrySelected;
            exitMenuEntry.Selected += QuitGameMenuEntrySelected;

            MenuEntry buyEntry = new MenuEntry("Buy", null);
            buyEntry.Selected += buyEntrySelected;
            // Buy is offered only in trial mode and is added first, above Next Level.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                MenuEntries.Add(buyEntry);
            // Add entries to the menu.
            MenuEntries.Add(nextLevelEntry);
            MenuEntries.Add(retryEntry);
            MenuEntries.Add(levelMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }

        /// <summary>
        /// Every path that leaves for another screen saves both data sets first; retry does not.
        /// </summary>
        private void Save()
        {
            Global.SaveLevelData();
            Global.SaveValuesData();
        }


        #endregion
        public override void LoadContent()
        {
            base.LoadContent();
            // A locked next level is dimmed unless it can be unlocked and a credit is left; at
            // LevelNum 33 the entry is removed instead of dimmed.
            if (!UserData.isUnlocked((ushort)(ScreenManager.LevelNum + 1)))
            {
                nextLevelEntry.dark = !(UserData.isUnlockable((ushort)(ScreenManager.LevelNum + 1)) && UserData.Data.credits > 0);
                if (ScreenManager.LevelNum == 33)
                    MenuEntries.Remove(nextLevelEntry);
            }
        }
        #region Handle Input

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!update)
                return;
            // The record popup goes first; its Accepted handler PopupExit re-enables update, so
            // the all-pies popup appears once it closes. The all-pies popup gets no handler, so
            // update stays false after it.
            if (popupNewRecord)
            {
                popupNewRecord = false;
                var popup = new NewRecordScreen(message, medal, message2, message3);
                popup.Accepted += PopupExit;
                ScreenManager.AddScreen(popup, ControllingPlayer);
                update = false;
            }
            else if (popupAllPies)
            {
                update = false;
                popupAllPies = false;
                var popup = new NewRecordScreen(message4, "AllPies", "", null);
                ScreenManager.AddScreen(popup, ControllingPlayer);
            }
        }

        void buyEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Does nothing outside trial mode, and opens the Marketplace only for a player allowed
            // to buy.
            if (!Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                return;
            if (e.PlayerIndex.CanBuyGame())
            {
                Microsoft.Xna.Framework.GamerServices.Guide.ShowMarketplace(e.PlayerIndex);
            }
        }

        void lvl_EntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (sender == retryEntry)
            {
                // Retry loads nothing: it sets these two fields on the shared player instance and
                // closes this screen.
                GameState.PlayerInstance.stateSaved = false;
                GameState.PlayerInstance.hP = -999;
                ExitScreen();
            }
            else if (sender == nextLevelEntry)
            {
                triedID = (ushort)(ScreenManager.LevelNum + 1);
                if (UserData.isUnlocked(triedID))
                {
                    Save();
                    // The prefix ++ raises LevelNum before both uses, so from level 5 this loads
                    // Content/Levels/Level 6.xml with number 6.
                    LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameState(string.Format("Content/Levels/Level {0}.xml", ++ScreenManager.LevelNum), ScreenManager.LevelNum));
                }
                else
                {
                    // A locked level must be unlockable and a credit must remain before the
                    // confirmation is offered; otherwise only a bounce sound plays.
                    if (UserData.Data.credits > 0 && UserData.isUnlockable(triedID))
                    {
                        MessageBoxScreen confirmUnlockMessageBox = new MessageBoxScreen("Unlock?", "Unlock", "Cancel");

                        confirmUnlockMessageBox.Accepted += ConfirmUnlockMessageBoxAccepted;

                        ScreenManager.AddScreen(confirmUnlockMessageBox, e.PlayerIndex);
                    }
                    else
                        AudioManager.PlaySound("Bounce");
                }
            }
            else if (sender == levelMenuEntry)
            {
                Save();
                LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new BackgroundScreen(), new LevelMenuScreen(ScreenManager));
            }
        }

        /// <summary>
        /// Lets the screen show the next popup once the current one is closed.
        /// </summary>
        public void PopupExit(object sender, PlayerIndexEventArgs e)
        {
            update = true;
        }

        public void ConfirmUnlockMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Closes this screen and saves the unlock before loading, with the same prefix
            // increment as Next Level.
            UserData.UnlockLevel(triedID, false, true);
            ExitScreen();
            Save();
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameState(string.Format("Content/Levels/Level {0}.xml", ++ScreenManager.LevelNum), ScreenManager.LevelNum));
        }


        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to quit this game?", "Quit", "Cancel");

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, e.PlayerIndex);
        }


        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Progress is saved before returning to the main menu.
            Save();
            LoadingScreen.Load(ScreenManager, false, e.PlayerIndex,
                                  new BackgroundScreen(),
                                  new MainMenuScreen());
        }
        #endregion

        #region Draw


        /// <summary>
        /// Draws the menu through the base MenuScreen.Draw, then a game tip
        /// below it.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Center the text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // Multiplying by TransitionAlpha fades the tip with the screen transition.
            Color color = Color.Wheat * this.TransitionAlpha;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();

            // The y position is fixed at 500 pixels whatever the viewport height.
            spriteBatch.DrawString(font, gameTips, new Vector2(viewport.Width / 2 - font.MeasureString(gameTips).X / 2, 500), color);


            spriteBatch.End();
        }
        #endregion
    }
}
