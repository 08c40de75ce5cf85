/*
 * Runs an enemy square that rolls along a surface under its own gravity vector and leaps at the
 * ball when the ball enters a box-shaped range around it. CreateNewBody builds the square and,
 * unless noSensor is set, a second sensor body. Update moves that sensor onto the square each
 * call, and FindEyePos turns it toward the gravity side. A sensor contact sets possibleToJump,
 * which Update reads and then clears. Attack marks the square airborne and pushes it, and any
 * contact of the square lands it, restarts the attack timer and starts the animation that
 * UpdateAni steps. ApplyG supplies gravity and records the velocities that Reverse reads back.
 */
using System;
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
    class AttackSquare : EnemyObject
    {
        /// <summary>
        /// Signed scale of the jump push along the gravity direction; negative, so Attack pushes
        /// the square against gravity.
        /// </summary>
        private const float jump = -0.3F;

        /// <summary>
        /// Spin given to the body whenever it is not attacking; Reverse negates it so later
        /// restarts spin the other way.
        /// </summary>
        private float angularVelocity = 2f;
        private float size = 24;
        private const double brakeDur = 1000;
        private Vector2 impulse = Vector2.Zero;

        public Microsoft.Xna.Framework.Rectangle sourceRec;
        private bool inAir = false, goingLeft = false;

        private Vector2 drawPos = Vector2.Zero;
        private Vector2 rangeV = Vector2.Zero;

        /// <summary>
        /// Time that must pass after landing before another Attack is allowed, compared with timer,
        /// which OnCollision resets on landing.
        /// </summary>
        private double attackPause = 100;

        /// <summary>
        /// -1 marks that the eye orientation has not been worked out yet; the first Update calls
        /// FindEyePos, which replaces it with a real angle.
        /// </summary>
        private float eyeRotation = -1f;
        private Vector2 eyeOffset = Vector2.Zero;

        /// <summary>
        /// Set by the sensor's collision callback and cleared at the end of every Update, so it
        /// only holds for the Update right after a step in which the sensor touched something.
        /// </summary>
        private bool possibleToJump = false;
        private Fixture jumpSensorFix;
        private Body jumpSensorBody;

        private bool noSensor = false;

        public AttackSquare(World physicsWorld, Vector2 _position, EnemyEventHandler eventHandler, Texture2D texture, Texture2D eyesTexture, Texture2D dieAni, bool noSensor = false)
        {
            this.dieAni = dieAni;
            this.hitSound = "Squarehit";
            this.range = 25.0f / 16.0f;
            this.startHp = 10;
            this.hP = startHp;
            this.objectSize = new Vector2(24, 24);
            this.Texture = texture;
            this.eyesTexture = eyesTexture;
            this.physicsWorldRef = physicsWorld;
            this.damage = 8;
            this.onColli += eventHandler;
            this.startPos = _position;
            this.noSensor = noSensor;
            CreateNewBody(physicsWorldRef, _position);
            // Depth shrinks as the fixture id grows, so each square gets its own depth just above
            // 0.01 and later-created squares get smaller values.
            this.layerDepth = 0.01f + 1.0f / this.Fixture.FixtureId;
            InitAniObject();
        }

        public void CreateNewBody(World physicsWorld, Vector2 _position)
        {
            // Callers pass pixel positions, and the physics world works in pixels divided by
            // SCALE.
            _position /= SCALE;
            body = new Body(physicsWorld);

            body.Position = _position;
            Fixture = FixtureFactory.AttachRectangle(size / SCALE, size / SCALE, 0.0f, Vector2.Zero, body);

            Fixture.Body.BodyType = BodyType.Dynamic;
            this.body.CollisionCategories = Category.Cat10; //Enemies
            Fixture.Restitution = 0.0f;
            Fixture.Friction = 1.0f;
            Fixture.Body.Mass = 0.1f;

            // Gravity is not taken from the world; ApplyG adds a force along this object's own
            // objectGravity instead.
            Fixture.Body.IgnoreGravity = true;

            Fixture.Body.IgnoreCCD = true;

            Fixture.OnCollision = OnCollision;
            body.CollidesWith = Category.Cat1 | Category.Cat2 | Category.Cat3 | Category.Cat9 | Category.Cat12 | Category.Cat13 | Category.Cat14 | Category.Cat23;
            Fixture.Body.OnSeparation += OnSeparation;
            this.startMass = Fixture.Body.Mass;
            this.body.AngularVelocity = this.angularVelocity;

            // Without the sensor, possibleToJump is never set, so Update never calls Attack.
            if (noSensor)
                return;

            this.jumpSensorBody = new Body(physicsWorld);
            // A 10 by 20 pixel box placed 16 pixels along the body's local +Y, which is the side
            // facing gravity once FindEyePos sets its rotation.
            this.jumpSensorFix = FixtureFactory.AttachRectangle(10.0f / SCALE, 20.0f / SCALE, 1.0f, new Vector2(0, 16) / SCALE, jumpSensorBody);
            this.jumpSensorFix.Body.Position = this.Fixture.Body.Position;
            this.jumpSensorFix.IsSensor = true;
            this.jumpSensorFix.Body.BodyType = BodyType.Dynamic;
            this.jumpSensorFix.OnCollision = OnCollisionJumpSensor;
            this.jumpSensorFix.Body.IgnoreCCD = true;
            // The sensor must not spin with the rolling square; only FindEyePos sets its rotation.
            jumpSensorBody.FixedRotation = true;

            jumpSensorBody.IgnoreGravity = true;
            this.jumpSensorFix.Body.CollisionCategories = Category.Cat13;
            this.jumpSensorFix.Body.CollidesWith = Category.Cat1 | Category.Cat3 | Category.Cat9 | Category.Cat23;
        }

        /// <summary>
        /// Builds the half-extents of the attack box in physics units, four tiles across the
        /// gravity axis and eight along it. For example, with gravity (0, 10) rangeV is (4, 8)
        /// tiles, and with gravity (10, 0) it is (8, 4).
        /// </summary>
        public void CalcRange()
        {
            float l = 8.0f;
            float w = 4.0f;

            this.rangeV = (Math.Abs(objectGravity.Y) > 0 ? new Vector2(w, l): new Vector2( l, w)) * GameSettings.TILE_SIZE / SCALE;
        }

        public override void ResetToStart()
        {
            base.ResetToStart();
           
            this.hP = this.startHp;
            this.Fixture.Body.ResetDynamics();
            // Drops any velocity first, then moves back to the spawn point, converted from pixels.
            this.Fixture.Body.Position = this.startPos / SCALE;
            this.isRemoved = false;
        }

        public override void ResetToSaved()
        {
            base.ResetToSaved();
        }

        public override void SaveState()
        {
            base.SaveState();
        }

        public override void Update(Vector2 ballPos, double time)
        {
            if (isRemoved) return;

            if(!noSensor)
                jumpSensorFix.Body.Position = this.Fixture.Body.Position;
            timer += time;

            // The eye angle depends on objectGravity, so it is computed lazily on the first Update
            // rather than in the constructor.
            if (eyeRotation == -1.0f)
                FindEyePos();

            // Attacks only when grounded, in range, past the pause since landing and with the
            // sensor touching this step. The target is the ball's offset from the body, in physics
            // units.
            if (!inAir && isInRange(ballPos))
            {
                if (attackPause < timer && possibleToJump)
                    Attack(ballPos - this.Fixture.Body.Position);
                this.inRange = true;
            }
            else
            {
                // Restores the rolling spin only when it has dropped to exactly zero, which the
                // ranged branch above never does.
                if(Math.Abs(this.body.AngularVelocity) == 0)   
                    this.body.AngularVelocity = angularVelocity;
                this.inRange = false;
            }
            // Clearing here makes a sensor contact count for one Update only; the next physics
            // step must set the flag again.
            possibleToJump = false;
        }

        /// <summary>
        /// Chooses the eye angle from the gravity direction. Gravity +X gives -π/2, -X gives π/2
        /// and -Y gives π, and any other vector, including plain +Y, keeps 0. Rotating the sensor
        /// by the same angle moves its local (0, 16) offset onto the gravity side; for example,
        /// -π/2 turns it into (16, 0).
        /// </summary>
        private void FindEyePos()
        {
            eyeRotation = 0.0f;
            float offset = 0.0f;
            float eyesOffset = 0.0f;
            eyeOffset.Y = eyesOffset;
            eyeOffset.X = offset;

            if (objectGravity.X > 0 && objectGravity.Y == 0)
            {
                eyeRotation = -(float)Math.PI / 2.0f;
                eyeOffset.X = eyesOffset;
                eyeOffset.Y = -offset;
            }
            else if (objectGravity.X < 0 && objectGravity.Y == 0)
            {
                eyeRotation = (float)Math.PI / 2.0f;
                eyeOffset.X = -eyesOffset;
                eyeOffset.Y = -offset;
            }
            else if (objectGravity.X == 0 && objectGravity.Y < 0)
            {
                eyeRotation = (float)Math.PI;
                eyeOffset.Y = -eyesOffset;
                eyeOffset.X = -offset;
            }

            if(!noSensor)
                jumpSensorBody.Rotation = eyeRotation;
        }
        
        private bool isInRange(Vector2 ballPos)
        {
            // rangeV is zero until the first call, so it is computed lazily once objectGravity is
            // known.
            if (rangeV == Vector2.Zero)
                CalcRange();
            float differenceX = Math.Abs(ballPos.X - this.Fixture.Body.Position.X);
            float differenceY = Math.Abs(ballPos.Y - this.Fixture.Body.Position.Y);
            // Both differences must be strictly inside the half-extents; a ball exactly on the
            // edge counts as out of range.
            if (differenceX < rangeV.X && differenceY < rangeV.Y) return true;
            return false;
        }

        //method used for the collion with the ball
        public bool OnCollision(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            // Any contact ends a jump. Setting aniTimer to the first stage length makes the next
            // UpdateAni step straight to frame 1, and resetting timer starts the pause before the
            // next Attack.
            if (inAir)
            {
                aniTimer = aniStages[0];
                inAir = false;
                timer = 0.0f;
            }

            return true;
		}

        public bool OnCollisionJumpSensor(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            this.possibleToJump = true;
            // Returning false tells the physics engine to skip the contact, so the sensor only
            // reports the touch.
            return false;
        }

        public override void Remove()
        {
            base.Remove();
            this.Fixture.Body.ResetDynamics();
            // Saves where to play the death animation, in pixels, before the body is moved off to
            // (-200, -200) pixels.
            this.dieAniPos = this.Fixture.Body.WorldCenter * SCALE;
            this.Fixture.Body.Position = new Vector2(-200,-200) / SCALE;
            this.isRemoved = true;
        }

        public override void Die()
        {
            base.Die();
            AudioManager.PlaySound("SquareDeath");
        }

        // void that is invoked at certain points to cause the box to do a attack jump
        private void Attack(Vector2 target)
        {
            AudioManager.PlaySound("SquareJump");
            inAir = true;
            // Points the push at the target at a fixed size of 1/7, halving the component along a
            // positive gravity axis. For example, with gravity (0, 10) and target (3, -4), the
            // length is 5, so the push is (3, -2) / 35 = (0.086, -0.057).
            impulse = new Vector2(target.X / (this.objectGravity.X > 0 ? 2.0f : 1.0f), target.Y / (this.objectGravity.Y > 0 ? 2.0f : 1.0f)) / (target.Length() * 7);

            // Adds a push of 0.3 against gravity; in the example the impulse becomes (0.086,
            // -0.357). Both this and the line above assume a nonzero target and nonzero gravity.
            impulse += jump * this.objectGravity / Math.Abs(this.objectGravity.Length());

            // Only the component along the gravity axis is applied, so the example pushes (0,
            // -0.357).
            if (this.objectGravity.X != 0)
            {
                this.body.ApplyLinearImpulse(new Vector2(impulse.X, 0));
            }
            else
                this.body.ApplyLinearImpulse(new Vector2(0,impulse.Y));
        }

        // method used to simulate gravity, by using the graphical value Gravity
        public override void ApplyG()
        {
            // Keeps at most four recorded velocities, newest at index 0, so index 3 is the
            // velocity from four calls ago.
            if (prevVelList.Count >= 4)
                prevVelList.RemoveAt(3);
            prevVelList.Insert(0, this.Fixture.Body.LinearVelocity);
            // The force is objectGravity scaled down by 16.
            this.Fixture.Body.ApplyForce(this.objectGravity / 16.0f);
        }

        // invertes the bodys direction and rotation, as well as the objects graphical value
        public override void Reverse()
        {
            // No turning around while the ball is in range.
            if (inRange) return;
            this.goingLeft = !this.goingLeft;
            this.angularVelocity *= -1;
            if (this.prevVelList.Count > 3)
                this.Fixture.Body.LinearVelocity = -this.prevVelList[3];
            this.Fixture.Body.AngularVelocity *= -1;
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            if (isRemoved && dieAniDone) return;
            this.drawPos.X = (this.Fixture.Body.Position.X * SCALE) - offset.X;
            this.drawPos.Y = (this.Fixture.Body.Position.Y * SCALE) - offset.Y;

            // Draws when the square is near the screen, with a margin of twice its size on the
            // left and top and one size on the right and bottom, or whenever the death animation
            // is still running.
            if ((this.drawPos.X > -this.objectSize.X * 2 && this.drawPos.Y > -this.objectSize.Y * 2 &&
                this.drawPos.X < GameSettings.SCREEN_WIDTH + this.objectSize.X && this.drawPos.Y < GameSettings.SCREEN_HEIGHT + this.objectSize.Y) || (!dieAniDone && this.hP <= 0))
            {
                if (hP > 0)
                {
                    // Body rotation plus eyeRotation keeps the sprite's base toward the gravity
                    // side as it rolls.
                    spriteBatch.Draw(texture: this.Texture,
                        position: drawPos,
                        sourceRectangle: this.SourceRec,
                        color: Color.White,
                        rotation: this.Fixture.Body.Rotation + eyeRotation,
                        origin: new Vector2(size / 2, size / 2),
                        scale: 1.0f,
                        effects: SpriteEffects.None,
                        layerDepth: layerDepth);

                    // The eyes use only eyeRotation, so they stay upright relative to gravity
                    // while the body spins, and they flip horizontally to face the direction of
                    // travel.
                    spriteBatch.Draw(texture: this.eyesTexture,
                    position: drawPos + eyeOffset,
                    sourceRectangle: this.SourceRec,
                    color: Color.White,
                    rotation: eyeRotation,
                    origin: new Vector2(size / 2, size / 2),
                    scale: 1.0f,
                    effects: goingLeft ? SpriteEffects.None : SpriteEffects.FlipHorizontally,
                    layerDepth: layerDepth * 1.00001f);
                }
                else if (dieAni != null)
                {
                    spriteBatch.Draw(texture: this.dieAni,
                    position: dieAniPos - offset,
                    sourceRectangle: this.DieAniRect,
                    color: Color.White,
                    rotation: 0,
                    origin: new Vector2(24 / 2, 24 / 2),
                    scale: 1.0f,
                    effects: SpriteEffects.None,
                    layerDepth: layerDepth * 1.00002f);
                }
            }
        }

        // animation control region

        #region animation control
        public override int[] aniStages { get; set; }
        public override int currentStage { get; set; }
        public override double aniTimer { get; set; }
        public override bool inAni { get; set; }
        public override Microsoft.Xna.Framework.Point frameSize { get; set; }
        /// <summary>
        /// The frame's X moves one frame width per stage; a zero-width rectangle falls back to a 32
        /// by 32 frame at the origin.
        /// </summary>
        public override Microsoft.Xna.Framework.Rectangle SourceRec
        {
            get
            {
                sourceRec.X = this.currentStage * frameSize.X;
                if (sourceRec.Width > 0)
                    return sourceRec;
                return new Microsoft.Xna.Framework.Rectangle(0, 0, 32, 32);
            }
            set
            {
                sourceRec = value;
            }
        }

        public override void InitAniObject()
        {
            this.frameSize = new Microsoft.Xna.Framework.Point(24, 24);

            this.sourceRec = new Microsoft.Xna.Framework.Rectangle(0, 0, frameSize.X, frameSize.Y);
            this.aniStages = new int[] { 40, 40, 40, 40 };
            this.currentStage = 0;
            // -1 means idle; UpdateAni does nothing until OnCollision sets a start value on
            // landing.
            this.aniTimer = -1;

            this.dieAniRect = new Microsoft.Xna.Framework.Rectangle(0, 0, frameSize.X, frameSize.Y);
            this.dieAniStages = new int[] { 100, 100, 100, 100 };
            this.dieAniStage = 0;
        }

        public override void UpdateAni(double time)
        {
            // The death animation runs whenever hP is spent, regardless of the squash animation
            // state.
            if (hP <= 0)
                UpdateDieAni(time);

            if (aniTimer < 0)
                return;

            aniTimer += time;
            if (aniStages[currentStage] <= aniTimer)
            {
                aniTimer = 0.0;
                currentStage += 1;
                // Ends after the fourth frame or as soon as the ball leaves range, then goes back
                // to frame 0 and idle. From a landing, frames 1, 2 and 3 each last 40 before the
                // square returns to idle.
                if (currentStage == aniStages.Length || !inRange)
                {
                    aniTimer = -1;
                    currentStage = 0;
                }
            }
        }
        #endregion
    }
}
