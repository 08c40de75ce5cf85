/*
 * Carries one PlayerIndex as event arguments. It is fixed at construction and can be read but not
 * changed.
 */
using System;
using Microsoft.Xna.Framework;

namespace BallSpill
{
    internal class PlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
