/*
 * Base class for enemies, built on GameObject. Most behaviour is left to subclasses as empty
 * virtual hooks. Sleep and WakeUp pause and resume the physics body by caching its velocities in
 * private fields. SaveState and ResetToSaved read and refill that same cache, so a snapshot in
 * sC.l_saved round-trips even when it is taken while the enemy sleeps. UpdateDieAni advances the
 * death animation one stage per elapsed duration, and DieAniRect turns the current stage into the
 * source rectangle for drawing.
 */
using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

using BallSpill;

namespace BallSpill
{
    public class EnemyObject : GameObject, I_DynamicObject, I_AnimatedObject
    {
        public List<Vector2> prevVelList = new List<Vector2>();
        public List<Vector2> prevPosList = new List<Vector2>();
        public List<float> prevRotList = new List<float>();

        public GameObject targetObject;
        public EnemyState enemyState;
        public Vector2 prevPos;

        /// <summary>
        /// Raised by OnSeparation with this enemy and the other fixture.
        /// </summary>
        public event EnemyEventHandler onColli;

        public double timer = -1;
        //BallCollider
        public float range = 1.5625f;

        public string hitSound = string.Empty;
        public float layerDepth;

        public bool inRange = false;
        public bool updateAnyway = false;
        public bool isRemoved = false;

        public float startMass;
        public bool sleeping = false;
        private Vector2 linVelocity = Vector2.Zero;
        private float angVelocity = 0.0f;
        
        //Eyes
        public Texture2D eyesTexture;


        //Animation
        public Rectangle dieAniRect;
        public Texture2D dieAni;
        public Vector2 dieAniPos = Vector2.Zero;
        public double dieAniTimer = 0.0;
        public int dieAniStage = 0;
        public int[] dieAniStages;
        public bool dieAniDone = false;

        public EnemyObject()
        {

        }
        public virtual void Update(Vector2 ballPos, double time)
        {
            
        }

        public virtual void ApplyG()
        {

        }

        public virtual void Reverse()
        {

        }

        public virtual void Remove()
        {
        }
        /// <summary>
        /// By default dying only calls Remove, which is empty here, so a subclass has to override
        /// one of the two for anything to happen.
        /// </summary>
        public virtual void Die()
        {
            this.Remove();
        }

        public virtual void createNewBody(World physicsWorld, Vector2 _position, EnemyEventHandler eventHandler)
        {

        }

        public void OnSeparation(Fixture fixtureA, Fixture fixtureB)
        {
            // The test is for inequality with exactly Cat1. A fixture in Cat1 plus any other
            // category, such as Cat1|Cat2, still raises the event.
            if (fixtureB.CollisionCategories != Category.Cat1)
                onColli(this, fixtureB);
        }

        public World physicsWorldRef { get; set; }

        /// <summary>
        /// The velocities are cached before they are zeroed, so WakeUp can give the body back the
        /// motion it had.
        /// </summary>
        public void Sleep()
        {
            sleeping = true;

            //save current linVelocity
            linVelocity = this.Fixture.Body.LinearVelocity;
            angVelocity = this.Fixture.Body.AngularVelocity;

            this.Fixture.Body.ResetDynamics();
            this.Fixture.Body.LinearVelocity = Vector2.Zero;
            this.Fixture.Body.AngularVelocity = 0.0f;

            this.Fixture.Body.Awake = false;

        }
        public void WakeUp()
        {
            // A zero cached value is skipped, so the body keeps whatever velocity it has at that
            // moment. After Sleep that velocity is zero as well.
            if (linVelocity != Vector2.Zero)
            {
                this.Fixture.Body.LinearVelocity = linVelocity;
            }
            if (angVelocity != 0.0f)
            {
                this.Fixture.Body.AngularVelocity = angVelocity;
            }
            this.Fixture.Body.Awake = true;

            sleeping = false;
        }
        

        /// <summary>
        /// The list is rebuilt on every call, so only the latest snapshot is kept. Slots 0 to 6 are
        /// boxed values, and their order must match the casts in ResetToSaved. Reordering the slots
        /// makes those casts throw.
        /// </summary>
        public virtual void SaveState()
        {
            this.sC.hP = this.hP;

            this.sC.l_saved = new List<Object>();
            this.sC.l_saved.Add(this.isRemoved);
            this.sC.l_saved.Add(this.Fixture.Body.Position);
            // A sleeping body stands still; its motion is the one kept by Sleep.
            this.sC.l_saved.Add(this.sleeping ? this.linVelocity : this.Fixture.Body.LinearVelocity);
            this.sC.l_saved.Add(this.sleeping ? this.angVelocity : this.Fixture.Body.AngularVelocity);
            this.sC.l_saved.Add(this.Fixture.Body.Rotation);
            this.sC.l_saved.Add(this.sleeping);
            this.sC.l_saved.Add(this.dieAniDone);
        }
        /// <summary>
        /// This needs an earlier SaveState. Otherwise l_saved is null and indexing it throws after
        /// hP has already been restored. The final WakeUp sets sleeping to false and wakes the
        /// body, so the flag read from slot 5 does not last past this call.
        /// </summary>
        public virtual void ResetToSaved()
        {
            this.hP = this.sC.hP;

            this.isRemoved = (bool)this.sC.l_saved[0];
            this.Fixture.Body.Position = (Vector2)this.sC.l_saved[1];
            this.Fixture.Body.LinearVelocity = (Vector2)this.sC.l_saved[2];
            this.Fixture.Body.AngularVelocity = (float)this.sC.l_saved[3];
            this.Fixture.Body.Rotation = (float)this.sC.l_saved[4];
            this.sleeping = (bool)this.sC.l_saved[5];
            this.dieAniDone = (bool)this.sC.l_saved[6];
            // WakeUp brings back the cached velocities, so the cache takes the saved ones.
            this.linVelocity = (Vector2)this.sC.l_saved[2];
            this.angVelocity = (float)this.sC.l_saved[3];
            this.WakeUp();
        }
        /// <summary>
        /// Clears motion, removal and the death animation. The body's position is not touched here.
        /// </summary>
        public virtual void ResetToStart()
        {
            this.hP = 100;
            this.isRemoved = false;
            this.Fixture.Body.LinearVelocity = Vector2.Zero;
            this.Fixture.Body.AngularVelocity = 0.0f;
            this.Fixture.Body.Rotation = 0.0f;
            this.sleeping = false;

            this.dieAniStage = 0;
            this.dieAniTimer = 0;
            this.dieAniDone = false;
        }

        public virtual void InitAniObject()
        {

        }

        public virtual int currentStage { get; set; }

        public virtual double aniTimer { get; set; }

        public virtual Rectangle SourceRec { get; set; }
        public Rectangle DieAniRect
        {
            get
            {
                // The frame column comes from the stage. For example, stage 2 with frameSize.X of
                // 64 gives X = 128. Y, width and height stay as they were last set.
                dieAniRect.X = dieAniStage * frameSize.X;
                return dieAniRect;
            }
            set
            {
                dieAniRect = value;
            }
        }
        public virtual Point frameSize { get; set; }
        public virtual bool inAni { get; set; }

        public virtual int[] aniStages { get; set; }
        public virtual void UpdateAni(double time) { }

        /// <summary>
        /// dieAniStages holds one duration per stage, in the same unit as time, and must be
        /// non-empty. Time past a stage's threshold is dropped, because the timer resets to 0. With
        /// stages {100, 100, 200}, the third stage ends once 200 has built up. The stage then
        /// reaches 3, which equals Length, so it wraps to 0 and dieAniDone becomes true. Further
        /// calls loop the animation again.
        /// </summary>
        public void UpdateDieAni(double time)
        {
            //update timer
            dieAniTimer += time;

            if (dieAniTimer >= this.dieAniStages[dieAniStage])
            {
                //timer is done -> reset
                dieAniTimer = 0;

                //update stage
                dieAniStage++;

                //if no next stage -> reset
                if (dieAniStage == this.dieAniStages.Length)
                {
                    dieAniStage = 0;
                    dieAniDone = true;
                }
            }
        }
    }
}
