/*
 * Places a collectible as a small kinematic sensor that reports each touch to a handler, and can
 * optionally animate it. A touch is passed to onPickupColli along with the other fixture, and the
 * handler decides what happens. SaveState and ResetToSaved keep only the hidden flag. ResetToStart
 * also refreshes whether a pie is shown as covered. Animated pickups play their frames forward,
 * then backward, and repeat.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;

namespace BallSpill
{
    public class PickupObject : SensorObject, I_AnimatedObject
    {
        public PickupEventHandler onPickupColli;

        public ushort pickUpID; //a unieke id
        /// <summary>
        /// Values below 999 make ResetToStart look up this pie in the level's taken-pie list.
        /// </summary>
        public ushort pieID; // the id of a eatable pie, 999 for no pie
        public ushort levelID;
        private Vector2 drawPos = Vector2.Zero;

        /// <summary>
        /// 1 plays frames forward and -1 plays them backward; UpdateAni flips it at each wrap.
        /// </summary>
        private int frameDir = 1;
        public bool animated;
        public Microsoft.Xna.Framework.Rectangle sourceRec;

        public PickupObject(World physicsWorld, Vector2 pos, ushort pickUpID, PickupEventHandler eventHandler, int gLayerID, Texture2D texture, bool animated, ushort pieID = 999, ushort levelID = 0, bool covered = false)
        {
            this.animated = animated;
            this.levelID = levelID;
            this.covered = covered;
            this.pieID = pieID; // the id of a eatable pie, 999 for no pie
            this.pickUpID = pickUpID; //a unieke id
            this.rotation = 0.0f;
            if (texture != null)
                this.rotOrigin = new Vector2(texture.Width / 2, texture.Height / 2);

            this.position = pos;
            this.Texture = texture;
            this.objectSize = new Vector2(32, 32);
            this.body = new Body(physicsWorld);

            // A circle of 7/64 in physics units, at density 1.
            this.Fixture = FixtureFactory.AttachCircle(7.0f / 64.0f, 1.0f, body);
            this.Fixture.Body.BodyType = BodyType.Kinematic;

            this.Fixture.Body.IgnoreGravity = true;
            this.Fixture.Body.IsSensor = true;
            // The stored position is the tile's top-left in pixels; adding 16 centres the body in
            // a 32-pixel tile before converting to physics units.
            this.Fixture.Body.Position = ((pos + new Vector2(16, 16)) / SCALE);
            this.onPickupColli += eventHandler;

            this.Fixture.Body.CollisionCategories = Category.Cat22;
            // Only fixtures in category 3 trigger the pickup.
            this.Fixture.Body.CollidesWith = Category.Cat3;
            this.Fixture.Body.OnCollision += OnCollision;

            if (animated)
                this.InitAniObject();
        }

        public override bool Update(double time, Vector2 playerPos)
        {
            if (animated)
                UpdateAni(time);
            return base.Update(time, playerPos);
        }

        public override void SaveState()
        {
            sC.l_saved = new List<object>();
            sC.l_saved.Add(this.hidden);
        }

        public bool OnCollision(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            // Passes the touching fixture on, and the handler decides what the pickup does;
            // returning true keeps the contact.
            this.onPickupColli(this, fixtureB);
            return true;
        }

        public override void ResetToSaved()
        {
            this.hidden = (bool)this.sC.l_saved[0];
        }

        public override void ResetToStart()
        {
            this.hidden = false;
            if (this.pieID < 999)
                this.covered = UserData.GetTakenPies(this.levelID)[this.pieID];
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            if (!hidden)
            {
                // Static pickups draw through the base class; only animated ones use the frame
                // rectangle below.
                if (!animated)
                {
                    base.Draw(spriteBatch, offset);
                    return;
                }
                this.drawPos.X = (this.Fixture.Body.Position.X * SCALE) - offset.X;
                this.drawPos.Y = (this.Fixture.Body.Position.Y * SCALE) - offset.Y;

                if (this.drawPos.X > -this.objectSize.X * 2 && this.drawPos.Y > -this.objectSize.Y * 2 &&
                    this.drawPos.X < GameSettings.SCREEN_WIDTH + this.objectSize.X && this.drawPos.Y < GameSettings.SCREEN_HEIGHT + this.objectSize.Y)
                {
                    // Centred on the body using half the frame size, and drawn at a fixed depth.
                    spriteBatch.Draw(texture : this.Texture,
                 position : this.drawPos,
                 sourceRectangle: this.SourceRec,
                 color: Color.White,
                 rotation: 0.0f,
                 origin : new Vector2(this.frameSize.X, this.frameSize.Y) / 2,
                 scale: 1.0f,
                 effects: SpriteEffects.None,
                 layerDepth : 0.0009f);
                }
            }
        }

        // animation control region

        #region animation control
        public int[] aniStages { get; set; }
        public int currentStage { get; set; }
        public double aniTimer { get; set; }
        public bool inAni { get; set; }
        public Microsoft.Xna.Framework.Point frameSize { get; set; }
        public Microsoft.Xna.Framework.Rectangle SourceRec
        {
            get
            {
                // Going backward reverses the index. With five frames, stage 0 shows frame 4 and
                // stage 4 shows frame 0, so the loop runs 0 to 4 and then 4 to 0.
                sourceRec.X = frameDir == 1 ? this.currentStage * frameSize.X : (aniStages.Length - 1 - this.currentStage) * frameSize.X;
                if (sourceRec.Width > 0)
                    return sourceRec;
                return new Microsoft.Xna.Framework.Rectangle(0, 0, 32, 32);
            }
            set
            {
                sourceRec = value;
            }
        }

        public void InitAniObject()
        {
            this.frameSize = new Microsoft.Xna.Framework.Point(32, 32);

            this.sourceRec = new Microsoft.Xna.Framework.Rectangle(0, 0, frameSize.X, frameSize.Y);
            this.aniStages = new int[] { 130, 130, 130, 130, 130};
            this.currentStage = 0;
            this.aniTimer = 0.0;
        }

        public void UpdateAni(double time)
        {
            aniTimer += time;
            if (aniStages[currentStage] <= aniTimer)
            {
                aniTimer = 0.0;
                currentStage += 1;
                if (currentStage == aniStages.Length)
                {
                    currentStage = 0;
                    frameDir *= -1;
                    // The end frame repeats when the direction turns, so this starts that repeated
                    // frame at 65, half of 130. The turn frame then shows for 130 plus 65 in total
                    // instead of twice 130.
                    aniTimer = aniStages[0] / 2;
                }
            }
        }
        #endregion
    }
}
