// Stand-in for the Farseer Physics 3.3 library: a small rigid-body engine written for this game
// from what its code calls; not the library's source.

using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Factories
{
    /// <summary>
    /// Attaches new fixtures to existing bodies.
    /// </summary>
    public static class FixtureFactory
    {
        /// <summary>
        /// Attaches a box of the given full width and height, centred on offset (body coordinates).
        /// </summary>
        public static Fixture AttachRectangle(float width, float height, float density, Vector2 offset, Body body)
        {
            float x = width / 2f;
            float y = height / 2f;
            Vector2[] corners =
            {
                offset + new Vector2(-x, -y),
                offset + new Vector2(x, -y),
                offset + new Vector2(x, y),
                offset + new Vector2(-x, y),
            };
            return new Fixture(body, density, corners);
        }

        /// <summary>
        /// Attaches a circle of the given radius centred on the body origin.
        /// </summary>
        public static Fixture AttachCircle(float radius, float density, Body body)
        {
            return new Fixture(body, density, radius);
        }

        /// <summary>
        /// Attaches a convex polygon with the given corners (body coordinates).
        /// </summary>
        public static Fixture AttachPolygon(Vertices vertices, float density, Body body)
        {
            return new Fixture(body, density, vertices.ToArray());
        }
    }
}
