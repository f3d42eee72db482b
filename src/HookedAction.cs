/*
 * State that hooks a swimmer onto a fish hook when it starts and triples its animation speed; it
 * never reports itself complete.
 */
using DRANOVAN.XNA.Drawing;
using Microsoft.Xna.Framework;

namespace DRANOVAN.Games.AvatarAquarium
{
    public class HookedAction :
        State
    {
        public FishHook HookedOn;

        public Vector3 _diff;
        public HookedAction(FishHook hookedOn)
        {
            HookedOn = hookedOn;
        }

        protected override void OnStart(Entity entity)
        {
            // The entity must be a Swimmer; any other entity makes this cast throw.
            Swimmer fish = (Swimmer)entity;
            HookedOn.HookSwimmer(fish);
            fish.AnimationSpeed = 3.0f;
            base.OnStart(entity);
        }

        public override bool Complete
        {
            get
            {
                return false;
            }
        }
    }
}
