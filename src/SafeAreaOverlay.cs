/*
 * A drawable component that XNA draws after every component with a lower DrawOrder. LoadContent
 * prepares its own sprite batch and a white texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace BallSpill
{
    public class SafeAreaOverlay : DrawableGameComponent
    {
        SpriteBatch spriteBatch;

        Texture2D dummyTexture;

        public SafeAreaOverlay(Game game) : base(game)
        {
            DrawOrder = 10000;
        }


        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            dummyTexture = new Texture2D(GraphicsDevice, 1, 1);
            // A single white pixel, which can be stretched and tinted to fill any rectangle.
            dummyTexture.SetData(new Color[] { Color.White });
        }


        public override void Draw(GameTime gameTime)
        {
        }


    }
}
