/*
 * Plays the tank in trial and full mode and checks food, swimming speed, water level, the hook and
 * the swimmers through the printed lines and the scene's state. At the fixed 1/60 s a frame, the
 * drain test shows the level falling 1/120 a frame with RT held and rising 1/60 a frame when idle,
 * so a full drain takes 120 frames and a refill 60. Several frame counts below are sized by these
 * rates. Swimmers come from Tank.Swimming, and Until repeats a pad state frame by frame until its
 * condition holds.
 */
using System.Linq;
using DRANOVAN.Games.AvatarAquarium;
using DRANOVAN.XNA.Drawing;
using DRANOVAN.XNA.Drawing.Actions;
using Microsoft.Xna.Framework;
using Xunit;

namespace AvatarAquarium.Tests
{
    /// <summary>The tank: food, speed, water, the hook and the swimmers.</summary>
    public class TankTests
    {
        [Fact]
        public void TrialDropsOnlyTheFirstFoodAndNoMoreThanOneAboveTheSwimmers()
        {
            using (Tank tank = new Tank(script: "\nStart\n\nB\n\nB\n"))
            {
                // Two fresh B presses, each with a splash, still leave a single food, built from
                // the first food model.
                FoodEntity food = tank.Scene.Children.OfType<FoodEntity>().Single();
                Assert.Same(tank.Game._foodModels[0], food.Model);
                Assert.Equal(2, tank.Printed().Count(l => l == "play LittleSplash"));
            }
        }

        [Fact]
        public void FoodFallsInReachesTheFloorOnceAndFloatsUp()
        {
            // Full mode: the right trigger drains the tank to 0.3 and holds it there.
            using (Tank tank = new Tank(full: true, script: "\nStart\nRT=1 *84\nRT=0.5 B\n"))
            {
                // At 1/120 a frame, the 84 frames of RT=1 take 0.7 off the full level.
                FoodEntity food = tank.Scene.Children.OfType<FoodEntity>().Single();
                // Five seconds at RT=0.5 give the food time to fall in, hit the floor and rise
                // again.
                tank.Hold("RT=0.5", 300);
                string[] printed = tank.Printed();
                Assert.Contains("play LittleSplash", printed);
                // Exactly one Splat, so the floor is hit only once.
                Assert.Single(printed, l => l == "play Splat");
                Assert.InRange(food.WorldPosition.Y, tank.Game.WaterHeight - 0.5f, tank.Game.WaterHeight + 0.5f);
            }
        }

        [Fact]
        public void ADoublesTheSwimmersSpeedWhileUnderThree()
        {
            using (Tank tank = new Tank(script: "\nStart\n"))
            {
                Swimmer swimmer = tank.Swimming(1)[0];
                // A target more than 1 away keeps the same swim action alive through all the
                // presses below.
                Assert.True(tank.Until(() => swimmer.CurrentAction is SwimToPointAction
                    && (((SwimToPointAction)swimmer.CurrentAction).SwimTo - swimmer.WorldPosition).Length() > 1));
                SwimToAction swim = (SwimToAction)swimmer.CurrentAction;
                float speed = swim.Velocity;
                tank.Hold("A");
                // Doubling a float is exact, so no tolerance is needed.
                Assert.Equal(speed * 2, swim.Velocity);
                tank.Hold("").Hold("A").Hold("").Hold("A").Hold("").Hold("A");
                while (speed < 3) speed *= 2;
                // The loop rebuilds the expected speed from the original: it doubles while below
                // 3, so 0.8 gives 1.6, then 3.2, and stops there.
                Assert.Equal(speed, swim.Velocity);
                // One Tap for each of the four A presses.
                Assert.Equal(4, tank.Printed().Count(l => l == "play Tap"));
            }
        }

        [Fact]
        public void RightTriggerDrainsAtHalfTheFillRateBetweenEmptyAndFull()
        {
            using (Tank tank = new Tank(full: true, script: "\nStart\n"))
            {
                tank.Hold("RT=1", 60);
                // 60 frames of draining take half the tank, 1/120 a frame; three decimals allow
                // for float sums.
                Assert.Equal(0.5f, tank.Game.WaterLevel, 3);
                tank.Hold("RT=1", 90);
                // 150 frames would take 1.25, so exactly 0 shows the level stops at empty.
                Assert.Equal(0, tank.Game.WaterLevel);
                string[] printed = tank.Printed();
                Assert.Equal(new[] { "play Drain", "stop Drain" }, printed.Where(l => l.EndsWith("Drain")));
                Assert.Equal("volume Ambient 0", printed.Last(l => l.StartsWith("volume")));
                tank.Hold("", 30);
                // Filling at 1/60 a frame, 30 idle frames bring back half.
                Assert.Equal(0.5f, tank.Game.WaterLevel, 3);
                tank.Hold("", 60);
                // 90 frames would add 1.5; the level stops at exactly 1.
                Assert.Equal(1, tank.Game.WaterLevel);
                printed = tank.Printed();
                Assert.Equal(new[] { "play Fill", "stop Fill" }, printed.Where(l => l.EndsWith("Fill")));
                Assert.Equal("volume Ambient 1", printed.Last(l => l.StartsWith("volume")));
            }
        }

        [Fact]
        public void TriggersOnlyDongInTrial()
        {
            using (Tank tank = new Tank(script: "\nStart\nLT=1\n\nRT=1 *30\n"))
            {
                // One Dong for the LT frame and one for the 30 RT frames, and the water stays
                // full.
                Assert.Equal(2, tank.Printed().Count(l => l == "play Dong"));
                Assert.Equal(1, tank.Game.WaterLevel);
            }
        }

        [Fact]
        public void ASwimmerBitesTheBaitedHookAndReelingUpReturnsItToTheTank()
        {
            using (Tank tank = new Tank(full: true, script: "\nStart\n"))
            {
                Swimmer[] swimmers = tank.Swimming(3);
                FishHook hook = tank.Scene.Children.OfType<FishHook>().Single();
                tank.Hold("LT=1");
                Assert.Same(hook, hook.Bait.Parent);
                Assert.True(tank.Until(() => swimmers.Any(s => s.CurrentAction is HookedAction), "LT=1"));
                Swimmer hooked = swimmers.Single(s => s.CurrentAction is HookedAction);
                // With LT still held, the hook is lowered to -1, carrying the hooked swimmer on
                // its HookNode, and the pad vibrates.
                tank.Hold("LT=1", 60);
                Assert.Same(hook.HookNode, hooked.Parent);
                Assert.Equal(-1, hook.LocalPosition.Y);
                // The bait rides on the hook: only the scene's own children move by physics.
                Assert.Equal(new Vector3(-0.2f, -0.1f, 0), hook.Bait.LocalPosition);
                Assert.Contains("vibrate One 0.5 0", tank.Printed());

                // Until's idle pad releases LT: the hook reels up to its rest height of 4, the
                // swimmer is back in the scene and waits, and the vibration stops.
                Assert.True(tank.Until(() => hooked.Parent is Scene));
                Assert.Equal(4, hook.LocalPosition.Y);
                Assert.IsType<WaitAction>(hooked.CurrentAction);
                Assert.Contains("vibrate One 0 0", tank.Printed());
                Assert.True(tank.Until(() => hooked.CurrentAction is SwimToPointAction));
            }
        }

        [Fact]
        public void ASwimmerLetOffTheHookBeforeItBitesStillGoesForFood()
        {
            // Let off as the hook is reeled up, or as it flails in the drained tank. Till then the
            // hook waits just under the top, above the water, where the swimmer cannot reach it.
            foreach (string letOff in new[] { "", "RT=1 LT=0.5" })
            {
                using (Tank tank = new Tank(full: true, script: "\nStart\n"))
                {
                    Swimmer swimmer = tank.Swimming(1)[0];
                    tank.Hold("LT=1");
                    Assert.True(tank.Until(() => swimmer.TargetingHook(), "LT=0.5"));
                    // Matches letOff != "": with the idle pad, 240 frames must pass with no
                    // flailing; with RT held, the 120 frames a drain takes fit inside the 240.
                    Assert.Equal(letOff != "", tank.Until(() => swimmer.Flailing, letOff, 240));
                    // Waits for a full tank and an end to the flailing before the food drops.
                    Assert.True(tank.Until(() => tank.Game.WaterLevel == 1 && !swimmer.Flailing));
                    tank.Hold("B");
                    FoodEntity food = tank.Scene.Children.OfType<FoodEntity>().Single();
                    Assert.True(tank.Until(() => swimmer.TargetingFood(food)));
                }
            }
        }

        [Fact]
        public void SwimmersSwimUnderWaterAndTheirBubblesVanishAtTheSurface()
        {
            using (Tank tank = new Tank(script: "\nStart\n"))
            {
                Swimmer[] swimmers = tank.Swimming(2);
                Assert.Contains("play BigSplash", tank.Printed());
                Assert.All(swimmers, s => Assert.True(((SwimToPointAction)s.CurrentAction).SwimTo.Y < tank.Game.WaterHeight));
                Bubble bubble = tank.Scene.Children.OfType<Bubble>().First();
                // A bubble leaves the scene only once it is above WaterHeight, while the swimmers
                // stay below it.
                Assert.True(tank.Until(() => bubble.Parent == null));
                Assert.True(bubble.LocalPosition.Y > tank.Game.WaterHeight);
                Assert.All(swimmers, s => Assert.True(s.WorldPosition.Y < tank.Game.WaterHeight));
            }
        }

        [Fact]
        public void TheFirstSwimmerToReachAFoodEatsIt()
        {
            using (Tank tank = new Tank(script: "\nStart\n"))
            {
                tank.Swimming(3);
                tank.Hold("B");
                FoodEntity food = tank.Scene.Children.OfType<FoodEntity>().Single();
                Assert.True(tank.Until(() => food.Parent == null));
                // Five more seconds show that no second Chomp follows once the food is gone.
                tank.Hold("", 300);
                Assert.Single(tank.Printed(), l => l == "play Chomp");
            }
        }

        [Fact]
        public void SwimmersFlailOnADryFloorUntilTheWaterReturns()
        {
            using (Tank tank = new Tank(full: true, script: "\nStart\n"))
            {
                Swimmer[] swimmers = tank.Swimming(2);
                tank.Hold("RT=1", 240);
                // 240 frames of RT=1 empty the tank in 120, leaving time for both swimmers to rest
                // at Game1.screenMin.Y and flail.
                Assert.All(swimmers, s => Assert.True(s.Flailing && s.LocalPosition.Y == Game1.screenMin.Y));
                Assert.Contains("play Splat", tank.Printed());
                // Until's idle pad refills the tank, 60 frames from empty, and the swimmers go
                // back to swimming.
                Assert.True(tank.Until(() => swimmers.All(s => s.CurrentAction is SwimToPointAction)));
            }
        }
    }
}
