/*
 * Builds the main menu and sends each choice to the screen it opens. The constructor creates the
 * entries, hooks each entry's Selected event to a handler, and adds the entries in display order.
 * Most handlers push a new screen onto ScreenManager for the player who made the choice. Trial
 * mode is read once, when the menu is built: it decides which handler the global high score entry
 * gets and whether a Buy entry is added. The Exit entry goes through OnCancel, which asks for
 * confirmation before Game.Exit is called.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Edgeland;

namespace BallSpill
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Fields

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public MainMenuScreen()
            : base("")
        {
            // Zero transition times make the menu appear and disappear at once, with no fade.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry("Play", null);
            MenuEntry howToPlayMenuEntry = new MenuEntry("How To Play", null);
            MenuEntry controlsMenuEntry = new MenuEntry("Controls", null);
            MenuEntry lhighScoreMenuEntry = new MenuEntry("Local High Scores", null);
            MenuEntry resetMenuEntry = new MenuEntry("Save Data", null);
            MenuEntry optionsMenuEntry = new MenuEntry("Options", null);
            MenuEntry creditMenuEntry = new MenuEntry("Credits", null);
            MenuEntry gameDescEntry = new MenuEntry("Buy", null);
            MenuEntry ghighScoreMenuEntry = new MenuEntry("Global High Scores", null);
            MenuEntry exitMenuEntry = new MenuEntry("Exit", null);



            // Hook up menu event handlers.
            playGameMenuEntry.Selected += LevelMenuEntrySelected;
            howToPlayMenuEntry.Selected += howToEntrySelected;
            lhighScoreMenuEntry.Selected += lhsMenuEntrySelected;

            // The trial check happens only when the menu is built, so the handler chosen here
            // stays for the life of this screen.
            if (Guide.IsTrialMode)
            {
                // In trial mode, global high scores lead to the purchase screen instead of the
                // score list.
                ghighScoreMenuEntry.Selected += gHighScoreMenuEntryTrial;
            }
            else
            {
                ghighScoreMenuEntry.Selected += ghsMenuEntrySelected;
            }
             
            resetMenuEntry.Selected += resetEntrySelected;
            creditMenuEntry.Selected += creditEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            controlsMenuEntry.Selected += controlsEntrySelected;
            exitMenuEntry.Selected += OnCancel;
            gameDescEntry.Selected += buyEntrySelected;


            // Add entries to the menu
            MenuEntries.Add(playGameMenuEntry);
            // Entries show in the order they are added, not the order they were created. Global
            // high scores come before local ones, and Exit comes before Buy.
            MenuEntries.Add(howToPlayMenuEntry);
            MenuEntries.Add(controlsMenuEntry);

            MenuEntries.Add(ghighScoreMenuEntry);
            MenuEntries.Add(lhighScoreMenuEntry);
                        
            MenuEntries.Add(resetMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(creditMenuEntry);

            MenuEntries.Add(exitMenuEntry);

            // Buy is added only in trial mode, so it is the last entry when it is present.
            if (Guide.IsTrialMode)
            {
                MenuEntries.Add(gameDescEntry);
            }
        }

        /// <summary>
        /// Checks trial mode again when the entry is selected. If the game is no longer a trial,
        /// the only effect is the sound.
        /// </summary>
        void gHighScoreMenuEntryTrial(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.PlaySound("Bounce");

            if (Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(new BuyScreen(ScreenManager), e.PlayerIndex);
            }
        }

        /// <summary>
        /// Leaves at once outside trial mode. Even in trial mode, the marketplace opens only if
        /// CanBuyGame returns true for the player who selected the entry.
        /// </summary>
        void buyEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (!Guide.IsTrialMode)
                return;

            if (e.PlayerIndex.CanBuyGame())
            {
                Guide.ShowMarketplace(e.PlayerIndex);
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);


        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
        }


        #endregion

        #region Handle Input

        void creditEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new CreditsScreen(ScreenManager), e.PlayerIndex);
        }

        void lhsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new LocalHighScoreMenuScreen(ScreenManager), e.PlayerIndex);
        }

        void howToEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new TutorialScreen(ScreenManager), e.PlayerIndex);
        }

        void ghsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new GlobalHighScoreMenuScreen(ScreenManager), e.PlayerIndex);
        }

        void controlsEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Controls, Save Data and Options screens are built without the ScreenManager argument
            // that the other child screens take.
            ScreenManager.AddScreen(new ControlsMenuScreen(), e.PlayerIndex);
        }

        void resetEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new SaveMenuScreen(), e.PlayerIndex);
        }

        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        { 
        }
            
        void LevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new LevelMenuScreen(ScreenManager), e.PlayerIndex);
        }

        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// When the user cancels the main menu, ask if
        /// they want to exit the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // The box labels its buttons Quit and Cancel. Only Accepted gets a handler, so nothing
            // here reacts to Cancel.
            const string message = "Are you sure you want to exit this game?";

            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message, "Quit", "Cancel");

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Runs only after the player accepts the exit prompt.
            ScreenManager.Game.Exit();
        }

        #endregion
    }
}
