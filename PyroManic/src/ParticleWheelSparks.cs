#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNVision;
#endregion

namespace PyroManic
{
    /// <summary>
    /// The small sibling of ParticleWheelSparksLarge: a few short-lived sparks thrown off the
    /// player's wheels and the medal bar's cogs.
    /// </summary>
    public class ParticleWheelSparks : XNParticleSystem
    {
        public ParticleWheelSparks(Texture2D texture, int howManyEffects)
            : base(texture, howManyEffects) { }

        //Where Particles can initialized with values
        protected override void InitializeConstants()
        {
            minAngle = 0;
            maxAngle = MathHelper.TwoPi;
            minInitialSpeed = 100;
            maxInitialSpeed = 300;
            minAcceleration = 100;
            maxAcceleration = 300;
            minLifetime = 0.1f;
            maxLifetime = 0.2f;
            minScale = 0.3f;
            maxScale = 0.6f;
            minNumParticles = 20;
            maxNumParticles = 30;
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
