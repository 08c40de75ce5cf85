/*
 * Draws one texture at a world position, shifted by the camera offset, with a chosen rotation,
 * layer depth and optional horizontal flip. Each object can turn about its centre or its top-left
 * corner.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BallSpill
{
    public class StaticObject
    {
        float layerDepth;
        bool flipH;

        public StaticObject(Vector2 position, Texture2D texture, float rotation, float layerDepth, bool centerOrigin = true, bool flipH = false)
        {
            this.flipH = flipH;
            this.centerOrigin = centerOrigin;
            isHidden = false;
            this.position = position;
            this.texture = texture;
            this.rotation = rotation;
            this.layerDepth = layerDepth;
        }

        public Vector2 position
        {
            get;
            set;
        }

        public float rotation
        {
            get;
            set;
        }

        public Texture2D texture
        {
            get;
            set;
        }

        public bool isHidden
        {
            get;
            set;
        }

        public bool centerOrigin
        {
            get;
            set;
        }


        internal void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            // The centre origin uses integer division, so a texture 33 pixels wide turns about X =
            // 16. Subtracting offset moves world positions into screen space, as the platforms'
            // Draw methods do.
            spriteBatch.Draw(texture, position - offset, null, Color.White, rotation, centerOrigin ? new Vector2(texture.Width / 2, texture.Height / 2) : Vector2.Zero, 1, flipH ? SpriteEffects.FlipHorizontally : SpriteEffects.None, layerDepth);


        }
    }
}
