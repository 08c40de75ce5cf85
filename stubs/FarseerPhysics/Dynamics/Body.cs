// Stand-in for the Farseer Physics 3.3 library: a small rigid-body engine written for this game
// from what its code calls; not the library's source.

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// A rigid body: an origin (Position) and an angle (Rotation) carrying fixtures. New bodies
    /// are Static, awake and allowed to sleep.
    /// </summary>
    public class Body
    {
        #region Fields

        internal readonly World World;
        internal readonly List<Fixture> FixtureList = new List<Fixture>();

        // Motion state. The origin is kept; the centre of mass is origin + R * localCenter.
        internal Vector2 Origin;
        internal float Angle;
        internal float Cos = 1f;
        internal float Sin;
        internal Vector2 LinVel;
        internal float AngVel;
        internal Vector2 Force;
        internal float Torque;
        internal float InvMass;
        internal float InvI;

        // Bumped by every Position or Rotation write, so contact data taken before a teleport
        // is not solved.
        internal int Version;

        // Solver scratch for one step: centre and angle when solving began and now, and the
        // inverse mass and inertia the solver uses (0 for bodies that are not moving dynamics).
        internal Vector2 Center0;
        internal Vector2 Center;
        internal float Angle0;
        internal float SolverAngle;
        internal float SolverInvMass;
        internal float SolverInvI;

        private BodyType _bodyType = BodyType.Static;
        private Vector2 _localCenter;
        private float _mass;
        private bool _awake = true;
        private bool _fixedRotation;

        #endregion

        /// <summary>
        /// Creates a static body at the world origin and adds it to the world.
        /// </summary>
        public Body(World world)
        {
            World = world;
            SleepingAllowed = true;
            world.BodyList.Add(this);
        }

        #region Motion

        /// <summary>
        /// The body origin in world units; writing it moves the body there at once.
        /// </summary>
        public Vector2 Position
        {
            get { return Origin; }
            set
            {
                Origin = value;
                Version++;
            }
        }

        /// <summary>
        /// The angle in radians about the origin.
        /// </summary>
        public float Rotation
        {
            get { return Angle; }
            set
            {
                SetAngle(value);
                Version++;
            }
        }

        /// <summary>
        /// Velocity of the centre of mass. Ignored on static bodies; a non-zero value wakes.
        /// </summary>
        public Vector2 LinearVelocity
        {
            get { return LinVel; }
            set
            {
                if (_bodyType == BodyType.Static)
                {
                    return;
                }
                if (value != Vector2.Zero)
                {
                    _awake = true;
                }
                LinVel = value;
            }
        }

        /// <summary>
        /// Spin in radians per second. Ignored on static bodies; a non-zero value wakes.
        /// </summary>
        public float AngularVelocity
        {
            get { return AngVel; }
            set
            {
                if (_bodyType == BodyType.Static)
                {
                    return;
                }
                if (value != 0f)
                {
                    _awake = true;
                }
                AngVel = value;
            }
        }

        /// <summary>
        /// The centre of mass relative to the origin, in body coordinates. Only dynamic bodies
        /// take a new value.
        /// </summary>
        public Vector2 LocalCenter
        {
            get { return _localCenter; }
            set
            {
                if (_bodyType == BodyType.Dynamic)
                {
                    _localCenter = value;
                }
            }
        }

        /// <summary>
        /// The centre of mass in world coordinates.
        /// </summary>
        public Vector2 WorldCenter
        {
            get { return GetWorldPoint(_localCenter); }
        }

        /// <summary>
        /// Zeroes the velocities and the force gathered for the next step.
        /// </summary>
        public void ResetDynamics()
        {
            LinVel = Vector2.Zero;
            AngVel = 0f;
            Force = Vector2.Zero;
            Torque = 0f;
        }

        /// <summary>
        /// Adds a force at the body origin for the next step and wakes the body (dynamic only).
        /// </summary>
        public void ApplyForce(Vector2 force)
        {
            if (_bodyType != BodyType.Dynamic)
            {
                return;
            }
            _awake = true;
            Force += force;
            Torque += Fixture.Cross(Origin - WorldCenter, force);
        }

        /// <summary>
        /// Changes the velocity at once by impulse / mass and wakes the body (dynamic only).
        /// </summary>
        public void ApplyLinearImpulse(Vector2 impulse)
        {
            if (_bodyType != BodyType.Dynamic)
            {
                return;
            }
            _awake = true;
            LinVel += InvMass * impulse;
        }

        #endregion

        #region Type and mass

        /// <summary>
        /// Static, kinematic or dynamic. Making a body static stops it; any change recomputes
        /// the mass and wakes the body.
        /// </summary>
        public BodyType BodyType
        {
            get { return _bodyType; }
            set
            {
                if (_bodyType == value)
                {
                    return;
                }
                _bodyType = value;
                ResetMassData();
                if (value == BodyType.Static)
                {
                    LinVel = Vector2.Zero;
                    AngVel = 0f;
                }
                Force = Vector2.Zero;
                Torque = 0f;
                _awake = true;
            }
        }

        /// <summary>
        /// The mass, from the fixtures' density and area (1 when every density is 0). Only
        /// dynamic bodies take a new value; it leaves the rotational inertia as it is.
        /// </summary>
        public float Mass
        {
            get { return _mass; }
            set
            {
                if (_bodyType != BodyType.Dynamic)
                {
                    return;
                }
                _mass = value > 0f ? value : 1f;
                InvMass = 1f / _mass;
            }
        }

        /// <summary>
        /// When true, contacts never turn the body and its spin is stopped.
        /// </summary>
        public bool FixedRotation
        {
            get { return _fixedRotation; }
            set
            {
                if (_fixedRotation == value)
                {
                    return;
                }
                _fixedRotation = value;
                AngVel = 0f;
                ResetMassData();
            }
        }

        /// <summary>
        /// Recomputes mass, centre and rotational inertia from the fixtures. A dynamic body whose
        /// fixtures add up to no mass gets mass 1 and no rotational response to contacts.
        /// </summary>
        internal void ResetMassData()
        {
            _mass = 0f;
            InvMass = 0f;
            InvI = 0f;
            _localCenter = Vector2.Zero;
            if (_bodyType != BodyType.Dynamic)
            {
                return;
            }
            float mass = 0f;
            float inertia = 0f;
            Vector2 center = Vector2.Zero;
            foreach (Fixture f in FixtureList)
            {
                if (f.Density <= 0f)
                {
                    continue;
                }
                mass += f.Density * f.Area;
                center += f.Density * f.Area * f.Centroid;
                inertia += f.Density * f.UnitInertia;
            }
            if (mass > 0f)
            {
                center /= mass;
                _mass = mass;
            }
            else
            {
                _mass = 1f;
            }
            InvMass = 1f / _mass;
            inertia -= mass * center.LengthSquared();
            if (inertia > 0f && !_fixedRotation)
            {
                InvI = 1f / inertia;
            }
            _localCenter = center;
        }

        #endregion

        #region Sleep and flags

        /// <summary>
        /// A body put to sleep is stopped and frozen until a non-zero velocity, a force or an
        /// impulse wakes it (or a moving body touches it).
        /// </summary>
        public bool Awake
        {
            get { return _awake; }
            set
            {
                _awake = value;
                if (!value)
                {
                    ResetDynamics();
                }
            }
        }

        /// <summary>
        /// Kept for the game; this engine never puts bodies to sleep by itself.
        /// </summary>
        public bool SleepingAllowed { get; set; }

        /// <summary>
        /// Kept for the game; this engine has no continuous collision.
        /// </summary>
        public bool IsBullet { get; set; }

        /// <summary>
        /// Kept for the game; this engine has no continuous collision.
        /// </summary>
        public bool IgnoreCCD { get; set; }

        /// <summary>
        /// When true, world gravity does not act on the body.
        /// </summary>
        public bool IgnoreGravity { get; set; }

        /// <summary>
        /// Awake and not static: its contacts are updated each step.
        /// </summary>
        internal bool IsActive
        {
            get { return _awake && _bodyType != BodyType.Static; }
        }

        #endregion

        #region Fixture-wide settings

        /// <summary>
        /// Makes every attached fixture a sensor, or solid.
        /// </summary>
        public bool IsSensor
        {
            set
            {
                foreach (Fixture f in FixtureList)
                {
                    f.IsSensor = value;
                }
            }
        }

        /// <summary>
        /// Sets the category of every attached fixture.
        /// </summary>
        public Category CollisionCategories
        {
            set
            {
                foreach (Fixture f in FixtureList)
                {
                    f.CollisionCategories = value;
                }
            }
        }

        /// <summary>
        /// Sets the collision mask of every attached fixture.
        /// </summary>
        public Category CollidesWith
        {
            set
            {
                foreach (Fixture f in FixtureList)
                {
                    f.CollidesWith = value;
                }
            }
        }

        /// <summary>
        /// The average friction of the attached fixtures; setting it sets every fixture's.
        /// </summary>
        public float Friction
        {
            get
            {
                if (FixtureList.Count == 0)
                {
                    return 0f;
                }
                float sum = 0f;
                foreach (Fixture f in FixtureList)
                {
                    sum += f.Friction;
                }
                return sum / FixtureList.Count;
            }
            set
            {
                foreach (Fixture f in FixtureList)
                {
                    f.Friction = value;
                }
            }
        }

        /// <summary>
        /// Sets the restitution of every attached fixture.
        /// </summary>
        public float Restitution
        {
            set
            {
                foreach (Fixture f in FixtureList)
                {
                    f.Restitution = value;
                }
            }
        }

        /// <summary>
        /// Adding a handler adds it to every fixture attached at that moment.
        /// </summary>
        public event OnCollisionEventHandler OnCollision
        {
            add
            {
                foreach (Fixture f in FixtureList)
                {
                    f.OnCollision += value;
                }
            }
            remove
            {
                foreach (Fixture f in FixtureList)
                {
                    f.OnCollision -= value;
                }
            }
        }

        /// <summary>
        /// Adding a handler adds it to every fixture attached at that moment.
        /// </summary>
        public event OnSeparationEventHandler OnSeparation
        {
            add
            {
                foreach (Fixture f in FixtureList)
                {
                    f.OnSeparation += value;
                }
            }
            remove
            {
                foreach (Fixture f in FixtureList)
                {
                    f.OnSeparation -= value;
                }
            }
        }

        #endregion

        #region Transform helpers

        internal void SetAngle(float angle)
        {
            Angle = angle;
            Cos = (float)Math.Cos(angle);
            Sin = (float)Math.Sin(angle);
        }

        internal Vector2 GetWorldVector(Vector2 local)
        {
            return new Vector2(Cos * local.X - Sin * local.Y, Sin * local.X + Cos * local.Y);
        }

        internal Vector2 GetWorldPoint(Vector2 local)
        {
            return Origin + GetWorldVector(local);
        }

        #endregion
    }
}
