#region
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace BallSpill
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    internal class MenuEntry
    {
        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            
            // The select sound plays before any handler runs, so it still plays when nothing is
            // subscribed.
            AudioManager.PlaySound("Menuselect");

            // Handlers are optional; raising with no subscribers would throw, hence the null
            // check.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        /// <summary>
        /// A texture is only drawn when the entry is laid out as a tile; otherwise the text alone
        /// is drawn.
        /// </summary>
        public MenuEntry(string text, Texture2D texture = null)
        {
            this.text = text;
            this.texture = texture;
        }

        private float selectionFade;
        private Vector2 position;
        public bool dark;
        public string text;
        public string Text { get { return text; } set { text = value; } }
        public Texture2D texture;
        public Vector2 Position { get { return position; } set { position = value; } }

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.
            var fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // selectionFade stays within 0..1; at 4 per second a full fade takes a quarter second,
            // e.g. 15 frames at 60 fps.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);

            // Fires once on each change of selection state, both gaining and losing focus, not
            // every frame.
            if (prevIsSelected != isSelected) {

                AudioManager.PlaySound("MenuSound", false,0.25f);
            }

            // Must be stored after the comparison, or the change sound would never play.
            prevIsSelected = isSelected;
        }


        private bool prevIsSelected = false;

        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime, MenuLayout menuLayout = MenuLayout.List, ushort id = 0)
        {
            //  Color is based on selection state
            var color = isSelected ? Color.Yellow : Color.Wheat;
            double time = gameTime.TotalGameTime.TotalSeconds;

            //  There are two transformations occuring on this entry: it scales up when selected (becomes bigger), and it is
            //  centered on the X coordinate
            float pulsate = (float)Math.Sin(time * 6) + 1;
            // pulsate runs 0..2, so a fully selected entry scales between 1.0 and 1.1; a
            // deselected one stays at 1.
            float scale = 1 + pulsate * 0.05f * selectionFade;

            //  Modify the alpha to fade text out during transitions.
            color *= screen.TransitionAlpha;

            //      ScreenManager and SpriteBatch are used to draw the selected entry
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;
            // Origin at half the line height centres the text vertically on position.
            var origin = new Vector2(0, font.LineSpacing / 2);

            //    Level selection special case
            if (texture != null && menuLayout == MenuLayout.Tiled) {

                // id is the level number passed by the menu; its default of 0 is only meaningful
                // for list entries.
                bool unlocked = UserData.isUnlocked(id);
                bool played = UserData.isPlayed(id);
                var unlockable = UserData.isUnlockable(id);

                Color textColor;
                // Same tier split as TileEngine.InitNewLevel: levels 1-10 and 31 are tier 1, 11-20
                // and 32 tier 2, the rest tier 3.
                if (id <= GameSettings.LAST_STONE_LEVEL || id == 31)
                    textColor = Color.Wheat;
                else if (id <= GameSettings.LAST_ICE_LEVEL || id == 32)
                    textColor = Color.DarkGray;
                else
                    textColor = Color.Wheat;

                // Levels that cannot be unlocked are drawn as a dark silhouette. The selected tile
                // gets a higher layer depth so it sorts relative to its neighbours while enlarged.
                spriteBatch.Draw(texture, position, null, unlockable ? Color.White : Color.Black * 0.8f, 0, new Vector2(texture.Width, texture.Height) / 2, (isSelected ? 1.1f : 1), SpriteEffects.None, (isSelected ? 0.999992f : 0.9998f));

                // Label depth 0.999993 sits just above the selected tile's 0.999992.
                spriteBatch.DrawString(font, text, position + new Vector2(-10, 0), textColor, 0, origin, isSelected?1.2f : 1f, SpriteEffects.None, 0.999993f);
            }
            // Draw text, centered on the middle of each line
            else
                spriteBatch.DrawString(font, text, position, dark? Color.Wheat*0.5f:  color, 0, origin, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // One entry occupies one line of the menu font.
            return screen.ScreenManager.Font.LineSpacing;
        }

        /// <summary>
        /// Queries how wide the entry is, used for centering on the screen.
        /// </summary>
        public virtual int GetWidth(MenuScreen screen)
        {
            // Truncates the measured width to whole pixels.
            return (int)screen.ScreenManager.Font.MeasureString(Text).X;
        }
    }
}
