using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#if WINDOWS_PHONE
using Microsoft.Xna.Framework.Input.Touch;
#endif



namespace BallSpill
{
    abstract class MenuScreen : GameScreen
    {
        public bool dontAcceptBack = false;

        public int selectedEntry = 0;
        string menuTitle;
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }
        List<MenuEntry> menuEntries = new List<MenuEntry>();

        public MenuLayout menuLayout = MenuLayout.List;

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            
        }



        public override void HandleInput(InputState input)
        {
            if (menuLayout == MenuLayout.List)
            {
                if (input.IsMenuUp(ControllingPlayer))
                {
                    selectedEntry--;

                    if (selectedEntry < 0)
                        selectedEntry = menuEntries.Count - 1;
                }
                if (input.IsMenuDown(ControllingPlayer))
                {
                    selectedEntry++;

                    if (selectedEntry >= menuEntries.Count)
                        selectedEntry = 0;
                }
            }
            else if (menuLayout == MenuLayout.Tiled)
            {
                if (input.IsMenuUp(ControllingPlayer))
                {
                    if (selectedEntry == menuEntries.Count - 1)
                    {
                        selectedEntry = 25;
                    }
                    else
                    {
                        selectedEntry -= selectedEntry < 30 ? 5 : 3;
                    }
                      

                    if (selectedEntry < 0)
                        selectedEntry = menuEntries.Count - 1;
                }
                if (input.IsMenuDown(ControllingPlayer))
                {
                    if (selectedEntry == 25 || selectedEntry == 26)
                    {
                        selectedEntry = menuEntries.Count - 1;
                    }
                    else if (selectedEntry > 26)
                    {
                        selectedEntry += 3;
                    }
                    else
                    {
                        selectedEntry += 5;
                    }

                    if (selectedEntry >= menuEntries.Count)
                        selectedEntry = 0;
                }
                if (input.IsMenuLeft(ControllingPlayer))
                {
                    if (selectedEntry == 30)
                    {
                        selectedEntry = menuEntries.Count - 1;
                    }
                    else if (selectedEntry == 0)
                    {
                        selectedEntry = menuEntries.Count - 2;
                    }
                    else if (selectedEntry == menuEntries.Count - 1)
                    {
                        selectedEntry = 29;
                    }
                    else
                    {
                        selectedEntry--;
                    }

                    if (selectedEntry < 0)
                        selectedEntry = menuEntries.Count - 1;
                }
                if (input.IsMenuRight(ControllingPlayer))
                {
                    if (selectedEntry == menuEntries.Count - 1)
                    {
                        selectedEntry = 30;
                    }
                    else if (selectedEntry == menuEntries.Count - 2)
                    {
                        selectedEntry = 0;
                    }
                    else
                    {
                        selectedEntry++;
                    }

                    if (selectedEntry >= menuEntries.Count)
                        selectedEntry = 0;
                }
            }
            
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (!dontAcceptBack && input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }
        protected virtual void UpdateMenuEntryLocations()
        {
            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            Vector2 position = new Vector2(0f, 175f);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - menuEntry.GetWidth(this) / 2;

                if (ScreenState == ScreenState.TransitionOn)
                    position.X -= transitionOffset * 256;
                else
                    position.X += transitionOffset * 512;

                menuEntry.Position = position;

                position.Y += menuEntry.GetHeight(this);
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                bool isSelected = IsActive && (i == selectedEntry);
                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (menuLayout == MenuLayout.List)
            {
                UpdateMenuEntryLocations();
            }

            

            GraphicsDevice graphics = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime, menuLayout, (ushort)(i + 1));
            }

            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Draw the menu title
            Vector2 titlePosition = new Vector2(graphics.Viewport.Width / 2, 80);
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Color titleColor = Color.Wheat * TransitionAlpha;
            float titleScale = 1.25f;

            titlePosition.Y -= transitionOffset * 100;

            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }
    }
}
