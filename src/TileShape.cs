/*
 * Values are set explicitly and not in declaration order; for example, FullV is 21 and Null is 20.
 * Together they cover 0 to 21 without gaps.
 */
namespace BallSpill
{
	public enum TileShape
	{
		FullH = 0,
		FullV = 21,
		Diagonal1 = 1,
		Diagonal2 = 2,
		Diagonal3 = 3,
		Diagonal4 = 4,
		TileLong300 = 5,
		TileLong10 = 12,
		TileLong50 = 13,
		TileLongV10 = 14,
		TileLong5 = 15,
		DoubleDiagonal1 = 6,
		DoubleDiagonal2 = 7,
		DoubleDiagonal3 = 8,
		DoubleDiagonal2x5 = 18,
		DoubleDiagonal3x5 = 19,
		DoubleDiagonal4 = 9,
		DoubleDiagonal5 = 10,
		DoubleDiagonal6 = 11,
		DoubleDiagonal7 = 16,
		DoubleDiagonal8 = 17,
		Null = 20
	}
}
