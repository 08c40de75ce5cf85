/*
 * Declares the handler signature taking a CircleBlast and a Fixture.
 */
using FarseerPhysics.Dynamics;

namespace BallSpill
{
	public delegate void WeaponEventHandler(CircleBlast blast, Fixture fB);
}
