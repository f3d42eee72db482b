/*
 * Models a fishing hook with two children: HookNode, which carries a hooked swimmer, and Bait, a
 * random food item from Game1. BaitHook replaces any earlier bait and starts CatchTimer, which
 * OnUpdate counts down and holds at zero. OnUpdate also eases HookNode toward a pose chosen from
 * the hook's vertical velocity. HookSwimmer points HookNode from the bait toward a swimmer and
 * reparents the swimmer under it, so Bait must already be set.
 */
using System;

namespace DRANOVAN.Games.AvatarAquarium
{
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using DRANOVAN.XNA.Drawing;
	using DRANOVAN.XNA;

	public class FishHook : ModelEntity
	{
		public Entity HookNode;
		public ModelEntity Bait;
		public TimeSpan CatchTimer;

		public FishHook(Model model) : base(model)
		{
			HookNode = new Entity();
			Children.Add(HookNode);

			AlphaSort = true;
		}

		public void BaitHook()
		{
			if (Bait != null)
			{
				Bait.RemoveFromParent();
				Bait = null;
			}
			Bait = Game1.Instance.MakeRandomFood();
			Bait.EnableDefaultLighting();
			Bait.LocalPosition = new Vector3(-0.2f, -.1f, 0);
			Children.Add(Bait);

			// Catch delay is drawn between 3 and 10 seconds.
			CatchTimer = TimeSpan.FromSeconds(3 + Game1.rand.NextDouble() * 7);
		}

		protected override void OnUpdate(GameTime gameTime)
		{
			CatchTimer -= gameTime.ElapsedGameTime;
			if (CatchTimer < TimeSpan.Zero)
				CatchTimer = TimeSpan.Zero;

			// Scales descent so that falling at 6 units per second gives 1; rising gives a
			// negative value, which the else branch flips and pairs with the opposite pitch.
			float yVelR = WorldVelocity.Y / -6;
			Quaternion target;
			if (yVelR > 0)
			{
				target = Quaternion.CreateFromAxisAngle(Vector3.UnitY, MathHelper.Pi) * Quaternion.CreateFromAxisAngle(Vector3.UnitX, MathHelper.PiOver2);
			}
			else
			{
				target = Quaternion.CreateFromAxisAngle(Vector3.UnitY, MathHelper.Pi) * Quaternion.CreateFromAxisAngle(Vector3.UnitX, -MathHelper.PiOver2);
				yVelR = -yVelR;
			}
			Quaternion lookForward = Quaternion.CreateFromAxisAngle(Vector3.UnitY, MathHelper.PiOver2);
			Quaternion blended = Quaternion.Lerp(lookForward, target, yVelR);

			Angle dif = MathTools.AngleBetween(blended, HookNode.LocalRotation);

			// Turn rate grows with vertical speed: 90 degrees per second at rest and 180 when
			// yVelR is 0.5. If the frame's step is smaller than the gap, ratio covers that
			// fraction of it; for example, a 1.5 degree step against 30 degrees gives 0.05.
			// Otherwise the node snaps.
			Angle fastestTurn = Angle.FromDegrees(180) * (yVelR + 0.5f);

			Angle rotAmt = fastestTurn * (float)gameTime.ElapsedGameTime.TotalSeconds;
			float ratio = 1;
			if (rotAmt < dif)
				ratio = rotAmt/dif;
			HookNode.LocalRotation = Quaternion.Lerp(HookNode.LocalRotation, blended, ratio);

			base.OnUpdate(gameTime);
		}

		public void HookSwimmer(Swimmer swimmer)
		{
			Vector3 targetV = swimmer.WorldPosition - Bait.WorldPosition;
			targetV.Normalize();

			Vector3 forward = new Vector3(0, 0, -1);
			
			Vector3 axis = Vector3.Cross(forward, targetV);
			// A direction parallel to forward gives a zero cross product, so Y is used as the
			// axis; for the opposite direction this yields a half turn.
			if (axis.LengthSquared() == 0) axis = new Vector3(0, 1, 0);
			axis.Normalize();

			float dot = Vector3.Dot(forward, targetV);
			Angle angle = Angle.ACos(dot);
			Quaternion rot = Quaternion.CreateFromAxisAngle(axis, angle.Radians);
			rot.Normalize();

			HookNode.LocalRotation = rot;
			HookNode.AdoptChild(swimmer);
		}
	}
}
