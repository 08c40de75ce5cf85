using FarseerPhysics.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace BallSpill
{
	/// <summary>
	/// Contract for objects drawn from a sprite sheet, advanced by elapsed time.
	/// </summary>
	interface I_AnimatedObject
	{

		void InitAniObject();

		/// <summary>
		/// Index of the current animation stage.
		/// </summary>
		int currentStage {set;get;}		//hvor i animasjonen sparitet er.

		double aniTimer {set;get;}		// time ellapsed since last frame change
		Rectangle SourceRec {set;get;}	// Sourcerectangle

		Point frameSize{set;get;}		// framestørrelse

		bool inAni {set;get;}

		int[]  aniStages {set;get;}

		/// <summary>
		/// Receives elapsed time, which is accumulated in aniTimer to decide when the frame
		/// changes.
		/// </summary>
		void UpdateAni(double time);
	}
}
