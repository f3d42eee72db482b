/*
 * Plays a stranded swimmer's flailing. The avatar turns onto whichever side, left or right, is
 * nearer, facing up or down at random, while its swim animation speed decays from 3, rests, and
 * restarts in bursts. Splat sounds play at a rate tied to that speed. The action finishes when the
 * swimmer is no longer above the water line, and the entity must be a Swimmer.
 */
using System;
using DRANOVAN.XNA;
using DRANOVAN.XNA.Drawing;
using Microsoft.Xna.Framework;
using DRANOVAN.XNA.Avatars;

namespace DRANOVAN.Games.AvatarAquarium
{
	public class FlailAction : State
	{
		bool _left;
		bool _up;
		float currentSpeed = 3;
		float slowDown;
		TimeSpan nextSpeedTime = TimeSpan.Zero;
		TimeSpan nextSFXTime = TimeSpan.Zero;

		static Quaternion Left = Quaternion.CreateFromAxisAngle(Vector3.Down, MathHelper.PiOver2);
		static Quaternion Right = Quaternion.CreateFromAxisAngle(Vector3.Down, -MathHelper.PiOver2);
		static Quaternion Bottom = Quaternion.CreateFromAxisAngle(Vector3.Forward, MathHelper.Pi);

		protected override void OnStart(Entity entity)
		{
			nextSFXTime = TimeSpan.FromSeconds(Game1.rand.NextDouble() / 2);

			Angle toLeft = MathTools.AngleBetween(Left, entity.LocalRotation);
			Angle toRight = MathTools.AngleBetween(Right, entity.LocalRotation);
			_left = toLeft < toRight;
			_up = Game1.rand.NextDouble() > 0.5;
			// Initial decay is 3 divided by 5 to 8, so speed falls from 3 to the 0.25 cut-off in
			// about 4.6 to 7.3 seconds.
			slowDown = currentSpeed / (5 + (float)Game1.rand.NextDouble() * 3);

			Swimmer sw = entity as Swimmer;
			if(!sw.CurrentAnimations.Contains(AnimationID.Swim))
			{
                sw.CurrentAnimations.Clear();
				sw.CurrentAnimations.Add(AnimationID.Swim);
			}
		}
		
		public override bool Complete
		{
			get { return _complete; }
		}

		bool _complete;

		protected override void OnTick(DRANOVANGame game, Entity entity, GameTime deltaT)
		{
			TimeSpan elapsed = deltaT.ElapsedGameTime;

			Swimmer swimmer = entity as Swimmer;

			currentSpeed -= (float)(slowDown*elapsed.TotalSeconds);

			// While a rest timer of 1 to 8 seconds runs, speed is clamped to 0 and the sound timer
			// is held at zero, so the first Splat after a restart plays at once. When the rest
			// ends, speed jumps back to 3 with decay 1.5, which reaches the cut-off in about 1.8
			// seconds.
			if (nextSpeedTime > TimeSpan.Zero)
			{
				nextSFXTime = TimeSpan.Zero;
				nextSpeedTime -= elapsed;
				if (nextSpeedTime <= TimeSpan.Zero)
				{
					nextSpeedTime = TimeSpan.Zero;
					currentSpeed = 3;
					slowDown = 1.5f;
				}
			}
			else
			{
				if (currentSpeed < 0.25)
				{
					nextSpeedTime = TimeSpan.FromSeconds(1 + (float)Game1.rand.NextDouble() * 7);
				}
			}

			if (currentSpeed < 0.25) currentSpeed = 0;

			swimmer.AnimationSpeed = currentSpeed;

			Quaternion rot = _up ? Quaternion.Identity : Bottom;
			if (_left) rot = rot * Left;
			else rot = rot * Right;

			Angle diff = MathTools.AngleBetween(rot, swimmer.LocalRotation);
			Angle rotAmt = Angle.FromDegrees(4 * 160) * (float)elapsed.TotalSeconds;
			if (rotAmt > diff)
				swimmer.LocalRotation = rot;
			else
				swimmer.LocalRotation = Quaternion.Slerp(swimmer.LocalRotation, rot, rotAmt/diff);

			if (currentSpeed > 0.5)
			{
				nextSFXTime -= elapsed;
				if (nextSFXTime <= TimeSpan.Zero)
				{
					DRANOVAN.XNA.Audio.SoundManager.Instance.PlayInstance("Splat");
					// The gap between sounds is 1.5 over speed, for example 0.5 seconds at speed
					// 3.
					nextSFXTime = TimeSpan.FromSeconds(1.5 / currentSpeed);
				}
			}

			_complete = !swimmer.AboveWaterLine;
		}
	}
}
