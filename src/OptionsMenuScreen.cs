#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#if WINDOWS_PHONE
using Microsoft.Xna.Framework.Input.Touch;
#endif

using Microsoft.Xna.Framework.Storage;
#endregion

namespace BallSpill
{
    internal class OptionsMenuScreen : MenuScreen
    {
        MenuEntry soundsMenuEntry;
        MenuEntry musicMenuEntry;

        public OptionsMenuScreen()
            : base("Options")
        {
            mVol = 1.0f;
            sVol = 1.0f;

            soundsMenuEntry = new MenuEntry(string.Empty, null);
            musicMenuEntry = new MenuEntry(string.Empty, null);

            SetMenuEntryText();

            MenuEntry back = new MenuEntry("Back", null);

            soundsMenuEntry.Selected += new System.EventHandler<PlayerIndexEventArgs>(SoundsMenuEntrySelected);
            musicMenuEntry.Selected += new System.EventHandler<PlayerIndexEventArgs>(MusicMenuEntrySelected);
            back.Selected += OnCancel;

            MenuEntries.Add(soundsMenuEntry);
            MenuEntries.Add(musicMenuEntry);
            MenuEntries.Add(back);
        }
        float mVol;
        float sVol;
        void SetMenuEntryText()
        {
            soundsMenuEntry.Text = "Sounds: " + (AudioManager.SoundsEnabled() ? "ON" : "OFF");
            musicMenuEntry.Text = "Music: " + (AudioManager.MusicEnabled() ? "ON" : "OFF");
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            Global.SaveValuesData();

            base.OnCancel(playerIndex);
        }

        void SoundsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.SoundsEnabled(!AudioManager.SoundsEnabled());

            SetMenuEntryText();
        }

        void MusicMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            AudioManager.MusicEnabled(!AudioManager.MusicEnabled());
            SetMenuEntryText();
        }
    }
}
