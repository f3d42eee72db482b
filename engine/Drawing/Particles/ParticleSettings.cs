/*
 * Holds a particle system's settings as plain public fields with no behaviour of their own; the
 * velocity, rotate-speed and size settings come as Min and Max pairs.
 */
using System;
using Microsoft.Xna.Framework;

namespace DRANOVAN.XNA.Drawing.Particles
{
    /// <summary>The settings of a particle system.</summary>
    public class ParticleSettings
    {
        public string TextureName;
        public int MaxParticles;
        public TimeSpan Duration;
        public float MinHorizontalVelocity, MaxHorizontalVelocity;
        public float MinVerticalVelocity, MaxVerticalVelocity;
        public Vector3 Gravity;
        public float EndVelocity;
        public float MinRotateSpeed, MaxRotateSpeed;
        public float MinStartSize, MaxStartSize;
        public float MinEndSize, MaxEndSize;
    }
}
