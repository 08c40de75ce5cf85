using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Edgeland;

namespace BallSpill
{
    /// <summary>
    /// Trial screen that tells what the full game adds, with a Buy entry that opens the
    /// marketplace for a profile allowed to buy, and Back.
    /// </summary>
    class BuyScreen : MenuScreen
    {
        const string message = "The full game unlocks levels 11 to 33\nand the Global High Scores.";

        public BuyScreen(ScreenManager screenManager)
            : base("Buy")
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

            MenuEntry buyMenuEntry = new MenuEntry("Buy", null);
            MenuEntry backMenuEntry = new MenuEntry("Back", null);

            buyMenuEntry.Selected += BuyMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add(buyMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }

        void BuyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Same as the main menu's Buy: only in the trial, and only for a profile that may buy.
            if (!Guide.IsTrialMode)
                return;

            if (e.PlayerIndex.CanBuyGame())
            {
                Guide.ShowMarketplace(e.PlayerIndex);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Vector2 textPosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, 450);

            spriteBatch.Begin();
            spriteBatch.DrawString(font, message, textPosition, Color.Wheat * TransitionAlpha, 0,
                                   font.MeasureString(message) / 2, 0.8f, SpriteEffects.None, 0);
            spriteBatch.End();
        }
    }
}
