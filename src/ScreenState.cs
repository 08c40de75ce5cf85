/*
 * Lists a screen's four states, fixed at values 0 to 3.
 */
namespace BallSpill
{
	public enum ScreenState
	{
		TransitionOn = 0,
		Active = 1,
		TransitionOff = 2,
		Hidden = 3
	}
}
