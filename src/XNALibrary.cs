#region Using Directives
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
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
                // MonoGame DesktopGL queues a disposed game's GL context for the next device to
                // delete, which crashes once its window is gone: drop it and leave it to the
                // process's end.
                ((List<IntPtr>)typeof(GraphicsDevice).GetField("_disposeContexts",
                    BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();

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
