// Stand-in for the Farseer Physics 3.3 library: a small rigid-body engine written for this game
// from what its code calls; not the library's source.

using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Contacts
{
    /// <summary>
    /// A pair of fixtures whose bounding boxes are close. Handlers receive it; the game reads
    /// nothing from it.
    /// </summary>
    public sealed class Contact
    {
        #region Fields

        /// <summary>
        /// How near two solid shapes count as touching, and the overlap left after correction.
        /// </summary>
        internal const float LinearSlop = 0.005f;

        /// <summary>
        /// One point of the contact manifold, with the solver's data for it.
        /// </summary>
        internal struct ManifoldPoint
        {
            public Vector2 Point;
            public float Separation;
            public bool AtCorner;
            public bool Waiting;
            public Vector2 RA;
            public Vector2 RB;
            public float NormalMass;
            public float TangentMass;
            public float Target;
            public float NormalImpulse;
            public float TangentImpulse;
        }

        // In polygon-circle pairs A is the polygon; otherwise A is the older fixture.
        internal readonly Fixture FixtureA;
        internal readonly Fixture FixtureB;

        // Touching: began and enabled at the last update. Enabled: the handlers' verdict.
        internal bool Touching;
        internal bool Enabled = true;
        internal bool Destroyed;

        // Manifold from the last update: normal from A to B and up to two points.
        internal Vector2 Normal;
        internal int PointCount;
        internal readonly ManifoldPoint[] Points = new ManifoldPoint[2];
        internal float Friction;
        internal int VersionA;
        internal int VersionB;

        #endregion

        internal Contact(Fixture a, Fixture b)
        {
            bool swap = a.IsCircle == b.IsCircle ? b.FixtureId < a.FixtureId : a.IsCircle;
            FixtureA = swap ? b : a;
            FixtureB = swap ? a : b;
        }

        /// <summary>
        /// Key of a fixture pair, the same whichever fixture is given first.
        /// </summary>
        internal static long KeyOf(Fixture a, Fixture b)
        {
            long lo = a.FixtureId < b.FixtureId ? a.FixtureId : b.FixtureId;
            long hi = a.FixtureId < b.FixtureId ? b.FixtureId : a.FixtureId;
            return (lo << 32) | hi;
        }

        /// <summary>
        /// Recomputes the manifold at the bodies' current places and runs the handlers: begin
        /// (A's then B's, the last result deciding) when it starts touching, separation when an
        /// enabled touch ends. A solid pair counts as touching when it is within LinearSlop or
        /// will close that gap during this step at the current velocities.
        /// </summary>
        internal void Update(float dt)
        {
            Fixture a = FixtureA;
            Fixture b = FixtureB;
            Body bodyA = a.Body;
            Body bodyB = b.Body;
            bool sensor = a.IsSensor || b.IsSensor;
            VersionA = bodyA.Version;
            VersionB = bodyB.Version;

            float separation = Narrowphase.Collide(this, !sensor);
            // As in Farseer, a polygon has a skin of twice the slop, which a sensor touches too:
            // so a bounce strip laid in the top of a tile touches the ball resting on the tile.
            bool touching = separation < (a.IsCircle && b.IsCircle ? 0f : 2f * LinearSlop);
            if (!sensor)
            {
                touching = false;
                for (int i = 0; i < PointCount; i++)
                {
                    Vector2 dv = RelativeVelocity(bodyA, bodyB, Points[i].Point - bodyA.WorldCenter,
                        Points[i].Point - bodyB.WorldCenter);
                    float approach = Vector2.Dot(dv, Normal) * dt;
                    bool closes = Points[i].Separation + (approach < 0f ? approach : 0f) < LinearSlop;
                    Points[i].Waiting = false;
                    if (Points[i].AtCorner && Points[i].Separation > 0f)
                    {
                        // Near a polygon corner the normal turns as the circle moves, so the gap
                        // counts as closing only if the circle's path really passes within its
                        // radius of the corner (a ball rolling along a row of tiles must not hit
                        // the corners at the seams); otherwise the solver leaves the point alone.
                        closes = SweepHitsCorner(i, dt);
                        Points[i].Waiting = !closes;
                    }
                    touching |= closes;
                }
            }

            bool wasTouching = Touching;
            Touching = touching;
            Enabled = true;
            if (touching && !wasTouching)
            {
                bool enabled = true;
                OnCollisionEventHandler handlerA = a.OnCollision;
                if (handlerA != null)
                {
                    enabled = handlerA(a, b, this);
                }
                OnCollisionEventHandler handlerB = b.OnCollision;
                if (handlerB != null)
                {
                    enabled = handlerB(b, a, this);
                }
                Enabled = enabled;
                Touching = enabled;
            }
            else if (!touching && wasTouching)
            {
                OnSeparationEventHandler separationA = a.OnSeparation;
                if (separationA != null)
                {
                    separationA(a, b);
                }
                OnSeparationEventHandler separationB = b.OnSeparation;
                if (separationB != null)
                {
                    separationB(b, a);
                }
            }

            // A moving body pushing against a sleeping one wakes it.
            if (Touching && !a.IsSensor && !b.IsSensor)
            {
                if (bodyA.IsActive && bodyB.BodyType == BodyType.Dynamic && !bodyB.Awake)
                {
                    bodyB.Awake = true;
                }
                else if (bodyB.IsActive && bodyA.BodyType == BodyType.Dynamic && !bodyA.Awake)
                {
                    bodyA.Awake = true;
                }
            }
        }

        /// <summary>
        /// True when the centre of circle B, moving for dt relative to polygon A, comes closer
        /// to the corner of point i than the radius (less half the slop).
        /// </summary>
        private bool SweepHitsCorner(int i, float dt)
        {
            Body a = FixtureA.Body;
            Body b = FixtureB.Body;
            float radius = FixtureB.Radius;
            float separation = Points[i].Separation;
            Vector2 corner = Points[i].Point - 0.5f * separation * Normal;
            Vector2 center = Points[i].Point + (radius + 0.5f * separation) * Normal;
            Vector2 move = dt * (b.LinVel + Spin(b.AngVel, center - b.WorldCenter)
                - a.LinVel - Spin(a.AngVel, corner - a.WorldCenter));
            float lengthSquared = move.LengthSquared();
            float t = lengthSquared > 0f ? MathHelper.Clamp(Vector2.Dot(corner - center, move) / lengthSquared, 0f, 1f) : 0f;
            return Vector2.Distance(center + t * move, corner) < radius - 0.5f * LinearSlop;
        }

        /// <summary>
        /// Velocity of a point at offset r on a body spinning at w.
        /// </summary>
        internal static Vector2 Spin(float w, Vector2 r)
        {
            return new Vector2(-w * r.Y, w * r.X);
        }

        /// <summary>
        /// Velocity of B's point at offset rb relative to A's point at offset ra.
        /// </summary>
        internal static Vector2 RelativeVelocity(Body a, Body b, Vector2 ra, Vector2 rb)
        {
            return b.LinVel + Spin(b.AngVel, rb) - a.LinVel - Spin(a.AngVel, ra);
        }
    }
}
