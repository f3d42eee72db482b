/*
 * Drives the menus with pad scripts and checks what a player would see and hear. Screens keeps the
 * last name of each printed screen line, which is the menu on top, or Water3 for the bare tank.
 * Sounds keeps every other line, marketplace calls included. Idle lines between presses make each
 * press a fresh one, and presses after an exit are never read, so their absence marks the exit.
 */
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using DRANOVAN.Games.AvatarAquarium;
using DRANOVAN.XNA.Drawing.UI;
using Xunit;

namespace AvatarAquarium.Tests
{
    /// <summary>The menus: what is on top and what each button does there.</summary>
    public class ScreenTests
    {
        static string[] Screens(string[] printed)
        {
            // The device keeps names in first-drawn order, so the last word is the last distinct
            // name drawn that frame; a line is printed only when the screen changes.
            return printed.Where(l => l.StartsWith("screen:")).Select(l => l.Split(' ').Last()).ToArray();
        }

        static string[] Sounds(string[] printed)
        {
            return printed.Where(l => !l.StartsWith("screen:")).ToArray();
        }

        [Fact]
        public void StartShowsTheTrialMenuOverTheTankWithTheHookAtRest()
        {
            using (Tank tank = new Tank(script: "*3"))
            {
                // The three idle frames draw the same screen, so it is printed once.
                Assert.Equal(new[] { "screen: background FishHook Water1 Water2 Water3 TrialMenu" }, tank.Printed());
                tank.Hold("Start").Hold("", 30);
                Assert.Equal(4, tank.Scene.Children.OfType<FishHook>().Single().LocalPosition.Y);
            }
        }

        [Fact]
        public void MainMenuOpensTheMarketplaceTheUpsellAndTheTank()
        {
            using (Tank tank = new Tank(script: "Y\n\nBack\n\nBack\n\nA\n"))
            {
                string[] printed = tank.Printed();
                Assert.Equal(new[] { "TrialMenu", "Upsell", "TrialMenu", "Water3" }, Screens(printed));
                // Y plays Bell and opens the marketplace without changing the screen; Back, Back
                // and A each play one Bell.
                Assert.Equal(new[] { "play Bell", "marketplace One", "play Bell", "play Bell", "play Bell" }, Sounds(printed));
                Assert.Equal(Microsoft.Xna.Framework.PlayerIndex.One, ((SceneScreen)tank.Game.ScreenManager.CurrentScreen).SelectedPlayer);
            }
        }

        [Fact]
        public void TrialUpsellSellsReturnsToTheMenuAndExitsOnB()
        {
            using (Tank tank = new Tank(script: "\nBack\n\nBack\n\nBack\n\nA\n\nStart\n\nB\n\nBack\n"))
            {
                string[] printed = tank.Printed();
                // The final Back is never read: B on the upsell exits, which ends Run's loop
                // before the next frame.
                Assert.Equal(new[] { "TrialMenu", "Upsell", "TrialMenu", "Upsell" }, Screens(printed));
                // A and Start on the upsell each give a Bell followed by a marketplace call.
                Assert.Equal(new[] { "play Bell", "play Bell", "play Bell", "play Bell", "marketplace One",
                    "play Bell", "marketplace One", "play Bell" }, Sounds(printed));
            }
        }

        [Fact]
        public void FullUpsellReturnsToTheMenuAndExitsOnBack()
        {
            using (Tank tank = new Tank(full: true, script: "\nBack\n\nStart\n\nBack\n\nBack\n\nStart\n"))
            {
                string[] printed = tank.Printed();
                // Back on the full upsell exits, so the closing Start is never read; Start there
                // returned to FullMenu.
                Assert.Equal(new[] { "FullMenu", "AAUpsell", "FullMenu", "AAUpsell" }, Screens(printed));
                Assert.Equal(4, Sounds(printed).Count(l => l == "play Bell"));
            }
        }

        [Fact]
        public void TankGoesToTheMenuOnStartAndToTheUpsellOnBack()
        {
            using (Tank tank = new Tank(script: "\nStart\n\nStart\n\nA\n\nY\n\nBack\n"))
            {
                string[] printed = tank.Printed();
                Assert.Equal(new[] { "TrialMenu", "Water3", "TrialMenu", "Water3", "Upsell" }, Screens(printed));
                Assert.Contains("marketplace One", printed);
            }
        }

        [Fact]
        public void PurchaseSwapsTheImagesAndTheUpsellGivesWayToTheMenu()
        {
            using (Tank tank = new Tank(script: "\nBack\n"))
            {
                Guide.SimulateTrialMode = false;
                // Trial mode ends between frames: the idle frame swaps the upsell for FullMenu,
                // and Back then opens AAUpsell.
                tank.Hold("").Hold("Back");
                Assert.Equal(new[] { "TrialMenu", "Upsell", "FullMenu", "AAUpsell" }, Screens(tank.Printed()));
            }
        }

        [Fact]
        public void ExpiredGameDropsInNoSwimmers()
        {
            using (Tank tank = new Tank(script: "Start\n*120"))
            {
                string[] printed = tank.Printed();
                // Start is read on the very first frame, and 120 idle frames in the tank follow
                // with no avatar drawn and no Aquarium sound.
                Assert.DoesNotContain(printed, l => l.Contains("avatar") || l == "play Aquarium");
                Assert.Empty(tank.Scene.Children.OfType<Swimmer>());
            }
        }
    }
}
