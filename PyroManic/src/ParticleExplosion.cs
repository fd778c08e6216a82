/*
 * A burst effect of exactly 50 particles per effect, flung in any direction at 50 to 500 units of
 * speed; each particle's acceleration opposes its launch velocity and adds a strong downward pull.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNVision;

namespace PyroManic
{
    public class ParticleExplosion : XNParticleSystem
    {
        public ParticleExplosion(Texture2D texture, int howManyEffects)
            : base(texture, howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            minAngle = 0;
            maxAngle = MathHelper.TwoPi;
            minInitialSpeed = 50;
            maxInitialSpeed = 500;
            minAcceleration = 0;
            maxAcceleration = 0;
            minLifetime = 0.5f;
            maxLifetime = 1.5f;
            minScale = 1.0f;
            maxScale = 2.5f;
            minNumParticles = 50;
            maxNumParticles = 50;
            minRotationSpeed = -50;
            maxRotationSpeed = 50;
        }

        protected override void InitializeParticle(XNParticle p, Vector2 where, Color colour)
        {
            base.InitializeParticle(p, where, colour);
            // Acceleration equal to minus the velocity brakes each particle, and the extra 1500 on
            // Y, downward in screen space, makes it fall.
            p.Acceleration = -p.Velocity;
            p.Acceleration.Y += 1500;
        }
    }
}
