using FarseerPhysics.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace BallSpill {
	/// <summary>
	/// Raised when a fixture enters a sensor.
	/// </summary>
	public delegate void SensorEventHandler(SensorObject s, Fixture creep);
	/// <summary>
	/// Raised when a fixture leaves a sensor, with the same arguments as SensorEventHandler.
	/// </summary>
	public delegate void SensorSeparationEventHandler(SensorObject s, Fixture creep);

}
