/*
 * Supplies a fixed world position, given at construction, as the point SwimToAction steers toward
 * on each tick.
 */
using DRANOVAN.XNA;
using DRANOVAN.XNA.Drawing;
using Microsoft.Xna.Framework;

namespace DRANOVAN.Games.AvatarAquarium
{
	public class SwimToPointAction : SwimToAction
	{
		public Vector3 SwimTo;

		public SwimToPointAction(Vector3 swimTo, Angle rotVel, float velocity) : base(rotVel, velocity)
		{
			SwimTo = swimTo;
		}

		protected override Vector3 TargetPoint
		{
			get { return SwimTo; }
		}
	}
}
