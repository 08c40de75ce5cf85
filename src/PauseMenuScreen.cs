/*
 * A pause menu that sits over a running level. It lets the player resume, restart, go to the next
 * level, open help and settings, or quit to the level list, and it shows the level's gold, silver
 * and bronze time limits below the entries. The constructor loads the textures and builds the
 * entries, and LoadContent then decides whether Next Level is dimmed or removed. Unlocking a level
 * and quitting both go through a MessageBoxScreen whose Accepted event calls back into this class.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BallSpill
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Fields

        private MenuEntry resumeGameMenuEntry;
        private MenuEntry restartMenuEntry;
        private MenuEntry nextLevelMenuEntry;
        private MenuEntry levelMenuMenuEntry;
        private MenuEntry controlsMenuEntry;
        private MenuEntry optionsMenuEntry;
        #endregion
        Texture2D authorTex, goldTex, silverTex, bronzeTex, stopwatchTexture;
        ContentManager content;

        /// <summary>
        /// Holds the level number taken when Next Level is chosen, so the unlock handler, which
        /// runs later from the message box event, unlocks that same level.
        /// </summary>
        ushort triedID;

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen(ScreenManager screenManager)
            : base("")
        {

            // The screen owns this ContentManager, which is rooted at the Content folder and built
            // from the game services of the screenManager passed in; the textures below are loaded
            // from it at once, in the constructor.
            if (content == null)
                content = new ContentManager(screenManager.Game.Services, "Content");

            TransitionOffTime = TimeSpan.FromSeconds(0.1);

            authorTex = content.Load<Texture2D>(@"Grafikk\Static\author");
            goldTex = content.Load<Texture2D>(@"Grafikk\Static\gold");
            silverTex = content.Load<Texture2D>(@"Grafikk\Static\silver");
            bronzeTex = content.Load<Texture2D>(@"Grafikk\Static\bronze");

            stopwatchTexture = content.Load<Texture2D>(@"Grafikk\Static\GUI\klokke");

            // Create our menu entries.
            resumeGameMenuEntry = new MenuEntry("Resume Game", null);
            restartMenuEntry = new MenuEntry("Restart", null);
            nextLevelMenuEntry = new MenuEntry("Next Level", null);
            optionsMenuEntry = new MenuEntry("Options", null);
            levelMenuMenuEntry = new MenuEntry("Level Menu", null);
            controlsMenuEntry = new MenuEntry("Controls", null);

            MenuEntry howToPlay = new MenuEntry("How To Play", null);

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            nextLevelMenuEntry.Selected += NextLevelMenuEntrySelected;
            levelMenuMenuEntry.Selected += LevelMenuMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuMenuEntrySelected;
            howToPlay.Selected += howToEntrySelected;
            controlsMenuEntry.Selected += ControlsMenuEntrySelected;
            restartMenuEntry.Selected += RestartEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(restartMenuEntry);
            MenuEntries.Add(nextLevelMenuEntry);
            MenuEntries.Add(howToPlay);
            MenuEntries.Add(controlsMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            // Level Menu is added last, so Draw places the medal row 100 pixels below it.
            MenuEntries.Add(levelMenuMenuEntry);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // The entry changes only when the next level is locked; if it is already unlocked,
            // Next Level stays normal.
            if(!UserData.isUnlocked((ushort)(ScreenManager.LevelNum+1)))
            {
                // Dimmed exactly when choosing it would only play the Bounce sound, that is when
                // the level can't be unlocked or there are no credits; this is worked out once, at
                // load time.
                nextLevelMenuEntry.dark = !UserData.isUnlockable((ushort)(ScreenManager.LevelNum + 1)) || !(UserData.Data.credits > 0);

                // For level 33, when level 34 is locked, the entry is removed from the menu.
                if (ScreenManager.LevelNum == 33)
                    MenuEntries.Remove(nextLevelMenuEntry);
            }
        }

        void ControlsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ControlsMenuScreen(), e.PlayerIndex);
        }

        void OptionsMenuMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        void RestartEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Restart only sets these two values on the player instance and closes the pause menu;
            // nothing else is reset here.
            GameState.PlayerInstance.stateSaved = false;
            GameState.PlayerInstance.hP = -999;
            ExitScreen();
        }

        void NextLevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // LevelNum itself does not change here; it moves forward only when a level actually
            // loads.
            triedID = (ushort)(ScreenManager.LevelNum + 1);

            if (!UserData.isUnlocked(triedID))
            {
                if (UserData.Data.credits > 0 && UserData.isUnlockable(triedID))
                {
                    MessageBoxScreen confirmUnlockMessageBox = new MessageBoxScreen("Unlock?", "Unlock", "Cancel");

                    confirmUnlockMessageBox.Accepted += ConfirmUnlockMessageBoxAccepted;

                    ScreenManager.AddScreen(confirmUnlockMessageBox, e.PlayerIndex);
                }
                else
                {
                    AudioManager.PlaySound("Bounce");
                }
            }
            else
            {
                // The pre-increment runs before the GameState arguments are read, so from level 4
                // LevelNum becomes 5, and the path Content/Levels/Level 5.xml and the level number
                // match.
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameState("Content/Levels/Level " + (++ScreenManager.LevelNum) + ".xml", ScreenManager.LevelNum));
            }
        }

        public void ConfirmUnlockMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Unlocks the level held in triedID, then closes the pause menu before loading it; the
            // load raises LevelNum the same way the direct path does.
            UserData.UnlockLevel(triedID, false, true);
            ExitScreen();
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameState("Content/Levels/Level " + (++ScreenManager.LevelNum) + ".xml", ScreenManager.LevelNum));
        }

        /// <summary>
        /// Event handler for when the Level Menu menu entry is selected.
        /// </summary>
        void LevelMenuMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to exit this level?", "Quit", "Cancel");

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, e.PlayerIndex);
        }

        void howToEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new TutorialScreen(ScreenManager), e.PlayerIndex);
        }

        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Both data sets are saved before the level is left; the load passes no player index
            // and then shows the background and level list screens.
            Global.SaveLevelData();
            Global.SaveValuesData();
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new LevelMenuScreen(ScreenManager));
        }
        #endregion

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            GraphicsDevice device = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);

            // The medal row starts 100 pixels below the last entry and is centred on the viewport;
            // for a 1280-wide viewport the gold, silver and bronze columns sit at x 390, 640 and
            // 890.
            Vector2 position = new Vector2(device.Viewport.Width / 2, MenuEntries[MenuEntries.Count - 1].Position.Y + 100);

            Vector2 relBorderOrigin = new Vector2(position.X, (int)position.Y + 5);

            Vector2 relOrigin = new Vector2(position.X, position.Y - 10);

            Vector2 relPosGold = relOrigin + new Vector2(-250, 0);
            Vector2 relPosBronze = relOrigin + new Vector2(250, 0);

            // Each medal icon is 64 pixels square and starts 100 pixels left of its time text. Its
            // stopwatch is 32 pixels square, sits 35 pixels left, and is 15 pixels lower than the
            // medal top through relBorderOrigin.
            spriteBatch.Draw(goldTex, new Rectangle((int)relPosGold.X - 100, (int)relPosGold.Y, 64, 64), Color.White);
            spriteBatch.Draw(stopwatchTexture, new Rectangle((int)relPosGold.X - 35, (int)relBorderOrigin.Y, 32, 32), Color.White);

            spriteBatch.Draw(silverTex, new Rectangle((int)relOrigin.X - 100, (int)relOrigin.Y, 64, 64), Color.White);
            spriteBatch.Draw(stopwatchTexture, new Rectangle((int)relOrigin.X - 35, (int)relBorderOrigin.Y, 32, 32), Color.White);

            spriteBatch.Draw(bronzeTex, new Rectangle((int)relPosBronze.X - 100, (int)relPosBronze.Y, 64, 64), Color.White);
            spriteBatch.Draw(stopwatchTexture, new Rectangle((int)relPosBronze.X - 35, (int)relBorderOrigin.Y, 32, 32), Color.White);

            // AuthorTimes counts from zero and levels count from one, so level 1 reads Times[0];
            // each limit is that time times the GameSettings multiplier, drawn in its medal's
            // colour.
            spriteBatch.DrawString(font, Converter.ClockStringFromMS(AuthorTimes.Times[ScreenManager.LevelNum - 1] * GameSettings.GOLD), new Vector2((int)relPosGold.X, (int)position.Y), Color.Gold);
            spriteBatch.DrawString(font, Converter.ClockStringFromMS(AuthorTimes.Times[ScreenManager.LevelNum - 1] * GameSettings.SILVER), new Vector2(relOrigin.X, (int)position.Y), Color.Silver);
            spriteBatch.DrawString(font, Converter.ClockStringFromMS(AuthorTimes.Times[ScreenManager.LevelNum - 1] * GameSettings.BRONZE), new Vector2(relPosBronze.X, (int)position.Y), new Color(140, 120, 83));

            spriteBatch.End();
  
        }
    }
}
