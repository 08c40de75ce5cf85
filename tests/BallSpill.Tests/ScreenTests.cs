/*
 * xUnit tests that step through the game's screens with GameDriver. They cover the start screen,
 * quitting, every main menu entry and its way back, unlocking and playing levels, the pause menu,
 * options, local high scores, resetting progress, the controls picture, the trial buy screen,
 * music and the crash screen. Entries and Message read private fields by reflection, so assertions
 * can check menu texts and message box prompts. Entries are picked by index, so the tests depend
 * on the entry order of the trial and full menus. The last two tests run the game outside
 * GameDriver: one as a separate process, one as an ExceptionGame.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace BallSpill.Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// Binding flags for the non-public instance fields that every reflection read and write
        /// below uses.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static string[] Entries(MenuScreen menu)
        {
            // Returns each entry's text in menu order, read from the private menuEntries list of
            // the MenuScreen base class.
            return ((List<MenuEntry>)typeof(MenuScreen).GetField("menuEntries", Private).GetValue(menu)).Select(e => e.Text).ToArray();
        }

        static string Message(GameScreen box)
        {
            // Asserts the screen is a MessageBoxScreen first, so a wrong top screen fails as a
            // type mismatch rather than a null or cast error.
            return (string)typeof(MessageBoxScreen).GetField("message", Private).GetValue(Assert.IsType<MessageBoxScreen>(box));
        }

        [Fact]
        public void StartOpensTheMainMenuWithLevelsOneToThreeUnlocked()
        {
            using (GameDriver driver = new GameDriver())
            {
                Assert.IsType<PressStartScreen>(driver.Top);

                // Start is pressed while the start screen still fades in.
                driver.Press(Keys.Enter, 3);

                Assert.IsType<MainMenuScreen>(driver.Top);

                // A new start unlocks exactly the first three levels.
                Assert.True(UserData.isUnlocked(3));
                Assert.False(UserData.isUnlocked(4));
            }
        }

        [Fact]
        public void CancelOnTheStartScreenQuitsTheGame()
        {
            using (GameDriver driver = new GameDriver())
            {
                bool exited = false;
                driver.Game.Exiting += (s, e) => exited = true;
                // Lets 40 frames run before Escape; the start test above presses Enter during the
                // fade-in instead.
                driver.Frames(40);

                driver.Press(Keys.Escape);

                Assert.True(exited);
            }
        }

        [Fact]
        public void ExitAsksAndQuitClosesTheGame()
        {
            using (GameDriver driver = new GameDriver())
            {
                MainMenuScreen menu = driver.StartToMainMenu();
                bool exited = false;
                driver.Game.Exiting += (s, e) => exited = true;

                // In the trial, entry 8 is Exit and opens a confirmation box; Enter after 15
                // frames accepts it and raises Exiting.
                driver.Choose(menu, 8);
                Assert.IsType<MessageBoxScreen>(driver.Top);
                driver.Frames(15);
                driver.Press(Keys.Enter);

                Assert.True(exited);
            }
        }

        [Fact]
        public void EveryMainMenuEntryOpensItsScreenAndEscapeReturns()
        {
            using (GameDriver driver = new GameDriver())
            {
                MainMenuScreen menu = driver.StartToMainMenu();
                // In the trial the last entry is Buy; the array below lists what entries 0 to 7
                // open, in menu order.
                Assert.Equal("Buy", Entries(menu).Last());
                Type[] opens =
                {
                    typeof(LevelMenuScreen), typeof(TutorialScreen), typeof(ControlsMenuScreen), typeof(BuyScreen),
                    typeof(LocalHighScoreMenuScreen), typeof(SaveMenuScreen), typeof(OptionsMenuScreen), typeof(CreditsScreen)
                };

                for (int i = 0; i < opens.Length; i++)
                {
                    driver.Choose(menu, i);
                    Assert.IsType(opens[i], driver.Top);
                    driver.Press(Keys.Escape);
                    // Assert.Same checks that Escape returns to the same main menu instance, not a
                    // newly built one.
                    Assert.Same(menu, driver.WaitFor<MainMenuScreen>());
                }
            }
        }

        [Fact]
        public void TheFullVersionHasNoBuyEntryAndOpensTheGlobalHighScores()
        {
            using (GameDriver driver = new GameDriver(trial: false))
            {
                MainMenuScreen menu = driver.StartToMainMenu();
                // The full version ends with Exit, and entry 3, which opens BuyScreen in the
                // trial, opens the global high scores.
                Assert.Equal("Exit", Entries(menu).Last());

                driver.Choose(menu, 3);
                Assert.IsType<Edgeland.GlobalHighScoreMenuScreen>(driver.Top);
                driver.Press(Keys.Right);
                driver.Press(Keys.Escape);

                // Escape from the global table returns straight to the same main menu instance.
                Assert.Same(menu, driver.Top);
            }
        }

        [Fact]
        public void LevelMenuUnlocksWithAKeyAndSendsTrialPlayersToBuy()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.Choose(driver.StartToMainMenu(), 0);
                LevelMenuScreen levels = Assert.IsType<LevelMenuScreen>(driver.Top);
                driver.Frames(30);
                // Set once the level menu has run 30 frames, so the unlock prompt below has one
                // credit to spend; lastComp is set to 1 as well.
                UserData.Data.credits = 1;
                UserData.Data.lastComp = 1;

                // Entry indexes are one below level numbers: entry 3 is level 4, and accepting the
                // prompt spends the credit.
                levels.selectedEntry = 3;
                driver.Press(Keys.Enter);
                Assert.Equal("Unlock?", Message(driver.Top));
                driver.Press(Keys.Enter);
                Assert.True(UserData.isUnlocked(4));
                Assert.Equal(0, UserData.Data.credits);

                // Entry 10 is level 11, above the trial's limit, so the trial sends the player to
                // BuyScreen.
                levels.selectedEntry = 10;
                driver.Press(Keys.Enter);
                Assert.IsType<BuyScreen>(driver.Top);
            }
        }

        [Fact]
        public void AnUnlockedLevelLoadsIntoTheGame()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.StartToMainMenu();

                driver.PlayLevel(1);

                Assert.Equal(1, driver.Screens.LevelNum);
                // After PlayLevel no menu or loading screen is left on the stack.
                Assert.DoesNotContain(driver.Screens.screens, s => s is MenuScreen || s is LoadingScreen);
            }
        }

        [Fact]
        public void PauseResumesAndLeavesForTheLevelMenu()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.StartToMainMenu();
                GameState game = driver.PlayLevel(1);
                VirtualPad pad = new VirtualPad();

                driver.Press(Keys.Escape);
                Assert.IsType<PauseMenuScreen>(driver.Top);
                // The pause menu is stacked over the game, which stays in the screen list.
                Assert.Contains(game, driver.Screens.screens);
                // Start held as a player holds it resumes, and does not pause again.
                pad.Set(Vector2.Zero, Buttons.Start);
                driver.Frames(5);
                pad.Set(Vector2.Zero);
                driver.Frames(2);
                // WaitFor returns the same GameState, so resuming reuses the paused game rather
                // than loading a new one.
                Assert.Same(game, driver.WaitFor<GameState>());

                // A short Start tap pauses again; pause entry 6 asks before leaving the level.
                pad.Tap(driver, Vector2.Zero, 2, Buttons.Start);
                driver.Choose(Assert.IsType<PauseMenuScreen>(driver.Top), 6);
                Assert.Equal("Are you sure you want to exit this level?", Message(driver.Top));
                driver.Press(Keys.Enter);
                driver.WaitFor<LevelMenuScreen>();
                // Leaving removes the game from the stack and disposes its content, which the
                // disposed texture of its private infoFont shows.
                Assert.DoesNotContain(game, driver.Screens.screens);
                Assert.True(((SpriteFont)typeof(GameState).GetField("infoFont", Private).GetValue(game)).Texture.IsDisposed);

                driver.Frames(30);
                // After 30 frames on the level menu, Escape goes back to the main menu.
                driver.Press(Keys.Escape);
                Assert.IsType<MainMenuScreen>(driver.Top);
            }
        }

        [Fact]
        public void LocalHighScoresShowTheRecordedBestTime()
        {
            using (GameDriver driver = new GameDriver())
            {
                MainMenuScreen menu = driver.StartToMainMenu();
                // Records 83456 as the best time of level 1 before the screen opens.
                UserData.TestBestTime(1, 83456);

                driver.Choose(menu, 4);
                LocalHighScoreMenuScreen scores = Assert.IsType<LocalHighScoreMenuScreen>(driver.Top);
                driver.Frames(5);

                List<double> times = (List<double>)typeof(LocalHighScoreMenuScreen).GetField("times", Private).GetValue(scores);
                // The list holds the recorded time first and int.MaxValue for the next level,
                // which has no time recorded.
                Assert.Equal(83456, times[0]);
                Assert.Equal(int.MaxValue, times[1]);
            }
        }

        [Fact]
        public void ResetAllProgressAsksAndLocksAllButTheFirstThreeLevels()
        {
            using (GameDriver driver = new GameDriver())
            {
                MainMenuScreen menu = driver.StartToMainMenu();
                UserData.UnlockLevel(4, true, false);
                // Progress beyond a new start: level 4 open and two credits.
                UserData.Data.credits = 2;

                driver.Choose(menu, 5);
                driver.Choose(Assert.IsType<SaveMenuScreen>(driver.Top), 0);
                Assert.Equal("Reset all save data?", Message(driver.Top));
                // Accepting the prompt puts progress back to a new start: levels 1 to 3 open and
                // no credits.
                driver.Press(Keys.Enter);

                Assert.True(UserData.isUnlocked(3));
                Assert.False(UserData.isUnlocked(4));
                Assert.Equal(0, UserData.Data.credits);
            }
        }

        [Fact]
        public void OptionsToggleSoundsAndMusicFromTheMainAndPauseMenus()
        {
            using (GameDriver driver = new GameDriver())
            {
                MainMenuScreen menu = driver.StartToMainMenu();

                driver.Choose(menu, 6);
                OptionsMenuScreen options = Assert.IsType<OptionsMenuScreen>(driver.Top);
                driver.Choose(options, 0);
                driver.Choose(options, 1);
                // Options entries 0 and 1 toggle Sounds and Music, and their texts show the new
                // state.
                Assert.Equal(new[] { "Sounds: OFF", "Music: OFF", "Back" }, Entries(options));
                Assert.False(UserData.SoundOn);
                Assert.False(UserData.MusicOn);
                driver.Choose(options, 2);
                driver.WaitFor<MainMenuScreen>();

                driver.PlayLevel(1);
                driver.Press(Keys.Escape);
                // Pause entry 5 opens the options; the settings live in the static UserData, so
                // toggling again here turns both back on.
                driver.Choose(Assert.IsType<PauseMenuScreen>(driver.Top), 5);
                options = Assert.IsType<OptionsMenuScreen>(driver.Top);
                driver.Choose(options, 0);
                driver.Choose(options, 1);
                Assert.True(UserData.SoundOn);
                Assert.True(UserData.MusicOn);
                // Escape from options opened inside a level returns to the pause menu, not the
                // main menu.
                driver.Press(Keys.Escape);
                driver.WaitFor<PauseMenuScreen>();
            }
        }

        [Fact]
        public void HowToPlayControlsAndCreditsGoBackThroughTheirBackEntry()
        {
            using (GameDriver driver = new GameDriver())
            {
                MainMenuScreen menu = driver.StartToMainMenu();

                // Entries 1, 2 and 7 open the tutorial, controls and credits screens, each a menu
                // whose last entry leads back.
                foreach (int entry in new[] { 1, 2, 7 })
                {
                    driver.Choose(menu, entry);
                    MenuScreen screen = Assert.IsAssignableFrom<MenuScreen>(driver.Top);
                    driver.Choose(screen, Entries(screen).Length - 1);
                    Assert.Same(menu, driver.Top);
                }
            }
        }

        [Fact]
        public void TheControlsBackEntryIsDrawnOverAFullScreenPicture()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.Choose(driver.StartToMainMenu(), 2);
                ControlsMenuScreen controls = Assert.IsType<ControlsMenuScreen>(driver.Top);
                GraphicsDevice device = driver.Game.GraphicsDevice;
                // Fills a screen-sized texture with blue and stores it in the private
                // controlsTexture field, so any pixel that is not blue must be drawn over the
                // picture.
                Texture2D picture = new Texture2D(device, GameSettings.SCREEN_WIDTH, GameSettings.SCREEN_HEIGHT);
                picture.SetData(Enumerable.Repeat(Color.Blue, GameSettings.SCREEN_WIDTH * GameSettings.SCREEN_HEIGHT).ToArray());
                typeof(ControlsMenuScreen).GetField("controlsTexture", Private).SetValue(controls, picture);

                RenderTarget2D target = new RenderTarget2D(device, GameSettings.SCREEN_WIDTH, GameSettings.SCREEN_HEIGHT);
                device.SetRenderTarget(target);
                controls.Draw(new GameTime());
                device.SetRenderTarget(null);

                Color[] backEntry = new Color[200 * 40];
                // Reads a 200 by 40 block at (120, 600) of the drawn frame; one non-blue pixel
                // there passes the test.
                target.GetData(0, new Rectangle(120, 600, 200, 40), backEntry, 0, backEntry.Length);
                Assert.Contains(backEntry, c => c != Color.Blue);
            }
        }

        [Fact]
        public void BuyOpensNoMarketplaceAndKeepsTheTrial()
        {
            using (GameDriver driver = new GameDriver())
            {
                MainMenuScreen menu = driver.StartToMainMenu();
                VirtualPad pad = new VirtualPad();

                // Up lands on the last entry, Buy, and A on it leaves the main menu on top.
                pad.Tap(driver, Vector2.Zero, 2, Buttons.DPadUp);
                pad.Tap(driver, Vector2.Zero, 2, Buttons.A);
                Assert.Equal("Buy", Entries(menu)[menu.selectedEntry]);
                Assert.Same(menu, driver.Top);

                // Entry 3 opens BuyScreen; A on its first choice keeps it open, and Up then A
                // returns to the main menu with the trial still on.
                menu.selectedEntry = 3;
                pad.Tap(driver, Vector2.Zero, 2, Buttons.A);
                BuyScreen buy = Assert.IsType<BuyScreen>(driver.Top);
                pad.Tap(driver, Vector2.Zero, 2, Buttons.A);
                Assert.Same(buy, driver.Top);
                pad.Tap(driver, -Vector2.UnitY, 2);
                pad.Tap(driver, Vector2.Zero, 2, Buttons.A);

                Assert.Same(menu, driver.Top);
                Assert.True(Guide.IsTrialMode);
            }
        }

        [Fact]
        public void TheWorldsSongPlaysAndMusicOffStopsIt()
        {
            // Set before the driver is created, so the game starts with this music index.
            AudioManager.currentMusic = 0;
            using (GameDriver driver = new GameDriver())
            {
                MainMenuScreen menu = driver.StartToMainMenu();
                Assert.Equal(MediaState.Playing, MediaPlayer.State);

                driver.Choose(menu, 6);
                OptionsMenuScreen options = Assert.IsType<OptionsMenuScreen>(driver.Top);
                // Entry 1 toggles Music: turning it off stops MediaPlayer, and turning it on plays
                // again, unmuted.
                driver.Choose(options, 1);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);

                driver.Choose(options, 1);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.False(MediaPlayer.IsMuted);
            }
        }

        [Fact]
        public void AGameThatFailsStartsTheCrashScreenWithoutCrashing()
        {
            // Program starts in a process of its own, from a copy of the game with an asset missing,
            // so Game1 fails in LoadContent: a second game run in this process would crash in Mesa.
            string folder = Path.Combine(Path.GetTempPath(), "ballspill-tests", Guid.NewGuid().ToString());
            // Copies every file under the test output folder into a new temporary folder, keeping
            // relative paths, so one asset can be deleted without touching the originals.
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(folder, Path.GetRelativePath(AppContext.BaseDirectory, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            File.Delete(Path.Combine(folder, "Content", "gradient.png"));

            using (Process game = Process.Start(new ProcessStartInfo("dotnet", "BallSpill.dll") { WorkingDirectory = folder }))
            {
                // The process should still be running after 15 seconds, showing the crash screen;
                // if it ended within that time, the game exited instead.
                bool ended = game.WaitForExit(15000);
                if (!ended)
                    game.Kill();
                // Waits after Kill so the process has ended before its folder is deleted and its
                // exit code is read.
                game.WaitForExit();
                Directory.Delete(folder, true);

                Assert.False(ended, "the game ended with exit code " + game.ExitCode);
            }
        }

        [Fact]
        public void TheCrashScreenShowsTheErrorDetails()
        {
            // The exception message holds non-ASCII characters; after two frames the game must be
            // set to display it.
            using (ExceptionGame game = new ExceptionGame(new InvalidOperationException("Level 4 – Bälle.xml")))
            {
                game.RunOneFrame();
                game.RunOneFrame();

                Assert.True((bool)typeof(ExceptionGame).GetField("displayException", Private).GetValue(game));
            }
            // Runs after the using block, once the ExceptionGame is disposed.
            GameDriver.RestoreAudio();
        }
    }
}
