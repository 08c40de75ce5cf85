// Stand-in for the network part of the Highscores2 library, written for this game from its
// callers. Sharing scores with other consoles over Xbox LIVE is a network service that is not
// rebuilt: this finds no peers, shares nothing and raises none of its events.

using System;
using Microsoft.Xna.Framework;

namespace Highscores2
{
    /// <summary>
    /// Shares scores with other players over the network; here there is no network to use.
    /// </summary>
    public class XnaNetwork
    {
        #region Attaching

        private XnaNetwork()
        {
        }

        /// <summary>
        /// The network attached last, or null before <see cref="Attach"/>.
        /// </summary>
        public static XnaNetwork Instance { get; private set; }

        /// <summary>
        /// Attaches the network to a game and makes it <see cref="Instance"/>.
        /// </summary>
        public static XnaNetwork Attach(Game game)
        {
            Instance = new XnaNetwork();
            return Instance;
        }

        /// <summary>
        /// Would look for peers to exchange scores with. There is no network, so no peer is ever
        /// found and nothing happens.
        /// </summary>
        public void ShareSomeHighscores()
        {
        }

        #endregion

        #region Events (never raised)

#pragma warning disable 0067
        /// <summary>
        /// Raised when a session ends. No session is ever made, so never raised.
        /// </summary>
        public event EventHandler SessionDisconnected;

        /// <summary>
        /// Raised when a session is made. Never raised.
        /// </summary>
        public event EventHandler<SessionEstablishedEventArgs> SessionEstablished;

        /// <summary>
        /// Raised when a connection is tried. Never raised.
        /// </summary>
        public event EventHandler TryingConnection;

        /// <summary>
        /// Raised when a gamer joins a session. Never raised.
        /// </summary>
        public event EventHandler<GamerEventArgs> GamerJoined;

        /// <summary>
        /// Raised when a gamer leaves a session. Never raised.
        /// </summary>
        public event EventHandler<GamerEventArgs> GamerLeft;

        /// <summary>
        /// Raised on a network error. Never raised.
        /// </summary>
        public event EventHandler<MessageEventArgs> ErrorMessage;
#pragma warning restore 0067

        #endregion
    }
}
