// Stand-in for the Farseer Physics 3.3 library: a small rigid-body engine written for this game
// from what its code calls; not the library's source.

using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Factories
{
    /// <summary>
    /// Creates bodies that already hold a fixture.
    /// </summary>
    public static class BodyFactory
    {
        /// <summary>
        /// Creates a static body at position holding one solid circle of the given radius.
        /// </summary>
        public static Body CreateCircle(World world, float radius, float density, Vector2 position)
        {
            Body body = new Body(world);
            body.Position = position;
            FixtureFactory.AttachCircle(radius, density, body);
            return body;
        }
    }
}
