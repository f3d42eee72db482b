// Stand-in for XNA 3.1's graphics (Microsoft.Xna.Framework.Graphics). Nothing is drawn: the device
// keeps the names of the textures and models drawn in a frame (avatars as "avatar"), each once in
// draw order, and at the end of the frame writes them as a line "screen: <names>" when they differ
// from the frame before. That line is the screen a person would look at.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum Blend { SourceAlpha, InverseSourceAlpha }
    public enum CompareFunction { LessEqual }
    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Immediate, FrontToBack }
    public enum SaveStateMode { None, SaveState }

    public struct Viewport
    {
        public int Width, Height;
        public float AspectRatio { get { return Width / (float)Height; } }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth, BackBufferHeight;
    }

    public class RenderState
    {
        public bool AlphaBlendEnable, DepthBufferEnable, DepthBufferWriteEnable;
        public Blend SourceBlend, DestinationBlend;
        public CompareFunction DepthBufferFunction;
    }

    public class GraphicsDevice
    {
        internal static GraphicsDevice Current;
        readonly List<string> drawn = new List<string>();
        string lastScreen;

        public Viewport Viewport;
        public PresentationParameters PresentationParameters { get; private set; }
        public RenderState RenderState { get; private set; }

        internal GraphicsDevice(int width, int height)
        {
            Viewport = new Viewport { Width = width, Height = height };
            PresentationParameters = new PresentationParameters { BackBufferWidth = width, BackBufferHeight = height };
            RenderState = new RenderState();
            Current = this;
        }

        internal void Drew(string name)
        {
            if (!drawn.Contains(name)) drawn.Add(name);
        }

        internal void Present()
        {
            string screen = "screen: " + string.Join(" ", drawn);
            drawn.Clear();
            if (screen != lastScreen) Console.WriteLine(screen);
            lastScreen = screen;
        }
    }

    public struct Color
    {
        public byte R, G, B, A;

        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }
        public Color(Color rgb, float alpha) : this(rgb.R, rgb.G, rgb.B, (byte)(Math.Clamp(alpha, 0, 1) * 255)) { }

        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Aquamarine { get { return new Color(127, 255, 212, 255); } }
    }

    public class Texture2D
    {
        public string Name { get; set; }
        /// <summary>
        /// Fixed at 1 in this stub; XNA's Texture2D gives the texture's size in pixels.
        /// </summary>
        public int Width { get { return 1; } }
        public int Height { get { return 1; } }
    }

    public class SpriteBatch
    {
        readonly GraphicsDevice device;

        public SpriteBatch(GraphicsDevice graphicsDevice) { device = graphicsDevice; }

        public void Begin() { Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None); }

        /// <summary>
        /// The arguments are ignored here, while XNA's SpriteBatch sets blending, sorting and
        /// render state from them.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void Draw(Texture2D texture, Rectangle destination, Color color)
        {
            device.Drew(texture.Name);
        }

        /// <summary>
        /// The source rectangle is dropped: XNA draws only that part of the texture, while this
        /// stub records the name as for the whole texture.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle destination, Rectangle? source, Color color)
        {
            Draw(texture, destination, color);
        }

        public void End() { }
    }

    public class Effect { }

    public class BasicEffect : Effect
    {
        public Matrix World, View, Projection;
        public bool LightingEnabled;

        /// <summary>
        /// Only sets the flag; XNA's BasicEffect also sets up its default lights.
        /// </summary>
        public void EnableDefaultLighting() { LightingEnabled = true; }
    }

    public class ModelMesh
    {
        public string Name { get; internal set; }
        public ReadOnlyCollection<Effect> Effects { get; internal set; }

        public void Draw() { GraphicsDevice.Current.Drew(Name); }
    }

    public class Model
    {
        public ReadOnlyCollection<ModelMesh> Meshes { get; internal set; }
    }
}
