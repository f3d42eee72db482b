using System;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using DRANOVAN.XNA.Drawing.UI;
using DRANOVAN.XNA.Input;

namespace DRANOVAN.XNA
{
    /// <summary>
    /// Base game: owns the screens, the sprite batch and the pads. Each update reads the pads,
    /// calls OnFirstFrame once on the first update, then updates the screens.
    /// </summary>
    public class DRANOVANGame : Game
    {
        internal static DRANOVANGame Current;
        readonly GraphicsDeviceManager _graphics;
        bool _started;

        public ScreenManager ScreenManager { get; private set; }
        public SpriteBatch SpriteBatch { get; private set; }
        public InputManager InputManager { get; private set; }

        public DRANOVANGame()
        {
            Current = this;
            _graphics = new GraphicsDeviceManager(this);
            _graphics.PreferredBackBufferWidth = 1280;
            _graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            ScreenManager = new ScreenManager(this);
            InputManager = new InputManager();
        }

        protected override void Initialize()
        {
            // Made before base.Initialize, which loads the content that uses it.
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            base.Initialize();
        }

        protected override void Update(GameTime gameTime)
        {
            InputManager.Update();
            if (!_started)
            {
                _started = true;
                OnFirstFrame();
            }
            ScreenManager.Update(gameTime);
            base.Update(gameTime);
        }

        protected virtual void OnFirstFrame() { }

        protected override void Draw(GameTime gameTime)
        {
            ScreenManager.Draw(gameTime);
            base.Draw(gameTime);
        }

        public void ShowMarketPlace(PlayerIndex player)
        {
            Guide.ShowMarketplace(player);
        }

        /// <summary>
        /// Loads Content/&lt;language&gt;/name for the current UI language, or the plain name where
        /// there is none for that language.
        /// </summary>
        public Texture2D LoadLocalizedImage(string name)
        {
            try
            {
                return Content.Load<Texture2D>(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + "/" + name);
            }
            catch (ContentLoadException)
            {
                return Content.Load<Texture2D>(name);
            }
        }
    }

    /// <summary>
    /// Expiry check: true once the given date has come.
    /// </summary>
    public static class RBlock
    {
        public static bool Filter(Game game, DateTime date)
        {
            return DateTime.Now >= date;
        }
    }

    public struct Angle
    {
        public float Radians;

        public float Degrees { get { return Radians * 180 / MathF.PI; } }

        public static Angle FromRadians(float radians) { return new Angle { Radians = radians }; }
        public static Angle FromDegrees(float degrees) { return FromRadians(degrees * MathF.PI / 180); }

        /// <summary>The angle whose cosine is the value, which rounding may push just past 1.</summary>
        public static Angle ACos(float cos) { return FromRadians(MathF.Acos(Math.Clamp(cos, -1, 1))); }

        public static Angle operator *(Angle a, float f) { return FromRadians(a.Radians * f); }
        public static float operator /(Angle a, Angle b) { return a.Radians / b.Radians; }
        public static bool operator <(Angle a, Angle b) { return a.Radians < b.Radians; }
        public static bool operator >(Angle a, Angle b) { return a.Radians > b.Radians; }
    }

    public static class MathTools
    {
        /// <summary>The angle of the turn from one orientation to the other.</summary>
        public static Angle AngleBetween(Quaternion a, Quaternion b)
        {
            return Angle.ACos(Math.Abs(Quaternion.Dot(a, b))) * 2;
        }

        /// <summary>The angle between two directions.</summary>
        public static Angle AngleBetween(Vector3 a, Vector3 b)
        {
            a.Normalize();
            b.Normalize();
            return Angle.ACos(Vector3.Dot(a, b));
        }

        public static double RandomDouble(this Random random, double min, double max)
        {
            return min + random.NextDouble() * (max - min);
        }
    }
}
