/*
 * Bubble entity that accelerates upward at a random rate and deletes itself once it rises above
 * the water height.
 */
using DRANOVAN.XNA.Drawing;
using Microsoft.Xna.Framework;

namespace DRANOVAN.Games.AvatarAquarium
{
    public class Bubble :
        ModelEntity
    {
        public Bubble()
            : base(Game1.Instance.BubbleModel)
        {
            float scale = (float)Game1.rand.NextDouble();
            // Maps [0,1) to [0.75,1.0), so 0.4 gives 0.85; the same value sets both upward pull
            // and size, so larger bubbles rise faster.
            scale = 0.75f + 0.25f * scale;
            WorldAcceleration = new Vector3(0, scale, 0);
            base.LocalScale = new Vector3(scale, scale, scale);
            base.Lighting = false;
        }
        protected override void OnUpdate(GameTime gameTime)
        {
            if (LocalPosition.Y > Game1.Instance.WaterHeight)
            {
                this.RemoveFromParent();
            }
            base.OnUpdate(gameTime);
        }
    }
}
