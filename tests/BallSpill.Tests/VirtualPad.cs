using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BallSpill.Tests
{
    /// <summary>
    /// An Xbox controller made with SDL's virtual joystick in the SDL that MonoGame loaded, so
    /// GamePad.GetState reads it as it would a real pad.
    /// </summary>
    sealed class VirtualPad
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate int AttachVirtual(int type, int axes, int buttons, int hats);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate IntPtr JoystickOpen(int deviceIndex);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate int SetVirtualAxis(IntPtr joystick, int axis, short value);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate int SetVirtualButton(IntPtr joystick, int button, byte value);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate void JoystickUpdate();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate int SetHint(string name, string value);

        static readonly Buttons[] buttonOrder =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        readonly IntPtr joystick;
        readonly SetVirtualAxis setAxis;
        readonly SetVirtualButton setButton;
        readonly JoystickUpdate update;

        public VirtualPad()
        {
            Assembly monoGame = typeof(Game).Assembly;
            IntPtr sdl = (IntPtr)monoGame.GetType("Sdl").GetField("NativeLibrary", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // The test window never has the keyboard focus, without which SDL drops pad input.
            Load<SetHint>(sdl, "SDL_SetHint")("SDL_JOYSTICK_ALLOW_BACKGROUND_EVENTS", "1");
            int device = Load<AttachVirtual>(sdl, "SDL_JoystickAttachVirtual")(1, 6, 15, 0);
            joystick = Load<JoystickOpen>(sdl, "SDL_JoystickOpen")(device);
            setAxis = Load<SetVirtualAxis>(sdl, "SDL_JoystickSetVirtualAxis");
            setButton = Load<SetVirtualButton>(sdl, "SDL_JoystickSetVirtualButton");
            update = Load<JoystickUpdate>(sdl, "SDL_JoystickUpdate");
            monoGame.GetType("Microsoft.Xna.Framework.Input.GamePad").GetMethod("AddDevice", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { device });
            Set(Vector2.Zero);
        }

        static T Load<T>(IntPtr library, string name)
        {
            return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(library, name));
        }

        /// <summary>
        /// Sets the left stick (x right, y up, -1 to 1) and holds the given buttons and triggers.
        /// </summary>
        public void Set(Vector2 leftStick, params Buttons[] held)
        {
            setAxis(joystick, 0, (short)(leftStick.X * 32767));
            setAxis(joystick, 1, (short)(-leftStick.Y * 32767));
            setAxis(joystick, 4, (short)(Array.IndexOf(held, Buttons.LeftTrigger) >= 0 ? 32767 : -32768));
            setAxis(joystick, 5, (short)(Array.IndexOf(held, Buttons.RightTrigger) >= 0 ? 32767 : -32768));
            for (int i = 0; i < buttonOrder.Length; i++)
                setButton(joystick, i, (byte)(Array.IndexOf(held, buttonOrder[i]) >= 0 ? 1 : 0));
            update();
        }

        /// <summary>
        /// Holds the stick and buttons for one frame, releases them, and lets the game run on.
        /// </summary>
        public void Tap(GameDriver driver, Vector2 leftStick, int settleFrames, params Buttons[] held)
        {
            Set(leftStick, held);
            driver.Frames(1);
            Set(Vector2.Zero);
            driver.Frames(settleFrames);
        }
    }
}
