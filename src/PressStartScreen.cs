/*
 * Shows a title screen with a logo, a banner and a pulsing button icon beside one "Start" entry,
 * and choosing Start creates a shared save device, adds it as a game component and prompts for
 * storage. When a device is selected while this screen is active or fading in, user and level data
 * are loaded once, the online leaderboard component is added outside trial mode, the main menu is
 * pushed and this screen exits. The cancel input quits the game. UpdateMenuEntryLocations reads
 * the logo and banner sizes, so it relies on LoadContent having loaded them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using EasyStorage;

namespace BallSpill
{
    class PressStartScreen : MenuScreen
    {
        Texture2D aTexture;
        Texture2D logo;
        Vector2 logoPos;
        Texture2D gggLogo;
        Vector2 gggLogoPos;
        /// <summary>
        /// Cleared when Start is chosen so the button icon stops drawing while loading; nothing
        /// here sets it back to true.
        /// </summary>
        bool drawButton = true;

        /// <summary>
        /// Stays null until the first Start selection, which is how StartMenuEntrySelected tells
        /// whether the device already exists.
        /// </summary>
        IAsyncSaveDevice saveDevice;
        /// <summary>
        /// Guards the loading block so a second DeviceSelected event neither reloads the data nor
        /// pushes another main menu.
        /// </summary>
        bool loaded;

        MenuEntry startMenuEntry;

        PlayerIndex index;

        ContentManager content;

        public PressStartScreen() : base("")
        {
            startMenuEntry = new MenuEntry("Start",null);
            startMenuEntry.Selected += StartMenuEntrySelected;
            this.TransitionOffTime = TimeSpan.FromSeconds(0.1);
            MenuEntries.Add(startMenuEntry);
        }

        void StartMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            drawButton = false;
            startMenuEntry.text = "Loading...";
            // Repeated Start presses after loading has begun only relabel the entry; the save
            // device is made once, and a press before it is selected asks the same device again.
            if (saveDevice == null)
                PromptMe(e.PlayerIndex);
            else if (!loaded)
                ScreenManager.sharedSaveDevice.PromptForDevice();
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // A ContentManager of this screen's own, so UnloadContent releases only the three
            // textures loaded here.
            content = new ContentManager(ScreenManager.Game.Services, "Content");

            aTexture = content.Load<Texture2D>("Grafikk\\Buttons\\xboxControllerButtonA");
            logo = content.Load<Texture2D>("Grafikk\\logo");
            gggLogo = content.Load<Texture2D>("Grafikk\\banner");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        private void PromptMe(PlayerIndex playerIndex)
        {
            EasyStorageSettings.SetSupportedLanguages(Language.English);

            ScreenManager.sharedSaveDevice = new SharedSaveDevice();
            ScreenManager.Game.Components.Add(ScreenManager.sharedSaveDevice);
            saveDevice = ScreenManager.sharedSaveDevice;
            ScreenManager.sharedSaveDevice.DeviceSelectorCanceled +=
                ((object s, SaveDeviceEventArgs e) => { e.Response = SaveDeviceEventResponse.Silence; });
            ScreenManager.sharedSaveDevice.DeviceDisconnected +=
                ((object s, SaveDeviceEventArgs e) => { e.Response = SaveDeviceEventResponse.Silence; });

            ScreenManager.sharedSaveDevice.PromptForDevice();
            // The handler captures playerIndex from the first Start press, so the main menu goes
            // to that player even if a later press re-prompts.
            ScreenManager.sharedSaveDevice.DeviceSelected += (s, e) =>
            {
                Global.SaveDevice = (SaveDevice)s;
                //Loads all the gamedata if the gamestatescreen(this object in here) is active or
                //still fading in.
                if (this.ScreenState == ScreenState.Active || this.ScreenState == ScreenState.TransitionOn)
                {
                    if (!loaded)
                    {
                        loaded = true;
                        UserData.Data = Global.LoadValues();
                        Global.LoadLevelData();
                        if (!Guide.IsTrialMode)
                        {
                            // In trial mode this screen leaves
                            // ScreenManager.OnlineLeaderboardManager unassigned and adds no
                            // leaderboard component.
                            ScreenManager.OnlineLeaderboardManager = new OnlineLeaderboardManager(
                                ScreenManager.Game, ScreenManager.sharedSaveDevice.storageDevice);
                            ScreenManager.Game.Components.Add(ScreenManager.OnlineLeaderboardManager);
                        }
                        ScreenManager.AddScreen(new MainMenuScreen(), playerIndex);
                        ExitScreen();
                    }
                }
            };
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            PlayerIndex p;
            // Cancel closes this screen and then exits the whole game.
            if (input.IsMenuCancel(ControllingPlayer, out p))
            {
                ExitScreen();
                ScreenManager.Game.Exit();
            }
            if (input.IsMenuSelect(ControllingPlayer, out p))
                index = p; 
        }

        protected override void UpdateMenuEntryLocations()
        {
            base.UpdateMenuEntryLocations();

            // Base layout places the entry first; it is then pushed 300 pixels down, and Draw puts
            // the button icon relative to this moved position.
            MenuEntries[0].Position += new Vector2(0, 300);

            logoPos = Vector2.Zero;
            // Integer centring: a 1280-wide viewport and a 400-wide logo give 640 - 200 = 440; an
            // odd width such as 401 halves to 200.
            logoPos.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - logo.Width / 2;
            logoPos.Y = 120;

            gggLogoPos = Vector2.Zero;
            gggLogoPos.X = (ScreenManager.GraphicsDevice.Viewport.Width )/ 2 - (gggLogo.Width )/ 2;
            gggLogoPos.Y = 550;


        }


        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            double time = gameTime.TotalGameTime.TotalSeconds;
            // Sine plus one keeps pulsate between 0 and 2, so scale swings between 0.6 and 0.7
            // roughly once a second.
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 0.6f + pulsate * 0.05f;
            if(drawButton)
                spriteBatch.Draw(aTexture, MenuEntries[0].Position + new Vector2(-40,0), null, Color.White, 0,
                new Vector2(aTexture.Width, aTexture.Height) / 2, scale, SpriteEffects.None, 1);

            spriteBatch.Draw(logo, logoPos, null, Color.White, 0,
                Vector2.Zero, 1, SpriteEffects.None, 1);
            spriteBatch.Draw(gggLogo, gggLogoPos, null, Color.White, 0,
                Vector2.Zero, 1, SpriteEffects.None, 1);
            spriteBatch.End();
        }
    }

}
