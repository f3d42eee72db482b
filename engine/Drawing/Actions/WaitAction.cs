/*
 * Adds each tick's unscaled elapsed game time and completes once the sum reaches the duration.
 */
using System;
using Microsoft.Xna.Framework;

namespace DRANOVAN.XNA.Drawing.Actions
{
    /// <summary>Complete once the given game time has passed.</summary>
    public class WaitAction : State
    {
        readonly TimeSpan _duration;
        TimeSpan _waited;

        public WaitAction(TimeSpan duration) { _duration = duration; }

        protected override void OnTick(DRANOVANGame game, Entity entity, GameTime gameTime)
        {
            _waited += gameTime.ElapsedGameTime;
        }

        /// <summary>
        /// A zero duration still needs one tick, because the entity ticks an action before it
        /// checks Complete.
        /// </summary>
        public override bool Complete { get { return _waited >= _duration; } }
    }
}
