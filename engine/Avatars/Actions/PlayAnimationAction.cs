using System;
using Microsoft.Xna.Framework;
using DRANOVAN.XNA.Drawing;

namespace DRANOVAN.XNA.Avatars.Actions
{
    /// <summary>
    /// Starts an animation on an avatar, alone or beside the others; complete at once, or once
    /// the animation has played through when told to wait for it.
    /// </summary>
    public class PlayAnimationAction : State
    {
        readonly AnimationID _animation;
        readonly bool _waitForEnd, _replace;
        TimeSpan _played, _length;

        public PlayAnimationAction(AnimationID animation, bool waitForEnd, bool replace)
        {
            _animation = animation;
            _waitForEnd = waitForEnd;
            _replace = replace;
        }

        protected override void OnStart(Entity entity)
        {
            Avatar avatar = (Avatar)entity;
            if (_replace) avatar.CurrentAnimations.Clear();
            if (!avatar.CurrentAnimations.Contains(_animation)) avatar.CurrentAnimations.Add(_animation);
            _length = avatar.Animations[_animation].Length;
        }

        protected override void OnTick(DRANOVANGame game, Entity entity, GameTime gameTime)
        {
            _played += TimeSpan.FromTicks((long)(gameTime.ElapsedGameTime.Ticks * ((Avatar)entity).AnimationSpeed));
        }

        public override bool Complete { get { return !_waitForEnd || _played >= _length; } }
    }
}
