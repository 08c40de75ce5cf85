// Stand-in for the Farseer Physics 3.3 library: a small rigid-body engine written for this game
// from what its code calls; not the library's source.

using System;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// A shape (a circle or a convex polygon) attached to a body, with its collision filter,
    /// surface values and collision handlers. Created by FixtureFactory or BodyFactory.
    /// </summary>
    public class Fixture
    {
        #region Fields

        private static int _nextId;

        /// <summary>
        /// Handlers run when this fixture begins to touch another; assigned with = or +=.
        /// </summary>
        public OnCollisionEventHandler OnCollision;

        /// <summary>
        /// Handlers run when an enabled touching contact of this fixture stops touching.
        /// </summary>
        public OnSeparationEventHandler OnSeparation;

        // Shape in body coordinates: a circle about the origin (LocalPoints null) or a convex
        // polygon whose corners have a positive signed area, with the outward normal of each edge
        // i -> i+1.
        internal readonly float Radius;
        internal readonly Vector2[] LocalPoints;
        internal readonly Vector2[] LocalNormals;

        // Mass properties per unit of density: area, centroid, second moment about the origin.
        internal readonly float Density;
        internal readonly float Area;
        internal readonly Vector2 Centroid;
        internal readonly float UnitInertia;

        // Bounding box from the last UpdateAabb, widened by the margin it was given.
        internal float MinX, MinY, MaxX, MaxY;
        internal bool IsDisposed;

        #endregion

        #region Construction

        /// <summary>
        /// Attaches a circle of the given radius centred on the body origin.
        /// </summary>
        internal Fixture(Body body, float density, float radius)
            : this(body, density)
        {
            Radius = radius;
            Area = MathHelper.Pi * radius * radius;
            Centroid = Vector2.Zero;
            UnitInertia = Area * (0.5f * radius * radius);
            Attach();
        }

        /// <summary>
        /// Attaches a convex polygon; corners given in the other order are reversed.
        /// </summary>
        internal Fixture(Body body, float density, Vector2[] points)
            : this(body, density)
        {
            if (points.Length < 3)
            {
                throw new ArgumentException("A polygon needs at least three corners.");
            }
            int n = points.Length;
            float twiceArea = 0f;
            for (int i = 0; i < n; i++)
            {
                twiceArea += Cross(points[i], points[(i + 1) % n]);
            }
            if (twiceArea < 0f)
            {
                Array.Reverse(points);
            }
            LocalPoints = points;
            LocalNormals = new Vector2[n];
            Vector2 moment = Vector2.Zero;
            float inertia = 0f;
            for (int i = 0; i < n; i++)
            {
                Vector2 p1 = points[i];
                Vector2 p2 = points[(i + 1) % n];
                Vector2 edge = p2 - p1;
                LocalNormals[i] = Vector2.Normalize(new Vector2(edge.Y, -edge.X));
                float cross = Cross(p1, p2);
                Area += 0.5f * cross;
                moment += cross / 6f * (p1 + p2);
                inertia += cross / 12f * (Vector2.Dot(p1, p1) + Vector2.Dot(p1, p2) + Vector2.Dot(p2, p2));
            }
            Centroid = Area > 0f ? moment / Area : points[0];
            UnitInertia = inertia;
            Attach();
        }

        private Fixture(Body body, float density)
        {
            Body = body;
            Density = density;
            FixtureId = _nextId++;
            CollisionCategories = Category.Cat1;
            CollidesWith = Category.All;
            Friction = 0.2f;
        }

        private void Attach()
        {
            Body.FixtureList.Add(this);
            Body.World.FixtureList.Add(this);
            Body.ResetMassData();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The body this fixture was attached to.
        /// </summary>
        public Body Body { get; private set; }

        /// <summary>
        /// A number unique for the process, counted from 0 in creation order.
        /// </summary>
        public int FixtureId { get; private set; }

        /// <summary>
        /// The categories this fixture belongs to (Cat1 by default).
        /// </summary>
        public Category CollisionCategories { get; set; }

        /// <summary>
        /// The categories this fixture collides with (All by default).
        /// </summary>
        public Category CollidesWith { get; set; }

        /// <summary>
        /// A sensor reports touches through its handlers but is never pushed.
        /// </summary>
        public bool IsSensor { get; set; }

        /// <summary>
        /// Surface friction; a pair uses the square root of the product of its two values.
        /// </summary>
        public float Friction { get; set; }

        /// <summary>
        /// Bounciness; a pair uses the larger of its two values.
        /// </summary>
        public float Restitution { get; set; }

        internal bool IsCircle
        {
            get { return LocalPoints == null; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Detaches the fixture from its body. Its contacts end without separation handlers.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            Body.FixtureList.Remove(this);
            Body.World.FixtureList.Remove(this);
            Body.ResetMassData();
        }

        /// <summary>
        /// Writes the polygon's corners and edge normals in world coordinates into the buffers,
        /// growing them if needed, and returns the corner count.
        /// </summary>
        internal int ToWorld(ref Vector2[] points, ref Vector2[] normals)
        {
            int n = LocalPoints.Length;
            if (points.Length < n)
            {
                points = new Vector2[n];
                normals = new Vector2[n];
            }
            for (int i = 0; i < n; i++)
            {
                points[i] = Body.GetWorldPoint(LocalPoints[i]);
                normals[i] = Body.GetWorldVector(LocalNormals[i]);
            }
            return n;
        }

        /// <summary>
        /// Recomputes the world bounding box from the body's current place, widened by margin.
        /// </summary>
        internal void UpdateAabb(float margin)
        {
            if (IsCircle)
            {
                Vector2 c = Body.Origin;
                MinX = c.X - Radius;
                MaxX = c.X + Radius;
                MinY = c.Y - Radius;
                MaxY = c.Y + Radius;
            }
            else
            {
                MinX = MinY = float.MaxValue;
                MaxX = MaxY = float.MinValue;
                foreach (Vector2 local in LocalPoints)
                {
                    Vector2 p = Body.GetWorldPoint(local);
                    MinX = Math.Min(MinX, p.X);
                    MaxX = Math.Max(MaxX, p.X);
                    MinY = Math.Min(MinY, p.Y);
                    MaxY = Math.Max(MaxY, p.Y);
                }
            }
            MinX -= margin;
            MinY -= margin;
            MaxX += margin;
            MaxY += margin;
        }

        internal static float Cross(Vector2 a, Vector2 b)
        {
            return a.X * b.Y - a.Y * b.X;
        }

        #endregion
    }
}
