#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace BallSpill
{
    /// <summary>
    /// Reads the keyboard and the gamepads once a frame and keeps the current and previous
    /// states, so menus can ask for new presses. The keyboard counts for every player; arrows,
    /// D-pad and left stick move, Enter, Space, A and Start select, Escape, B and Back cancel.
    /// </summary>
    public class InputState
    {
        #region Fields

        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        /// <summary>
        /// Whether each pad has been connected at some time, so a later unplug can pause the
        /// game.
        /// </summary>
        public readonly bool[] GamePadWasConnected;

        #endregion

        #region Initialization

        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the latest state of the keyboard and the gamepads.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState();
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                if (CurrentGamePadStates[i].IsConnected)
                {
                    GamePadWasConnected[i] = true;
                }
            }
        }

        /// <summary>
        /// Whether a key was newly pressed this frame; a null controllingPlayer accepts any
        /// player, and playerIndex tells which one pressed it.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer,
                                            out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return (CurrentKeyboardStates[i].IsKeyDown(key) &&
                        LastKeyboardStates[i].IsKeyUp(key));
            }
            else
            {
                return (IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Four, out playerIndex));
            }
        }

        /// <summary>
        /// Whether a gamepad button (the stick directions count as buttons) was newly pressed
        /// this frame; a null controllingPlayer accepts any player.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                                     out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return (CurrentGamePadStates[i].IsButtonDown(button) &&
                        LastGamePadStates[i].IsButtonUp(button));
            }
            else
            {
                return (IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Four, out playerIndex));
            }
        }

        /// <summary>
        /// A menu select: Enter, Space, A or Start.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer,
                                 out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// A menu cancel: Escape, B or Back.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer,
                                 out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// A menu move up: Up arrow, D-pad up or left stick up.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            return IsMenuMove(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp, controllingPlayer);
        }

        /// <summary>
        /// A menu move down: Down arrow, D-pad down or left stick down.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            return IsMenuMove(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown, controllingPlayer);
        }

        /// <summary>
        /// A menu move left: Left arrow, D-pad left or left stick left.
        /// </summary>
        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            return IsMenuMove(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, controllingPlayer);
        }

        /// <summary>
        /// A menu move right: Right arrow, D-pad right or left stick right.
        /// </summary>
        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            return IsMenuMove(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight, controllingPlayer);
        }

        /// <summary>
        /// Whether the key, the D-pad button or the stick direction was newly pressed.
        /// </summary>
        bool IsMenuMove(Keys key, Buttons dPad, Buttons stick, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewKeyPress(key, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(dPad, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(stick, controllingPlayer, out playerIndex);
        }

        #endregion
    }
}
