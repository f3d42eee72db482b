/*
 * Gives food pellets simple tank physics. Above the water line they get gravity and no drag; below
 * it, a per-pellet upward acceleration of 0.5 to 1 with drag. A floor at screenMin.Y stops a
 * pellet and plays Splat the first time only.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRANOVAN.XNA;
using DRANOVAN.XNA.Drawing;

namespace DRANOVAN.Games.AvatarAquarium
{
	public class FoodEntity : ModelEntity
	{
		float Boyancy;

		public bool AboveWaterLine
		{
			get
			{
				return WorldPosition.Y > Game1.Instance.WaterHeight;
			}
		}

		public FoodEntity(Model model) : base(model)
		{
			Boyancy = 0.5f + (float)Game1.rand.NextDouble() * 0.5f;
		}
		bool hitSound = true;
		protected override void OnUpdate(GameTime gameTime)
		{
			if (LocalPosition.Y < Game1.screenMin.Y)
			{
				if (hitSound)
				{
					DRANOVAN.XNA.Audio.SoundManager.Instance.PlayInstance("Splat");
					hitSound = false;
				}

				WorldAcceleration = Vector3.Zero;
				WorldVelocity = Vector3.Zero;
				Vector3 p = LocalPosition;
				p.Y = Game1.screenMin.Y;
				LocalPosition = p;
			}

			if (AboveWaterLine)
			{
				Vector3 p = LocalPosition;
				float minY = Game1.screenMin.Y - 1, maxY = Game1.screenMax.Y;

				// Above water the allowed Z range narrows toward the floor: r runs from 1 at
				// screenMax.Y down to 1/(span+1) at the floor, because minY sits one unit below
				// it. A pellet outside the range is pushed back at 3 units per second.
				float r = (p.Y - minY) / (maxY - minY);
				float sMaxZ = Game1.screenMax.Z * r;
				float sMinZ = Game1.screenMin.Z * r;

				if (LocalPosition.Z > sMaxZ)
					WorldVelocity.Z = -3;
				if (LocalPosition.Z < sMinZ)
					WorldVelocity.Z = 3;

				WorldAcceleration = new Vector3(0, -9.8f, 0);
				Drag = 0;
			}
			else
			{
				WorldAcceleration = new Vector3(0, Boyancy, 0);
				Drag = 0.75f;
			}
			base.OnUpdate(gameTime);
		}
	}
}
