namespace BallSpill
{
	/// <summary>
	/// Tile numbers come in start and end pairs, for example SFullH 1 with EFullH 2 and SDiagonal1
	/// 17 with EDiagonal1 18.
	/// </summary>
	public static class IDRegisterTiles
	{

		#region starting tiles

		/// <summary>
		/// Start-tile numbers; the matching end tile for each shape is in the next group and must
		/// not collide with any of these.
		/// </summary>
		public const int
			SFullH=1,
			SFullV=3,
			SDiagonal1=17,				// lok bla nedtilhøyre
			SDiagonal2=16,				// lok bla opptilhøyre
			SDiagonal3=14,				// lok bla nedtilvenstre
			SDiagonal4=12,				// lok bla oppvenstre
			SDoubleDiagonal1=28,
			SDoubleDiagonal2=7,
			SDoubleDiagonal3=10,
			SDoubleDiagonal4=5,
			SDoubleDiagonal5=19,
			SDoubleDiagonal6=26,
			SDoubleDiagonal7=21,
			SDoubleDiagonal8=23;

		#endregion 

		#region ending tile


		public const int
			EFullH=2,
			EFullV=4,
			EDiagonal1=18,				// lok bla nedtilhøyre
			EDiagonal2=15,				// lok bla opptilhøyre
			EDiagonal3=13,				// lok bla nedtilvenstre
			EDiagonal4=11,				// lok bla oppvenstre
			EDoubleDiagonal1=27,
			EDoubleDiagonal2=8,
			EDoubleDiagonal3=9,
			EDoubleDiagonal4=6,
			EDoubleDiagonal5=20,
			EDoubleDiagonal6=25,
			EDoubleDiagonal7=22,
			EDoubleDiagonal8=24;
		#endregion


		#region textures 

		/// <summary>
		/// Every tile number above sits below this value of 32.
		/// </summary>
		public const int STOP = 32;

		#endregion 

	}


}
