/*
 * Drops a swimmer or other entity into the tank from a random spot at height 5 with a downward
 * velocity of 20. It plays a big or little splash by entity type when WaterLevel is at least 0.1,
 * and gives the entity a random tumbling orientation. The action then reads only vertical
 * velocity, waiting for the entity's own update to slow and reverse the fall.
 */
using System;
using DRANOVAN.XNA;
using DRANOVAN.XNA.Drawing;
using Microsoft.Xna.Framework;
using DRANOVAN.XNA.Avatars;
using Microsoft.Xna.Framework.GamerServices;

namespace DRANOVAN.Games.AvatarAquarium
{
	public class DropInTankAction : State
	{
		protected override void OnStart(Entity entity)
		{
			entity.DoPhysics = true;

			if (entity is Swimmer)
			{
				Swimmer sw = (Swimmer)entity;
				if (!sw.CurrentAnimations.Contains(AnimationID.Swim))
				{
					sw.CurrentAnimations.Add(AnimationID.Swim);
				}
			}

			Vector3 p = Game1.Instance.GetRandomPosition();
			p.Y = 5;
			entity.LocalPosition = p;
			entity.WorldVelocity = new Vector3(0, -20, 0);

			if (entity is Swimmer)
			{
				if (Game1.Instance.WaterLevel >= 0.1) DRANOVAN.XNA.Audio.SoundManager.Instance.PlayInstance("BigSplash");
                // Swimmers get a fixed quarter turn about Left combined with a random spin about
                // Forward; other entities get random angles about both axes.
                entity.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Left, MathHelper.PiOver2) * Quaternion.CreateFromAxisAngle(Vector3.Forward, (float)(Game1.rand.NextDouble() * Math.PI * 2));
			}
			else
			{
				if (Game1.Instance.WaterLevel >= 0.1) DRANOVAN.XNA.Audio.SoundManager.Instance.PlayInstance("LittleSplash");
                entity.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Left, (float)(Game1.rand.NextDouble() * Math.PI * 2)) * Quaternion.CreateFromAxisAngle(Vector3.Forward, (float)(Game1.rand.NextDouble() * Math.PI * 2));
			}

			base.OnStart(entity);
		}
		bool _complete;

		protected override void OnTick(DRANOVANGame game, Entity entity, GameTime deltaT)
		{
			// Finishes only once the fall has turned upward at 0.25 or more, so a velocity zeroed
			// at the floor does not count.
			_complete = entity.WorldVelocity.Y >= 0.25f;

			base.OnTick(game, entity, deltaT);
		}

		public override bool Complete { get { return _complete; } }
	}
}
