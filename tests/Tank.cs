using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using DRANOVAN.Games.AvatarAquarium;
using DRANOVAN.XNA.Avatars;
using DRANOVAN.XNA.Drawing;
using DRANOVAN.XNA.Drawing.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AvatarAquarium.Tests
{
    /// <summary>
    /// The game as Program starts it, with what it prints kept. Full mode is the test's own call:
    /// the trial is restored on Dispose.
    /// </summary>
    public sealed class Tank : IDisposable
    {
        public readonly Game1 Game = new Game1();
        readonly StringWriter _printed = new StringWriter();
        int _read;

        public Tank(bool full = false, string script = "")
        {
            Guide.SimulateTrialMode = !full;
            Console.SetOut(_printed);
            Console.SetIn(new StringReader(script));
            Game.Run();
        }

        /// <summary>Holds the pad state (a line of the pad script) for that many frames.</summary>
        public Tank Hold(string pad, int frames = 1)
        {
            Console.SetIn(new StringReader(pad + " *" + frames));
            for (int i = 0; i < frames; i++) Game.Tick();
            return this;
        }

        /// <summary>The lines printed since the last call.</summary>
        public string[] Printed()
        {
            string all = _printed.ToString();
            string[] lines = all.Substring(_read).Split('\n', StringSplitOptions.RemoveEmptyEntries);
            _read = all.Length;
            return lines;
        }

        /// <summary>The tank's scene, while the tank is on top.</summary>
        public Scene Scene { get { return ((SceneScreen)Game.ScreenManager.CurrentScreen).Scene; } }

        public Swimmer DropIn()
        {
            return Game.DropInSwimmer(new Swimmer(AvatarAnimationManager.Load(Game.Content)));
        }

        public void Dispose()
        {
            Guide.SimulateTrialMode = true;
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }
    }
}
