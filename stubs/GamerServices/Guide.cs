// Stand-in for the Xbox LIVE Guide of XNA's GamerServices, written for this game from its
// callers. The Guide is a console service that is not rebuilt here: it is never visible, shows
// no message box, sign-in pane or marketplace, and it always answers that the game is an
// unpaid trial unless a test's own code switches Guide.SimulateTrialMode off.

using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The icon a Guide message box would show.
    /// </summary>
    public enum MessageBoxIcon
    {
        /// <summary>
        /// An error icon.
        /// </summary>
        Error,
    }

    /// <summary>
    /// The system Guide: trial state, visibility, message boxes, sign-in and marketplace.
    /// </summary>
    public static class Guide
    {
        #region Trial mode

        private static bool simulateTrialMode = true;

        /// <summary>
        /// The trial state that <see cref="IsTrialMode"/> reports. It starts true (the game is
        /// not paid for); only a test's own code may set it. Nothing in the game, no setting,
        /// environment variable, start option or date changes it.
        /// </summary>
        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }

        /// <summary>
        /// True while the game is the unpaid trial: the value of <see cref="SimulateTrialMode"/>.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return simulateTrialMode; }
        }

        #endregion

        #region Visibility, sign-in and marketplace

        /// <summary>
        /// Whether the Guide overlay is open. There is no Guide, so this is always false.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Would open the sign-in pane. There is no Guide, so nothing is shown and the signed-in
        /// profiles stay as they are.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        /// <summary>
        /// Would open the marketplace so the player can buy the game. No profile may buy content
        /// and there is no marketplace, so this does nothing.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        #endregion

        #region Message boxes

        /// <summary>
        /// Asks for a message box for a player. There is no Guide to show it, so it completes at
        /// once with no button chosen: the callback (if any) runs before this returns, and
        /// <see cref="EndShowMessageBox"/> gives null.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback,
            object state)
        {
            return BeginShowMessageBox(title, text, buttons, focusButton, icon, callback, state);
        }

        /// <summary>
        /// Asks for a message box. There is no Guide to show it, so it completes at once with no
        /// button chosen: the callback (if any) runs before this returns, and
        /// <see cref="EndShowMessageBox"/> gives null.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback,
            object state)
        {
            if (buttons == null)
            {
                throw new ArgumentNullException("buttons");
            }
            MessageBoxResult result = new MessageBoxResult(state);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        /// <summary>
        /// The button chosen in a message box from <see cref="BeginShowMessageBox(string, string,
        /// IEnumerable{string}, int, MessageBoxIcon, AsyncCallback, object)"/>: always null, as
        /// no box is shown and no button is chosen.
        /// </summary>
        public static int? EndShowMessageBox(IAsyncResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }
            if (!(result is MessageBoxResult))
            {
                throw new ArgumentException("The result does not come from BeginShowMessageBox.", "result");
            }
            return null;
        }

        /// <summary>
        /// The completed result of a message box that was never shown.
        /// </summary>
        private sealed class MessageBoxResult : IAsyncResult
        {
            private readonly object state;
            private ManualResetEvent waitHandle;

            public MessageBoxResult(object state)
            {
                this.state = state;
            }

            public object AsyncState
            {
                get { return state; }
            }

            public WaitHandle AsyncWaitHandle
            {
                get
                {
                    if (waitHandle == null)
                    {
                        waitHandle = new ManualResetEvent(true);
                    }
                    return waitHandle;
                }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }

        #endregion
    }
}
