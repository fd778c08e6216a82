/*
 * Configures a dense, brief spark burst of exactly 300 particles that live 0.1 to 0.2 seconds,
 * move at 200 to 500 and are scaled 1 to 1.3. Unlike the other systems, no angle range is set
 * here. InitializeParticle adds 1000 to each particle's vertical acceleration on top of the base's
 * setup, so the sparks drop sharply.
 */
using XNVision;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace PyroManic
{
    public class ParticleWheelSparksLarge : XNParticleSystem
    {
        public ParticleWheelSparksLarge(Texture2D texture, int howManyEffects)
            : base(texture, howManyEffects) { }

        //Where Particles can initialized with values
        protected override void InitializeConstants()
        {
            minInitialSpeed = 200;
            maxInitialSpeed = 500;
            minAcceleration = 200;
            maxAcceleration = 500;
            minLifetime = 0.1f;
            maxLifetime = 0.2f;
            minScale = 1;
            maxScale = 1.3f;
            minNumParticles = 300;
            maxNumParticles = 300;
            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;
        }

        protected override void InitializeParticle(XNParticle p, Vector2 where, Color colour)
        {
            base.InitializeParticle(p, where, colour);
            p.Acceleration.Y += 1000;
        }
    }
}
