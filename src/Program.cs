#region Using Statements
#endregion

namespace BallSpill
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Starts the game loop with Game1 as the game type.
            XNALibrary.Run<Game1>();
        }
    }
}
