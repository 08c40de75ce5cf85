// Stand-in for the Farseer Physics 3.3 library: a small rigid-body engine written for this game
// from what its code calls; not the library's source.
// The game names these namespaces in using directives but takes nothing from them, so they are
// declared here and left empty.

namespace FarseerPhysics
{
}

namespace FarseerPhysics.Collision
{
}

namespace FarseerPhysics.Collision.Shapes
{
}

namespace FarseerPhysics.Controllers
{
}

namespace FarseerPhysics.Dynamics.Joints
{
}

namespace FarseerPhysics.Common.Decomposition
{
}

namespace FarseerPhysics.Common.ConvexHull
{
}

namespace FarseerPhysics.Common.PolygonManipulation
{
}

namespace FarseerPhysics.DebugViews
{
}

namespace FarseerPhysics.DebugView
{
}
