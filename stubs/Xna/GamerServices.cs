// Stand-in for XNA 3.1's Xbox LIVE services (Microsoft.Xna.Framework.GamerServices). There is no
// LIVE here: the game is always in trial (unpaid) unless a test sets SimulateTrialMode to false,
// the marketplace writes "marketplace <player>" and sells nothing, and avatars are plain data with
// no avatar service behind them; the renderer draws them as "avatar" on the screen line.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public static class Guide
    {
        static bool simulateTrialMode = true;

        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }

        public static bool IsTrialMode { get { return simulateTrialMode; } }

        public static void ShowMarketplace(PlayerIndex player) { Console.WriteLine("marketplace " + player); }
    }

    public enum AvatarMouth { Neutral, Relaxed }

    public struct AvatarExpression
    {
        public AvatarMouth Mouth { get; set; }
    }

    public class AvatarDescription
    {
        public static AvatarDescription CreateRandom() { return new AvatarDescription(); }
    }

    public class AvatarRenderer
    {
        public const int BoneCount = 71;

        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            Matrix[] pose = new Matrix[BoneCount];
            for (int i = 0; i < pose.Length; i++) pose[i] = Matrix.Identity;
            BindPose = Array.AsReadOnly(pose);
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public ReadOnlyCollection<Matrix> BindPose { get; private set; }

        public void Draw(IList<Matrix> bones, AvatarExpression expression) { GraphicsDevice.Current.Drew("avatar"); }
    }
}
