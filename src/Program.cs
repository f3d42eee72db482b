using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DRANOVAN.XNA;
using DRANOVAN.XNA.Drawing;
using DRANOVAN.XNA.Drawing.UI;
using System.Timers;
using DRANOVAN.XNA.Avatars;

namespace DRANOVAN.Games.AvatarAquarium
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
#endif
}
