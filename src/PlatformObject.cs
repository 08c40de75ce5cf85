/*
 * Base for platforms, in which every member is an empty or false-returning hook for subclasses.
 * Update(double) and Draw are declared virtual anew instead of as overrides, so they hide
 * GameObject's versions. A call made through a GameObject reference runs the base hooks instead of
 * these.
 */
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace BallSpill
{
    public class PlatformObject : GameObject, I_DynamicObject
    {
        public float totalLength;

        public virtual bool Update(double time)
        {
            // The default reports false. A subclass returns its own result.
            return false;
        }
        public virtual void ReverseOrStop() { }
        public virtual void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
        }

        public virtual void TestInView(Rectangle viewRect) { }

        public virtual void SaveState() { }
        public virtual void ResetToSaved() { }
        public virtual void ResetToStart() { }
    }
}
