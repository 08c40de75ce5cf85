/*
 * Checks InputState's menu queries on hand-built keyboard and pad states, with no game running.
 * The helpers fill an InputState's current states directly and can copy them into the last states
 * as well. The tests then call IsMenuSelect, IsMenuCancel and the four move queries. The copied
 * ("held") states show that a key, button or stick held since the frame before does not count as a
 * new press.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BallSpill.Tests
{
    public class InputStateTests
    {
        /// <summary>
        /// An InputState with the keys held on the keyboard (every player, as Update reads it)
        /// and the pad state on the player's pad, this frame and, if held, the frame before too.
        /// </summary>
        static InputState Input(Keys[] keys, GamePadState pad, PlayerIndex player = PlayerIndex.One, bool held = false)
        {
            InputState input = new InputState();
            // Every keyboard slot gets the same keys, so a query for any player, or for none, sees
            // them.
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                input.CurrentKeyboardStates[i] = new KeyboardState(keys);
                // With held, the last frame equals this one, so any query that needs a change
                // between frames finds none.
                if (held)
                    input.LastKeyboardStates[i] = new KeyboardState(keys);
            }
            // Only the given player's pad is set here; the other pads keep whatever the InputState
            // constructor gave them.
            input.CurrentGamePadStates[(int)player] = pad;
            if (held)
                input.LastGamePadStates[(int)player] = pad;
            return input;
        }

        static InputState Key(Keys key)
        {
            // One key held and a default pad with nothing pressed, so only the keyboard can
            // answer.
            return Input(new[] { key }, new GamePadState());
        }

        static GamePadState PadState(Vector2 leftStick, params Buttons[] buttons)
        {
            // Only the left stick and the buttons vary; the right stick and both triggers stay at
            // zero.
            return new GamePadState(leftStick, Vector2.Zero, 0, 0, buttons);
        }

        static InputState Pad(Vector2 leftStick, params Buttons[] buttons)
        {
            // No keys held, so only the pad can answer.
            return Input(new Keys[0], PadState(leftStick, buttons));
        }

        static bool Select(InputState input)
        {
            PlayerIndex player;
            // A null player asks about any player; the reported player is thrown away here.
            return input.IsMenuSelect(null, out player);
        }

        static bool Cancel(InputState input)
        {
            PlayerIndex player;
            return input.IsMenuCancel(null, out player);
        }

        static bool[] Moves(InputState input)
        {
            // The order is up, down, left, right, so one expected array shows which single
            // direction answered.
            return new[] { input.IsMenuUp(null), input.IsMenuDown(null), input.IsMenuLeft(null), input.IsMenuRight(null) };
        }

        [Fact]
        public void EnterSpaceAStartSelectAndEscapeBBackCancelOnANewPress()
        {
            // Each of Enter, Space, A and Start selects on its own, and none of them is read as
            // cancel.
            foreach (InputState input in new[] { Key(Keys.Enter), Key(Keys.Space), Pad(Vector2.Zero, Buttons.A), Pad(Vector2.Zero, Buttons.Start) })
            {
                Assert.True(Select(input));
                Assert.False(Cancel(input));
            }
            // Escape, B and Back cancel, and none of them is read as select.
            foreach (InputState input in new[] { Key(Keys.Escape), Pad(Vector2.Zero, Buttons.B), Pad(Vector2.Zero, Buttons.Back) })
            {
                Assert.True(Cancel(input));
                Assert.False(Select(input));
            }

            // The same keys and buttons, held over from the frame before, give neither select nor
            // cancel.
            Assert.False(Select(Input(new[] { Keys.Enter }, PadState(Vector2.Zero, Buttons.A), held: true)));
            Assert.False(Cancel(Input(new[] { Keys.Escape }, PadState(Vector2.Zero, Buttons.B), held: true)));
        }

        [Fact]
        public void ArrowsDPadAndLeftStickMove()
        {
            // The third entry of each row is a full left-stick push; positive Y counts as up and
            // negative Y as down.
            InputState[] up = { Key(Keys.Up), Pad(Vector2.Zero, Buttons.DPadUp), Pad(Vector2.UnitY) };
            InputState[] down = { Key(Keys.Down), Pad(Vector2.Zero, Buttons.DPadDown), Pad(-Vector2.UnitY) };
            InputState[] left = { Key(Keys.Left), Pad(Vector2.Zero, Buttons.DPadLeft), Pad(-Vector2.UnitX) };
            InputState[] right = { Key(Keys.Right), Pad(Vector2.Zero, Buttons.DPadRight), Pad(Vector2.UnitX) };

            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(new[] { true, false, false, false }, Moves(up[i]));
                Assert.Equal(new[] { false, true, false, false }, Moves(down[i]));
                Assert.Equal(new[] { false, false, true, false }, Moves(left[i]));
                Assert.Equal(new[] { false, false, false, true }, Moves(right[i]));
            }
            // A stick held up since the frame before moves nothing, so the stick also counts only
            // when newly pushed.
            Assert.Equal(new bool[4], Moves(Input(new Keys[0], PadState(Vector2.UnitY), held: true)));
        }

        [Fact]
        public void NoPlayerMeansAnyPadAndAGivenPlayerOnlyItsOwn()
        {
            // A and DPadDown are held on player three's pad only.
            InputState input = Input(new Keys[0], PadState(Vector2.Zero, Buttons.A, Buttons.DPadDown), PlayerIndex.Three);
            PlayerIndex player;

            // With no player given, any pad answers, and the out value reports whose pad it was.
            Assert.True(input.IsMenuSelect(null, out player));
            Assert.Equal(PlayerIndex.Three, player);
            Assert.True(input.IsMenuSelect(PlayerIndex.Three, out player));
            // A given player sees only its own pad, both for select and for moves.
            Assert.False(input.IsMenuSelect(PlayerIndex.One, out player));
            Assert.True(input.IsMenuDown(null));
            Assert.False(input.IsMenuDown(PlayerIndex.Two));
        }
    }
}
