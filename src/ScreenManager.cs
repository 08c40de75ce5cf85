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
    /// <summary>
    /// Game component that turns rumble off when the duration set by the last Vibrate call runs
    /// out; it tracks one pad at a time.
    /// </summary>
    class VibrationManager : GameComponent
    {
        private static VibrationManager vibrationManager = null;

        /// <summary>
        /// Countdown in milliseconds; -1 means idle, so the pad is not sent a stop command every
        /// frame.
        /// </summary>
        private static double countdown = 0;
        private static PlayerIndex playerIndex = PlayerIndex.Three;

        public VibrationManager(Game game)
            : base(game)
        {

        }

        public static void Initialize(Game game)
        {
            vibrationManager = new VibrationManager(game);
            game.Components.Add(vibrationManager);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (countdown == -1)
                return;

            if (countdown > 0)
                countdown -= gameTime.ElapsedGameTime.Milliseconds;
            else
            {
                // Reaching zero or below stops the vibration once and returns to the idle state.
                GamePad.SetVibration(playerIndex, 0, 0);
                countdown = -1;
            }

        }

        /// <summary>
        /// Same strength on both motors.
        /// </summary>
        public static void Vibrate(PlayerIndex? playerIndex, float speed, double duration)
        {
            
            VibrationManager.Vibrate(playerIndex, speed, speed, duration);
           
        }
        public static void Vibrate(PlayerIndex? index, float left, float right, double duration)
        {
            // index must not be null. A new call replaces the pad and duration of any rumble still
            // running, and the earlier pad is never stopped.
            playerIndex = index.Value;
            GamePad.SetVibration(playerIndex, left, right);

            countdown = duration;
        }
    }

    class LocalHighScoreMenuScreen : MenuScreen
    {
        MenuEntry exitMenuEntry;

        List<double> times = new List<double>();
        Vector2[] positions;
        ContentManager content;

        public LocalHighScoreMenuScreen(ScreenManager screenManager)
            : base("")
        {
            menuLayout = MenuLayout.List;
            if (content == null)
                content = new ContentManager(screenManager.Game.Services, "Content");

            goldTex = screenManager.preLoadTexture[1];
            authorTex = screenManager.preLoadTexture[2];
            silverTex = screenManager.preLoadTexture[3];
            bronzeTex = screenManager.preLoadTexture[4];
            allPiesTexture = screenManager.preLoadTexture[5];
            // 33 slots, one per level; times starts at int.MaxValue, which means not played.
            positions = new Vector2[33];
            Vector2 offsetPos = new Vector2(250, 80);
            
            for (int i = 0; i < 33; i++)
            {
                times.Add(int.MaxValue);
                // Columns of ten levels 305 pixels apart with rows 50 pixels apart; level 12 (i =
                // 11) sits at offset (305, 50).
                positions[i] = offsetPos + new Vector2((float)Math.Floor(i / 10.0f) * 305, 50 * i - (float)Math.Floor(i / 10.0f) * 500); 
            }

            // The last three levels share one row below the three columns instead of starting a
            // fourth column.
            positions[30] = offsetPos + new Vector2(0, 550);
            positions[31] = offsetPos + new Vector2(305, 550);
            positions[32] = offsetPos + new Vector2(610, 550);

            foreach (LevelSaveData data in UserData.LevelData)
            { 
                // LevelID is 1-based, so it must lie between 1 and 33 or the indexer throws.
                Int32 levelID = data.LevelID - 1;
                times[ levelID] = UserData.GetBestTime(data.LevelID);
            }

            TransitionOffTime = TimeSpan.Zero;

            exitMenuEntry = new MenuEntry("Back", null);
            exitMenuEntry.Selected += OnCancel;
            exitMenuEntry.Position = new Vector2(120, 620);
            MenuEntries.Add(exitMenuEntry);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        Texture2D goldTex, authorTex, silverTex, bronzeTex, allPiesTexture;
        Texture2D medalTex;
        public override void Draw(GameTime gameTime)
        {

            GraphicsDevice graphics = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont spriteFont = ScreenManager.Font;
            spriteBatch.Begin();

            exitMenuEntry.Position = new Vector2(120, 620);
            exitMenuEntry.Draw(this, true, gameTime, MenuLayout.List, 0);


            for (UInt16 i = 0; i < times.Count; i++)
            {
                Color color = times[i] != int.MaxValue ? Color.Wheat : Color.Gray;
                spriteBatch.DrawString(spriteFont, "Level " + (i + 1) + ": " + 
                    (UserData.isUnlocked((ushort)(i+1)) ? Converter.ClockStringFormMS(times[i]) : "Not Unlocked!" ),
                    positions[i], color, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 1);

                if (times[i] != int.MaxValue)
                {
                    // Cleared every iteration so a slow level does not inherit the previous
                    // level's medal.
                    medalTex = null;
                    Double bestTime = UserData.GetBestTime((UInt16)(i + 1));

                    // Medal thresholds are multiples of the author time: under 1x author, under
                    // 1.2x gold, under 1.6x silver, under 3x bronze, and no medal otherwise.
                    if (bestTime < AuthorTimes.Times[i] * 1)
                        medalTex = authorTex;
                    else if (bestTime < AuthorTimes.Times[i] * 1.2f)
                        medalTex = goldTex;
                    else
                        if (bestTime < AuthorTimes.Times[i] * 1.6f)
                            medalTex = silverTex;
                        else
                            if (bestTime < AuthorTimes.Times[i] * 3.0)
                                medalTex = bronzeTex;

                    if (medalTex != null)
                        spriteBatch.Draw(medalTex, positions[i] + new Vector2(-55, 0), Color.White);

                    if (UserData.isAllPiesCollected((ushort)(i + 1)))
                        spriteBatch.Draw(allPiesTexture, positions[i] + new Vector2(10, 30), Color.White);

                    spriteBatch.DrawString(spriteFont, "Pies: " + UserData.GetPiesCollected((ushort)(i+1)) +" of " + UserData.GetPiesTotal((ushort)(i + 1)), positions[i] + new Vector2(50, 30), color, 0, new Vector2(0,0),0.5f,SpriteEffects.None,1);

                }
            }

            float t = (float)Math.Pow(TransitionPosition, 2);

            spriteBatch.End();
        }
    }
}
