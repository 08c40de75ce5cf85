/*
 * Implements a hanging hazard that waits at its start point until the player is close below it,
 * then turns dynamic, falls, and stops on the first Cat1 contact. Update arms and releases the
 * drop and caps its speed. OnCollisionWTiles ends the fall and starts the break or spike
 * animation, which UpdateAni steps through the frame durations in aniStages. On Lava, the end of
 * that animation calls ResetToStart, so the hazard hangs again and re-arms after the drip pause.
 * SaveState and ResetToSaved share a fixed slot order in sC.l_saved.
 */
using System;
using System.Collections.Generic;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;

namespace BallSpill
{
    /// <summary>
    /// Hazard that hangs in place until the player passes below it, then drops and shatters on
    /// tiles. Ice and Stone levels play a break animation; Lava levels loop a spike animation and
    /// respawn.
    /// </summary>
    class FallingDeathSensor : SensorObject, I_AnimatedObject
    {
        /// <summary>
        /// Vertical trigger distance in physics units, because Update compares it with body
        /// positions.
        /// </summary>
        public float rangeHeight;
        Texture2D aniTexture;
        float layerDepth;

        LevelType levelType;

        readonly double dripPause = 2000d;
        /// <summary>
        /// Starts equal to dripPause, so the first trigger needs no wait. A crash resets it to 0,
        /// and the next drop then needs dripPause of elapsed time.
        /// </summary>
        double dripPauseTimer = 2000d;
        /// <summary>
        /// Time after triggering before the body turns dynamic. It is 0 unless InitAniObject sets
        /// 200 for Lava.
        /// </summary>
        double dropDelay = 0d;
        /// <summary>
        /// -1 means idle and ready to arm. Any value of 0 or more counts time since the trigger,
        /// and only ResetToStart sets it back to -1.
        /// </summary>
        public double timer = -1;
        float rotation2 = 0;
        Vector2 pos2 = Vector2.Zero;
        Rectangle sourceRect2;

        public FallingDeathSensor(World physicsWorld, float rangeHeight, Vector2 pos, SensorEventHandler eventHandler, Texture2D texture, LevelType levelType, Texture2D aniTexture)
        {
            this.levelType = levelType;
            this.rangeHeight = rangeHeight;
            rotOrigin = new Vector2(16, 16);
            position = pos;
            this.aniTexture = aniTexture;

            Texture = texture;
            rotation = 0;
            objectSize = new Vector2(32, 32);


            body = new Body(physicsWorld);

            Fixture = FarseerPhysics.Factories.FixtureFactory.AttachCircle(14f / SCALE, 1f, body);
            Fixture.Body.BodyType = BodyType.Kinematic;

            Fixture.Body.IsSensor = true;

            // The circle is centred on the 32 px cell at pos, and startPos records this point for
            // ResetToStart.
            Fixture.Body.Position = (pos + new Vector2(16, 16)) / SCALE;
            Fixture.Body.Mass = 1f;

            onColli += eventHandler;

            Fixture.Body.CollisionCategories = Category.Cat5;
            Fixture.Body.IsBullet = true;

            Fixture.Body.CollidesWith = Category.All & ~(Category.Cat2 | Category.Cat4 | Category.Cat5 | Category.Cat10 | Category.Cat14 | Category.Cat16 | Category.Cat19);
            Fixture.Body.OnCollision += OnCollision;
            // Both handlers run on each contact: the inherited OnCollision raises onColli, and
            // OnCollisionWTiles handles landing.
            Fixture.Body.OnCollision += OnCollisionWTiles;

            startPos = Fixture.Body.Position;

            layerDepth = 1f / this.layerDepth + .9f;
            // Must run after the body exists, because the Lava branch reads body.Position.
            InitAniObject();

        }
        public bool OnCollisionWTiles(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // crashed stops a second Cat1 contact from restarting the break while the body is
            // still on its way off the level.
            if (fixtureB.CollisionCategories == Category.Cat1 && !crashed)
            {
                if (levelType == LevelType.Ice)
                {
                    AudioManager.PlaySound("IceBreak", false, 0.3f);
                }
                Fixture.Body.BodyType = BodyType.Kinematic;
                // Switching back to kinematic and clearing the dynamics freezes the body, so
                // Update's check for a kinematic body will not drop it again while crashed is set.
                Fixture.Body.ResetDynamics();
               
                dripPauseTimer = 0;
                crashed = true;
                aniTimer = 0;
                // The impact point is stored in pixels before the body moves to fixed coordinates.
                // Draw places the animation at this stored point.
                drawPosAni = fixtureA.Body.Position * SCALE;
                fixtureA.Body.Position = new Vector2(-222, -111);
                if (levelType == LevelType.Ice)
                {
                    currentStage = 0;
                }
                else if (levelType == LevelType.Lava)
                {
                    // On Lava, stage 5 lasts 100000, so the spike frames hold there until this
                    // increment moves on to the closing frames (6 to 9).
                    currentStage++;
                }
            }
            return false;
        }
        public override bool Update(double time, Vector2 playerPos)
        {
            // The timer counts only up to the first value past dripPause and then stops, so it
            // stays at or above the threshold until a crash sets it to 0.
            if (dripPauseTimer >= 0 && dripPauseTimer <= dripPause)
            {
                dripPauseTimer += time;
            }
            
                // Arms when idle, the pause has passed, and the player is below the body (greater
                // Y), within rangeHeight vertically and within 50 px horizontally. playerPos must
                // therefore be in physics units.
                if (timer < 0 && (playerPos.Y > Fixture.Body.Position.Y && playerPos.Y - Fixture.Body.Position.Y < rangeHeight && (Math.Abs(Fixture.Body.Position.X - playerPos.X) < 50f / SCALE)) && dripPauseTimer >= dripPause)
                {
                    timer = 0;


                    if (levelType == LevelType.Ice)
                    {
                        AudioManager.PlaySound("Falling Platform");
                    }
                    else if (levelType == LevelType.Lava)
                    {
                        AudioManager.PlaySound("t3SpikeDrop");
                    }


                    if (levelType == LevelType.Lava)
                    {
                        aniTimer = 0;
                    }

                }
                else if (timer >= 0 && Fixture.Body.BodyType != BodyType.Static)
                {
                    timer += time;
                    // Caps fall speed at 8.4 (6 * 7 / 5) and keeps the direction. For example, a
                    // velocity of (0, 10) has length 10, so it becomes (0, 8.4).
                    if (Fixture.Body.LinearVelocity.Length() > 8.4f)
                    {
                        Vector2 temp = Fixture.Body.LinearVelocity;
                        temp.Normalize();
                        Fixture.Body.LinearVelocity = temp * 6 * 7 / 5;
                    }
                    if (Fixture.Body.BodyType == BodyType.Kinematic)
                    {
                            // After a crash the body stays kinematic, because crashed blocks the
                            // switch to dynamic.
                            if (dropDelay < timer && !crashed)
                            {
                              Fixture.Body.BodyType = BodyType.Dynamic; 
                            }
                    }
                    
                }
            


            return false;
        }


        public override void ResetToSaved()
        {
            // Saved state is applied only once SaveState has run, wherever the hazard was then.
            if (sC.l_saved != null)
            {
                timer = sC.timer;
                Fixture.Body.Position = sC.pos;
                Fixture.Body.BodyType = sC.BodyType;
                Fixture.Body.ResetDynamics();

                // Slot order must match SaveState: 0 crashed, 1 currentStage, 2 pos2, 3
                // dripPauseTimer, 4 drawPosAni, 5 aniTimer.
                crashed = Convert.ToBoolean(sC.l_saved[0]);
                currentStage = Convert.ToInt32(sC.l_saved[1]); 

                pos2 = (Vector2)sC.l_saved[2];
                dripPauseTimer = Convert.ToDouble(sC.l_saved[3]);

                drawPosAni = (Vector2)sC.l_saved[4];
                aniTimer = Convert.ToDouble(sC.l_saved[5]); 
            }
        }

        public override void ResetToStart()
        {

            timer = -1;
            Fixture.Body.Position = startPos;
            Fixture.Body.BodyType = BodyType.Kinematic;
            Fixture.Body.ResetDynamics();

            crashed = false;
            // Equal to dripPause, so the hazard can arm at once.
            dripPauseTimer = 2000d;

            InitAniObject();
        }


        public override void SaveState()
        {
            // A new list each time, so only the latest snapshot is kept.
            sC.l_saved = new List<object>();
            sC.timer = timer;
            sC.pos = Fixture.Body.Position;
            sC.BodyType = Fixture.Body.BodyType;
            sC.l_saved.Add(crashed);
            sC.l_saved.Add(currentStage);
            sC.l_saved.Add(pos2);
            sC.l_saved.Add(dripPauseTimer);
            sC.l_saved.Add(drawPosAni);
            sC.l_saved.Add(aniTimer);

        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            if (levelType == LevelType.Lava)
            {
                base.Draw(spriteBatch, offset);

                // drawPosAni is zero until the first crash, so the spike frame follows the body
                // until then and stays at the impact point afterwards.
                spriteBatch.Draw(Texture, (drawPosAni != Vector2.Zero ? drawPosAni : body.Position * SCALE) - offset, SourceRec, Color.White, 0f, new Vector2(16, 16), 1f, SpriteEffects.None, 1f);
                return;
            }



            // Ice and Stone show the hanging sprite only until the crash. The break frames appear
            // once UpdateAni has pushed aniTimer above 0 and stop when it returns to -1.
            if (!crashed)
                base.Draw(spriteBatch, offset);
            if (aniTimer > 0 && aniTexture != null)
            {
                spriteBatch.Draw(aniTexture, drawPosAni  - offset, SourceRec, Color.White, 0, new Vector2(32, 32), 1, SpriteEffects.None, 1f);
            }
        }


        public int[] aniStages { get; set; }

        public int currentStage { get; set; }

        public double aniTimer { get; set; }

        public bool inAni { get; set; }

        public Point frameSize { get; set; }

        public Rectangle SourceRec
        {
            get
            {
                // The frame column comes from the stage: for example, Lava stage 3 with 32 px
                // frames gives X = 96. This getter also writes that X back into sourceRecAni.
                sourceRecAni.X = currentStage * frameSize.X;

                if (sourceRecAni.Width > 0)
                    return sourceRecAni;
                else
                    return new Rectangle(0, 0, frameSize.X, frameSize.Y);
            }
            set
            {
                sourceRecAni = value;
            }
        }

        public Rectangle sourceRecAni;
        Vector2 drawPosAni;

        public void InitAniObject()
        {
            if (levelType == LevelType.Ice || levelType == LevelType.Stone)
            {

                // Two 64 px break frames of 75 each, so the break plays for 150 after impact.
                frameSize = new Point(64, 64);
                sourceRecAni = new Rectangle(0, 0, frameSize.X, frameSize.Y);
                aniStages = new int[]{75, 75 }; 

                currentStage = 0;
                aniTimer = -1;
            }
            else if (levelType == LevelType.Lava)
            {
                frameSize = new Point(32, 32);
                sourceRecAni = new Rectangle( 0, 0, frameSize.X, frameSize.Y);
                // Ten 32 px spike frames. Stage 5 holds until the crash advances it, as described
                // in OnCollisionWTiles.
                aniStages = new int[] { 50, 50, 50, 50, 50, 100000, 50, 50, 50, 100 };

                currentStage = 0;
                aniTimer = -1;
                drawPosAni = Vector2.Zero;
                dropDelay = 200;
                sourceRectangle = new Rectangle(0, 0, 32, 32);
                position = body.Position * SCALE;
            }
        }

        public void UpdateAni(double time)
        {
            if (aniTimer < 0)
            {
                return;
            }

            aniTimer += time;

            // For example, on Ice the crash sets stage 0 with aniTimer 0. After 75 the stage
            // becomes 1, and after another 75 it reaches 2, which equals the length.
            if (aniStages[currentStage] <= aniTimer)
            {
                aniTimer = 0;
                currentStage++;

                if (currentStage == aniStages.Length)
                {
                    // At the end, the animation stays on the last frame and stops (aniTimer -1).
                    currentStage--;
                    aniTimer = -1;
                    if (levelType == LevelType.Lava)
                    {
                        // ResetToStart sets dripPauseTimer to 2000, so the assignment after it is
                        // what makes a respawned Lava spike wait a full dripPause before
                        // re-arming.
                        ResetToStart();
                        dripPauseTimer = 0d;

                    }
                }
            }
        }



    }
}
