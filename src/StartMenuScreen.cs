/*
 * Shown before a level starts, for the level in ScreenManager.LevelNum. The level number is
 * 1-based and is used minus one to index the tip and author time tables. The only entry is
 * "Press", which triggers OnCancel. Draw adds a pulsing A button image next to it. On top of the
 * base menu drawing, Draw shows the collected pies, the best time, the level tip, the medal earned
 * and the gold, silver and bronze target times. All textures come from this screen's own
 * ContentManager. They are loaded in the constructor through the screenManager argument and
 * released in UnloadContent. The level statistics are read again on every frame.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace BallSpill
{
    /// <summary>
    /// Shown before a level starts: best time, collected pies, medal times and a tip.
    /// </summary>
    class StartMenuScreen: MenuScreen
    {
        #region Fields

        MenuEntry resumeGameMenuEntry;

        private Vector2 tipsPos;

        private Vector2 statPos1;
        private Vector2 statPos2;

        private Texture2D authorTex;
        private Texture2D goldTex;
        private Texture2D silverTex;
        private Texture2D bronzeTex;

        private Texture2D aTexture;

        private ContentManager content;

        private Texture2D stopwatchTexture;
        private Texture2D pieTexture;

        private ushort piesTot;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public StartMenuScreen(ScreenManager screenManager)
            : base("")
        {
            if (content == null)
            {
                // This ContentManager belongs to the screen and reads from "Content".
                // UnloadContent releases everything it loaded.
                content = new ContentManager(screenManager.Game.Services, "Content");
            }

            this.TransitionOffTime = TimeSpan.FromSeconds(0.0);
            this.TransitionOnTime = TimeSpan.FromSeconds(0.0);

            aTexture = content.Load<Texture2D>("Grafikk\\Buttons\\xboxControllerButtonA");
            authorTex = content.Load<Texture2D>("Grafikk\\Static\\author");
            goldTex = content.Load<Texture2D>("Grafikk\\Static\\gold");
            silverTex = content.Load<Texture2D>("Grafikk\\Static\\silver");
            bronzeTex = content.Load<Texture2D>("Grafikk\\Static\\bronze");
            stopwatchTexture = content.Load<Texture2D>("Grafikk\\Static\\GUI\\klokke");
            pieTexture = content.Load<Texture2D>("Grafikk\\Pickups\\pie");


            // Draw puts the A button image 120 pixels to the right of this entry's Position.
            resumeGameMenuEntry = new MenuEntry("Press     ", null);                  

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);

            // Moves the entry 100 pixels up from where it started.
            resumeGameMenuEntry.Position += new Vector2(0, -100);
        }


        public override void LoadContent()
        {
            base.LoadContent();

            // Rows sit at y 490 for the tip and 420 for the statistics. Draw recomputes the tip's
            // X each frame, so only its Y is kept from here.
            tipsPos = new Vector2(300, 60 * 8 + 10);
            statPos2 = new Vector2(450, 60 * 7);
            statPos1 = new Vector2(800, 60 * 7);
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        


        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            SpriteFont font = ScreenManager.Font;

            SpriteFont tipsFont = ScreenManager.TipsFont;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // Read every frame, so changes to saved data show without reloading the screen.
            piesTot = UserData.GetPiesTotal(ScreenManager.LevelNum);

            string totPiesCollected;

            // A level with no pies shows "-/-". Otherwise it shows collected over total, for
            // example "3/5".
            if (piesTot > 0)
            {
                totPiesCollected = UserData.GetPiesCollected(ScreenManager.LevelNum).ToString() + "/" + piesTot;
            }
            else     
            {
                totPiesCollected = "-/-";
            }   

            // A best time equal to Int32.MaxValue is shown as "Not Completed!" by the converter.
            string totTime = Converter.ClockStringFromMS(UserData.GetBestTime(ScreenManager.LevelNum)).ToString();

            spriteBatch.Draw(pieTexture, statPos1 + new Vector2(-40, 0), Color.Wheat);
            spriteBatch.DrawString(font, totPiesCollected, statPos1, Color.Wheat);

            spriteBatch.Draw(stopwatchTexture, statPos2 + new Vector2(-40, 0), Color.Wheat);
            spriteBatch.DrawString(font, totTime, statPos2, Color.Wheat);

            // Centres the tip using the width of the tip text alone, without the "Tip: " prefix.
            // For a tip with several lines, MeasureString gives the width of the widest line.
            // LevelNum must be between 1 and the number of level tips.
            tipsPos.X = viewport.Width / 2 - tipsFont.MeasureString(Tips.LevelTips[ScreenManager.LevelNum-1]).X / 2;
            spriteBatch.DrawString(tipsFont, "Tip: \n" + Tips.LevelTips[ScreenManager.LevelNum - 1], tipsPos, Color.Wheat);

            double time = gameTime.TotalGameTime.TotalSeconds;

            // Sin(time × 6) plus 1 ranges from 0 to 2, so the scale swings between 0.6 and 0.7,
            // about once a second.
            float pulsate = (float)Math.Sin(time * 6) + 1;

            float scale = 0.6f + pulsate * 0.05f;
                                    
            // Uses the texture's centre as the origin, so the image grows and shrinks around the
            // same point.
            spriteBatch.Draw(aTexture, MenuEntries[0].Position + new Vector2(120, 0), null,
                                     Color.White, 0, new Vector2(aTexture.Width, aTexture.Height) / 2,
                                     scale, SpriteEffects.None, 1);



            Texture2D timeMedal = null;

            // The first test that passes picks the medal, checked in the order author, gold,
            // silver, bronze. Each test multiplies the author time by a factor and compares it
            // with the best time. For example, with a best time of 70000 ms and an author time of
            // 60000 ms, gold is earned if 60000 × GOLD is at least 70000.
            if (AuthorTimes.Times[ScreenManager.LevelNum - 1] * GameSettings.AUTHOR >= UserData.GetBestTime(ScreenManager.LevelNum))
            {
                timeMedal = authorTex;
            }
            else if (AuthorTimes.Times[ScreenManager.LevelNum - 1] * GameSettings.GOLD >= UserData.GetBestTime(ScreenManager.LevelNum) )
            {
                timeMedal = goldTex;
            }
            else if (AuthorTimes.Times[ScreenManager.LevelNum - 1] * GameSettings.SILVER >= UserData.GetBestTime(ScreenManager.LevelNum) )
            {
                timeMedal = silverTex;
            }
            else if (AuthorTimes.Times[ScreenManager.LevelNum - 1] * GameSettings.BRONZE >= UserData.GetBestTime(ScreenManager.LevelNum) )
            {
                timeMedal = bronzeTex;
            }
            
            // No medal is drawn when the best time is above even the bronze limit.
            if (timeMedal != null)
            {
                spriteBatch.Draw(timeMedal, new Rectangle(380, 445, 64, 64), Color.Wheat);
            }
            
            
            // A fixed table: medal icons at x 530, stopwatches at x 615 and times at x 650, in
            // rows 70 pixels apart.
            spriteBatch.Draw(goldTex, new Rectangle(530, 220, 64, 64), Color.White);
            spriteBatch.Draw(stopwatchTexture, new Rectangle(615, 235, 32, 32), Color.White);
            spriteBatch.Draw(silverTex, new Rectangle(530, 290, 64, 64), Color.White);
            spriteBatch.Draw(stopwatchTexture, new Rectangle(615, 305, 32, 32), Color.White);
            spriteBatch.Draw(bronzeTex, new Rectangle(530, 360, 64, 64), Color.White);
            spriteBatch.Draw(stopwatchTexture, new Rectangle(615, 375, 32, 32), Color.White);
            
            spriteBatch.DrawString(font, Converter.ClockStringFromMS(AuthorTimes.Times[ScreenManager.LevelNum - 1] * GameSettings.GOLD), new Vector2(650, 230), Color.Gold, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, Converter.ClockStringFromMS(AuthorTimes.Times[ScreenManager.LevelNum - 1] * GameSettings.SILVER), new Vector2(650, 300), Color.Silver, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
           	// Bronze has no named XNA color, so its text uses an explicit RGB value.
           	spriteBatch.DrawString(font, Converter.ClockStringFromMS(AuthorTimes.Times[ScreenManager.LevelNum - 1] * GameSettings.BRONZE), new Vector2(650, 370), new Color(140, 120, 83), 0, Vector2.Zero, 1, SpriteEffects.None, 0);
       
            
            spriteBatch.End();
        }
        #endregion
    }
}
