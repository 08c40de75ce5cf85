/*
 * A one-shot sprite animation. It reads 32×64 frames laid out side by side in its texture and
 * advances one frame each time its stage duration has passed. Once the last stage is over,
 * currentStage equals aniStages.Length, and both UpdateAni and Draw return at once, so the object
 * stops advancing and drawing. InitAniObject must run before UpdateAni, which reads aniStages.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
namespace BallSpill
{
    class SimpleAni : GameObject, I_AnimatedObject
    {
        public int[] aniStages { get; set; }
        public int currentStage { get; set; }
        public double aniTimer { get; set; }
        public bool inAni { get; set; }
        public Point frameSize { get; set; }

        public Rectangle sourceRec;
        public Rectangle SourceRec
        {
            get
            {
                // The frame is chosen by moving the rectangle along X; for example, stage 2 reads
                // from x = 64.
                sourceRec.X = currentStage * frameSize.X;
                // A zero width means InitAniObject has not set the rectangle yet, so a default
                // 32×32 rectangle at the origin is returned.
                if (sourceRec.Width > 0)
                    return sourceRec;
                else
                    return new Rectangle(0, 0, 32, 32);
            }
            set
            {
                sourceRec = value;
            }
        }

        public void InitAniObject()
        {
            
            frameSize = new Point(32, 64);
            sourceRec = new Rectangle(0, 0, frameSize.X, frameSize.Y);

            // The five stages add up to 290 time units in total.
            aniStages = new int[] { 50, 50, 90, 50, 50 };
            currentStage = 0;
            aniTimer = 0;
        }

        public void UpdateAni(double time)
        {
            if (currentStage == aniStages.Length)
                return;

            aniTimer += time;

            if (aniStages[currentStage] <= aniTimer)
            {
                // The timer resets to 0 rather than keeping the overshoot, so any surplus time in
                // a step is dropped.
                aniTimer = 0;
                currentStage += 1;
            }
        }
        public override void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            if (currentStage == aniStages.Length)
                return;

            // A fixed layer depth of 0.0203 places the sprite within sprite batches that sort by
            // depth.
            spriteBatch.Draw(Texture, position - offset, SourceRec, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0.0203f);
        }

    }
}
