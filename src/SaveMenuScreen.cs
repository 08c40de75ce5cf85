/*
 * A menu with two entries, one to reset all progress and one to go back. Reset opens a
 * confirmation box, and accepting it calls UserData.ResetAll. Leaving through Back runs OnCancel,
 * which saves values and level data through Global before the base class closes the menu. The
 * cursor starts on Back.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace BallSpill
{
    /// <summary>
    /// Menu for managing the saved progress.
    /// </summary>
    class SaveMenuScreen : MenuScreen
    {
        #region Fields

        MenuEntry resetMenuEntry;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public SaveMenuScreen()
            : base("")
        {
            // Create our menu entries.
           resetMenuEntry = new MenuEntry("Reset All Progress", null);
            MenuEntry backMenuEntry = new MenuEntry("Back", null);
            
            // Hook up menu event handlers.
            resetMenuEntry.Selected += ResetMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(resetMenuEntry);
            MenuEntries.Add(backMenuEntry);

            // Index 1 is Back, the second entry added, so the entry that erases progress is not
            // highlighted at first.
            selectedEntry = 1;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        /// <summary>
        /// Saves the data before leaving the menu.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // The saves run before base.OnCancel, so they finish before the menu is closed.
            Global.SaveValuesData();
            Global.SaveLevelData();

            base.OnCancel(playerIndex);
        }

        

        void ResetMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Only Accepted gets a handler, so choosing Cancel leaves the data untouched.
            MessageBoxScreen confirmResetMessageBox = new MessageBoxScreen("Reset all save data?", "Yes", "Cancel");

            confirmResetMessageBox.Accepted += ConfirmResetMessageBoxAccepted;

            ScreenManager.AddScreen(confirmResetMessageBox, e.PlayerIndex);
        }

        public void ConfirmResetMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // This clears progress through UserData. The Global save calls run later, in OnCancel,
            // when the menu is left.
            UserData.ResetAll();
        }

        #endregion
    }
}
