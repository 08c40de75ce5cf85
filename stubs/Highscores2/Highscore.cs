// Small replacement for the score record and event data of the Highscores2 library, written for
// this game from its callers. A score is saved with XmlSerializer, so it keeps a parameterless
// constructor and public settable properties.

using System;

namespace Highscores2
{
    #region Score

    /// <summary>
    /// One score: who made it, when, in which game type, and a statistic kept with it.
    /// </summary>
    public class Highscore
    {
        /// <summary>
        /// Creates an empty score, to be filled with an object initializer.
        /// </summary>
        public Highscore()
        {
        }

        /// <summary>
        /// When the score was made.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// The name of the player who made it.
        /// </summary>
        public string Gamertag { get; set; }

        /// <summary>
        /// The game type the score belongs to.
        /// </summary>
        public string Gametype { get; set; }

        /// <summary>
        /// The score; higher is better.
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// A number kept with the score.
        /// </summary>
        public int Statistic { get; set; }
    }

    #endregion

    #region Event data

    /// <summary>
    /// Data for the event raised when a new score is found.
    /// </summary>
    public class HighscoreEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Data for a network message.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the data for a message.
        /// </summary>
        public MessageEventArgs(string message)
        {
            Message = message;
        }

        /// <summary>
        /// The message.
        /// </summary>
        public string Message { get; private set; }
    }

    /// <summary>
    /// Data for a gamer joining or leaving a network session.
    /// </summary>
    public class GamerEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Data for an established network session.
    /// </summary>
    public class SessionEstablishedEventArgs : EventArgs
    {
    }

    #endregion
}
