/*
 * xUnit tests that drive the game through GameDriver and check what is saved and loaded. They
 * cover progress and settings carried to a new start from the same save folder, defaults after a
 * corrupt save, and a trial that writes no files and keeps levels above ten locked. They also
 * check finished runs in the per-level online table and the global high score entry in both
 * versions. Each test holds its GameDriver in a using block, drives menus with keys or a
 * VirtualPad, and then reads the static UserData and Storage.Instance.
 */
using System.IO;
using System.Linq;
using Edgeland;
using Highscores2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BallSpill.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Main menu entry indexes: index 6 opens OptionsMenuScreen, and index 3 opens the global
        /// high scores in the full version and BuyScreen in the trial.
        /// </summary>
        const int OptionsEntry = 6;
        const int GlobalHighScoresEntry = 3;

        /// <summary>
        /// Turns Sounds off in the main menu's Options and goes Back, which saves the settings.
        /// </summary>
        static void TurnSoundsOff(GameDriver driver)
        {
            driver.Choose(Assert.IsType<MainMenuScreen>(driver.Top), OptionsEntry);
            // Options entry 0 toggles Sounds, so calling this while sounds are already off turns
            // them back on.
            driver.Choose(Assert.IsType<OptionsMenuScreen>(driver.Top), 0);
            driver.Press(Keys.Escape);
            driver.WaitFor<MainMenuScreen>();
        }

        [Fact]
        public void FullVersionSavesProgressAndSettingsAndANewStartLoadsThem()
        {
            string folder;
            using (GameDriver driver = new GameDriver(trial: false))
            {
                // The folder is kept so the second driver below starts from the files this one
                // leaves behind.
                folder = driver.SaveFolder;
                driver.StartToMainMenu();
                UserData.UnlockLevel(5, false, true);
                TurnSoundsOff(driver);
            }

            using (GameDriver driver = new GameDriver(false, folder))
            {
                // Before StartToMainMenu the earlier unlock is not visible yet, so the checks
                // after it show that starting the game is what loads the save.
                Assert.False(UserData.isUnlocked(5));

                driver.StartToMainMenu();

                Assert.True(UserData.isUnlocked(5));
                Assert.False(UserData.SoundOn);
            }
        }

        [Fact]
        public void CorruptSaveFallsBackToLevelsOneToThree()
        {
            using (GameDriver driver = new GameDriver(trial: false))
            {
                // Puts a cut-off level file and a values file that starts with a NUL byte where
                // the game reads them, before the game starts and loads.
                string container = Path.Combine(driver.SaveFolder, Global.containerName);
                Directory.CreateDirectory(container);
                File.WriteAllText(Path.Combine(container, Global.fileName_level), "<ArrayOfLevelSaveData><LevelSaveData><LevelID>5");
                File.WriteAllText(Path.Combine(container, Global.fileName_values), "\0garbage");

                driver.StartToMainMenu();

                // Neither file parses, so the game falls back to a new start: levels 1 to 3 open
                // and sounds on.
                Assert.True(UserData.isUnlocked(1) && UserData.isUnlocked(2) && UserData.isUnlocked(3));
                Assert.False(UserData.isUnlocked(4));
                Assert.False(UserData.isUnlocked(5));
                Assert.True(UserData.SoundOn);
            }
        }

        [Fact]
        public void TrialWritesNothingAndKeepsLevelsAboveTenLocked()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.StartToMainMenu();
                UserData.UnlockLevel(10, true, false);
                UserData.UnlockLevel(11, true, true);
                TurnSoundsOff(driver);

                // Level 10 unlocks but 11 does not; the last check passes if the save folder is
                // missing or holds no files in any subfolder.
                Assert.True(UserData.isUnlocked(10));
                Assert.False(UserData.isUnlocked(11));
                Assert.False(Directory.Exists(driver.SaveFolder)
                    && Directory.EnumerateFiles(driver.SaveFolder, "*", SearchOption.AllDirectories).Any());
            }
        }

        /// <summary>
        /// Rolls the ball right to the finish of level 1, then closes the popups over the level
        /// end screen.
        /// </summary>
        static LevelEndScreen RollToFinish(GameDriver driver, VirtualPad pad)
        {
            pad.Set(new Vector2(1, 0));
            // Searches the whole screen stack rather than Top, because popups such as
            // NewRecordScreen can cover the level end screen.
            driver.Until(() => driver.Screens.screens.Any(s => s is LevelEndScreen));
            pad.Set(Vector2.Zero);
            // Five rounds of 10 frames give each popup time to appear; every NewRecordScreen found
            // on top is closed with Enter.
            for (int i = 0; i < 5; i++)
            {
                driver.Frames(10);
                if (driver.Top is NewRecordScreen)
                    driver.Press(Keys.Enter);
            }
            return Assert.IsType<LevelEndScreen>(driver.Top);
        }

        [Fact]
        public void FinishedRunsGoToTheLevelsGlobalTableBestTimeFirst()
        {
            using (GameDriver driver = new GameDriver(trial: false))
            {
                VirtualPad pad = new VirtualPad();
                driver.StartToMainMenu();
                driver.PlayLevel(1);
                LevelEndScreen levelEnd = RollToFinish(driver, pad);
                // Entry 1 of the level end screen leads to StartMenuScreen, where Enter restarts
                // the level; the 60 idle frames come before the second run's push right.
                driver.Choose(levelEnd, 1);
                driver.WaitFor<StartMenuScreen>();
                driver.Press(Keys.Enter);
                driver.Frames(60);
                RollToFinish(driver, pad);

                Highscore[] table = Storage.Instance.QueryHighscores(null, "Level1", null, null, 25);

                Assert.Equal(2, table.Length);
                // A score is int.MaxValue minus the run time, so a shorter time gives a higher
                // score and sorts first; a best time of 10000 gives 2147473647.
                Assert.Equal(int.MaxValue - (int)UserData.GetBestTime(1), table[0].Score);
                // The second run must trail the best run by more than 500 score points, that is by
                // more than 500 time units.
                Assert.True(table[1].Score < table[0].Score - 500);
                Assert.All(table, h => Assert.Equal(0, h.Statistic));
                Assert.All(table, h => Assert.Equal(Gamer.SignedInGamers[PlayerIndex.One].Gamertag, h.Gamertag));
                Assert.Empty(Storage.Instance.QueryHighscores(null, "Level2", null, null, 25));
            }
        }

        [Fact]
        public void GlobalHighScoresOpensInTheFullVersionAndLeftRightChangeTheLevel()
        {
            using (GameDriver driver = new GameDriver(trial: false))
            {
                driver.Choose(driver.StartToMainMenu(), GlobalHighScoresEntry);
                Assert.IsType<GlobalHighScoreMenuScreen>(driver.Top);
                OnlineLeaderboardManager board = driver.Screens.OnlineLeaderboardManager;

                // The filter is a public field on the shared OnlineLeaderboardManager, read right
                // after each key press.
                driver.Press(Keys.Right);
                Assert.Equal(1, board.gametypeFilter);
                driver.Press(Keys.Left);
                driver.Press(Keys.Left);
                Assert.Equal(32, board.gametypeFilter);
            }
        }

        [Fact]
        public void GlobalHighScoresOpensTheBuyScreenInTheTrial()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.Choose(driver.StartToMainMenu(), GlobalHighScoresEntry);

                // In the trial the same entry index opens BuyScreen instead of the global table.
                Assert.IsType<BuyScreen>(driver.Top);
            }
        }
    }
}
