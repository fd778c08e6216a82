/*
 * Configures a splash of 30 to 50 particles launched within an angle range about π radians wide
 * (4.7 to 7.8), at speeds of 100 to 500, living 0.2 to 0.5 seconds. After the base initialises
 * each particle, InitializeParticle adds 1200 to its vertical acceleration. That is a stronger
 * downward pull than either the medal or the wheel-spark systems use.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using XNVision;

namespace PyroManic
{
    public class ParticleSplash : XNParticleSystem
    {
        public ParticleSplash(Texture2D texture, int howManyEffects)
            : base(texture, howManyEffects) { }

        //Where Particles can initialized with values
        protected override void InitializeConstants()
        {
            minAngle = 4.7f;
            maxAngle = 7.8f;
            minInitialSpeed = 100;
            maxInitialSpeed = 500;
            minAcceleration = 100;
            maxAcceleration = 300;
            minLifetime = 0.2f;
            maxLifetime = 0.5f;
            minScale = 0.3f;
            maxScale = 2.0f;
            minNumParticles = 30;
            maxNumParticles = 50;
            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;
        }

        protected override void InitializeParticle(XNParticle p, Vector2 where, Color colour)
        {
            base.InitializeParticle(p, where, colour);
            p.Acceleration.Y += 1200;
        }
    }
}
