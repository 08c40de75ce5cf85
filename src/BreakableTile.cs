/*
 * Makes a small kinematic tile that drops out of play once broken. When the fixture turns into a
 * sensor, the next Update starts the timer and moves the body away. From then on UpdateAni steps
 * through five frames and hides the sprite after the last one. ResetToStart and the
 * SaveState/ResetToSaved pair both restore the body, the timer, drawIt and the animation stage, so
 * a level can be replayed from its start or from a saved point.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework.Input;

namespace BallSpill
{
    class BreakableTile : PlatformObject, I_AnimatedObject
    {
        Player playerRef;
        LevelType levelType;
        bool horizontal;
        public Rectangle sourceRec;
        /// <summary>
        /// Break state: -1 means intact, 0 means broken this frame, and any other value means the
        /// body has already been moved away. UpdateAni only runs from 0 on.
        /// </summary>
        public double timer = -1;
        Vector2 drawPos = Vector2.Zero;
        public bool drawIt = true;

        public BreakableTile(FarseerPhysics.Dynamics.World physicsWorld,
            Vector2 pos, Player playerRef, Texture2D Texture,bool rotate, bool isCorner, LevelType levelType)
        {
            horizontal = rotate;
            this.levelType = levelType;
            // A quarter turn when rotate is set, except on Ice, where the branch below sets
            // rotation back to 0.
            rotation = rotate ? MathHelper.PiOver2 : 0;
            this.Texture = Texture;
            this.playerRef = playerRef;
            if(levelType == LevelType.Ice)
            {
                rotation = 0f;
                objectSize = new Vector2(64f, 64f);
            }
            else if(levelType == LevelType.Lava)
            {
                objectSize = new Vector2(48, 48);
            }
            else if(levelType == LevelType.Stone)
            {
                objectSize = new Vector2(64, 64);
            }

            body = new Body(physicsWorld);
            // A 24/128 = 0.1875 unit square of density 0.1, centred on the body. It does not
            // depend on objectSize, so the collision box is the same for every level type.
            Fixture = FixtureFactory.AttachRectangle(24 / 128f, 24 / 128f, 0.1f, Vector2.Zero, body);
            Fixture.Body.BodyType = BodyType.Kinematic;
            Fixture.Body.Mass = float.MaxValue;
            // The pixel position plus (16, 16), moved up 3 pixels when rotated, then divided by
            // SCALE into physics units. Draw adds the 3 back, so the sprite stays on the grid.
            Fixture.Body.Position = (pos + new Vector2(16, 16 - (rotate ? 3 : 0))) / SCALE;
            Fixture.Friction = 0.9f;
            Fixture.Restitution = 0;
            Fixture.Body.IgnoreGravity = true;
            Fixture.OnCollision = OnCollision;
            Fixture.Body.FixedRotation = true;
            body.CollisionCategories = Category.Cat23;
            // XOR with All clears each listed bit. Cat23, the tile's own category, is among them,
            // so tiles never touch one another.
            body.CollidesWith = Category.All ^ Category.Cat2 ^ Category.Cat4 ^ Category.Cat9 ^ Category.Cat14 ^ Category.Cat23;
            // Kept in pixels: Draw uses it directly, and ResetToStart divides by SCALE again.
            startPos = Fixture.Body.Position * SCALE;
            InitAniObject();
        }

        public override bool Update(double time)
        {
            // IsSensor is the break signal. The timer test lets it start the break only once per
            // reset.
            if(Fixture.IsSensor && timer < 0)
            {
                timer = 0;
            }

            // On the first breaking frame the body jumps to (-100, 200) in physics units, away
            // from play, and timer leaves 0 so this runs once. With a time of 0 it simply repeats
            // next frame.
            if(timer == 0)
            {
                timer += time;
                Fixture.Body.Position = new Vector2(-100, 200);
            }

            return false;
        }

        public bool OnCollision(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            // Returning false disables the contact, so Cat3 fixtures pass through the tile while
            // every other category it accepts collides.
            if (fixtureB.CollisionCategories == Category.Cat3)
            {
                return false;
            }
            else return true;
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            drawPos.X = startPos.X - offset.X;
            drawPos.Y = startPos.Y - offset.Y + (horizontal ? 3 : 0);

            // Draws only while drawIt is set and the position lies inside the screen widened by
            // twice the size to the left and top and by once the size to the right and bottom. The
            // origin is the frame centre, so rotation turns about it.
            if(drawIt && drawPos.X > -(objectSize.X * 2) && drawPos.Y > -(objectSize.Y * 2) && drawPos.X < GameSettings.SCREEN_WIDTH + objectSize.X && drawPos.Y < GameSettings.SCREEN_HEIGHT + objectSize.Y)
            spriteBatch.Draw(Texture, drawPos, SourceRec, Color.White,
                rotation, new Vector2(objectSize.X / 2, objectSize.Y / 2),
                1, SpriteEffects.None, .013f);

        }

        public void InitAniObject()
        {
            if(levelType == LevelType.Lava)
            {
                frameSize = new Point(48, 48);
            }
            else if(levelType == LevelType.Ice)
            {
                frameSize = new Point(64, 64);
            }
            else if(levelType == LevelType.Stone)
            {
                frameSize = new Point(64, 64);
            }

            // Only X changes later, in SourceRec, so the frames sit side by side in one row of the
            // texture.
            sourceRec = new Rectangle(0, 0, frameSize.X, frameSize.Y);

            aniStages = new int[]
                {
                    50,
                    50,
                    50,
                    50,
                    50
                };

            currentStage = 0;
            // Seeding with FixtureId gives each tile its own start offset, from 0 to 49, within
            // the first stage, and the same offset again after every reset.
            aniTimer = new Random(Fixture.FixtureId).Next(aniStages[0]);
        }

        public Point frameSize
        {
            get;
            set;
        }

        public int[] aniStages
        {
            get;
            set;
        }

        public int currentStage
        {
            get;
            set;
        }

        public double aniTimer
        {
            get;
            set;
        }

        public bool inAni
        {
            get;
            set;
        }

        public void UpdateAni(double time)
        {
            if (timer < 0)
                return;

            aniTimer += time;
            // Each stage lasts 50 time units, and any leftover time is dropped. Passing the fifth
            // stage wraps to 0 and hides the tile until a reset or restore sets drawIt again.
            if (aniStages[currentStage] <= aniTimer)
            {
                aniTimer = 0;
                currentStage++;

                if (currentStage == aniStages.Length)
                {
                    currentStage = 0;
                    drawIt = false;
                }
            }
        }

        public Rectangle SourceRec
        {
            get
            {
                // The frame X follows the stage: stage 3 of a 48-pixel Lava sheet reads from X =
                // 144.
                sourceRec.X = this.currentStage * this.frameSize.X;
                return sourceRec;
            }
            set
            {
                sourceRec = value;
            }
        }

        public override void ResetToStart()
        {
            Fixture.IsSensor = false;
            Fixture.Body.Position = startPos / SCALE;
            timer = -1;
            drawIt = true;
            InitAniObject();
        }

        public override void SaveState()
        {
            // ResetToSaved reads these back by index, so adding or moving an entry means changing
            // both methods.
            sC.l_saved = new List<object> { aniTimer, timer, Fixture.Body.BodyType, Fixture.Body.Position, drawIt, currentStage, Fixture.IsSensor };
        }

        public override void ResetToSaved()
        {
            aniTimer = (double)sC.l_saved[0];
            timer = (double)sC.l_saved[1];
            Fixture.Body.BodyType = (BodyType)sC.l_saved[2];
            Fixture.Body.Position = (Vector2)sC.l_saved[3];
            drawIt = (bool)sC.l_saved[4];
            currentStage = (int)sC.l_saved[5];
            Fixture.IsSensor = (bool)sC.l_saved[6];
            // Clears velocities and forces left over from before the restore.
            Fixture.Body.ResetDynamics();
        }
    }
}
