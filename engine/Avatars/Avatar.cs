/*
 * Loads one animation per AnimationID and poses avatars from them. Each update an Avatar advances
 * a single clock scaled by AnimationSpeed. Pose then copies the renderer's bind pose, lets each
 * animation in CurrentAnimations overwrite bones with its keyframes for that time, and moves each
 * requested part entity to its bone's translation. Draw hands the posed bones and Expression to
 * the renderer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using DRANOVAN.XNA.Drawing;

namespace DRANOVAN.XNA.Avatars
{
    public enum AnimationID { Swim }

    /// <summary>Bones of the avatar, by their index in the renderer's bones.</summary>
    public enum AvatarBone { Head = 19 }

    /// <summary>A bone's transform from a time of an animation on.</summary>
    public struct AvatarKeyframe
    {
        public int Bone;
        public TimeSpan Time;
        public Matrix Transform;
    }

    /// <summary>An animation as content: keyframes in time order, looped over its length.</summary>
    public class AvatarAnimation
    {
        public TimeSpan Length;
        public List<AvatarKeyframe> Keyframes = new List<AvatarKeyframe>();

        /// <summary>
        /// Wraps the time into the loop: with Length 2 s, a time of 5 s gives 1 s. Each keyframe at
        /// or before that time then overwrites its bone, so with keyframes in time order the latest
        /// one wins and nothing is blended. A zero Length leaves the time unwrapped.
        /// </summary>
        internal void Apply(TimeSpan time, Matrix[] bones)
        {
            if (Length > TimeSpan.Zero) time = TimeSpan.FromTicks(time.Ticks % Length.Ticks);
            foreach (AvatarKeyframe keyframe in Keyframes)
                if (keyframe.Time <= time) bones[keyframe.Bone] = keyframe.Transform;
        }
    }

    public class AvatarAnimationManager
    {
        readonly Dictionary<AnimationID, AvatarAnimation> _animations = new Dictionary<AnimationID, AvatarAnimation>();

        /// <summary>Reads Animations/&lt;id&gt; for each AnimationID.</summary>
        public static AvatarAnimationManager Load(ContentManager content)
        {
            AvatarAnimationManager manager = new AvatarAnimationManager();
            // Loads every AnimationID up front, so the indexer finds any of them. A missing asset
            // makes Load throw.
            foreach (AnimationID id in Enum.GetValues<AnimationID>())
                manager._animations[id] = content.Load<AvatarAnimation>("Animations/" + id);
            return manager;
        }

        internal AvatarAnimation this[AnimationID id] { get { return _animations[id]; } }
    }

    /// <summary>
    /// An avatar in the scene: plays its current animations at AnimationSpeed and keeps an entity
    /// at each bone asked for.
    /// </summary>
    public class Avatar : Entity
    {
        readonly AvatarAnimationManager _animations;
        readonly Dictionary<AvatarBone, Entity> _parts = new Dictionary<AvatarBone, Entity>();
        AvatarRenderer _renderer;
        Matrix[] _bones;
        TimeSpan _animationTime;

        public float AnimationSpeed = 1;
        public List<AnimationID> CurrentAnimations = new List<AnimationID>();
        public AvatarExpression Expression;

        public Avatar(AvatarAnimationManager animations)
        {
            _animations = animations;
            MakeRandom();
        }

        internal AvatarAnimationManager Animations { get { return _animations; } }

        /// <summary>Gives the avatar a new random look.</summary>
        public void MakeRandom()
        {
            _renderer = new AvatarRenderer(AvatarDescription.CreateRandom());
            Pose();
        }

        /// <summary>A child entity kept at the bone.</summary>
        public Entity GetAvatarPart(AvatarBone bone)
        {
            Entity part;
            // Each bone gets one part entity, posed at once so its position is set before the next
            // update. It takes only the bone's translation, under the avatar's own transform.
            if (!_parts.TryGetValue(bone, out part))
            {
                part = new Entity();
                _parts[bone] = part;
                Children.Add(part);
                Pose();
            }
            return part;
        }

        void Pose()
        {
            // Takes a fresh copy each time, so animations never write into the renderer's bind
            // pose. Bones that no current animation touches keep the bind pose, and later entries
            // in CurrentAnimations overwrite earlier ones.
            _bones = _renderer.BindPose.ToArray();
            foreach (AnimationID id in CurrentAnimations) _animations[id].Apply(_animationTime, _bones);
            foreach (KeyValuePair<AvatarBone, Entity> part in _parts)
                part.Value.LocalPosition = _bones[(int)part.Key].Translation;
        }

        protected override void OnUpdate(GameTime gameTime)
        {
            // All current animations share this clock, and it is never reset, so an animation
            // added later starts wherever the clock sits in its loop. At AnimationSpeed 0.5, a 16
            // ms frame adds 8 ms.
            _animationTime += TimeSpan.FromTicks((long)(gameTime.ElapsedGameTime.Ticks * AnimationSpeed));
            Pose();
            base.OnUpdate(gameTime);
        }

        internal override void Draw(PerspectiveCamera camera)
        {
            _renderer.World = LocalToWorld;
            _renderer.View = camera.View;
            _renderer.Projection = camera.Projection;
            _renderer.Draw(_bones, Expression);
        }
    }
}
