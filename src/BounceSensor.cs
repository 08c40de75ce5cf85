/*
 * Builds a thin, flat, kinematic sensor strip whose width comes from a tile count, and routes its
 * contacts to the caller's handler through the inherited onColli event. It ignores gravity and
 * CCD, so it stays where it was placed, and it is not drawn while hidden is set.
 */
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace BallSpill
{
    public class BounceSensor : SensorObject
    {
        public BounceSensor(World physicsWorld, Vector2 pos, SensorEventHandler eventHandler, int w)
        {
            position = pos;
            
            objectSize = new Vector2(32, 32);

            // The strip is 0.2 tile shorter than w, and s shifts it left to line it up with pos.
            // For w = 3: length = 2.8 and s = 0.9, so the body moves left by 0.9 tile plus 3 px
            // and sits 1 px below pos.Y.
            float length = w - 0.2f;
            float s = (length - 1) / 2;
            body = new Body(physicsWorld);
            Fixture = FarseerPhysics.Factories.FixtureFactory.AttachRectangle(length * GameSettings.TILE_SIZE / SCALE, 1 / 64f, 1f, Vector2.Zero, body);
            Fixture.Body.Position = (pos + new Vector2(16, 16) - new Vector2(s * GameSettings.TILE_SIZE + 3, 15)) / SCALE;
            Fixture.Body.BodyType = BodyType.Kinematic;
            Fixture.Body.IgnoreGravity = true;
            Fixture.Body.IgnoreCCD = true;
            Fixture.Body.IsSensor = true;

            onColli += eventHandler;

            Fixture.Body.CollisionCategories = Category.Cat17;
            // Strips are Cat17 and exclude Cat17 themselves, so two strips never report each
            // other.
            Fixture.Body.CollidesWith = Category.All & ~(Category.Cat1 | Category.Cat2 | Category.Cat4 | Category.Cat17);
            Fixture.Body.OnCollision += OnCollision;
        }

        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch, Vector2 offset)
        {
            if (!hidden)
                base.Draw(spriteBatch, offset);
        }




    }
}
