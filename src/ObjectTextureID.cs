/*
 * Numbers the object textures and declares the delegate type for pickup events.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace BallSpill
{
	public enum ObjectTextureID
	{
		  /// <summary>
		  /// Values run from 0 to 25 with no gaps or repeats.
		  /// </summary>
		  TriangleBot=0
		, Spike1=1
		, Spike2=2
		, MomentTile=3
		, MovingTile=4
		, ElevatorTile=5
		, Checkpoint=6
		, TriangleBotEyes=7
		, Pie=8
		, AttackSquare=9
		, PentaMonster=10
		, Pickup_Blast=11
		, Pickup_Spikes=12
		, Pickup_Health=13
		, Finis32x32 = 14
		, Pickup_Shield = 15
		, BreakableTile = 16
		, AttackSquareEyes = 17
		, FallingTile = 18
		, PentaEyes=19
		, PentaSplints=20
		, BreakableTileCorner=21
		, AttackSquareDeath=22
		, PentaDeath=23
		, TriEnDeath=24
		, FallingSpike = 25
	}

	/// <summary>
	/// Handlers receive the pickup object and a Fixture.
	/// </summary>
	public delegate void PickupEventHandler(PickupObject s, Fixture creep);

}
