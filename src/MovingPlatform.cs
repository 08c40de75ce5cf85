/*
 * Implements a tile-built platform whose kinematic body carries a constant velocity equal to
 * direction times velocity, component by component. Only the current direction is saved. Both
 * resets clear the dynamics and then rebuild the velocity from the direction, so the speed never
 * drifts. Draw repeats the tile texture at offsets, relative to the body, that are computed once
 * in the constructor.
 */
using System.Collections.Generic;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics.Joints;

namespace BallSpill
{
    /// <summary>
    /// Kinematic block that moves at a constant velocity along its direction. ReverseOrStop flips
    /// that velocity.
    /// </summary>
    class MovingPlatform : PlatformObject
    {


        Fixture spikeSFix;
        Body spikesSBody;

        /// <summary>
        /// Multiplied with direction component by component. For example, direction (1, 0) gives a
        /// velocity of (1.25, 0), and (0, -1) gives (0, -1.25).
        /// </summary>
        public Vector2 velocity = new Vector2(1.25f, 1.25f);
        List<Vector2> drawPositions = new List<Vector2>();
        Vector2 direction = Vector2.Zero;
        Vector2 orgDirection = Vector2.Zero;

        public MovingPlatform(World physicsWorld, Vector2 pos, float wTiles, float hTiles, Vector2 direction, Microsoft.Xna.Framework.Graphics.Texture2D texture)
        {
            totalLength = (hTiles < wTiles ? wTiles : hTiles) * GameSettings.TILE_SIZE;
            this.direction = direction;
            this.orgDirection = direction;
            Texture = texture;
            objectSize = new Vector2(GameSettings.TILE_SIZE * wTiles, GameSettings.TILE_SIZE * hTiles);
            body = new Body(physicsWorld);
            Fixture = FarseerPhysics.Factories.FixtureFactory.AttachRectangle(objectSize.X / SCALE, objectSize.Y / SCALE, 0.1f, Vector2.Zero, body);
            Fixture.Body.BodyType = BodyType.Kinematic;
            Fixture.Body.IgnoreGravity = true;
            Fixture.Body.LinearVelocity = direction * velocity;

            float start = 1.0f - hTiles / 2.0f;
            // Platforms taller than one tile move up by (hTiles/2 - 1) tiles. For example, hTiles
            // = 3 gives start = -0.5. Single-row platforms use +0.5 tile.
            Fixture.Body.Position = (pos + new Vector2(-wTiles * 16, (hTiles > 1 ? start : 0.5f) * GameSettings.TILE_SIZE)) / SCALE;


            startPos = Fixture.Body.Position;
            Fixture.Body.Friction = 0.8f;
            Fixture.Restitution = 0.0f;
            // Plain assignment, so this replaces any handler already on the fixture. Returning
            // true keeps normal contact response.
            Fixture.OnCollision = OnCollision;
            body.CollisionCategories = Category.Cat9;
            body.CollidesWith = Category.All & ~(Category.Cat2 | Category.Cat4);

            // One top-left offset per tile along the longer side, relative to the body centre. For
            // example, a horizontal wTiles = 3 gives x at -1.5, -0.5 and 0.5 tiles, with y at
            // minus half the height.
            for (int i = 0; i < (hTiles < wTiles ? wTiles : hTiles); i++)
            {
                if (hTiles > 1)
                {
                    drawPositions.Add(new Vector2(-objectSize.X / 2, (i - (hTiles / 2)) * GameSettings.TILE_SIZE));
                }
                else
                {
                    drawPositions.Add(new Vector2((i - (wTiles / 2)) * GameSettings.TILE_SIZE, -objectSize.Y / 2));
                }
            }
        }



        public override void ReverseOrStop()
        {
            // Flipping direction as well as velocity makes SaveState record the current heading.
            Fixture.Body.LinearVelocity *= -1;
            direction *= -1;
        }

        public override void ResetToStart()
        {
            Fixture.Body.Position = startPos;
            Fixture.Body.ResetDynamics();
            direction = orgDirection;
            Fixture.Body.LinearVelocity = direction * velocity;
        }

        public override void ResetToSaved()
        {

            Fixture.Body.Position = sC.pos;
            direction = sC.direction;
            Fixture.Body.ResetDynamics();
            // The velocity is not stored in sC, so it is rebuilt from the restored direction.
            Fixture.Body.LinearVelocity = direction * velocity;
        }

        public override void SaveState()
        {
            sC.pos = Fixture.Body.Position;
            sC.direction = direction;
        }

        public override bool Update(double time)
        {
            return false;
        }


        public bool OnCollision(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {

            return true;
        }


        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch, Vector2 offset)
        {
            foreach (Vector2 drawTile in drawPositions)
            {
                spriteBatch.Draw(Texture, drawTile + Fixture.Body.Position * SCALE - offset, null, Color.White, 0, Vector2.Zero, 1f, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0.0004f);
            }
        }
    }
}
