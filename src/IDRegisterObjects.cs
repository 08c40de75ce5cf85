/*
 * Gives each kind of placeable object an integer ID equal to the code of one character, so a
 * character cast to int can be compared straight against these constants.
 */
namespace BallSpill
{
	public static class IDRegisterObjects
	{
		/// <summary>
		/// Values are character codes, e.g. StartPosition is (int)'A' = 65 and Pie is (int)'a' =
		/// 97; case matters, and every code here is distinct.
		/// </summary>
		public const int
			Pie = (int)'a',
			TriangleBot = (int)'Y',
			BounceSensor = (int)'Q',
			SpikesSensor = (int)'R',
			FallingDeathSensor = (int)'[',
			AttackSquare = (int)'\\',
			PentaMonster = (int)']',
			FallingDeathRange = (int)'O',
			ReturnSensor = (int)'M',
			DeathSensor = (int)'Z',
			SlipperySensor = (int)'V',
			MomentumSensor = (int)'N',
			FallingTile = (int)'S',
			MomentumPlatform = (int)'T',
			MovingPlatform = (int)'U',
			ElevatorPlatform = (int)'W',
			BreakableTile = (int)'X',
			DownArrow = (int)'I',
			UpArrow = (int)'J',
			LeftArrow = (int)'K',
			RightArrow = (int)'L',
			StartPosition = (int)'A',
			FinishSensor = (int)'B',
			CheckpointSensor = (int)'C',
			Pickup_Blast = (int)'b',
			Pickup_Spikes = (int)'c',
			Pickup_Health = (int)'d',
			Pickup_Shield = (int)'e',
			Image1 = (int)'i',
			Image2 = (int)'j',
			Image3 = (int)'k',
			Image4 = (int)'l',
			Image5 = (int)'m',
			ObjImage1 = (int)'q',
			ObjImage2 = (int)'r',
			ObjImage3 = (int)'s',
			ObjImage4 = (int)'t',
			ObjImage5 = (int)'u';

	}
}
