/*
 * InputManager holds four Controllers, one for each PlayerIndex from 0 to 3. Each Update shifts a
 * pad's current state into LastState, reads the pad again and collects the buttons down now but up
 * before. A press therefore appears in PressedButtons for just the one update on which it begins,
 * and holding the button adds nothing more.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DRANOVAN.XNA.Input
{
    /// <summary>One player's pad: its state now and the frame before.</summary>
    public class Controller
    {
        public PlayerIndex PlayerIndex { get; private set; }
        public GamePadState CurrentState { get; private set; }
        public GamePadState LastState { get; private set; }
        /// <summary>The buttons down now that were up the frame before.</summary>
        public GamePadButtons PressedButtons { get; private set; }

        internal Controller(PlayerIndex playerIndex) { PlayerIndex = playerIndex; }

        internal void Update()
        {
            // Must come before the read; otherwise LastState would equal the new state and nothing
            // would count as pressed.
            LastState = CurrentState;
            CurrentState = GamePad.GetState(PlayerIndex);
            Buttons pressed = 0;
            // Tests each Buttons value on its own and ORs the new presses into one flags value.
            foreach (Buttons button in Enum.GetValues<Buttons>())
                if (CurrentState.IsButtonDown(button) && LastState.IsButtonUp(button)) pressed |= button;
            PressedButtons = new GamePadButtons(pressed);
        }

        public void SetVibration(float leftMotor, float rightMotor)
        {
            // Passes straight to the pad of this controller's player.
            GamePad.SetVibration(PlayerIndex, leftMotor, rightMotor);
        }
    }

    public class InputManager
    {
        public Controller[] Controllers { get; private set; }

        public InputManager()
        {
            Controllers = new Controller[4];
            // The cast maps the slot index to PlayerIndex, so Controllers[(int)player] finds that
            // player's pad.
            for (int i = 0; i < Controllers.Length; i++) Controllers[i] = new Controller((PlayerIndex)i);
        }

        public void Update()
        {
            foreach (Controller controller in Controllers) controller.Update();
        }
    }

    public class InputEventArgs : EventArgs
    {
        public InputManager InputManager { get; private set; }
        public GameTime GameTime { get; private set; }

        public InputEventArgs(InputManager inputManager, GameTime gameTime)
        {
            InputManager = inputManager;
            GameTime = gameTime;
        }
    }

    public class ControllerInputEventArgs : EventArgs
    {
        public Controller Controller { get; private set; }
        public GameTime GameTime { get; private set; }

        public ControllerInputEventArgs(Controller controller, GameTime gameTime)
        {
            Controller = controller;
            GameTime = gameTime;
        }
    }
}
