/*
 * Draws a menu image centred in the viewport, scaled so that an image sized for a 1080-pixel-high
 * screen keeps its proportions at the current viewport height.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRANOVAN.XNA;
using DRANOVAN.XNA.Drawing.UI;
using Microsoft.Xna.Framework.Audio;
using DRANOVAN.XNA.Audio;

namespace DRANOVAN.Games.AvatarAquarium
{
    public class MenuScreen : Screen
    {
        public SpriteBatch _spriteBatch;
        public Texture2D Image;

        public MenuScreen(SpriteBatch spriteBatch, Texture2D image) : base(true, true)
        {
            this._spriteBatch = spriteBatch;
            Image = image;
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Viewport vp = device.Viewport;
            int w = vp.Width, h = vp.Height;

            // Both sides scale by viewport height over 1080, which keeps the aspect ratio. For
            // example, an 800 by 600 image on a 1280 by 720 viewport becomes 533 by 400, drawn at
            // 373, 160.
            int mh = h * Image.Height / 1080;
            int mw = h * Image.Width / 1080;

            int wdiff = w - mw;
            int wstart = wdiff / 2;

            int hdiff = h - mh;
            int hstart = hdiff / 2;


            _spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            _spriteBatch.Draw(Image, new Rectangle(wstart, hstart, mw, mh), new Rectangle(0, 0, Image.Width, Image.Height), Color.White);

            _spriteBatch.End();

            base.OnDraw(device, spriteBatch, gameTime);
        }
    }
}
