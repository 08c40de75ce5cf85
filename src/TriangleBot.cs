/*
 * An enemy made as a Farseer triangle body that turns under its own angular velocity and ignores
 * world gravity. Instead, ApplyG pushes it with a scaled copy of objectGravity. Reverse flips the
 * spin and throws it back with an earlier velocity. goingLeft sets the spin sign and the way the
 * eyes are flipped, and it is kept through SaveState and ResetToSaved. Draw shows the rotated body
 * and an eye animation that loops, or the death animation once hP has dropped.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;


using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.DebugView;
using FarseerPhysics.Common;
using FarseerPhysics.Collision;

namespace BallSpill
{
    class TriangleBot : EnemyObject, I_DynamicObject
    {

        /// <summary>
        /// goingLeft is toggled by Reverse and restored by ResetToSaved, where true means spinning
        /// at -4.
        /// </summary>
        bool goingLeft = false;
        bool isAnimated = false;
        int sideLength = 32;
        public Rectangle sourceRec;
        public Rectangle? splintsSRect = null;
        /// <summary>
        /// -1 marks eye placement as not yet computed. FindEyePos only ever sets 0, ±π/2 or π, so
        /// Update calls it just once.
        /// </summary>
        float eyeRotation = -1;
        Vector2 eyeOffset = Vector2.Zero;

        public TriangleBot(World physicsWorld, Vector2 _position, EnemyEventHandler eventHandler, Texture2D texture, Texture2D eyesTexture, Texture2D dieAni, Boolean isAnimated=true)
        {
            this.dieAni = dieAni;
            hitSound = "Trianglehit";
            this.isAnimated = isAnimated;
            this.eyesTexture = eyesTexture;

            objectSize = new Vector2(32, 28);

            startHp = 20;
            hP = startHp;
            Texture = texture;
            physicsWorldRef = physicsWorld;
            damage = 15;
            onColli += eventHandler;
            startPos = _position;

            createNewBody(physicsWorldRef, _position, null);
            // The depth depends on the fixture id; for example, id 50 gives 0.02 + 0.02 = 0.04.
            layerDepth = 0.02f + (1f / Fixture.FixtureId); // for å unngå z-fighting, brukes kun når man tegner!

            if (isAnimated)
                InitAniObject();
        }

        public override void createNewBody(World physicsWorld, Vector2 _position, EnemyEventHandler eventHandler)
        {
            _position /= SCALE; //konverterer pixler om til meter.

            body = new Body(physicsWorld);
            body.Position = _position;

            Vertices Verts = new Vertices(3);
            Vector2 vertice1 = new Vector2(0, 0);
            Vector2 vertice2 = new Vector2(sideLength, 0) / SCALE;

            // The apex is at height 32 × √3 / 2 ≈ 27.7 pixels, which makes the triangle
            // equilateral and close to the 28-pixel objectSize height. Note that sideLength / 2 is
            // integer division, giving 16.
            Vector2 vertice3 = new Vector2(sideLength / 2, sideLength * (float)(Math.Sqrt(3) / 2)) / SCALE;
            
            Verts.Add(vertice1);
            Verts.Add(vertice2);
            Verts.Add(vertice3);

            // The fixture is attached with density 0, and the mass is then set directly to 0.1.
            Fixture = FixtureFactory.AttachPolygon(Verts, 0, body);
            Fixture.Body.BodyType = BodyType.Dynamic;
            body.CollisionCategories = Category.Cat10;
            Fixture.Restitution = 0.0f;
            Fixture.Friction = 1f;
            Fixture.Body.Mass = 0.1f;
            Fixture.Body.IgnoreCCD = true;
            // The centre of mass is moved to the middle of the 32×28 box, (16, 14) pixels, so the
            // body spins around it rather than around the vertex at the body origin.
            Fixture.Body.LocalCenter = objectSize / SCALE / 2;

            Fixture.Body.IgnoreGravity = true;
            // The body collides with every category except Cat16.
            body.CollidesWith = Category.All & ~Category.Cat16;

            Fixture.Body.OnSeparation += new OnSeparationEventHandler(OnSeparation);
            startMass = Fixture.Body.Mass;
            body.AngularVelocity = 4f;

        }


        public override void SaveState()
        {
            base.SaveState();
            // goingLeft is appended after the base entries. ResetToSaved reads it from index 7, so
            // it has to stay the eighth item in l_saved.
            sC.l_saved.Add(goingLeft);
        }

        public override void ResetToSaved()
        {
            base.ResetToSaved();
            // Spin direction is restored from goingLeft as it was saved, after the base slots.
            goingLeft = (bool)sC.l_saved[7];
            Fixture.Body.AngularVelocity = goingLeft ? -4f : 4f;
        }

        public override void ResetToStart()
        {
            base.ResetToStart();
            hP = startHp;
            Fixture.Body.ResetDynamics();
            // The start position is stored in pixels and converted back to meters. Rotation and
            // goingLeft are reset so that they match the +4 spin set above.
            Fixture.Body.Position = startPos/SCALE;

            body.AngularVelocity = 4f;
            isRemoved = false;
            Fixture.Body.Rotation = 0;              //må skrus tilbake til 0 for å dobbeltsjekke at den er på riktig plass
            goingLeft = false;

            if (isAnimated)
                InitAniObject();
        }

        public override void Update(Vector2 ballPos, Double time)
        {
            if (eyeRotation  == -1f)
                FindEyePos();
        }

        public override void Remove()
        {
            isRemoved = true;
            Fixture.Body.ResetDynamics();
             dieAniPos = Fixture.Body.WorldCenter*SCALE;
            // The body is moved far away, (-500, 500) in meters, and dieAniPos keeps its last
            // centre in pixels so Draw can show the death animation where the bot was.
            Fixture.Body.Position = new Vector2(-500, 500);

        }

        public override void ApplyG()
        {
            // prevVelList holds the last four velocities, newest first; once four are stored, the
            // oldest is dropped before the new one is inserted.
            if (prevVelList.Count >= 4)
                prevVelList.RemoveAt(3);

            prevVelList.Insert(0, Fixture.Body.LinearVelocity);

            // Gravity is applied at one twentieth, so an objectGravity of (0, 10) becomes a force
            // of (0, 0.5).
            Fixture.Body.ApplyForce((objectGravity) / 20);
        }

        public override void Reverse()
        {
            goingLeft = !goingLeft;
            // The body is thrown back with the velocity from four ApplyG calls earlier, negated;
            // until four samples exist, only the spin and the direction flag change.
            if (prevVelList.Count > 3)
                Fixture.Body.LinearVelocity = -prevVelList[3];


            Fixture.Body.AngularVelocity *= -1;
        }

        public override void Die()
        {
            base.Die();
            AudioManager.PlaySound("TriangleDeath");
        }

        Vector2 drawPos = Vector2.Zero, drawPosEyes = Vector2.Zero;

        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            if (isRemoved && dieAniDone)
                return;

            // The body drawing uses Position, which is the triangle's first vertex, while the eyes
            // use WorldCenter, the centre of mass set in createNewBody.
            drawPos.X = Fixture.Body.Position.X * SCALE - offset.X;
            drawPos.Y = Fixture.Body.Position.Y * SCALE - offset.Y;

            if (isAnimated)
            {
                drawPosEyes.X = Fixture.Body.WorldCenter.X * SCALE - offset.X;
                drawPosEyes.Y = Fixture.Body.WorldCenter.Y * SCALE - offset.Y;
            }

            // The bot is drawn only within the screen plus a margin, two sizes to the left and top
            // and one size to the right and bottom. The exception is while the death animation is
            // still playing with hP below zero.
            if (drawPos.X > -objectSize.X*2 && drawPos.Y > -objectSize.Y*2 && drawPos.X < GameSettings.SCREEN_WIDTH + objectSize.X && drawPos.Y < GameSettings.SCREEN_HEIGHT + objectSize.Y || (!dieAniDone && hP < 0))
            {
                if (hP > 0)
                {
                    // The origin (32, 28) plus an extra π turns the texture around its far corner,
                    // so when the body's rotation is 0 the image covers drawPos to drawPos + (32,
                    // 28), matching the vertices.
                    spriteBatch.Draw(Texture, drawPos, splintsSRect, Color.White, Fixture.Body.Rotation + MathHelper.Pi, objectSize, 1f, SpriteEffects.None, layerDepth);

                    // A slightly larger depth keeps the eyes just above the body when sorted
                    // FrontToBack. The eyes are mirrored unless the bot is going left.
                    if (eyesTexture != null)
                        spriteBatch.Draw(eyesTexture, drawPosEyes + eyeOffset, SourceRec, Color.White, eyeRotation, new Vector2(16, 16), 1, goingLeft ? SpriteEffects.None : SpriteEffects.FlipHorizontally, layerDepth*1.00001f);
                }
                else
                {
                    if(dieAni != null)
                        spriteBatch.Draw(dieAni, dieAniPos - offset, DieAniRect, Color.White, 0, new Vector2(16, 16), 1, SpriteEffects.None, layerDepth * 1.00002f);
                }
            }


  
        }

        void FindEyePos() 
        {
            // The default case is gravity pointing down, where the eyes move 4 pixels up with no
            // rotation. Each axis-aligned gravity turns the eyes and moves that 4-pixel offset
            // toward the opposite side, and any diagonal gravity keeps the default.
            eyeRotation = 0;

            float offset = 0;
            float amplitude = -4;

            eyeOffset.Y = amplitude;
            eyeOffset.X = offset;

            if (objectGravity.X > 0 && objectGravity.Y == 0)
            {
                eyeRotation = -MathHelper.PiOver2;

                eyeOffset.X = amplitude;
                eyeOffset.Y = -offset;
            }
            else if (objectGravity.X < 0 && objectGravity.Y == 0)
            {
                eyeRotation = MathHelper.PiOver2;

                eyeOffset.X = -amplitude;
                eyeOffset.Y = -offset;
            }
            else if (objectGravity.X == 0 && objectGravity.Y < 0)
            {
                eyeRotation = MathHelper.Pi;

                eyeOffset.Y = -amplitude;
                eyeOffset.X = -offset;
            }
        }

        #region interface
        public override int[] aniStages { get; set; }
        public override int currentStage { get; set; }
        public override double aniTimer { get; set; }
        public override bool inAni { get; set; }
        public override Point frameSize { get; set; }

        public override Rectangle SourceRec
        {
            get { sourceRec.X = currentStage * frameSize.X; if (sourceRec.Width > 0) return sourceRec; else return new Rectangle(0, 0, 32, 32); }
            set { sourceRec = value; }
        }

        public override void InitAniObject()
        {
            frameSize = new Point(32, 32);
            sourceRec = new Rectangle(0, 0, frameSize.X, frameSize.Y);

            // A long first stage of 2000 is followed by five short ones, and the cycle then
            // repeats. The timer starts at a random value below 2000 seeded by the fixture id, so
            // bots with different ids start at different points in the cycle.
            aniStages = new int[] { 2000, 20, 20, 30, 20, 20 };
            currentStage = 0;
            aniTimer = new Random(Fixture.FixtureId).Next(aniStages[0]);


            dieAniRect = new Rectangle(0, 0, frameSize.X, frameSize.Y);
            // Four death stages of 120 each, so the death animation runs for 480 time units.
            dieAniStages = new int[] { 120, 120, 120, 120 };
            dieAniStage = 0;
            
        } 

        public override void UpdateAni(double time)
        {
            // After death, the death animation advances as well, while the eye cycle keeps
            // running.
            if (hP <= 0)
                UpdateDieAni(time);

            aniTimer += time;

            if (aniStages[currentStage] <= aniTimer)
            {
                aniTimer = 0;
                currentStage += 1;
                // Unlike SimpleAni, this cycle wraps back to stage 0; for example, after the sixth
                // stage it returns to the 2000 wait.
                if (currentStage == aniStages.Length)
                    currentStage = 0;
            }
        }
        #endregion
        }
}
