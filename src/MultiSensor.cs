/*
 * Builds an invisible trigger body in the Farseer world for an object on the tile grid, and draws
 * the object's texture unless it is hidden. Categories Cat5, Cat18 and Cat22 get a small circle
 * fixture. Any other category gets a rectangle that spans wTiles by hTiles tiles. Each body is a
 * sensor, ignores gravity and continuous collision, and is filtered from Cat1, Cat2, Cat4 and its
 * own category. Collisions go to the base OnCollision, and the handler passed in is attached to
 * onColli. ResetToStart clears the hidden flag, which Draw checks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace BallSpill
{
    public class MultiSensor : SensorObject
    {

        public bool isLiquid;

        public MultiSensor(World physicsWorld, Vector2 pos, Category c, SensorEventHandler eventHandler, BodyType bt, int gLayerID, Texture2D texture = null, bool isLiquid = false, float wTiles = 1, float hTiles = 1)
        {
            this.isLiquid = isLiquid;

            // Cat6 sensors are always unrotated.
            if (c == Category.Cat6)
            {
                rotation = 0f;
            }

            if (texture != null)
            {
                // Integer division puts the rotation origin at the texture's centre pixel, rounded
                // down for odd sizes.
                rotOrigin = new Vector2(texture.Width / 2, texture.Height / 2);
            }
            position = pos;
            Texture = texture;
            objectSize = new Vector2(32, 32);
            
            if (c == Category.Cat5 || c == Category.Cat18 || c == Category.Cat22 )
            {
                body = new Body(physicsWorld);

                // The circle is centred at pos plus (16, 16), the middle of the 32 by 32 object.
                // Pixel positions are divided by SCALE to get physics units.
                Fixture = FixtureFactory.AttachCircle(0.5f / 8, 1f, body);

                Fixture.Body.Position = (pos + new Vector2(16, 16)) / SCALE;
            }
            else
            {
                // Each offset is (tiles - 1) / 2 as a float. For wTiles 3 the centre moves back
                // one TILE_SIZE from the first tile's centre, for wTiles 2 half a tile, and for
                // wTiles 1 it stays put.
                float offSetW = (wTiles - 1)/2;
                float offSetH = (hTiles - 1)/2;

                body = new Body(physicsWorld);

                Fixture = FixtureFactory.AttachRectangle(wTiles  * GameSettings.TILE_SIZE / SCALE, hTiles * GameSettings.TILE_SIZE / SCALE, 1f, Vector2.Zero, body);
                
                Fixture.Body.Position = (pos + new Vector2(16, 16) - new Vector2(offSetW * GameSettings.TILE_SIZE, offSetH * GameSettings.TILE_SIZE)) / SCALE;
            }

            Fixture.Body.BodyType = bt;
            Fixture.Body.IgnoreGravity = true;
            Fixture.Body.IgnoreCCD = true;
            Fixture.Body.IsSensor = true;
            
            onColli += eventHandler;

            Fixture.Body.CollisionCategories = c;
            // Both bodies in a pair share one category, so they never trigger each other.
            Fixture.Body.CollidesWith = Category.All & ~Category.Cat2 & ~Category.Cat4 & ~c & ~Category.Cat1;
                        
            Fixture.Body.OnCollision += OnCollision;

            // Only Cat5 circles get an extra offset, and possibly a new rotation, from GLayerMath
            // for the given layer id. The offset is in pixels, so it is scaled like pos before it
            // is added.
            if (c == Category.Cat5)
            {
                Vector2 offset = Vector2.Zero;

                GLayerMath.RotateAndOffset(gLayerID , c, ref offset, ref rotation);

                Fixture.Body.Position = Fixture.Body.Position + offset / SCALE;
            }

            
        }

        public override void ResetToStart()
        {            
            hidden = false;
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            if (!hidden) 
            {
                base.Draw(spriteBatch, offset);
            }
        }

    }
}
