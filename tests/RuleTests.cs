/*
 * Checks three rules the game leans on: a held button counts as a press only on its first frame,
 * an injected action hands control back to the very action it cut in on, and
 * MathTools.AngleBetween measures quaternion turns and vector directions without regard to vector
 * length or a full turn.
 */
using System;
using System.Linq;
using DRANOVAN.Games.AvatarAquarium;
using DRANOVAN.XNA;
using DRANOVAN.XNA.Drawing;
using DRANOVAN.XNA.Drawing.Actions;
using Microsoft.Xna.Framework;
using Xunit;

namespace AvatarAquarium.Tests
{
    /// <summary>Rules of the engine that the game rests on.</summary>
    public class RuleTests
    {
        [Fact]
        public void AHeldButtonIsPressedOnlyOnItsFirstFrame()
        {
            // Back held in the tank opens the upsell once; the upsell does not take it as its own.
            using (Tank tank = new Tank(script: "\nStart\n\nBack *5\n"))
            {
                Assert.Equal("Upsell", ((MenuScreen)tank.Game.ScreenManager.CurrentScreen).Image.Name);
                // One Bell for Start and one for Back; if each of the five held frames of Back
                // counted as a press, there would be more.
                Assert.Equal(2, tank.Printed().Count(l => l == "play Bell"));
            }
        }

        [Fact]
        public void AnInjectedActionResumesTheOneItInterrupted()
        {
            using (Tank tank = new Tank(script: "\nStart\n"))
            {
                Swimmer swimmer = tank.Swimming(1)[0];
                State swim = swimmer.CurrentAction;
                swimmer.AnimationSpeed = 2;
                swimmer.InjectAction(new WaitAction(TimeSpan.FromSeconds(0.5)));
                // At the fixed 1/60 s a frame, 20 frames are 1/3 s, short of the 0.5 s wait, so
                // the wait is still running even with AnimationSpeed at 2; 40 frames are 2/3 s,
                // past it.
                tank.Hold("", 20);
                Assert.IsType<WaitAction>(swimmer.CurrentAction);
                tank.Hold("", 20);
                Assert.Same(swim, swimmer.CurrentAction);
                Assert.Equal(2, swimmer.AnimationSpeed);
            }
        }

        [Fact]
        public void AngleBetweenMeasuresTurnsAndDirections()
        {
            Quaternion quarter = Quaternion.CreateFromAxisAngle(Vector3.UnitY, MathHelper.PiOver2);
            Quaternion whole = Quaternion.CreateFromAxisAngle(Vector3.UnitY, MathHelper.Pi * 2);
            Assert.Equal(90, MathTools.AngleBetween(Quaternion.Identity, quarter).Degrees, 2);
            // A 2π turn gives w = -1, the negative of Identity; both stand for one orientation, so
            // 0 is expected, to one decimal because of float error.
            Assert.Equal(0, MathTools.AngleBetween(Quaternion.Identity, whole).Degrees, 1);
            Assert.Equal(90, MathTools.AngleBetween(Vector3.UnitX, new Vector3(0, 2, 0)).Degrees, 2);
            // The vectors are parallel but of different lengths; acos near 1 magnifies rounding,
            // hence only one decimal.
            Assert.Equal(0, MathTools.AngleBetween(new Vector3(1, 1, 1), new Vector3(3, 3, 3)).Degrees, 1);
        }
    }
}
