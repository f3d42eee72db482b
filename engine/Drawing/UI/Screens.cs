/*
 * ScreenManager keeps a list of screens whose last entry is the top. Each frame only the top
 * screen handles input. Then, over a copy of the list from bottom to top, it updates the top
 * screen and any covered screen that asks for updates, and draws in the same order, so upper
 * screens paint over lower ones. SceneScreen drives its Scene from that update and draw and raises
 * events around them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRANOVAN.XNA.Input;

namespace DRANOVAN.XNA.Drawing.UI
{
    public class UpdateEventArgs : EventArgs
    {
        public GameTime GameTime { get; private set; }

        public UpdateEventArgs(GameTime gameTime) { GameTime = gameTime; }
    }

    public class DrawEventArgs : EventArgs
    {
        public GameTime GameTime { get; private set; }

        public DrawEventArgs(GameTime gameTime) { GameTime = gameTime; }
    }

    /// <summary>
    /// A screen of the stack: its background image over the viewport, then whatever OnDraw draws.
    /// </summary>
    public class Screen
    {
        /// <summary>
        /// Decide whether a screen that has another screen above it still updates or draws.
        /// </summary>
        internal readonly bool DrawWhenCovered, UpdateWhenCovered;
        public Texture2D BackgroundImage;

        public event EventHandler<InputEventArgs> ProcessingInput;

        public Screen(bool drawWhenCovered, bool updateWhenCovered)
        {
            DrawWhenCovered = drawWhenCovered;
            UpdateWhenCovered = updateWhenCovered;
        }

        internal virtual void HandleInput(InputManager input, GameTime gameTime)
        {
            if (ProcessingInput != null) ProcessingInput(this, new InputEventArgs(input, gameTime));
        }

        internal virtual void Update(GameTime gameTime) { }

        internal void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Stretched over the whole viewport in its own Begin/End batch, before OnDraw draws on
            // top.
            if (BackgroundImage != null)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(BackgroundImage, new Rectangle(0, 0, device.Viewport.Width, device.Viewport.Height), Color.White);
                spriteBatch.End();
            }
            OnDraw(device, spriteBatch, gameTime);
        }

        protected virtual void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime) { }
    }

    /// <summary>
    /// A screen showing a scene, steered by the controller of its selected player.
    /// </summary>
    public class SceneScreen : Screen
    {
        public Scene Scene { get; private set; }
        public PlayerIndex SelectedPlayer;

        public event EventHandler<ControllerInputEventArgs> ProcessingPlayerInput;
        public event EventHandler<UpdateEventArgs> Updating;
        public event EventHandler<DrawEventArgs> AfterDraw;

        public SceneScreen(bool drawWhenCovered, bool updateWhenCovered) : base(drawWhenCovered, updateWhenCovered)
        {
            Scene = new Scene();
        }

        internal override void HandleInput(InputManager input, GameTime gameTime)
        {
            base.HandleInput(input, gameTime);
            // Picks the controller at SelectedPlayer's index among the manager's four controllers.
            if (ProcessingPlayerInput != null)
                ProcessingPlayerInput(this, new ControllerInputEventArgs(input.Controllers[(int)SelectedPlayer], gameTime));
        }

        internal override void Update(GameTime gameTime)
        {
            // The scene updates before Updating fires, so handlers see this frame's positions.
            Scene.Update(gameTime);
            if (Updating != null) Updating(this, new UpdateEventArgs(gameTime));
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Scene.Draw();
            // Draws after the scene, so handlers draw over it.
            if (AfterDraw != null) AfterDraw(this, new DrawEventArgs(gameTime));
            base.OnDraw(device, spriteBatch, gameTime);
        }
    }

    /// <summary>
    /// The stack of screens. Input goes only to the screen that was on top when the frame began, so
    /// a press that pops or swaps a screen is not seen again by the next one.
    /// </summary>
    public class ScreenManager
    {
        readonly DRANOVANGame _game;
        readonly List<Screen> _screens = new List<Screen>();

        public ScreenManager(DRANOVANGame game) { _game = game; }

        /// <summary>
        /// Null when the stack is empty.
        /// </summary>
        public Screen CurrentScreen { get { return _screens.Count == 0 ? null : _screens[_screens.Count - 1]; } }

        public void PushScreen(Screen screen) { _screens.Add(screen); }

        /// <summary>
        /// List.RemoveAt throws on an empty stack.
        /// </summary>
        public void PopScreen() { _screens.RemoveAt(_screens.Count - 1); }

        internal void Update(GameTime gameTime)
        {
            if (CurrentScreen != null) CurrentScreen.HandleInput(_game.InputManager, gameTime);
            // Iterates a copy, so pushes and pops made during an update leave the loop intact; a
            // screen pushed now first updates next frame.
            foreach (Screen screen in _screens.ToArray())
                if (screen == CurrentScreen || screen.UpdateWhenCovered) screen.Update(gameTime);
        }

        internal void Draw(GameTime gameTime)
        {
            foreach (Screen screen in _screens.ToArray())
                if (screen == CurrentScreen || screen.DrawWhenCovered) screen.Draw(_game.GraphicsDevice, _game.SpriteBatch, gameTime);
        }
    }
}
