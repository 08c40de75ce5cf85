/*
 * Runs the player's blast weapon and draws the ability icons. FireBlast creates a CircleBlast only
 * after the cooldown counter has reached the limit, then resets the counter. Update adds elapsed
 * time to the counter, stores the current enemy list and world, and advances the blasts, dropping
 * any blast whose UpdateIfAlive returns false. When a blast collides, CircleBlast_Event takes the
 * blast's damage from the enemy whose fixture id matches. enemyListRef is set only in Update, so
 * that lookup and getEnemyByID need Update to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;

namespace BallSpill
{
    public class WeaponManager
    {
        /// <summary>
        /// The cooldown limit, in the same units as the time passed to Update.
        /// </summary>
        const int _firePause = 1000;

        public List<EnemyObject> enemyListRef;
        
        public List<CircleBlast> _aliveBlasts;

        private World worldRef;
        public Player playerRef;

        public Texture2D blastTexture;

        private List<Texture2D> guiTexture;

        /// <summary>
        /// Starts at 0, so the first blast is only possible after 1000 has built up.
        /// </summary>
        double _pauseTeller;

        public WeaponManager(World physicsWorld, Player player, Texture2D blastTexture, List<Texture2D> guiTexture)
        {
            this.guiTexture = guiTexture;
            this.blastTexture = blastTexture;
            worldRef = physicsWorld;

            playerRef = player;

            _aliveBlasts = new List<CircleBlast>();
        }

        public void FireBlast(World physicsWorld, Vector2 posisjon)
        {
            if (_pauseTeller >= _firePause)
            {
                AudioManager.PlaySound("Blast", false, 0.6f);
                _aliveBlasts.Add(new CircleBlast(physicsWorld, posisjon, CircleBlast_Event, blastTexture));
                _pauseTeller = 0;
            }
        }
        
        internal void Update(List<EnemyObject> _enemyListRef, World physicsWorld, double time)
        {
            enemyListRef = _enemyListRef;
            worldRef = physicsWorld;

            // The counter stops growing once it reaches the limit. With steps of 16, the blast is
            // ready after 63 updates (1008).
            if (_pauseTeller < _firePause)
            {
                _pauseTeller += time;
            }

            UpdateBlasts(physicsWorld, enemyListRef);
        }


        /// <summary>
        /// A linear search that returns null if no enemy has the given fixture id.
        /// </summary>
        public EnemyObject getEnemyByID(int fixtureId)
        {
            foreach (EnemyObject item in enemyListRef)
            {
                if (item.Fixture.FixtureId == fixtureId) return item;
            }

            return null;
        }

        private void UpdateBlasts(World physicsWorld, List<EnemyObject> _enemyListRef)
        {
            // Removing an item moves the next one into slot i. Lowering both n and i makes that
            // item get checked, and keeps the loop inside the shorter list.
            for (int n = _aliveBlasts.Count, i = 0; i < n; i++)
            {
                if (!_aliveBlasts[i].UpdateIfAlive(physicsWorld))
                {
                    _aliveBlasts.RemoveAt(i);
                    --n;
                    --i;
                }
            }
        }

        public void CircleBlast_Event(CircleBlast blast, Fixture fB)
        {
            // Every enemy whose fixture id matches loses the blast's damage. The hit points are
            // not clamped.
            foreach (EnemyObject item in enemyListRef)
            {
                if (fB.FixtureId == item.Fixture.FixtureId)
                {
                    item.hP -= blast.damage;
                }
            }
        }
      
        public void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            foreach (GameObject blast in _aliveBlasts)
            {
                blast.Draw(spriteBatch, offset);
            }

            // Counts the icons already placed. Each new icon goes 84 pixels further left of x
            // 1120. Blast plus spikes puts blast at 1120 and spikes at 1036. If there is no blast,
            // spikes sit at 1120.
            ushort antall = 0;

            if (playerRef.isBlastAvailable)
            {
                // The blast icon is drawn at full opacity only when the cooldown counter has
                // reached the limit, as FireBlast needs, and is dimmed to 30% otherwise.
                spriteBatch.Draw(guiTexture[(int)GUITextureID.BlastAvailable], new Vector2(1120, 586), null, _pauseTeller >= _firePause ? Color.White : Color.White * 0.3f, 0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1);
                antall += 1;
            }

            // Spikes and shield share one slot, and spikes win when both are available. The shield
            // icon is the last one, so the count is not raised after it.
            if (playerRef.isSpikesAvailable)
            {
                spriteBatch.Draw(guiTexture[(int)GUITextureID.SpikesAvailable], new Vector2(1120 - antall * 84, 586), null, Color.White, 0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1);
                antall += 1;
            }
            else if (playerRef.isShieldAvailable)
            {
                spriteBatch.Draw(guiTexture[(int)GUITextureID.ShieldAvailable], new Vector2(1120 - antall * 84, 586), null, Color.White, 0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1);
            }
        }
    }
}
