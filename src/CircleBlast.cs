/*
 * Models a growing blast circle in the Farseer world: the constructor makes a small dynamic circle
 * at the spawn point, each UpdateIfAlive call discards that body and rebuilds it larger at the
 * same stored position, and every contact is forwarded to the weapon handler passed in. Draw
 * scales the sprite with the current radius.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common;
using FarseerPhysics.Controllers;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;

namespace BallSpill
{
    public class CircleBlast : GameObject
    {
        public event WeaponEventHandler onColli;
        public float _radius;
        public EnemyState enemyState;
		float maxRadius = 200;

        public CircleBlast(World physicsWorld, Vector2 pos, WeaponEventHandler eventHandler, Texture2D texture)
        {
            this.Texture = texture;
            onColli += eventHandler;
            this.position = pos;
            this.density = 1;
            this.damage = 100;
            this._radius = 1f / 8f;
            this.objectSize = new Vector2(32, 32);
            this.CreateBody(physicsWorld, pos, _radius);
        }

        void CreateBody(World physicsWorld, Vector2 pos, float radius)
        {
            this.body = BodyFactory.CreateCircle(physicsWorld, radius, density, pos);
            this.Fixture = FixtureFactory.AttachCircle(radius, density, body);
            Fixture.Body.BodyType = BodyType.Dynamic;
            Fixture.Body.Restitution = 1;
            Fixture.Body.OnCollision += OnCollision;
            this.body.CollisionCategories = Category.Cat2;
            // Blasts sit in Cat2 and ignore Cat1 to Cat3, so two blasts never collide with each
            // other.
            this.body.CollidesWith = Category.All & ~(Category.Cat1 | Category.Cat2 | Category.Cat3);
        }

        /// <summary>
        /// Grows the circle by a third; the old body always leaves the world, and false means the
        /// blast is over, once the radius tops maxRadius pixels after about 11 steps.
        /// </summary>
        internal bool UpdateIfAlive(World physicsWorld)
        {
            _radius *= 1.33f;
            Fixture.Dispose();
            physicsWorld.RemoveBody(body);
            // Checked after removal, so the final step leaves no body behind.
            if (_radius * SCALE > maxRadius)
                return false;
            // Uses the stored spawn position, not the body's, so the blast stays centred where it
            // began.
            CreateBody(physicsWorld, position, _radius);
            return true;
        }

        public bool OnCollision(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            // Returning true keeps the contact enabled.
            onColli(this, fixtureB);
            return true;
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            // Example: a 100-pixel radius gives scale 1.33 × 100 / 200 ≈ 0.67, centred on the body
            // by the half-size origin.
            spriteBatch.Draw(Texture, Fixture.Body.Position * SCALE - offset, null, Color.White, 0, new Vector2(Texture.Width, Texture.Height) / 2, 1.33f * (_radius * SCALE / maxRadius), SpriteEffects.None, 0.0001f);
        }

    }
}
