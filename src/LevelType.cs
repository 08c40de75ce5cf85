/*
 * Lists the three level materials: stone, ice and lava.
 */
namespace BallSpill
{
	public enum LevelType
	{
		Stone,
		Ice,
		Lava
	}
}
