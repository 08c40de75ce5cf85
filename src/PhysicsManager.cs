/*
 * Owns the Farseer World, created with GameSettings.GRAVITY, and advances it once per call. Each
 * step lasts the frame's elapsed seconds, about 0.0167 at 60 frames per second, so the step length
 * varies with frame time.
 */
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace BallSpill
{
    public class PhysicsManager
    {
        public const float scaleBy = 128.0f;

        //This is our physics simulation (the "world")
        public World _physicsWorld;

        private Vector2 _gravity;

        public PhysicsManager()
        {
            _gravity = GameSettings.GRAVITY;
            _physicsWorld = new World(_gravity);
        }

        public void UpdatePhysics(GameTime gameTime)
        {
            _physicsWorld.Step((float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        bool run = false;
    }
}
