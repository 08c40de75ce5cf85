/*
 * Implements a spinning pentagon enemy with no gravity of its own. When the ball comes within
 * range on both axes, a timer starts along with the stretch animation. After the delay, Explode
 * wakes the pre-built TriangleBot pieces, launches them outward from the centre and removes the
 * pentagon body. For the next 1500 the pieces fall under half the monster's gravity and are drawn
 * in its place, and then they are removed. Each save or reset cascades to every piece, and the
 * monster's own extra state sits at the end of sC.l_saved.
 */
using System;
using System.Collections.Generic;
using FarseerPhysics.Common;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BallSpill
{
    class PentaMonster : EnemyObject
    {
        int sideLength = 32;

        Vector2 drawPos = Vector2.Zero;
        Vector2 drawPosEyes = Vector2.Zero;

        float angularVelocity = 1.5f;
        List<TriangleBot> triangleList = new List<TriangleBot>();

        /// <summary>
        /// Time from arming to explosion. It equals the stretch animation's total of 400 + 100 +
        /// 100 + 100, so the stretch plays out just before the blast.
        /// </summary>
        double delay = 700;
        bool isExploded = false;


        /// <summary>
        /// -1 marks the eye angle as not yet worked out. The first Update computes it from
        /// objectGravity at that point.
        /// </summary>
        float eyeRotation = -1;
        SpriteEffects seEyes;

        Texture2D splintsTexture;

        public PentaMonster(World physicsWorld, Vector2 _position, EnemyEventHandler eventHandler, Texture2D texture, Texture2D splintsTexture, Texture2D eyesTexture, Texture2D dieAni)
        {
            this.dieAni = dieAni;
            this.eyesTexture = eyesTexture;
            this.splintsTexture = splintsTexture;
            range = 1.5625f; // 200 pixler
            objectSize = new Vector2(sideLength, sideLength);
            Texture = texture;
            physicsWorldRef = physicsWorld;
            damage = 25;
            onColli += eventHandler;
            // Stored in pixels: createNewBody and ResetToStart divide by SCALE.
            startPos = _position;

            createNewBody(physicsWorldRef, _position, eventHandler);
            InitAniObject();

        }

        public override void createNewBody(World physicsWorld, Vector2 _position, EnemyEventHandler eventHandler)
        {       

            _position /= SCALE;
            body = new Body(physicsWorld);
            body.Position = _position;
			Vertices vertices = new Vertices(5);

			// The vertices lie on a circle of radius sideLength/SCALE, starting at π/2 and
			// stepping 72°. i = 0 gives (0, r), a point straight down the Y axis.
			for(float i = 0; i < 5; i++){
				double angle = Math.PI/2 + (i*2*Math.PI)/5;
				float x = (float)(Math.Cos(angle));
				float y = (float)(Math.Sin(angle));
				x *= (float)sideLength / SCALE; 
				y *= (float)sideLength / SCALE;
				vertices.Add(new Vector2(x,y));
			}

			// Density 0 here, and the body mass is set directly to 0.1 below.
			Fixture = FixtureFactory.AttachPolygon(vertices, 0f, body);
            Fixture.Body.BodyType = BodyType.Dynamic;
			body.CollisionCategories = FarseerPhysics.Dynamics.Category.Cat10;
			Fixture.Restitution = 0.0f;
			Fixture.Friction = 0.8f;
			Fixture.Body.Mass = 0.1f;
			Fixture.Body.IgnoreGravity = true;
			Fixture.Body.IgnoreCCD = true;

            // Cat10 is the pentagon's own category, so pentagons pass through one another.
            body.CollidesWith = Category.All & ~Category.Cat16 & ~Category.Cat10;
			Fixture.Body.OnSeparation += OnSeparation;
				
			body.AngularVelocity = angularVelocity;

            // Depth depends on the fixture id, so separate monsters get slightly different draw
            // depths.
            layerDepth = .02f + 1f / Fixture.FixtureId;


            // Pieces are built ahead of time at a parking spot, reset and put to sleep, so Explode
            // only has to wake, place and push them.
            for (int i = 0; i <= 5; i++)
            {
                triangleList.Add(
                    new TriangleBot(physicsWorld, new Vector2(-100, 580), eventHandler, splintsTexture, null, null, false)
                    );

                if (splintsTexture.Width > 32)
                {
                    // With a wide splint sheet, pieces cycle through three 32 px columns. For
                    // example, i = 4 gives X = 32.
                    triangleList[i].splintsSRect = new Rectangle(i % 3 * 32, 0, 32, 32);
                }
                triangleList[i].Fixture.Body.Awake = false;
                triangleList[i].ResetToStart();
                triangleList[i].Sleep();
            }



        }

        

        public override void ResetToStart()
        {

            updateAnyway = false;
            hP = 100;
            timer = -1;
            isRemoved = false;
            Fixture.Body.ResetDynamics();


            // startPos is in pixels, so it is converted back to physics units here.
            Fixture.Body.Position = startPos / SCALE;
            isExploded = false;
            body.AngularVelocity = angularVelocity;
            inRange = false;
            foreach (EnemyObject e in triangleList)
            {
                e.Fixture.Body.Awake = false;
                e.ResetToStart();
                e.Sleep();
            }

            
        }



        public override void SaveState()
        {
            base.SaveState();
            // Three entries are appended after the base state, so ResetToSaved reads them back
            // from the end (Count - 3 to Count - 1).
            sC.l_saved.Add(timer);
            sC.l_saved.Add(isExploded);
            sC.l_saved.Add(updateAnyway);

            foreach (EnemyObject e in triangleList)
            {
                e.SaveState();
            }
        }


        public override void ResetToSaved()
        {
            base.ResetToSaved();

            timer = Convert.ToDouble(sC.l_saved[sC.l_saved.Count - 3]);
            isExploded = Convert.ToBoolean(sC.l_saved[sC.l_saved.Count - 2]);
            updateAnyway = Convert.ToBoolean(sC.l_saved[sC.l_saved.Count - 1]);

            foreach (EnemyObject e in triangleList)
            {
                e.ResetToSaved();
            }
        }



        public override void Update(Vector2 ballPos, double time)
        {

            if (hP <= 0)
                return;

            if (eyeRotation == -1)
            {
                FindEyePos();
            }

            if (isExploded)
            {

                timer += time;

                // Pieces are removed together, so the first piece's flag tells whether the
                // explosion has finished.
                if (triangleList[0].isRemoved)
                {
                    return;
                }

                for (int i = 0; i < 5; i++)
                {
                    // Until 1500 has passed, each piece gets gravity every frame. After that it is
                    // removed and put to sleep.
                    if (timer > 1500)
                    {
                        triangleList[i].Remove();
                        triangleList[i].Fixture.Body.Awake = false;
                        triangleList[i].Sleep();

                    }
                    triangleList[i].ApplyG();

                }
                return;
            }

            if (isRemoved)
                return;

            if (timer >= 0 && !isExploded)
            {
                timer += time;
            }

            // Explode sets timer to 0, so after this the same timer measures the explosion's 1500
            // instead.
            if (timer > delay)
            {
                Explode();
                Remove();
            }

            // A square window in physics units: the ball must lie within range on both X and Y.
            // inRange is true only on the frame that arms the timer, because the else branch
            // clears it on every later frame.
            if (timer < 0 && range > Math.Abs(ballPos.X - Fixture.Body.Position.X) && range > Math.Abs(ballPos.Y - Fixture.Body.Position.Y))
            {
                timer = 0;
                aniTimer = 0;
                inRange = true;

                AudioManager.PlaySound("Pentastretch", false, 0.6f); 
            }
            else
            {
                inRange = false; 
            }

            // The eyes mirror when the spin direction changes sign.
            if (seEyes == SpriteEffects.None && body.AngularVelocity < 0)
            {
                seEyes = SpriteEffects.FlipHorizontally;
            }
            else if (seEyes == SpriteEffects.FlipHorizontally && body.AngularVelocity > 0)
            {
                seEyes = SpriteEffects.None;
            }
        }



        void Explode()
        {
            AudioManager.StopSound("Pentastretch");
            AudioManager.PlaySound("Penta Blast", false, 0.6f);
            

            timer = 0;
            updateAnyway = true;
            isExploded = true;
            double angle = 0;
            for (int i = 0; i < 5; i++)
            {
                triangleList[i].Fixture.Body.Awake = true;
                triangleList[i].WakeUp();

                // The pieces fan out at multiples of 72°: i = 0 is pushed along +X and i = 1 at
                // 72°, each with a unit impulse from the pentagon's centre.
                angle = (i) * 2 * Math.PI / 5;
                triangleList[i].Fixture.Body.Position = Fixture.Body.Position;
                // The pieces fall at half the monster's gravity, spin five times faster and lose
                // their friction.
                triangleList[i].objectGravity = objectGravity / 2;
                triangleList[i].Fixture.Body.AngularVelocity *= 5;
                triangleList[i].Fixture.Body.Friction = 0;
                triangleList[i].Fixture.Body.ApplyLinearImpulse(new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)));

            }
        }

        public override void Remove()
        {
            Fixture.Body.ResetDynamics();
            // The death-animation position is captured before the body moves to fixed off-area
            // coordinates.
            dieAniPos = Fixture.Body.WorldCenter * SCALE;
            Fixture.Body.Position = new Vector2(-600, -100);
            isRemoved = true;

        }

        public override void ApplyG()
        {
            // The list keeps the last four velocities, newest first. Reverse uses the oldest one.
            if (prevVelList.Count >= 4) // Prev Vel
            {
                prevVelList.RemoveAt(3);
            }
            prevVelList.Insert(0, Fixture.Body.LinearVelocity);

            Fixture.Body.ApplyForce(objectGravity);

        }

        public override void Reverse()
        {
            // With fewer than four samples only the spin is reversed. Otherwise the velocity
            // becomes the negation of the one from four ApplyG calls earlier.
            if (prevVelList.Count > 3)
            {
                Fixture.Body.LinearVelocity = -prevVelList[3]; // Prev Vel
            }

            Fixture.Body.AngularVelocity *= -1;

        }

        void FindEyePos()
        {
            // Downward or diagonal gravity keeps the eyes at 0. Gravity to the right gives -π/2,
            // to the left π/2, and upward π.
            eyeRotation = 0;


            if (objectGravity.X > 0 && objectGravity.Y == 0)
            {
                eyeRotation = -(float)Math.PI / 2;
            }
            else if (objectGravity.X < 0 && objectGravity.Y == 0)
            {
                eyeRotation = (float)Math.PI / 2;
            }
            else if (objectGravity.X == 0 && objectGravity.Y < 0)
            {
                eyeRotation = (float)Math.PI;
            }

        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {

            // Until 1500 after the blast, only the pieces are drawn, instead of the body.
            if (isExploded && timer < 1500)
            {
                foreach (EnemyObject enemy in triangleList)
                {
                    enemy.Draw(spriteBatch, offset);
                }

                return;
            }


            drawPos.X = Fixture.Body.Position.X * SCALE - offset.X;
            drawPos.Y = Fixture.Body.Position.Y * SCALE - offset.Y;
            drawPosEyes.X = Fixture.Body.WorldCenter.X * SCALE - offset.X;
            drawPosEyes.Y = Fixture.Body.WorldCenter.Y * SCALE - offset.Y;


            // The body is drawn only when it lies on screen with a margin, unless the death
            // animation is still running at its saved position.
            if ((drawPos.X > -objectSize.X * 2 && drawPos.Y > -objectSize.Y * 2 && drawPos.X < GameSettings.SCREEN_WIDTH + objectSize.X && drawPos.Y < GameSettings.SCREEN_HEIGHT + objectSize.Y) || (!dieAniDone && hP <= 0))
            {
                if (hP > 0)
                {
                    spriteBatch.Draw(Texture, drawPos, SourceRec, Color.White, Fixture.Body.Rotation + (float)Math.PI, new Vector2(sideLength, sideLength), 1f, SpriteEffects.None, layerDepth);
                    spriteBatch.Draw(eyesTexture, drawPosEyes, null, Color.White, eyeRotation, new Vector2(32, 32), 1f, seEyes, layerDepth * 1.00001f);
                }
                else
                {
                    if (dieAni != null)
                    {
                        spriteBatch.Draw(dieAni, dieAniPos - offset, DieAniRect, Color.White, Fixture.Body.Rotation + (float)Math.PI, new Vector2(32, 32), 1f, SpriteEffects.None, layerDepth * 1.00002f);
                    }
                }
            }
        }

        public override int[] aniStages { get; set; }

        public override int currentStage { get; set; }

        public override double aniTimer { get; set; }

        public override bool inAni { get; set; }

        public override Point frameSize { get; set; }

        public Rectangle sourceRecAni;
        Vector2 drawPosAni;

        public override Rectangle SourceRec
        {
            get
            {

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

        public override void InitAniObject()
        {
            frameSize = new Point(64, 64);
            sourceRecAni = new Rectangle(0, 0, frameSize.X, frameSize.Y);
            // Four stretch frames that run once after arming. UpdateAni then returns to frame 0
            // and stops.
            aniStages = new int[] { 400, 100, 100, 100 };

            currentStage = 0;
            aniTimer = -1;
            drawPosAni = Vector2.Zero;
            position = body.Position * SCALE;
            seEyes = SpriteEffects.None;

            dieAniRect = new Rectangle(0, 0, frameSize.X, frameSize.Y);
            // Five 75-long death frames, stepped by UpdateDieAni while hP is 0 or below.
            dieAniStages = new int[] { 75, 75, 75, 75, 75 };
            dieAniStage = 0;
        }

        public override void UpdateAni(double time)
        {
            if (hP <= 0)
            {
                UpdateDieAni(time);
            }

            if (aniTimer < 0)
            {
                return;
            }

            aniTimer += time;

            if (aniStages[currentStage] <= aniTimer)
            {
                aniTimer = 0;
                currentStage++;

                if (currentStage == aniStages.Length)
                {
                    // Unlike a death animation, the stretch cycle returns to the first frame and
                    // then waits for the next aniTimer = 0.
                    currentStage = 0;
                    aniTimer = -1;
                }
            }
        }
    }
}
