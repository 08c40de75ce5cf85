/*
 * Contract for objects that can save their state and be reset.
 */
namespace BallSpill {
	interface I_DynamicObject  {

		void SaveState();
		void ResetToSaved();
		void ResetToStart();

	}
}
