// Stand-in for the Farseer Physics 3.3 library: a small rigid-body engine written for this game
// from what its code calls; not the library's source.

using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    /// <summary>
    /// The corners of a convex polygon in body coordinates, in order (positive signed area).
    /// </summary>
    public class Vertices : List<Vector2>
    {
        /// <summary>
        /// Creates an empty list with room for the given number of corners.
        /// </summary>
        public Vertices(int capacity)
            : base(capacity)
        {
        }
    }
}
