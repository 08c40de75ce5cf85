#region File Description
//-----------------------------------------------------------------------------
// FallingTile.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;
#endregion

namespace BallSpill
{
    /// <summary>
    /// A static tile that starts a collapse timer on the first Cat3 contact, turns dynamic after
    /// 200 ms and reports itself finished after 2000 ms.
    /// </summary>
    public class FallingTile : PlatformObject
    {
        #region Fields
        public Vector2 startPos = Vector2.Zero;
        /// <summary>
        /// -1 means idle and Update leaves it alone; from 0 upward it counts the milliseconds since
        /// the collapse was triggered.
        /// </summary>
        public double timer = -1.0;
        #endregion

        private Rectangle sourceRect;
        private Point p = Point.Zero;
        private float layerDepth = 0;
        private Vector2 drawPos = Vector2.Zero;

        #region Initialization
        public FallingTile(World physicsWorld, Vector2 pos, Texture2D Texture)
        {
            this.Texture = Texture;
            objectSize = new Vector2(32.0f, 32.0f); // Hard-coded temp.
            body = new Body(physicsWorld);
            // At 128 pixels per physics unit, 0.25 units make the 32 pixel tile given in
            // objectSize.
            Fixture = FixtureFactory.AttachRectangle(0.25f, 0.25f, 0.1f, Vector2.Zero, body);
            Fixture.Body.BodyType = BodyType.Static;
            // Pixel position to physics units, shifted by 16 to the tile centre; e.g. pos (64, 32)
            // gives (80, 48) / 128 = (0.625, 0.375).
            Fixture.Body.Position = (pos + new Vector2(16.0f, 16.0f)) / SCALE;
            Fixture.Friction = 0.9f;
            Fixture.Restitution = 0f;
            Fixture.Body.OnCollision += new OnCollisionEventHandler(OnCollision);
            body.CollisionCategories = Category.Cat14;
            // Cat14 is excluded as well, so falling tiles never collide with one another.
            body.CollidesWith = Category.All & ~Category.Cat1 & ~Category.Cat2 & ~Category.Cat4 & ~Category.Cat9
                & ~Category.Cat14 & ~Category.Cat15 & ~Category.Cat16;
            // Stored in physics units; ResetToSaved compares it with the saved position.
            startPos = Fixture.Body.Position;

            // Seeding from the position makes a tile pick the same of the three 32 pixel variants
            // (x = 0, 32 or 64) every time it is built.
            sourceRect = new Rectangle(
                new Random((int)(pos.X + pos.Y)).Next(0, 3) * 32, 0, 32, 32);
            // E.g. FixtureId 4 gives 0.01 + 0.25 = 0.26; tiles with later ids get depths closer to
            // 0.01.
            layerDepth = 0.01f + 1f / Fixture.FixtureId;
        }
        #endregion

        #region Methods
        /* Advances the collapse timer; returns true once the tile has fallen long enough */
        public override bool Update(double time)
        {
            /* Start collapsing itself after player steps on it */
            if(timer >= 0)
                timer += time;
            else
                return false;

            /*  There is a small (200ms) time in between when the fallingTile is activated
                and when it falls - this is purely a visual thing */
            if(timer > 200 && Fixture.Body.BodyType == BodyType.Static)
                Fixture.Body.BodyType = BodyType.Dynamic;

            // The caller decides what to do with a tile once this returns true.
            if(Fixture != null &&  timer > 2000)
            {
                return true;
            }
            return false;
        }

        /*  if the falling tile has left the view, it will park itself out of the way
            and become static again. */
        public override void TestInView(Rectangle viewRect)
        {
            // Idle tiles and tiles triggered less than 200 ms ago are still static and are not
            // tested.
            if (timer <= 0 && Fixture.Body.BodyType != BodyType.Dynamic)
                return;

            // The body position is converted back to pixels to compare it with viewRect.
            p.X = (int)(Fixture.Body.Position * SCALE).X;
            p.Y = (int)(Fixture.Body.Position * SCALE).Y;

            if (!viewRect.Contains(p))
            {
                // Parks the tile far away, at (12800, -19200) pixels. Making it static keeps it
                // there, and timer -1 stops Update from counting.
                Fixture.Body.Position = new Vector2(100.0f, -150.0f);
                Fixture.Body.BodyType = BodyType.Static;
                timer = -1.0f;
            }
        }

        /*  Is called on collision and decides what sound to play and when to activate
            the time which makes the tile collapse */
        public bool OnCollision(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            // The exact comparison works because timer is only ever set to -1. This limits the
            // sound and the timer start to the first contact.
            if (fixtureB.CollisionCategories == Category.Cat3 && timer == -1)
            {
                AudioManager.PlaySound ("Falling Platform");
                timer = 0;
            }

            // Returning false cancels the contact, so Cat13 fixtures pass through the tile.
            if (fixtureB.CollisionCategories == Category.Cat13)
                return false;

            return true;
        }

        /*  Saves the object to the same state it was when you entered a check-point,
            but only if they are the same object. */
        public override void ResetToSaved()
        {
            // The falling tile might not be the same as the saved one. Currently it only
            // resets to the same object.
            if (startPos == sC.pos)
            {
                // This only runs when the saved position equals startPos, which means the tile was
                // still in place when it was saved.
                timer = sC.timer;
                Fixture.Body.Position = sC.pos;
                Fixture.Body.Rotation = sC.rot;
                Fixture.Body.BodyType = sC.BodyType;
                // Clears leftover velocity so the restored body does not keep moving.
                Fixture.Body.ResetDynamics();
            }
        }

        /* Saves the important data of the falling tile */
        public override void SaveState()
        {
            sC.timer = timer;
            sC.pos = Fixture.Body.Position;
            sC.BodyType = Fixture.Body.BodyType;
            sC.rot = Fixture.Body.Rotation;
        }

        public override void ResetToStart()
        {
            base.ResetToStart();
            timer = -1.0;
            // Static has to come before the position is moved, so the body does not keep falling
            // from its start.
            Fixture.Body.BodyType = BodyType.Static;
            Fixture.Body.Position = startPos;
            // A collapsing tile rotates, so the rotation has to be cleared as well.
            Fixture.Body.Rotation = 0;
            p = Point.Zero;
        }

        /*  Draw the falling tile if its in range. Rotate it on collapse. */
        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            // Physics units to screen pixels, relative to the camera offset.
            drawPos.X = Fixture.Body.Position.X * SCALE - offset.X;
            drawPos.Y = Fixture.Body.Position.Y * SCALE - offset.Y;

            // Culls against a 1280x720 screen. The sprite is drawn around its centre, so the
            // margins leave room for it to be partly visible.
            if (drawPos.X > -objectSize.X * 2 && drawPos.Y > -objectSize.Y * 2 &&
                drawPos.X < GameSettings.SCREEN_WIDTH + objectSize.X && drawPos.Y < GameSettings.SCREEN_HEIGHT + objectSize.Y)
            {
                /* Rotate it */
                spriteBatch.Draw(Texture, drawPos, sourceRect, Color.White, Fixture.Body.Rotation, new Vector2(16, 16), 1.0f, SpriteEffects.None, layerDepth);
            }
        }
        #endregion
    }
}
