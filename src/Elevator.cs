#region File Description
//-----------------------------------------------------------------------------
// Elevator.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.DebugViews;
using FarseerPhysics;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Common.ConvexHull;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Common.PolygonManipulation;
using System.IO;
using System.Xml.Serialization;
#endregion

namespace BallSpill
{
    /// <summary>
    /// Handler for events raised by an elevator platform involving the player's fixture.
    /// </summary>
    public delegate void ElevatorEventHandler(ElevatorPlatform e, Fixture playerFix);
    
}
