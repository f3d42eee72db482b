// Stand-in for XNA 3.1's content pipeline (Microsoft.Xna.Framework.Content). The game's art and
// sound are missing: an asset is an empty placeholder file RootDirectory/<name>.xnb beside the
// program, and Load gives a blank asset of the type asked for (a 1x1 texture named after the asset,
// a model of one mesh with one BasicEffect). A missing file throws ContentLoadException, as XNA does.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public string RootDirectory { get; set; }

        internal ContentManager() { RootDirectory = ""; }

        public T Load<T>(string assetName)
        {
            object asset;
            if (loaded.TryGetValue(assetName, out asset)) return (T)asset;
            if (!File.Exists(Path.Combine(AppContext.BaseDirectory, RootDirectory, assetName + ".xnb")))
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
            if (typeof(T) == typeof(Texture2D))
                asset = new Texture2D { Name = assetName };
            else if (typeof(T) == typeof(Model))
            {
                ModelMesh mesh = new ModelMesh { Name = assetName, Effects = Array.AsReadOnly(new Effect[] { new BasicEffect() }) };
                asset = new Model { Meshes = Array.AsReadOnly(new[] { mesh }) };
            }
            else
                asset = Activator.CreateInstance(typeof(T), true);
            loaded[assetName] = asset;
            return (T)asset;
        }
    }
}
