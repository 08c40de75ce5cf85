using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BallSpill.Tests
{
    /// <summary>
    /// Starts Game1 as Program does, with its saves in a fresh folder, and runs it a frame at a
    /// time. Keys go into MonoGame's own keyboard state, so they reach the screens through
    /// InputState and ScreenManager as a player's would.
    /// </summary>
    sealed class GameDriver : IDisposable
    {
        static readonly FieldInfo pressedKeys = typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static);
        static readonly FieldInfo accumulatedTime = typeof(Game).GetField("_accumulatedElapsedTime", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly FieldInfo previousTicks = typeof(Game).GetField("_previousTicks", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly FieldInfo clock = typeof(Game).GetField("_gameTimer", BindingFlags.NonPublic | BindingFlags.Instance);

        public readonly Game1 Game;
        public readonly ScreenManager Screens;
        public readonly string SaveFolder;

        public GameDriver(bool trial = true, string saveFolder = null)
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Guide.SimulateTrialMode = trial;
            SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "ballspill-tests", Guid.NewGuid().ToString());
            StorageDevice.DefaultRootPath = SaveFolder;

            Game = new Game1();
            Screens = Game.Components.OfType<ScreenManager>().Single();
            Game.RunOneFrame();
            Game.InactiveSleepTime = TimeSpan.Zero;
        }

        public GameScreen Top
        {
            get { return Screens.screens[Screens.screens.Count - 1]; }
        }

        /// <summary>
        /// Runs one frame of exactly one update. MonoGame would wait for the clock, or run several
        /// updates to catch up after a slow frame, which makes a busy machine skip what a test
        /// waits for.
        /// </summary>
        void Frame()
        {
            accumulatedTime.SetValue(Game, Game.TargetElapsedTime);
            previousTicks.SetValue(Game, ((Stopwatch)clock.GetValue(Game)).Elapsed.Ticks);
            Game.RunOneFrame();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        /// <summary>
        /// Runs frames until a screen of the type is on top, for at most five seconds of game time.
        /// </summary>
        public T WaitFor<T>() where T : GameScreen
        {
            for (int i = 0; i < 300 && !(Top is T); i++)
                Frame();
            return Assert.IsType<T>(Top);
        }

        /// <summary>
        /// Runs frames until the condition holds, for at most ten seconds of game time.
        /// </summary>
        public void Until(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
                Frame();
            Assert.True(condition());
        }

        /// <summary>
        /// Holds the key for one frame, releases it, and lets the screens settle.
        /// </summary>
        public void Press(Keys key, int settleFrames = 2)
        {
            List<Keys> keys = (List<Keys>)pressedKeys.GetValue(null);
            keys.Add(key);
            Frame();
            keys.Remove(key);
            Frames(settleFrames);
        }

        /// <summary>
        /// Presses Start on the start screen once it is shown, and waits for the main menu.
        /// </summary>
        public MainMenuScreen StartToMainMenu()
        {
            Frames(40);
            Press(Keys.Enter, 3);
            return Assert.IsType<MainMenuScreen>(Top);
        }

        /// <summary>
        /// Moves down the list to the entry and selects it.
        /// </summary>
        public void Choose(MenuScreen menu, int entry)
        {
            while (menu.selectedEntry != entry)
                Press(Keys.Down, 1);
            Press(Keys.Enter);
        }

        /// <summary>
        /// From the main menu: Play, the level's tile in the level menu, then the loading screen,
        /// the level and its start menu, which is closed.
        /// </summary>
        public GameState PlayLevel(ushort level)
        {
            Choose(Assert.IsType<MainMenuScreen>(Top), 0);
            LevelMenuScreen levelMenu = Assert.IsType<LevelMenuScreen>(Top);
            Frames(30);
            levelMenu.selectedEntry = level - 1;
            Press(Keys.Enter);
            WaitFor<StartMenuScreen>();
            Press(Keys.Enter);
            return Assert.IsType<GameState>(Top);
        }

        public void Dispose()
        {
            ((List<Keys>)pressedKeys.GetValue(null)).Clear();
            Game.Dispose();
            RestoreAudio();
        }

        /// <summary>
        /// Disposing a game shuts MonoGame's OpenAL down for good; the next game needs it back.
        /// </summary>
        public static void RestoreAudio()
        {
            typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Audio.OpenALSoundController")
                .GetMethod("EnsureInitialized", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
        }
    }
}
