/*
 * Moves a rectangular row or column of tiles as one kinematic Farseer body whose velocity the
 * physics step applies, so Update has nothing to do. Every contact is passed on to the handler
 * given at construction. SaveState and ResetToSaved keep the started flag and the current
 * velocity, and ResetToStart puts the platform back, still, at its first position.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;

namespace BallSpill
{
    /// <summary>
    /// A kinematic platform that starts moving once on Start and stops on ReverseOrStop.
    /// </summary>
    public class ElevatorPlatform : PlatformObject
    {
        /// <summary>
        /// Cleared only by ResetToStart or a restore, so after ReverseOrStop zeroes the velocity,
        /// Start cannot move the platform again.
        /// </summary>
        bool startet = false;
        public ElevatorEventHandler onColli;
        public Vector2 velocity = new Vector2(1, 1);
        List<Vector2> drawPositions = new List<Vector2>();
        Vector2 direction = Vector2.Zero;
        Vector2 orgDirection = Vector2.Zero;
        

        public ElevatorPlatform(World physicsWorld, Vector2 pos, float wTiles, float hTiles,
            Vector2 direction, ElevatorEventHandler eventHandler, Texture2D texture)
        {
            this.direction = direction;
            this.orgDirection = direction;
            // The longer side in pixels: a 3 by 1 platform gets 3 × TILE_SIZE.
            totalLength = (hTiles < wTiles ? wTiles : hTiles) * GameSettings.TILE_SIZE;
            Texture = texture;
            objectSize = new Vector2(GameSettings.TILE_SIZE * wTiles, GameSettings.TILE_SIZE * hTiles);

            body = new Body(physicsWorld);
            Fixture = FixtureFactory.AttachRectangle(objectSize.X / SCALE, objectSize.Y / SCALE, 0.1f, Vector2.Zero, body);
            Fixture.Body.BodyType = BodyType.Kinematic;
            Fixture.Body.IgnoreGravity = true;
            // hTiles is a float, so this stays fractional. A platform 4 tiles high gives -1 and is
            // lifted one tile, while a platform one tile high is moved down half a tile instead.
            float start = 1 - hTiles / 2;
            // X moves left by 16 pixels for each tile of width.
            Fixture.Body.Position = (pos + new Vector2(-wTiles * 16, (hTiles > 1? start: .5f) * GameSettings.TILE_SIZE)) / SCALE;
            // Kept in physics units, unlike BreakableTile's pixel startPos, and assigned back
            // unchanged in ResetToStart.
            startPos = Fixture.Body.Position;
            Fixture.Body.Friction = 0.8f;
            Fixture.Restitution = 0;
            Fixture.OnCollision = OnCollision;
            onColli += eventHandler;

            body.CollisionCategories = Category.Cat21;
            body.CollidesWith = Category.All ^ Category.Cat1 ^ Category.Cat2 ^ Category.Cat4 ^ Category.Cat5 ^ Category.Cat14;

            // One offset per tile along the longer side, each the tile's top-left corner relative
            // to the body centre in pixels. With hTiles 3 the Y offsets are -1.5, -0.5 and 0.5
            // tiles.
            for (int i = 0; i < (hTiles < wTiles ? wTiles : hTiles); i++)
            {
                if (hTiles > 1)
                {
                    drawPositions.Add(new Vector2(-objectSize.X / 2, (i - hTiles / 2) * GameSettings.TILE_SIZE));
                }
                else
                {
                    drawPositions.Add(new Vector2((i - wTiles / 2) * GameSettings.TILE_SIZE, -objectSize.Y / 2));
                }
            }
        }

        public override void ReverseOrStop()
        {
            Fixture.Body.LinearVelocity = Vector2.Zero;
        }

        public void Start()
        {
            if (!startet)
            {
                startet = true;
                // Component-wise product, so velocity scales each axis of direction separately.
                Fixture.Body.LinearVelocity = direction * velocity;
            }
        }

        public override void ResetToSaved()
        {
            startet = sC.startet;
            Fixture.Body.Position = sC.pos;
            direction = sC.direction;
            startet = (bool)sC.l_saved[0];
            Fixture.Body.ResetDynamics();
            // A platform saved while moving moves on, since Start runs only once.
            Fixture.Body.LinearVelocity = (Vector2)sC.l_saved[1];
        }

        public override void SaveState()
        {
            sC.l_saved = new List<object> { startet, Fixture.Body.LinearVelocity };
            sC.startet = startet;
            sC.pos = Fixture.Body.Position;
            sC.direction = direction;
        }

        public override void ResetToStart()
        {
            startet = false;
            Fixture.Body.Position = startPos;
            // ResetDynamics also zeroes the velocity, so the platform stays still until Start runs
            // again.
            Fixture.Body.ResetDynamics();
            direction = this.orgDirection;
        }

        public override bool Update(double gameTime)
        {
            return false;
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            foreach (Vector2 p in drawPositions)
            {
                // The body position is turned back into pixels, then the tile's offset is added
                // and the camera offset subtracted. No culling is done.
                spriteBatch.Draw(Texture, p + Fixture.Body.Position * SCALE - offset, null, Color.White,
                    0, Vector2.Zero, 1, SpriteEffects.None, 0.0005f);
            }
        }
        #region Farseer
        public bool OnCollision(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            // Returning true keeps the contact, so the platform both collides and reports each
            // touch.
            onColli.Invoke(this, fixtureB);
            return true;
        }
        #endregion
    }
}
