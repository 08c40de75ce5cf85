#region File Description
//-----------------------------------------------------------------------------
// Mechanics.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.DebugViews;
using System.Xml.Serialization;
using System.IO;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework.Input;
#endregion

namespace BallSpill
{
    /// <summary>
    /// Three enemy states; Attacking is declared first, so it is the value 0 and the default for an
    /// unset EnemyState.
    /// </summary>
    public enum EnemyState { Attacking, Patrolling, OnGuard }

    /// <summary>
    /// Delegate for enemy events, receiving the enemy object and the other Fixture, fB, whose role
    /// depends on the event that raises it.
    /// </summary>
    public delegate void EnemyEventHandler(EnemyObject creep, Fixture fB);

}
