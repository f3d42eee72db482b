/*
 * Drives an avatar swimming in the tank. Each frame it emits bubbles, clamps the avatar to the
 * floor, and applies gravity above the water line or lift and drag below it. It starts flailing
 * when the avatar lies on the floor out of water. Behaviour runs as a current action plus a queue;
 * the query helpers inspect them, and OnActionComplete refills the queue so the swimmer keeps
 * moving.
 */
using System;
using DRANOVAN.XNA;
using DRANOVAN.XNA.Drawing;
using DRANOVAN.XNA.Avatars;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using DRANOVAN.XNA.Avatars.Actions;

namespace DRANOVAN.Games.AvatarAquarium
{
	public class Swimmer : Avatar
	{
		public bool Flailing
		{
			get { return CurrentAction is FlailAction; }
		}

        /// <summary>
        /// True if the current or any queued action is a HookedAction or a SwimToEntity whose
        /// target is a FishHook.
        /// </summary>
        public bool TargetingHook()
        {
            if (CurrentAction is HookedAction) return true;
            if(CurrentAction is SwimToEntity)
            {
                SwimToEntity ste = (SwimToEntity)CurrentAction;
                if(ste.SwimTo is FishHook) return true;
            }
            foreach (State action in this.ActionQueue)
            {
                if (action is SwimToEntity)
                {
                    SwimToEntity ste = (SwimToEntity)action;
                    if (ste.SwimTo is FishHook)
                        return true;
                }
                else if (action is HookedAction)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Targets are compared by reference, so only this exact food entity matches.
        /// </summary>
        public bool TargetingFood(FoodEntity food)
        {
            if (CurrentAction is SwimToEntity)
            {
                SwimToEntity ste = (SwimToEntity)CurrentAction;
                if (ste.SwimTo == food)
                    return true;
            }
            foreach (State action in this.ActionQueue)
            {
                if (action is SwimToEntity)
                {
                    SwimToEntity ste = (SwimToEntity)action;
                    if (ste.SwimTo == food)
                        return true;
                }
            }
            return false;
        }

        public void SpeedUp()
        {
            if (CurrentAction != null && CurrentAction is SwimToAction)
            {
                SwimToAction a = (SwimToAction)CurrentAction;
                // Speeds double only while below 3: a swim at 1 goes to 2 and then 4, and a food
                // swim at 3 is left as it is. Animation speed is capped at 2.
                if (a.Velocity < 3)
                {
                    a.Velocity *= 2;
                    a.RotationVelocity *= 2;
                    AnimationSpeed = Math.Min(2, AnimationSpeed * 2);
                }
            }
        }

		public void DropIn()
		{
			ActionQueue.Enqueue(new PlayAnimationAction(AnimationID.Swim, false, true));
			ActionQueue.Enqueue(new DropInTankAction());
		}

		public void EmitBubble()
		{
			Vector3 p = GetAvatarPart(AvatarBone.Head).WorldPosition;
			Game1.Instance.CreateBubble(p);
		}

		/// <summary>
		/// Starts at zero so the first update emits a bubble; later gaps are 0.5 to 1.5 seconds.
		/// </summary>
		TimeSpan _bubbleTimer = TimeSpan.Zero;

		public static readonly Angle rotVel = Angle.FromDegrees(90);
		public void SwimToFood(Entity food)
		{
			AnimationSpeed = 2;
			SwimToEntity swim = new SwimToEntity(food, rotVel * 2, 3);
			// Flailing and drop-in actions keep running, and the food swim is queued behind them;
			// otherwise it is handed to InjectAction instead of being enqueued.
			if(Flailing || (CurrentAction is DropInTankAction))
				ActionQueue.Enqueue(swim);
			else
				InjectAction(swim);
		}

		public void SwimToRandomLocation()
		{
			ActionQueue.Enqueue(new SwimToPointAction(Game1.Instance.GetRandomPosition(), rotVel, (float)MathTools.RandomDouble(Game1.rand, 0.5, 1)));
		}

		public void SetMouth()
		{
			Expression = new AvatarExpression()
			{
				Mouth = AvatarMouth.Relaxed
			};
		}

		public Swimmer(AvatarAnimationManager anims) : base (anims)
		{
			SetMouth();
		}

		public bool AboveWaterLine
		{
			get
			{
				return WorldPosition.Y > Game1.Instance.WaterHeight;
			}
		}

		protected override void OnUpdate(GameTime gameTime)
		{
			_bubbleTimer -= gameTime.ElapsedGameTime;
			if (_bubbleTimer <= TimeSpan.Zero)
			{
				EmitBubble();
				_bubbleTimer = TimeSpan.FromSeconds(Game1.rand.NextDouble() + 0.5);
			}

			if (LocalPosition.Y < Game1.screenMin.Y)
			{
				WorldAcceleration = Vector3.Zero;
				WorldVelocity = Vector3.Zero;
				Vector3 p = LocalPosition;
				p.Y = Game1.screenMin.Y;
				LocalPosition = p;
			}

			// After the clamp above, this holds for any swimmer at the floor. If it is stranded
			// there above the water, it drops its actions and flails, unless it is already
			// flailing.
			if (LocalPosition.Y <= Game1.screenMin.Y)
			{
				if (!(CurrentAction is FlailAction) && AboveWaterLine)
				{
					ResetActions();
					ActionQueue.Enqueue(new FlailAction());
				}
			}
			else if (AboveWaterLine)
			{
				Vector3 p = LocalPosition;
				float minY = Game1.screenMin.Y - 1, maxY = Game1.screenMax.Y;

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
				// Swimmers get a fixed lift of 1, while each FoodEntity gets its own value from
				// 0.5 to 1.
				WorldAcceleration = new Vector3(0, 1, 0);
				Drag = 0.75f;
			}
			base.OnUpdate(gameTime);
		}

		protected override void OnActionComplete(State action)
		{
			// When nothing is queued and the water is at or below the floor, the swimmer flails;
			// otherwise it heads for a new random point, so it never runs out of actions.
			if (ActionQueue.Count == 0)
			{
				if (Game1.Instance.WaterHeight <= Game1.screenMin.Y)
				{
					ResetActions();
					ActionQueue.Enqueue(new FlailAction());
				}
				else
				{
					SwimToRandomLocation();
				}
			}

			base.OnActionComplete(action);
		}
	}
}
