#region Using Directives
using System;
using Microsoft.Xna.Framework;
#endregion

namespace BallSpill
{
    /// <summary>
    /// If game.Run throws, the game is disposed by the using block. An ExceptionGame is then run to
    /// show the exception.
    /// </summary>
    static class XNALibrary
    {
        /// <summary>
        /// Runs an XNA game safely in a game loop. This provides a fail-safe when
        /// something in the game fails.
        /// </summary>
        /// <typeparam name="T">The game type to run.</typeparam>
        public static void Run<T>()
            where T : Game, new()
        {
            try
            {
                // Initialize an instance of T
                using (T game = new T())
                {
                    // Start the game execution loop
                    game.Run();
                }
            }
            catch (Exception e)
            {
                // Redirect exceptions to an exception XNA Game instance
                using (ExceptionGame eg = new ExceptionGame(e))
                {
                    // Exceptions thrown by the ExceptionGame itself are not caught here.
                    eg.Run();
                }
            }
        }
    }
}
