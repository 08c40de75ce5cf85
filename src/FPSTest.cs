/*
 * Measures frames drawn per second. Draw counts a frame and prints the last value, and Update adds
 * elapsed milliseconds and, once a second has passed, publishes the count and starts over.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BallSpill
{
    internal class FPSTest
    {

        public FPSTest(SpriteFont font, Vector2 position, Color color)
        {
            this._color = color;
            this._font = font;
            this._position = position;
        }

        internal void Update(GameTime gameTime)
        {
            this._elapsed_time += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (this._elapsed_time >= 1000)
            {
                this._fps = this._total_frames;
                this._total_frames = 0;
                // Any time past 1000 is dropped, so a window that ends at 1016 ms still reports
                // its frames as one second's worth.
                this._elapsed_time = 0;
            }
        }

        private Vector2 _position
        { get; set; }

        private SpriteFont _font
        { get; set; }

        private float _elapsed_time
        { get; set; }

        private int _total_frames
        { get; set; }

        private int _fps
        { get; set; }

        private Color _color
        { get; set; }

        internal void Draw(SpriteBatch spriteBatch)
        {
            this._total_frames++;
            spriteBatch.DrawString(this._font, string.Format("FPS = {0}", this._fps), this._position, this._color);
        }
    }
}
