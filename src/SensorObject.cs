using FarseerPhysics.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;

namespace BallSpill {
	/// <summary>
	/// Raised when a fixture enters a sensor.
	/// </summary>
	public delegate void SensorEventHandler(SensorObject s, Fixture creep);
	/// <summary>
	/// Raised when a fixture leaves a sensor, with the same arguments as SensorEventHandler.
	/// </summary>
	public delegate void SensorSeparationEventHandler(SensorObject s, Fixture creep);

	/// <summary>
	/// Base of every sensor and pickup: a body that reports what touches it through onColli and
	/// draws its texture at the body's position.
	/// </summary>
	public class SensorObject : GameObject, I_DynamicObject
	{

		public event SensorEventHandler onColli;

		public bool hidden;
		public bool crashed;
		/// <summary>
		/// A pie already taken in the save; it is drawn faded.
		/// </summary>
		public bool covered;
		public Vector2 rotOrigin;
		public Rectangle sourceRectangle;

		public SensorObject()
		{
			// -1 means not oriented yet; EnemyManager turns such sensors by the pull tiles.
			rotation = -1f;
		}

		/// <summary>
		/// Raises onColli with the other fixture. Returning true keeps the contact, so it fires once
		/// per touch.
		/// </summary>
		public bool OnCollision(Fixture fixtureA, Fixture fixtureB, Contact contact)
		{
			onColli(this, fixtureB);
			return true;
		}

		/// <summary>
		/// Returns true when the sensor is finished; the base never is.
		/// </summary>
		public virtual bool Update(double time, Vector2 playerPos)
		{
			return false;
		}

		public virtual void SaveState()
		{
		}

		public virtual void ResetToSaved()
		{
		}

		public virtual void ResetToStart()
		{
		}

		public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
		{
			if (Texture == null)
				return;
			spriteBatch.Draw(Texture, Fixture.Body.Position * SCALE - offset,
				sourceRectangle == Rectangle.Empty ? (Rectangle?)null : sourceRectangle,
				covered ? Color.White * 0.4f : Color.White, rotation == -1f ? 0f : rotation,
				rotOrigin, 1f, SpriteEffects.None, 0.8f);
		}
	}

}
