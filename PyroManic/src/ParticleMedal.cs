/*
 * Configures a full-circle spray of exactly 200 particles at speeds of 200 to 500, lasting 0.3 to
 * 0.8 seconds and scaled 0.5 to 1.25. InitializeParticle lets the base set up each particle, then
 * adds a constant 500 to its vertical acceleration so the spray falls as it spreads.
 */
using XNVision;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace PyroManic
{
    public class ParticleMedal : XNParticleSystem
    {
        public ParticleMedal(Texture2D texture, int howManyEffects)
            : base(texture, howManyEffects) { }

        //Where Particles can initialized with values
        protected override void InitializeConstants()
        {
            minAngle = 0;
            maxAngle = MathHelper.TwoPi;
            minInitialSpeed = 200;
            maxInitialSpeed = 500;
            minAcceleration = 0;
            maxAcceleration = 0;
            minLifetime = 0.3f;
            maxLifetime = 0.8f;
            minScale = 0.5f;
            maxScale = 1.25f;
            minNumParticles = 200;
            maxNumParticles = 200;
            minRotationSpeed = -50f;
            maxRotationSpeed = 50f;
        }

        protected override void InitializeParticle(XNParticle p, Vector2 where, Color colour)
        {
            base.InitializeParticle(p, where, colour);
            p.Acceleration.Y += 500;
        }
    }
}
