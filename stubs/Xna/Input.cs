// Stand-in for XNA 3.1's game pad (Microsoft.Xna.Framework.Input). Player One's pad is read from
// standard input, a line a frame: the names of the buttons held (A B X Y Start Back), LT=<0..1>,
// RT=<0..1>, and optionally *N to hold that state for N frames; an empty line is one idle frame.
// Players Two to Four are idle. Vibration is written as "vibrate <player> <left> <right>" when it
// changes.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released, Pressed }

    [Flags]
    public enum Buttons { A = 1, B = 2, X = 4, Y = 8, Start = 16, Back = 32 }

    public struct GamePadButtons
    {
        readonly Buttons buttons;

        public GamePadButtons(Buttons buttons) { this.buttons = buttons; }

        public ButtonState A { get { return State(Buttons.A); } }
        public ButtonState B { get { return State(Buttons.B); } }
        public ButtonState Y { get { return State(Buttons.Y); } }
        public ButtonState Start { get { return State(Buttons.Start); } }
        public ButtonState Back { get { return State(Buttons.Back); } }

        ButtonState State(Buttons button)
        {
            return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public struct GamePadTriggers
    {
        public float Left { get; private set; }
        public float Right { get; private set; }

        public GamePadTriggers(float left, float right) : this() { Left = left; Right = right; }
    }

    public struct GamePadState
    {
        readonly Buttons held;

        internal GamePadState(Buttons held, GamePadTriggers triggers) : this()
        {
            this.held = held;
            Triggers = triggers;
        }

        public GamePadTriggers Triggers { get; private set; }

        public bool IsButtonDown(Buttons button) { return (held & button) == button; }
        public bool IsButtonUp(Buttons button) { return (held & button) == 0; }
    }

    public static class GamePad
    {
        static GamePadState one;
        static int framesLeft;
        static readonly float[,] vibration = new float[4, 2];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return playerIndex == PlayerIndex.One ? one : new GamePadState();
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            int i = (int)playerIndex;
            if (vibration[i, 0] != leftMotor || vibration[i, 1] != rightMotor)
                Console.WriteLine(FormattableString.Invariant($"vibrate {playerIndex} {leftMotor} {rightMotor}"));
            vibration[i, 0] = leftMotor;
            vibration[i, 1] = rightMotor;
            return true;
        }

        /// <summary>Takes player One's state for the next frame; false once the input has ended.</summary>
        internal static bool ReadFrame()
        {
            if (framesLeft > 1)
            {
                framesLeft--;
                return true;
            }
            string line = Console.In.ReadLine();
            if (line == null)
            {
                one = new GamePadState();
                framesLeft = 0;
                return false;
            }
            Buttons held = 0;
            float left = 0, right = 0;
            framesLeft = 1;
            foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                if (word.StartsWith("*")) framesLeft = int.Parse(word.Substring(1));
                else if (word.StartsWith("LT=")) left = float.Parse(word.Substring(3), CultureInfo.InvariantCulture);
                else if (word.StartsWith("RT=")) right = float.Parse(word.Substring(3), CultureInfo.InvariantCulture);
                else held |= Enum.Parse<Buttons>(word);
            }
            one = new GamePadState(held, new GamePadTriggers(left, right));
            return true;
        }
    }
}
