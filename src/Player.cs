/*
 * Player ball for a gamepad-driven level, moved by a Farseer physics body and drawn with a HUD.
 * Init builds a dynamic circle plus three separate sensor bodies (a thin roll strip, a jump box
 * and a wider outer circle), and Update moves them onto the ball after each step because nothing
 * else ties them to it. The sensor callbacks only set flags (possibleToJump, onFlat, onSlippery,
 * returnIfOn); HandleInput reads them and then clears them, so each call acts on the contacts
 * reported since the previous one. OnCollision on the ball itself handles category 17 bounces and
 * category 23 breakable walls, using a short history of velocities that Update records. SaveState
 * and ResetToSaved share a fixed index layout in sC.l_saved, while Draw and DrawInfo ease the
 * spikes, shield and HP visuals a fixed step per frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework.Audio;
using System.Diagnostics;

namespace BallSpill
{
    public class Player : GameObject, I_DynamicObject, I_AnimatedObject
    {
        /// <summary>
        /// Circle radius in physics units; Init sets it again, and the outer sensor is built at
        /// twice this value.
        /// </summary>
        public float radius = 0.125f;

        public bool spikesOn;
        public bool shieldOn;
        /// <summary>
        /// HP ring scale that DrawInfo moves 0.02 per call toward hP / 100, so the ring shrinks
        /// smoothly instead of jumping.
        /// </summary>
        float hpScale = 1;
        float hpScaleShield = 1;

        Texture2D hpTexture;
        Texture2D stopwatchTexture;
        Texture2D hpShieldTex;
        Texture2D spikesTexture;
        Texture2D shieldTexture;
        Texture2D overlayTexture;
        Texture2D eyesTexture;
        Texture2D hpBgTexture;
        Texture2D pieGUITexture;
        Microsoft.Xna.Framework.Graphics.SpriteEffects seEyes;

        float spikesScale;
        float shieldScale;

        bool possibleToJump = false;
        bool onFlat = true;
        public bool isCovered;

        public bool pauseTime = false;
        public double timer = 0;

        /// <summary>
        /// Newest-first list of the ball's recent linear velocities, at most six long, filled by
        /// Update.
        /// </summary>
        List<Vector2> linVelList = new List<Vector2>();

        public bool rotating = false;
        bool onSlippery = false;

        /// <summary>
        /// Set to the category 9 fixture the jump sensor last touched and cleared by HandleInput,
        /// ResetToStart and ResetToSaved; this class only writes it.
        /// </summary>
        public Fixture returnIfOn = null;

        private Fixture jumpSensorFix;
        private Body jumpSensorBody;

        private Fixture rollSensorFix;
        private Body rollSensorBody;

        public Fixture spikesSensorFix;
        private Body spikesSensorBody;

        public bool isBlastAvailable = false;
        public bool isSpikesAvailable = false;
        public bool isShieldAvailable = false;

        /// <summary>
        /// Horizontal velocity added per HandleInput call at full stick deflection.
        /// </summary>
        float pushPower = 0.12f;

        public World physicsWorldRef;

        public bool stateSaved = false;
        public int pointSavedAt;

        public int hPShield;
        public bool inDebug;


        Rectangle hpSRect = new Rectangle(0, 0, 128, 128);
        Rectangle hpShieldSRect = new Rectangle(0, 0, 128, 128);

        public bool inTestMode;

        float hpGuiDia = 100;

        bool prevPossibleToJump;

        /// <summary>
        /// Pies picked up in the current attempt; DrawInfo adds the count to the saved total, and
        /// SaveState stores a copy.
        /// </summary>
        public List<UInt16> piesThisRound = new List<UInt16>();
        public ushort jumpCounter = 0;

        /// <summary>
        /// Candidate spawn points; Init and ResetToStart pick one at random, so the list must be
        /// non-null and non-empty before either is called.
        /// </summary>
        public List<Vector2> startPosAlt;

        SimpleAni lavaBounce;

        ushort levelID;
        ushort levelTier;

        /// <summary>
        /// Needs at least 11 textures (indices 0 to 10) and a filled startPosAlt. It resets the
        /// round state, then builds the ball and its sensors at the chosen start position, and
        /// finally starts the eye animation.
        /// </summary>
        public void Init(List<Texture2D> textures, World physicsWorld, UInt16 levelID)
        {
            this.levelID = levelID;

            // Levels 1–10 and 31 are tier 1, 11–20 and 32 are tier 2, and 21–30 and 33 are tier 3.
            // Any other ID keeps the old levelTier value.
            if (levelID <= GameSettings.LAST_STONE_LEVEL || levelID == 31)
                levelTier = 1;
            else if (levelID <= GameSettings.LAST_ICE_LEVEL || levelID == 32)
                levelTier = 2;
            else if (levelID <= GameSettings.LAST_LAVA_LEVEL || levelID == 33)
                levelTier = 3;

            // Random.Next with an upper bound of Count returns an index from 0 to Count - 1; with
            // an empty list it returns 0 and the indexer throws.
            UInt16 r = (UInt16)new Random().Next(0, startPosAlt.Count);
            startPos = startPosAlt[r];

            inDebug = false;

            physicsWorldRef = physicsWorld;
            hP = 100;
            hPShield = 100;
            piesThisRound = new List<ushort>();
            stateSaved = false;
            timer = 0;

            isBlastAvailable = false;
            isSpikesAvailable = false;
            isShieldAvailable = false;

            deathCount = 0;
            pauseTime = false;

            radius = 0.125f;
            density = 1;
            objectSize = new Vector2(32, 32);

            Texture = textures[0];
            spikesTexture = textures[3];
            shieldTexture = textures[4];
            hpTexture = textures[1];
            hpShieldTex = textures[2];
            overlayTexture = textures[5];
            eyesTexture = textures[6];
            hpBgTexture = textures[8];
            pieGUITexture = textures[9];
            stopwatchTexture = textures[10];

            lavaBounce = new SimpleAni();
            lavaBounce.Texture = textures[7];
            lavaBounce.InitAniObject();
            // Sets the bounce animation's stage to aniStages.Length, one past its last stage
            // index, right after InitAniObject.
            lavaBounce.currentStage = lavaBounce.aniStages.Length;

            // startPos is in pixels and is divided by SCALE to get physics units, the same
            // conversion Draw reverses by multiplying.
            body = new Body(physicsWorld); //Create the body
            Fixture = FixtureFactory.AttachCircle(radius, density, body); //Set the fixture to be a circle with a specific radius
            Fixture.Body.BodyType = BodyType.Dynamic; //The body should be dynamic in order to mave freely
            Fixture.Body.IgnoreCCD = true; //Ignore the Continuous Collision Detection (CCD) when colliding with other objects

            Fixture.Body.SleepingAllowed = false;
            body.Position = (startPos / SCALE);

            Fixture.Body.Friction = 0.99f;
            Fixture.Restitution = 0.0f;

            Fixture.OnSeparation = OnSeparation;
            Fixture.OnCollision += OnCollision;

            //CollisionCategory are based on what type the object is, in this case a player

            body.CollisionCategories = Category.Cat3;
            // Category 24 is the roll sensor's own category, so excluding it keeps the ball from
            // colliding with its own strip.
            body.CollidesWith = Category.All & ~(Category.Cat2 | Category.Cat24);

            // ROLLING "AREA"

            rollSensorBody = new Body(physicsWorld);
            // A thin 28 px strip 16 px below the centre. Any Cat1 contact with it clears onFlat.
            rollSensorFix = FixtureFactory.AttachRectangle(28.0f / SCALE, 0.25f / 32.0f, 1, new Vector2(0, 16.0f) / SCALE, rollSensorBody);
            // Only the initial placement; Update repositions this body every step, with a 5 px
            // upward shift that makes the strip sit 11 px below the ball centre overall.
            rollSensorFix.Body.Position = Fixture.Body.Position;
            rollSensorFix.IsSensor = true;
            rollSensorFix.Body.FixedRotation = true;
            rollSensorFix.Body.BodyType = BodyType.Dynamic;
            rollSensorFix.OnCollision = OnCollisionRollSensor;
            rollSensorFix.Body.CollisionCategories = Category.Cat24;
            rollSensorFix.Body.CollidesWith = Category.Cat1;

            // JUMPING "AREA"

            jumpSensorBody = new Body(physicsWorld);
            // A 25 px box centred 16 px below the ball, so it reaches ground just under the ball.
            jumpSensorFix = FixtureFactory.AttachRectangle(25f / SCALE, 25f / SCALE, 1, new Vector2(0, 16f) / SCALE, jumpSensorBody);
            jumpSensorFix.Body.Position = Fixture.Body.Position;
            jumpSensorFix.IsSensor = true;
            jumpSensorFix.Body.BodyType = BodyType.Dynamic;
            jumpSensorFix.OnCollision = OnCollisionJumpSensor;
            jumpSensorFix.Body.IgnoreCCD = false;
            jumpSensorFix.Body.IgnoreGravity = true;
            jumpSensorFix.Body.SleepingAllowed = false;
            jumpSensorFix.Body.CollisionCategories = Category.Cat13;
            // The excluded categories include 3, 16 and 24, the ball and its other two sensors, so
            // this sensor never fires on the player's own bodies.
            jumpSensorFix.Body.CollidesWith = Category.All & ~(Category.Cat2 | Category.Cat3 | Category.Cat5 | Category.Cat6 | Category.Cat12 | Category.Cat16 | Category.Cat20 | Category.Cat24);

            // SPIKES / SHIELD
            spikesSensorBody = new Body(physicsWorldRef);
            // Twice the ball radius, so it reports spiked or shielded contacts slightly before the
            // ball itself touches them.
            spikesSensorFix = FixtureFactory.AttachCircle(radius * 2, 1, spikesSensorBody);
            spikesSensorFix.Body.Position = Fixture.Body.Position;
            spikesSensorFix.IsSensor = true;
            spikesSensorFix.Body.FixedRotation = true;
            spikesSensorFix.Body.IgnoreGravity = true;
            spikesSensorFix.Body.SleepingAllowed = false;
            spikesSensorFix.Body.IgnoreCCD = true;
            spikesSensorFix.Body.BodyType = BodyType.Dynamic;
            spikesSensorFix.OnCollision = OnCollisionOuterSensor;
            spikesSensorFix.Body.CollisionCategories = Category.Cat16;
            // Excludes 3, 13 and 24, the ball and the other two sensors, among other categories.
            spikesSensorFix.Body.CollidesWith = Category.All & ~(Category.Cat2 | Category.Cat3 | Category.Cat6 | Category.Cat12 | Category.Cat13 | Category.Cat23 | Category.Cat24);


            InitAniObject();
        }

        public override void Update()
        {
            // Removing index 5 before inserting keeps the list at six entries, so linVelList[3] is
            // always the velocity from three updates before the newest one.
            if (linVelList.Count > 5)
            {
                linVelList.RemoveAt(5);
            }
            linVelList.Insert(0, Fixture.Body.LinearVelocity);


            // The sensors are free bodies with no joint to the ball, so without these assignments
            // they would drift away under their own dynamics.
            jumpSensorFix.Body.Position = Fixture.Body.Position;
            spikesSensorFix.Body.Position = Fixture.Body.Position;
            // The roll fixture already has a +16 px local offset, so this 5 px lift leaves it 11
            // px below the centre.
            rollSensorFix.Body.Position = new Vector2(Fixture.Body.Position.X, Fixture.Body.Position.Y - 5f / SCALE);

            // Keeps the direction and caps the speed. For example, a speed of twice the maximum is
            // halved. Each clamp also restarts the eye animation at its long first stage.
            if (Fixture.Body.LinearVelocity.Length() > GameSettings.MAX_LINEAR_VELOCITY)
            {
                Vector2 v = Fixture.Body.LinearVelocity;
                v.Normalize();
                Fixture.Body.LinearVelocity = v * GameSettings.MAX_LINEAR_VELOCITY;

                aniTimer = 0;
                currentStage = 0;
            }
            // Dividing by the absolute value gives the sign, so -20 with a maximum of 10 becomes
            // -10.
            if (Math.Abs(Fixture.Body.AngularVelocity) > GameSettings.MAX_ANGULAR_VELOCITY)
                Fixture.Body.AngularVelocity = ((Fixture.Body.AngularVelocity / Math.Abs(Fixture.Body.AngularVelocity)) * GameSettings.MAX_ANGULAR_VELOCITY);

        }


        //Handle input for the player

        GamePadState gs;
        GamePadState prevGs;
        PlayerIndex? playerIndex;
        /// <summary>
        /// playerIndex must be non-null because it is cast to int to index the gamepad arrays.
        /// While hP is 0 or less the method returns at once, and the sensor flags are then left
        /// uncleared.
        /// </summary>
        public void HandleInput(Vector2 offset, PhysicsManager pm, WeaponManager wm, InputState input, bool paused, PlayerIndex? playerIndex)
        {
            if (hP <= 0)
                return;

            // Stores the previous jump flag before this call changes it.
            prevPossibleToJump = possibleToJump;


            // Cleared here and set again by the jump sensor if the ball still rests on a category
            // 9 fixture.
            returnIfOn = null;
            // onFlat and possibleToJump still hold the values the sensor callbacks set since the
            // last call. They are read here before being reset below. If the ball is grounded, not
            // steering and not on a flat-breaking contact, its spin is stopped so it does not roll
            // on.
            if (!rotating && onFlat == true)
            {
                // Stopping the spin only when idle, grounded, not slipping and not over an edge
                // keeps the ball from rolling on by itself, but it still rolls off slopes and
                // ledges.
                if (possibleToJump && onSlippery == false)
                    body.AngularVelocity = 0f;
            }
            // Reset to true, and the roll sensor sets it false on any category 1 contact before
            // the next call.
            onFlat = true;

            rotating = false;

            this.playerIndex = playerIndex;

            // Both current and last pad states come from InputState, so the edge checks below
            // compare against the previous frame rather than a value kept in this class.
            gs = input.CurrentGamePadStates[(int)playerIndex];
            prevGs = input.LastGamePadStates[(int)playerIndex];


            GamePadThumbSticks thumbSticks = gs.ThumbSticks;

            // A 0.1 dead zone on the stick's X axis.
            if (Math.Abs(thumbSticks.Left.X) > 0.1f)
            {
                rotating = true;
                // On ice the push is zero and only spin is added. For example, a full right stick
                // adds 0.12 to X velocity and 1.5 rad/s of spin per call, and Update caps both.
                Fixture.Body.LinearVelocity += new Vector2(onSlippery ? 0 : gs.ThumbSticks.Left.X * pushPower, 0);
                Fixture.Body.AngularVelocity += (gs.ThumbSticks.Left.X * 1.5f);
            }

            // If A is pressed, apply force up corresponding to the jump power. Prevent "infinite" jump.
            if (gs.Buttons.A == ButtonState.Pressed && prevGs.Buttons.A == ButtonState.Released && possibleToJump)
            {
                AudioManager.PlaySound("Jump");

                UserData.IncJumpCount();

                Fixture.Body.LinearVelocity += new Vector2(0, -5f);
            }
            else
                lastJump = 1000;
            lastJump++;


            // Spikes take priority over the shield while the trigger is held, and releasing the
            // trigger turns both off.
            if (gs.IsButtonDown(Buttons.LeftTrigger))
            {
                if (isSpikesAvailable)
                    spikesOn = true;
                else if (isShieldAvailable)
                    shieldOn = true;
            }
            else
            {
                spikesOn = false;
                shieldOn = false;
            }

            // Fires only on the press edge, and only once a blast pickup has set isBlastAvailable.
            if (prevGs.IsButtonUp(Buttons.RightTrigger) && gs.IsButtonDown(Buttons.RightTrigger) && isBlastAvailable)
            {
                wm.FireBlast(pm._physicsWorld, Fixture.Body.Position);
            }
            // -999 is the value Draw treats as draw-nothing, and DrawInfo also hides the HUD
            // because it is below 0.
            if (prevGs.IsButtonUp(Buttons.Back) && gs.IsButtonDown(Buttons.Back))
            {
                hP = -999;
            }
            if (prevGs.IsButtonUp(Buttons.Y) && gs.IsButtonDown(Buttons.Y))
            {
                // Restart
                hP = 0;
                // 601 is past the 200 threshold in Draw, so the last death frame shows at once.
                dieTimer = 601;
            }

            // Cleared last, so the next call sees only contacts the sensors report after this
            // point.
            possibleToJump = false;
            onSlippery = false;

        }

        ushort lastJump = 100;

        /// <summary>
        /// Any contact on the jump box grants a jump. Returning false disables the contact, so the
        /// sensor never pushes anything.
        /// </summary>
        public bool OnCollisionJumpSensor(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            possibleToJump = true;
            returnIfOn = null;

            // CORRECTS FRICTION IE IF SLIPPED, THIS RESETS TO NORMAL
            if (Fixture.Body.Friction == 0f)
            {
                Fixture.Body.Friction = 0.99f;
            }
            // Checks the other fixture's category exactly. A fixture with several categories set
            // does not match.
            if (fixtureB.CollisionCategories == Category.Cat9)
            {
                returnIfOn = fixtureB;
                if (!rotating)
                    Fixture.Body.AngularVelocity = 0f;
            }
            else if (fixtureB.CollisionCategories == Category.Cat19)
            {
                // With spikes on, category 19 surfaces keep normal friction and no slippery flag
                // is set.
                if (!spikesOn)
                {
                    onSlippery = true;
                    Fixture.Body.Friction = 0f;
                    Fixture.Friction = 0f;
                }

            }
            return false;
        }

        public bool OnCollisionRollSensor(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            // Any category 1 contact on the strip means the ball is not on flat ground, which
            // stops HandleInput from zeroing its spin.
            onFlat = false;

            return false;
        }

        /// <summary>
        /// Handles the ball's own contacts. Returning true keeps the contact and false cancels it
        /// for this step.
        /// </summary>
        public bool OnCollision(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            jPowerApp = 0;
            haveLanded = true;

            // MAGMA MAGMA
            if (fixtureB.CollisionCategories == Category.Cat17)
            {
                // Until four updates have run there is no linVelList[3], so the ball just lands.
                if (!spikesOn && !shieldOn && linVelList.Count > 3)
                {
                    // Uses the velocity from three updates back, because the current one has
                    // already been changed by the impact.
                    AudioManager.PlaySound("Geysir");

                    lavaBounce.position = (Fixture.Body.Position * SCALE) + new Vector2(-16, -48);
                    lavaBounce.InitAniObject();
                    // Keeps the old horizontal speed and reverses and doubles the vertical one.
                    // For example, (1, 3) becomes (1, -6).
                    Fixture.Body.LinearVelocity = new Vector2(linVelList[3].X, linVelList[3].Y * -2);
                }
            }
            else if (fixtureB.CollisionCategories == Category.Cat23)
            {
                // Without four samples there is no linVelList[3], so the wall acts as a normal
                // solid.
                if (linVelList.Count < 4)
                {
                    return true;
                }


                Vector2 collisionDist = body.Position - fixtureB.Body.Position;
                // Both angles are in radians. direction is the heading of the ball's older
                // velocity, and collisionAngle points from the ball to the wall body's origin.
                double direction = Math.Atan2(linVelList[3].Y, linVelList[3].X);

                // radians direction of the origo of the body
                double collisionAngle = Math.Atan2(fixtureB.Body.Position.Y - body.Position.Y, fixtureB.Body.Position.X - body.Position.X);


                // Maps both angles from Atan2's (-π, π] range into [0, 2π) before they are
                // compared.
                if (collisionAngle < 0)
                    collisionAngle += Math.PI * 2;
                if (direction < 0)
                    direction += Math.PI * 2;

                if (spikesOn || shieldOn)
                {
                    // Breaks the wall only if the ball was heading within π / 2.5 (72°) of it. For
                    // example, moving right (0) into a wall at 0.5 rad gives a difference under
                    // 1.257, so it breaks.
                    if (!fixtureB.IsSensor && Math.Abs(direction - collisionAngle) < Math.PI / 2.5f)
                    {
                        // Builds a sound name from the tier, such as "t2breakwall", and plays tier
                        // 2 at 0.6 volume.
                        AudioManager.PlaySound("t" + levelTier + "breakwall", false, (levelTier == 2 ? 0.6f : 1f));
                        // Turning the wall into a sensor keeps it from blocking anything again,
                        // and returning false lets the ball pass through it on this step.
                        fixtureB.IsSensor = true;
                        return false;
                    }


                }
                if (!spikesOn && !shieldOn)
                    AudioManager.PlaySound("Bounce");

                // Walls that are already sensors, hits at too wide an angle and hits without
                // spikes or shield all end here with a normal bounce.
                return true; // returns true if the body bounces
            }
            return true;
        }

        public void ResetToStart()
        {
            // Re-rolls the spawn point, so a restart can begin at a different start than the last
            // attempt.
            UInt16 r = (UInt16)new Random().Next(0, startPosAlt.Count);
            startPos = startPosAlt[r];
            dieTimer = 0;
            pointSavedAt = 0;
            inDebug = false;
            hPShield = 100;
            piesThisRound = new List<ushort>();

            stateSaved = false;

            returnIfOn = null;
            pauseTime = false;
            hP = 100;
            timer = 0;

            isBlastAvailable = false;
            isSpikesAvailable = false;
            isShieldAvailable = false;
            shieldOn = false;
            spikesOn = false;

            possibleToJump = false;
            Fixture.Body.Position = startPos / SCALE;

            lastJump = 100;
            deathCount = 0;

            // Clears velocity and spin after the teleport; the sensors follow on the next Update.
            Fixture.Body.ResetDynamics();
        }

        /// <summary>
        /// Only acts while spikes are on. Returning false means the outer sensor never produces a
        /// physical response of its own.
        /// </summary>
        public bool OnCollisionOuterSensor(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            if (fixtureB.CollisionCategories == Category.Cat15)
            {
                if (spikesOn == true)
                {
                    if (!fixtureB.IsSensor)
                    {
                        // Force along Y only, scaled by 16 and pointing away from the other body's
                        // vertical offset. For example, a dy of 0.5 gives (0, -8).
                        Fixture.Body.ApplyForce(-(new Vector2(0, Fixture.Body.Position.Y - fixtureB.Body.Position.Y)) * 128f / 8);
                        Fixture.Body.AngularVelocity = 0;
                    }
                    else if (fixtureB.IsSensor)
                    {
                        Fixture.Body.AngularVelocity = 0;
                        Fixture.Body.LinearVelocity = Vector2.Zero;
                        // Stops the ball and pulls it toward the sensor body's position plus half
                        // the radius on each axis, scaled by 32, minus a quarter of gravity.
                        Fixture.Body.ApplyForce((fixtureB.Body.Position + new Vector2(radius / 2, radius / 2) -
                            Fixture.Body.Position) * 128f / 4 - (GameSettings.GRAVITY / 4f));
                    }
                }


            }
            else if (fixtureB.CollisionCategories == Category.Cat7)
            {
                // Category 7 contacts only stop the spin while spikes are out.
                if (spikesOn == true)
                {
                    Fixture.Body.AngularVelocity = 0;
                }
            }

            return false;
        }

        public void OnSeparation(Fixture fixtureA, Fixture fixtureB)
        {
            if (fixtureB.CollisionCategories == Category.Cat17)
            {
                Vector2 push = (fixtureA.Body.Position - fixtureB.Body.Position) * 10;
            }
        }

        public double dieTimer;
        public int deathCount;

        bool haveLanded = false;
        float jPowerApp = 0;
        /// <summary>
        /// Ignored in debug or test mode. Damage over 100 sets hP to -1 before the shield check, so
        /// it kills even through spikes or shield.
        /// </summary>
        public void TakeDamage(int damage)
        {

            if (inDebug || inTestMode)
                return;
            if (damage > 100)
            {
                hP = -1;
            }

            // Spikes and shield share hPShield, but only the shield plays the damage sound.
            if (shieldOn || spikesOn)
            {
                if (shieldOn)
                    AudioManager.PlaySound("ShieldDamage");
                // The shield takes damage divided by 2.25, truncated. For example, 45 damage
                // removes 20 shield points.
                hPShield -= (int)(damage / 2.25f);
                // When shield points run out, both powers become unavailable until a reset or a
                // later pickup.
                if (hPShield <= 0)
                {
                    isSpikesAvailable = false;
                    isShieldAvailable = false;
                    spikesOn = false;
                    shieldOn = false;
                }
            }
            else
            {
                // Uses the playerIndex stored by the last HandleInput call.
                VibrationManager.Vibrate(playerIndex, 1, 250);
                hP -= damage;
            }
            // Also reached when damage over 100 set hP to -1 while the shield was up.
            if (hP <= 0)
            {
                VibrationManager.Vibrate(playerIndex, 0.7f, 500);
                Fixture.Body.ResetDynamics();
            }
        }


        /// <summary>
        /// Draws in fixed screen coordinates: the HP ring at (120, 620), the stopwatch near the top
        /// left and the pie counter near the top right. Nothing but the debug label is drawn once
        /// hP is below 0.
        /// </summary>
        public void DrawInfo(SpriteBatch spriteBatch, Vector2 offset, SpriteFont statFont)
        {
            // DEBUG MODE TOGGLABLE

            if (inDebug || inTestMode)
                spriteBatch.DrawString(statFont, (inTestMode ? "Test Mode" : "Debug Mode"), new Vector2(600, 50), Color.Tomato, 0, Vector2.Zero, 1f, SpriteEffects.None, 1f);

            // GUI
            if (hP >= 0)
            {
                // The background circle is always full size, hpGuiDia (100 px), centred on (120,
                // 620).
                spriteBatch.Draw(hpBgTexture, new Rectangle(120 - (int)(hpGuiDia / 2), 620 - (int)(hpGuiDia / 2), (int)hpGuiDia, (int)hpGuiDia), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0.99999905f);

                if (shieldOn == true || spikesOn == true)
                {
                    // Eases 0.02 per call and stops within 0.02 of the target, so it never
                    // oscillates around it.
                    if (Math.Abs((float)hPShield / 100 - hpScaleShield) > 0.02f)
                    {
                        hpScaleShield += ((float)hPShield / 100 < hpScaleShield ? -0.02f : 0.02f);
                    }
                    // Chooses one of four 128 px frames by quarter. For example, 0.6 falls in
                    // (0.5, 0.75] and uses X = 128.
                    if (hpScaleShield <= 0.25)
                        hpShieldSRect.X = 384;
                    else if (hpScaleShield <= 0.5)
                        hpShieldSRect.X = 256;
                    else if (hpScaleShield <= 0.75)
                        hpShieldSRect.X = 128;
                    else if (hpScaleShield <= 1)
                        hpShieldSRect.X = 0;
                    // The shield ring is sized by hpScale, the same size as the HP ring, and only
                    // its frame follows hpScaleShield.
                    spriteBatch.Draw(hpShieldTex, new Rectangle(120 - (int)((hpGuiDia / 2) * hpScale), 620 - (int)((hpGuiDia / 2) * hpScale), (int)(hpGuiDia * hpScale), (int)(hpGuiDia * hpScale)), hpShieldSRect, Color.White, 0, Vector2.Zero, SpriteEffects.None, 1f);
                }

                // For example, with hP at 50 and hpScale at 1, it takes 25 calls to reach 0.5.
                if (Math.Abs((float)hP / 100 - hpScale) > 0.02f)
                {
                    hpScale += ((float)hP / 100 < hpScale ? -0.02f : 0.02f);
                }

                // The same quarter mapping as the shield, applied to the HP sprite sheet.
                if (hpScale <= 0.25)
                    hpSRect.X = 384;
                else if (hpScale <= 0.5)
                    hpSRect.X = 256;
                else if (hpScale <= 0.75)
                    hpSRect.X = 128;
                else if (hpScale <= 1)
                    hpSRect.X = 0;
                // The rectangle shrinks around the fixed centre. For example, a scale of 0.5 gives
                // a 50 px square at (95, 595).
                spriteBatch.Draw(hpTexture, new Rectangle(120 - (int)((hpGuiDia / 2) * hpScale), 620 - (int)((hpGuiDia / 2) * hpScale), (int)(hpGuiDia * hpScale), (int)(hpGuiDia * hpScale)), hpSRect, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0.9999999f);

                Color c = Color.Wheat;
                // The text is black for levels up to LAST_ICE_LEVEL and for 31 and 32, and wheat
                // for all other levels.
                if (levelID <= GameSettings.LAST_ICE_LEVEL || levelID == 31 || levelID == 32)
                    c = Color.Black;

                string s = Converter.ClockStringFromMS(timer - 0);
                spriteBatch.Draw(stopwatchTexture, new Vector2(115, 80), null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, 1f);
                spriteBatch.DrawString(statFont, s, new Vector2(160, 75), c, 0, Vector2.Zero, 1f, SpriteEffects.None, 1f);

                // Shows the stored pies plus those picked up this attempt over the level total,
                // for example 3 + 2 over 10 as "5/10".
                spriteBatch.DrawString(statFont, UserData.GetPiesCollected(levelID) + piesThisRound.Count + "/" + UserData.GetPiesTotal(levelID), new Vector2(1100, 75), c, 0, Vector2.Zero, 1f, SpriteEffects.None, 1f);
                spriteBatch.Draw(pieGUITexture, new Vector2(1050, 82), null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, 1f);
            }

        }

        Rectangle dieAniRect = new Rectangle(0, 0, 32, 32);
        /// <summary>
        /// Returns with nothing drawn after a Back press. Otherwise it eases the power scales,
        /// draws the overlays while alive, chooses a body frame from the death timer and draws the
        /// bounce effect.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            if (hP == -999)
                return;
            // Grows or shrinks 0.2 per Draw call, so a full change takes five frames.
            if (spikesOn == true && spikesScale < 1)
            {
                spikesScale += 0.2f;
            }
            else if (spikesScale > 0 && spikesOn == false)
            {
                spikesScale -= 0.2f;
            }

            if (shieldOn == true && shieldScale < 1)
            {
                shieldScale += 0.2f;
            }
            else if (shieldScale > 0 && shieldOn == false)
            {
                shieldScale -= 0.2f;
            }

            // Spikes win when both scales are above 0. The shield is drawn at full size whenever
            // its scale is above 0, so only the spikes visibly grow.
            if (hP > 0)
            {
                if (spikesScale > 0)
                {
                    spriteBatch.Draw(spikesTexture, Fixture.Body.Position * SCALE - offset, null, Color.Wheat, Fixture.Body.Rotation * 0.4f,
                    new Vector2(spikesTexture.Width / 2, spikesTexture.Height / 2), spikesScale, SpriteEffects.None, 0.011f);
                }
                else if (shieldScale > 0)
                {
                    spriteBatch.Draw(shieldTexture, Fixture.Body.Position * SCALE - offset, null, Color.Wheat, Fixture.Body.Rotation * 0.4f,
                    new Vector2(shieldTexture.Width / 2, shieldTexture.Height / 2), 1f, SpriteEffects.None, 0.011f);
                }

                // Scales the overlay so its width matches the 32 px ball.
                spriteBatch.Draw(overlayTexture, Fixture.Body.Position * SCALE - offset, null, Color.White, 0f,
                    new Vector2(overlayTexture.Width / 2, overlayTexture.Height / 2), (32f / 2) / (overlayTexture.Width / 2), SpriteEffects.None, 0.0101f);

                // The eyes use the animated SourceRec and the facing chosen in UpdateAni, and are
                // scaled by texture height because the frames are square.
                spriteBatch.Draw(eyesTexture, Fixture.Body.Position * SCALE - offset, SourceRec,
                   Color.White, 0f, new Vector2(eyesTexture.Height / 2, eyesTexture.Height / 2),
                   (32f / 2) / (eyesTexture.Height / 2), seEyes, 0.0202f);
            }

            {
                // Death frames change at dieTimer 100 and 200, in the same units UpdateAni adds.
                if (hP > 0)
                    dieAniRect.X = 0;
                else if (dieTimer < 100)
                    dieAniRect.X = 32;
                else if (dieTimer < 200)
                    dieAniRect.X = 64;
                else
                    dieAniRect.X = 96;
            }
            

            // A dead ball is drawn unrotated and on layer 1 instead of 0.01.
            spriteBatch.Draw(Texture, Fixture.Body.Position * SCALE - offset, dieAniRect, Color.White, (hP > 0 ? Fixture.Body.Rotation : 0), new Vector2(16, 16), 1f, SpriteEffects.None, (hP > 0 ? 0.01f : 1));
            
                
            

            // Drawn on every call, alive or dead.
            lavaBounce.Draw(spriteBatch, offset);
        }

        /// <summary>
        /// Each value goes into a fixed slot (0 is a 0 placeholder, 1 is the position and so on up
        /// to 9, the timer), and ResetToSaved reads the same slots, so both must change together.
        /// </summary>
        public void SaveState()
        {
            stateSaved = true;

            sC.l_saved = new List<object>();
            sC.hP = hP;
            
            sC.l_saved.Add(0);
            sC.l_saved.Add(Fixture.Body.Position);
            sC.l_saved.Add(isBlastAvailable);
            sC.l_saved.Add(isSpikesAvailable);
            sC.l_saved.Add(isShieldAvailable);
            sC.l_saved.Add(spikesOn);
            sC.l_saved.Add(shieldOn);
            sC.l_saved.Add(hPShield);
            // Stores a copy so pies collected after the save do not end up in the saved list.
            sC.l_saved.Add(new List<UInt16>(piesThisRound));

            sC.l_saved.Add(timer);

        }
        /// <summary>
        /// Expects the layout SaveState writes, so it relies on SaveState having run first.
        /// Velocity is not saved, and ResetDynamics leaves the ball at rest at the saved point.
        /// </summary>
        public void ResetToSaved()
        {
            dieTimer = 0;

            Fixture.Body.ResetDynamics();

            hP = sC.hP;
            Fixture.Body.Position = (Vector2)sC.l_saved[1];
            isBlastAvailable = (bool)sC.l_saved[2];
            isSpikesAvailable = (bool)sC.l_saved[3];
            isShieldAvailable = (bool)sC.l_saved[4];
            spikesOn = (bool)sC.l_saved[5];
            shieldOn = (bool)sC.l_saved[6];
            hPShield = (int)sC.l_saved[7];
            // Copies again so the live list never shares storage with the saved one.
            piesThisRound = new List<UInt16>((List<UInt16>)sC.l_saved[8]);
            timer = (double)sC.l_saved[9];

            returnIfOn = null;
            possibleToJump = false;
        }


        #region I_AnimatedObject Members

        public int[] aniStages { get; set; }

        /// <summary>
        /// Dictates the current state
        /// </summary>
        public int currentStage { get; set; }

        /// <summary>
        /// Dictates the time that have passed since the ani was initialized
        /// </summary>
        public double aniTimer { get; set; }

        public bool inAni { get; set; }

        public Point frameSize { get; set; }

        public Rectangle sourceRec;

        /// <summary>
        /// Computes X from the current stage on every read. If sourceRec has zero width it falls
        /// back to the first 32 px frame.
        /// </summary>
        public Rectangle SourceRec
        {
            get
            {
                sourceRec.X = currentStage * frameSize.X;
                return (sourceRec.Width > 0 ? sourceRec : new Rectangle(0, 0, 32, 32));
            }
            set { sourceRec = value; }
        }

        /// <summary>
        /// Stage 0 lasts 1000 time units and stages 1 to 5 last 40 each, so a full cycle is 1200.
        /// Only stage 0 uses the first frame column.
        /// </summary>
        public void InitAniObject()
        {
            frameSize = new Point(32, 32);
            sourceRec = new Rectangle(0, 0, frameSize.X, frameSize.Y);
            aniStages = new int[] { 1000, 40, 40, 40, 40, 40 };
            currentStage = 0;
            aniTimer = 0;
            seEyes = SpriteEffects.None;
        }

        /// <summary>
        /// Expected once per frame with the elapsed time. It advances the death timer, the bounce
        /// effect, eye facing and the frame stage.
        /// </summary>
        public void UpdateAni(double time)
        {
            // Grows without limit while dead, and Draw picks the death frame from it.
            if (hP <= 0)
                dieTimer += time;


            lavaBounce.UpdateAni(time);


            // Flips only when the X velocity opposes the current facing, so an X velocity of
            // exactly zero keeps the last direction.
            if (seEyes == Microsoft.Xna.Framework.Graphics.SpriteEffects.None && body.LinearVelocity.X < 0)
            {
                seEyes = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally;
            }
            else if (seEyes == Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally && body.LinearVelocity.X > 0)
            {
                seEyes = Microsoft.Xna.Framework.Graphics.SpriteEffects.None;
            }


            // Overshoot is dropped when a stage ends, so frames advance at most one per call.
            aniTimer += time;
            if (aniStages[currentStage] <= aniTimer)
            {
                aniTimer = 0;
                currentStage++;
                // Wraps back to the long first stage after the last short one.
                if (currentStage == aniStages.Length)
                {
                    currentStage = 0;
                }
            }
        }

        #endregion
    }
}
