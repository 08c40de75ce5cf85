/*
 * Numbers the background textures, starting at zero.
 */
namespace BallSpill
{
	public static class IDRegisterTexture
	{
		public const int
			BG_LightBlueTri=0,
			BG_Cave1=1;

	}


}
