/*
 * Steers an avatar toward a target point that subclasses supply, turning at a limited angular
 * speed and moving along its local forward axis. Each tick rebuilds the target orientation, so a
 * moving target is followed. SwimToEntity adds an arrival test against an entity and reports
 * completion only on reaching it; SwimToPointAction supplies a fixed point.
 */
using System;
using DRANOVAN.XNA;
using DRANOVAN.XNA.Drawing;
using Microsoft.Xna.Framework;
using DRANOVAN.XNA.Avatars;

namespace DRANOVAN.Games.AvatarAquarium
{
	public abstract class SwimToAction : State
	{
		public Angle RotationVelocity = Angle.FromDegrees(90);
		public float Velocity = 1; // in m/s

		public SwimToAction(Angle rotVel, float velocity)
		{
			RotationVelocity = rotVel;
			Velocity = velocity;
		}

		protected override void OnStart(Entity entity)
		{
			Avatar av = entity as Avatar;
			av.AnimationSpeed = 1;
			if(!av.CurrentAnimations.Contains(AnimationID.Swim))
			{
				av.CurrentAnimations.Add(AnimationID.Swim);
			}

			base.OnStart(entity);
		}

		bool _complete;

		public override bool Complete { get { return _complete; } }

		protected abstract Vector3 TargetPoint { get; }

		protected override void OnTick(DRANOVANGame game, Entity entity, GameTime deltaT)
		{
			TimeSpan elapsed = deltaT.ElapsedGameTime;

			// Steering runs only underwater; once the entity is above WaterHeight the action ends
			// at once.
			if (entity.LocalPosition.Y > Game1.Instance.WaterHeight)
			{
				_complete = true;
				return;
			}

			Vector3 targetV = TargetPoint - entity.WorldPosition;
			targetV.Normalize();

			Vector3 forward = new Vector3(0, 0, -1);

			// get a matrix that changes a vector from the entity's coordinate space to world space
			Matrix mat = entity.LocalToWorld;

			Vector3 facing = Vector3.TransformNormal(forward, mat);
			// rot is the shortest turn from the model's -Z forward to the target direction, with Y
			// as the fallback axis when the two are parallel.
			Vector3 axis = Vector3.Cross(forward, targetV);
			if (axis.LengthSquared() == 0) axis = new Vector3(0, 1, 0);
			axis.Normalize();
			Angle difference = MathTools.AngleBetween(facing, targetV);

			float dot = Vector3.Dot(forward, targetV);
			Angle angle = Angle.ACos(dot);
			Quaternion rot = Quaternion.CreateFromAxisAngle(axis, angle.Radians);
			rot.Normalize();

			// if close to target, just go in that direction
			if (difference.Degrees < 1)
			{
				entity.LocalVelocity = new Vector3(0, 0, -Velocity);
				entity.LocalRotation = rot;
			}
			else
			{
				// Off the target heading, the turn is limited to RotationVelocity per second and
				// the swimmer moves at a quarter of Velocity. For example, 90 degrees per second
				// over a 1/60 second frame against a 30 degree gap gives r = 0.05.
				Angle maxTurn = RotationVelocity * (float)elapsed.TotalSeconds;
				if (maxTurn > difference) maxTurn = difference;
				float r = maxTurn.Radians / difference.Radians;
				entity.LocalRotation = Quaternion.Slerp(entity.LocalRotation, rot, r);
				entity.LocalVelocity = new Vector3(0, 0, -Velocity/4);
			}

			float distSquared = (entity.WorldPosition - TargetPoint).LengthSquared();

			// Done within about 0.32 units of the target, the square root of 0.1.
			_complete = distSquared < 0.1;
		}
	}

	public class SwimToEntity : SwimToAction
	{
		public Entity SwimTo;
		/// <summary>
		/// Separate from the base flag; Complete reports only this one, which is set on reaching
		/// SwimTo.
		/// </summary>
		bool _completed;

		public SwimToEntity(Entity swimTo, Angle rotVel, float velocity) : base(rotVel, velocity)
		{
			SwimTo = swimTo;
		}

		protected override void OnStart(Entity entity)
		{
			// The base sets the speed to 1, so it goes first.
			base.OnStart(entity);

			Avatar av = entity as Avatar;
			av.AnimationSpeed = 2;
			if (!av.CurrentAnimations.Contains(AnimationID.Swim))
			{
				av.CurrentAnimations.Add(AnimationID.Swim);
			}
		}

		public override bool Complete
		{
			get
			{
				return _completed;
			}
		}

		protected override void OnTick(DRANOVANGame game, Entity entity, GameTime deltaT)
		{
			if (!base.Complete)
			{
				Swimmer swimmer = (Swimmer)entity;
				Vector3 distV = swimmer.GetAvatarPart(AvatarBone.Head).WorldPosition -  SwimTo.WorldPosition;
				Vector3 distV2 = swimmer.WorldPosition -  SwimTo.WorldPosition;

				// Arrival counts when the head is within about 0.32 units, or the body within
				// about 0.45, of SwimTo. A target with no parent has already been taken, so only
				// the flag is set.
				if (distV.LengthSquared() < 0.1 || distV2.LengthSquared() < 0.2)
				{
					if (SwimTo.Parent != null) // hasn't been consumed by another swimmer
						Game1.Instance.SwimmerArrived(swimmer, SwimTo);
					_completed = true;
				}
			}

			base.OnTick(game, entity, deltaT);
		}

		protected override Vector3 TargetPoint
		{
			get { return SwimTo.WorldPosition; }
		}
	}
}
