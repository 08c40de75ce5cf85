// Stand-in for the Farseer Physics 3.3 library: a small rigid-body engine written for this game
// from what its code calls; not the library's source.

using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// Moves the bodies through one step: gravity and forces, then sequential impulses on the
    /// touching contacts (normal and friction), then positions, then a few passes that push
    /// overlapping shapes apart, leaving a small overlap so resting contacts stay touching.
    /// </summary>
    internal sealed class ContactSolver
    {
        private const int VelocityIterations = 8;
        private const int PositionIterations = 3;
        private const float Baumgarte = 0.2f;
        private const float MaxCorrection = 0.2f;
        private const float RestitutionThreshold = 1f;

        private readonly List<Contact> _active = new List<Contact>();

        internal void Solve(List<Body> bodies, List<Contact> contacts, Vector2 gravity, float dt)
        {
            foreach (Body b in bodies)
            {
                IntegrateVelocity(b, gravity, dt);
            }
            _active.Clear();
            foreach (Contact c in contacts)
            {
                if (Prepare(c, dt))
                {
                    _active.Add(c);
                }
            }
            for (int i = 0; i < VelocityIterations; i++)
            {
                foreach (Contact c in _active)
                {
                    SolveVelocity(c);
                }
            }
            foreach (Body b in bodies)
            {
                if (b.IsActive)
                {
                    b.Center = b.Center0 + dt * b.LinVel;
                    b.SolverAngle = b.Angle0 + dt * b.AngVel;
                }
            }
            for (int i = 0; i < PositionIterations; i++)
            {
                foreach (Contact c in _active)
                {
                    SolvePosition(c);
                }
            }
            foreach (Body b in bodies)
            {
                if (b.IsActive)
                {
                    b.SetAngle(b.SolverAngle);
                    b.Origin = b.Center - b.GetWorldVector(b.LocalCenter);
                }
            }
        }

        /// <summary>
        /// Records the body's starting place and applies gravity and forces to a moving dynamic
        /// body. Only moving dynamic bodies take impulses from contacts.
        /// </summary>
        private static void IntegrateVelocity(Body b, Vector2 gravity, float dt)
        {
            b.Center0 = b.WorldCenter;
            b.Center = b.Center0;
            b.Angle0 = b.Angle;
            b.SolverAngle = b.Angle;
            bool moving = b.IsActive && b.BodyType == BodyType.Dynamic;
            b.SolverInvMass = moving ? b.InvMass : 0f;
            b.SolverInvI = moving ? b.InvI : 0f;
            if (moving)
            {
                if (!b.IgnoreGravity)
                {
                    b.LinVel += dt * gravity;
                }
                b.LinVel += dt * b.InvMass * b.Force;
                b.AngVel += dt * b.InvI * b.Torque;
            }
        }

        /// <summary>
        /// Sets up an enabled, touching, solid contact whose bodies were not moved by a handler
        /// since its manifold was taken; false for every other contact.
        /// </summary>
        private static bool Prepare(Contact c, float dt)
        {
            Fixture fa = c.FixtureA;
            Fixture fb = c.FixtureB;
            Body a = fa.Body;
            Body b = fb.Body;
            if (!c.Touching || !c.Enabled || c.PointCount == 0 || fa.IsSensor || fb.IsSensor
                || fa.IsDisposed || fb.IsDisposed || c.VersionA != a.Version || c.VersionB != b.Version
                || (a.SolverInvMass == 0f && b.SolverInvMass == 0f))
            {
                return false;
            }
            c.Friction = (float)Math.Sqrt(fa.Friction * fb.Friction);
            float restitution = Math.Max(fa.Restitution, fb.Restitution);
            Vector2 n = c.Normal;
            Vector2 t = new Vector2(-n.Y, n.X);
            for (int i = 0; i < c.PointCount; i++)
            {
                Contact.ManifoldPoint p = c.Points[i];
                p.RA = p.Point - a.Center0;
                p.RB = p.Point - b.Center0;
                p.NormalMass = EffectiveMass(a, b, p.RA, p.RB, n);
                p.TangentMass = EffectiveMass(a, b, p.RA, p.RB, t);
                float vn = Vector2.Dot(Contact.RelativeVelocity(a, b, p.RA, p.RB), n);
                // A hard hit on a bouncy surface bounces back by the restitution; otherwise a gap
                // may be closed within this step, and touching shapes stop approaching.
                p.Target = restitution > 0f && vn < -RestitutionThreshold ? -restitution * vn
                    : p.Separation > 0f ? -p.Separation / dt : 0f;
                p.NormalImpulse = 0f;
                p.TangentImpulse = 0f;
                c.Points[i] = p;
            }
            return true;
        }

        private static void SolveVelocity(Contact c)
        {
            Body a = c.FixtureA.Body;
            Body b = c.FixtureB.Body;
            Vector2 n = c.Normal;
            Vector2 t = new Vector2(-n.Y, n.X);
            for (int i = 0; i < c.PointCount; i++)
            {
                Contact.ManifoldPoint p = c.Points[i];
                if (p.Waiting)
                {
                    continue;
                }

                // Normal: no approach faster than the target allows, never pulling.
                float vn = Vector2.Dot(Contact.RelativeVelocity(a, b, p.RA, p.RB), n);
                float total = Math.Max(p.NormalImpulse + p.NormalMass * (p.Target - vn), 0f);
                ApplyImpulse(a, b, p.RA, p.RB, (total - p.NormalImpulse) * n);
                p.NormalImpulse = total;

                // Friction: stop sliding, within friction times the normal impulse.
                float vt = Vector2.Dot(Contact.RelativeVelocity(a, b, p.RA, p.RB), t);
                float limit = c.Friction * p.NormalImpulse;
                total = MathHelper.Clamp(p.TangentImpulse - p.TangentMass * vt, -limit, limit);
                ApplyImpulse(a, b, p.RA, p.RB, (total - p.TangentImpulse) * t);
                p.TangentImpulse = total;

                c.Points[i] = p;
            }
        }

        /// <summary>
        /// Pushes overlapping shapes apart along the normal, estimating the overlap from how far
        /// each body has moved and turned since the manifold was taken.
        /// </summary>
        private static void SolvePosition(Contact c)
        {
            Body a = c.FixtureA.Body;
            Body b = c.FixtureB.Body;
            Vector2 n = c.Normal;
            for (int i = 0; i < c.PointCount; i++)
            {
                Contact.ManifoldPoint p = c.Points[i];
                if (p.Waiting)
                {
                    continue;
                }
                Vector2 moveA = a.Center - a.Center0 + Contact.Spin(a.SolverAngle - a.Angle0, p.RA);
                Vector2 moveB = b.Center - b.Center0 + Contact.Spin(b.SolverAngle - b.Angle0, p.RB);
                float separation = p.Separation + Vector2.Dot(n, moveB - moveA);
                float correction = MathHelper.Clamp(Baumgarte * (separation + Contact.LinearSlop), -MaxCorrection, 0f);
                if (correction < 0f)
                {
                    Vector2 push = -correction * p.NormalMass * n;
                    a.Center -= a.SolverInvMass * push;
                    a.SolverAngle -= a.SolverInvI * Fixture.Cross(p.RA, push);
                    b.Center += b.SolverInvMass * push;
                    b.SolverAngle += b.SolverInvI * Fixture.Cross(p.RB, push);
                }
            }
        }

        private static float EffectiveMass(Body a, Body b, Vector2 ra, Vector2 rb, Vector2 direction)
        {
            float crossA = Fixture.Cross(ra, direction);
            float crossB = Fixture.Cross(rb, direction);
            float k = a.SolverInvMass + b.SolverInvMass + a.SolverInvI * crossA * crossA + b.SolverInvI * crossB * crossB;
            return k > 0f ? 1f / k : 0f;
        }

        /// <summary>
        /// Applies impulse to B and its opposite to A, at the given offsets from their centres.
        /// </summary>
        private static void ApplyImpulse(Body a, Body b, Vector2 ra, Vector2 rb, Vector2 impulse)
        {
            a.LinVel -= a.SolverInvMass * impulse;
            a.AngVel -= a.SolverInvI * Fixture.Cross(ra, impulse);
            b.LinVel += b.SolverInvMass * impulse;
            b.AngVel += b.SolverInvI * Fixture.Cross(rb, impulse);
        }
    }
}
