/*
 * Two particle-effect presets built on the library particle system. Each overrides
 * InitializeConstants to fill in the ranges the base class draws from when it spawns particles,
 * and InitializeParticle to adjust each new particle after the base has set it up. Player uses
 * ParticleSpew for the flash at the muzzle when it fires.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

using XNVision;
#endregion

namespace PyroManic
{
    public class ParticleSparks : XNParticleSystem
    {
        public ParticleSparks(Texture2D texture, int howManyEffects)
            : base(texture, howManyEffects)
        {

        }

        /// <summary>
        /// Every min/max pair except angle, speed, lifetime and rotation speed is equal, so each
        /// burst has exactly 10 particles at scale 2 with acceleration 100. The angle range covers
        /// one full turn, so sparks can leave in any direction.
        /// </summary>
        protected override void InitializeConstants()
        {
            minAngle = 0;
            maxAngle = MathHelper.TwoPi;
            minInitialSpeed = 30;
            maxInitialSpeed = 40;
            minAcceleration = 100.0f;
            maxAcceleration = 100.0f;
            minLifetime = .4f;
            maxLifetime = .6f;
            minScale = 2f;
            maxScale = 2f;
            minNumParticles = 10;
            maxNumParticles = 10;
            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;
        }

        /// <summary>
        /// Adds nothing to the base setup, so particles come out exactly as the base class builds
        /// them from the constants above.
        /// </summary>
        protected override void InitializeParticle(XNParticle p, Vector2 where, Color colour)
        {
            base.InitializeParticle(p, where, colour);
        }
    }

    public class ParticleSpew : XNParticleSystem
    {
        public ParticleSpew(Texture2D texture, int howManyEffects)
            : base(texture, howManyEffects)
        {

        }

        protected override void InitializeConstants()
        {
            // The angle range is 4.7 to 7.8 radians, about 1.5π to 2.5π, which is a half-turn arc
            // rather than a full circle.
            minAngle = 4.7f;
            maxAngle = 7.8f;
            minInitialSpeed = 100;
            maxInitialSpeed = 500;
            minAcceleration = 100.0f;
            maxAcceleration = 300f;
            minLifetime = .2f;
            maxLifetime = .5f;
            minScale = .3f;
            maxScale = 2f;
            minNumParticles = 30;
            maxNumParticles = 50;
            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;
        }

        protected override void InitializeParticle(XNParticle p, Vector2 where, Color colour)
        {
            base.InitializeParticle(p, where, colour);
            // Added on top of whatever acceleration the base picked, so every particle also gets a
            // pull of 1200 toward larger Y, which in XNA screen space pulls the spray downward.
            p.Acceleration.Y += 1200f;
        }
    }
}
