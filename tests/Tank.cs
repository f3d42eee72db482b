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

        /// <summary>Holds the pad state until the condition holds, for at most that many frames.</summary>
        public bool Until(Func<bool> condition, string pad = "", int frames = 1200)
        {
            for (int i = 0; i < frames && !condition(); i++) Hold(pad);
            return condition();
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

        /// <summary>Drops swimmers in, as OnFirstFrame would behind the expiry check, and waits
        /// until they swim.</summary>
        public Swimmer[] Swimming(int count)
        {
            Swimmer[] swimmers = Enumerable.Range(0, count)
                .Select(i => Game.DropInSwimmer(new Swimmer(AvatarAnimationManager.Load(Game.Content)))).ToArray();
            Assert.True(Until(() => swimmers.All(s => s.CurrentAction is SwimToPointAction)));
            return swimmers;
        }

        public void Dispose()
        {
            Guide.SimulateTrialMode = true;
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }
    }
}
