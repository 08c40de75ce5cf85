// Stand-in for the Farseer Physics 3.3 library: a small rigid-body engine written for this game
// from what its code calls; not the library's source.

using System;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Contacts
{
    /// <summary>
    /// Shape tests for circles and convex polygons: the separation of a pair (negative when
    /// the shapes overlap) and, when asked, a manifold of up to two points.
    /// </summary>
    internal static class Narrowphase
    {
        /// <summary>
        /// Points farther apart than this are left out of the manifold; it is more than any
        /// body of the game travels in one step.
        /// </summary>
        internal const float SpeculativeDistance = 0.2f;

        private static Vector2[] _pointsA = new Vector2[8];
        private static Vector2[] _normalsA = new Vector2[8];
        private static Vector2[] _pointsB = new Vector2[8];
        private static Vector2[] _normalsB = new Vector2[8];

        /// <summary>
        /// Returns the separation of the contact's shapes at their bodies' current places; with
        /// wantPoints, also fills the contact's normal (A to B) and points.
        /// </summary>
        internal static float Collide(Contact c, bool wantPoints)
        {
            c.PointCount = 0;
            Fixture a = c.FixtureA;
            Fixture b = c.FixtureB;
            int countA = a.IsCircle ? 0 : a.ToWorld(ref _pointsA, ref _normalsA);
            if (b.IsCircle)
            {
                Vector2 centerB = b.Body.Origin;
                if (a.IsCircle)
                {
                    return CircleCircle(c, a.Body.Origin, a.Radius, centerB, b.Radius, wantPoints);
                }
                return PolygonCircle(c, countA, centerB, b.Radius, wantPoints);
            }
            int countB = b.ToWorld(ref _pointsB, ref _normalsB);
            return PolygonPolygon(c, countA, countB, wantPoints);
        }

        private static float CircleCircle(Contact c, Vector2 centerA, float radiusA, Vector2 centerB, float radiusB, bool wantPoints)
        {
            Vector2 d = centerB - centerA;
            float distance = d.Length();
            float separation = distance - radiusA - radiusB;
            if (wantPoints && separation < SpeculativeDistance)
            {
                c.Normal = distance > 1e-6f ? d / distance : new Vector2(0f, 1f);
                AddPoint(c, centerA + c.Normal * (radiusA + 0.5f * separation), separation);
            }
            return separation;
        }

        private static float PolygonCircle(Contact c, int count, Vector2 center, float radius, bool wantPoints)
        {
            // The polygon edge the centre is farthest outside of (or least inside of).
            float best = float.MinValue;
            int edge = 0;
            for (int i = 0; i < count; i++)
            {
                float s = Vector2.Dot(_normalsA[i], center - _pointsA[i]);
                if (s > best)
                {
                    best = s;
                    edge = i;
                }
            }
            Vector2 normal = _normalsA[edge];
            float separation = best - radius;
            bool atCorner = false;
            if (separation < SpeculativeDistance && best > 1e-6f)
            {
                // Outside the polygon: the nearest feature is that edge or one of its ends.
                Vector2 v1 = _pointsA[edge];
                Vector2 v2 = _pointsA[(edge + 1) % count];
                bool pastV1 = Vector2.Dot(center - v1, v2 - v1) <= 0f;
                bool pastV2 = Vector2.Dot(center - v2, v1 - v2) <= 0f;
                if (pastV1 || pastV2)
                {
                    atCorner = true;
                    Vector2 d = center - (pastV1 ? v1 : v2);
                    float distance = d.Length();
                    normal = d / distance;
                    separation = distance - radius;
                }
            }
            if (wantPoints && separation < SpeculativeDistance)
            {
                c.Normal = normal;
                AddPoint(c, center - normal * (radius + 0.5f * separation), separation);
                c.Points[0].AtCorner = atCorner;
            }
            return separation;
        }

        private static float PolygonPolygon(Contact c, int countA, int countB, bool wantPoints)
        {
            int edgeA;
            int edgeB;
            float separationA = MaxSeparation(_pointsA, _normalsA, countA, _pointsB, countB, out edgeA);
            float separationB = MaxSeparation(_pointsB, _normalsB, countB, _pointsA, countA, out edgeB);
            float separation = Math.Max(separationA, separationB);
            if (!wantPoints || separation >= SpeculativeDistance)
            {
                return separation;
            }

            // The reference face is the edge of greatest separation (A's unless B's is clearly
            // greater); the incident edge is the other polygon's edge facing it most.
            bool flip = separationB > separationA + 0.1f * Contact.LinearSlop;
            Vector2[] refPoints = flip ? _pointsB : _pointsA;
            Vector2[] refNormals = flip ? _normalsB : _normalsA;
            Vector2[] incPoints = flip ? _pointsA : _pointsB;
            Vector2[] incNormals = flip ? _normalsA : _normalsB;
            int refCount = flip ? countB : countA;
            int incCount = flip ? countA : countB;
            int refEdge = flip ? edgeB : edgeA;

            Vector2 normal = refNormals[refEdge];
            Vector2 v1 = refPoints[refEdge];
            Vector2 v2 = refPoints[(refEdge + 1) % refCount];
            int incEdge = 0;
            float minDot = float.MaxValue;
            for (int i = 0; i < incCount; i++)
            {
                float dot = Vector2.Dot(normal, incNormals[i]);
                if (dot < minDot)
                {
                    minDot = dot;
                    incEdge = i;
                }
            }
            Vector2 p1 = incPoints[incEdge];
            Vector2 p2 = incPoints[(incEdge + 1) % incCount];

            // Clip the incident edge to the reference face's side planes.
            Vector2 tangent = Vector2.Normalize(v2 - v1);
            if (!Clip(ref p1, ref p2, -tangent, -Vector2.Dot(tangent, v1))
                || !Clip(ref p1, ref p2, tangent, Vector2.Dot(tangent, v2)))
            {
                return separation;
            }
            c.Normal = flip ? -normal : normal;
            AddClipped(c, p1, v1, normal);
            AddClipped(c, p2, v1, normal);
            return separation;
        }

        /// <summary>
        /// Adds an incident point near enough the reference face (through v1, facing normal), at
        /// the point halfway between the two.
        /// </summary>
        private static void AddClipped(Contact c, Vector2 p, Vector2 v1, Vector2 normal)
        {
            float s = Vector2.Dot(normal, p - v1);
            if (s < SpeculativeDistance)
            {
                AddPoint(c, p - 0.5f * s * normal, s);
            }
        }

        /// <summary>
        /// The greatest distance by which any edge of polygon 1 has all of polygon 2 outside it.
        /// </summary>
        private static float MaxSeparation(Vector2[] points1, Vector2[] normals1, int count1, Vector2[] points2, int count2, out int edge)
        {
            float best = float.MinValue;
            edge = 0;
            for (int i = 0; i < count1; i++)
            {
                float min = float.MaxValue;
                for (int j = 0; j < count2; j++)
                {
                    min = Math.Min(min, Vector2.Dot(normals1[i], points2[j] - points1[i]));
                }
                if (min > best)
                {
                    best = min;
                    edge = i;
                }
            }
            return best;
        }

        /// <summary>
        /// Keeps the part of segment p1-p2 where dot(normal, p) is at most offset; false if none
        /// of it is left.
        /// </summary>
        private static bool Clip(ref Vector2 p1, ref Vector2 p2, Vector2 normal, float offset)
        {
            float d1 = Vector2.Dot(normal, p1) - offset;
            float d2 = Vector2.Dot(normal, p2) - offset;
            if (d1 > 0f && d2 > 0f)
            {
                return false;
            }
            if (d1 > 0f)
            {
                p1 += (p2 - p1) * (d1 / (d1 - d2));
            }
            else if (d2 > 0f)
            {
                p2 += (p1 - p2) * (d2 / (d2 - d1));
            }
            return true;
        }

        private static void AddPoint(Contact c, Vector2 point, float separation)
        {
            c.Points[c.PointCount].Point = point;
            c.Points[c.PointCount].Separation = separation;
            c.Points[c.PointCount].AtCorner = false;
            c.Points[c.PointCount].Waiting = false;
            c.PointCount++;
        }
    }
}
