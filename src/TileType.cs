/*
 * Surface kinds a tile can have, numbered 0 to 3.
 */
namespace BallSpill
{
	public enum TileType
	{
		Normal = 0,
		Bounce = 1,
		Slippery = 2,
		Sticky = 3
	}
}
