// Stand-in for XNA 3.1's game loop (Microsoft.Xna.Framework.Game). There is no window and no
// waiting on the clock: Run creates the graphics device, initializes the game and then runs one
// frame of a fixed 1/60 s for each frame of pad input that standard input gives, until the game
// calls Exit or the input ends.
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        public TimeSpan ElapsedGameTime { get; internal set; }
    }

    public class GameComponent
    {
        public GameComponent(Game game) { }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class GameComponentCollection : Collection<GameComponent> { }

    public class GraphicsDeviceManager
    {
        public int PreferredBackBufferWidth = 800;
        public int PreferredBackBufferHeight = 600;
        public GraphicsDevice GraphicsDevice { get; private set; }

        public GraphicsDeviceManager(Game game) { game.graphics = this; }

        internal void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    public class Game : IDisposable
    {
        internal GraphicsDeviceManager graphics;
        readonly GameTime time = new GameTime();
        bool exiting;

        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; private set; }
        public GraphicsDevice GraphicsDevice { get { return graphics.GraphicsDevice; } }

        public Game()
        {
            Components = new GameComponentCollection();
            Content = new ContentManager();
        }

        public void Run()
        {
            graphics.CreateDevice();
            Initialize();
            while (!exiting && GamePad.ReadFrame()) Frame();
        }

        /// <summary>One frame: the pad's next state, then Update and Draw.</summary>
        public void Tick()
        {
            GamePad.ReadFrame();
            Frame();
        }

        void Frame()
        {
            time.ElapsedGameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            Update(time);
            Draw(time);
            GraphicsDevice.Present();
        }

        public void Exit() { exiting = true; }

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components) component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components) component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime) { }

        public void Dispose() { }
    }
}
