#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNVision;
#endregion

namespace PyroManic
{
    /// <summary>
    /// Slow smoke rising from the destroyed player.
    /// </summary>
    public class ParticleSmoke : XNParticleSystem
    {
        public ParticleSmoke(Texture2D texture, int howManyEffects)
            : base(texture, howManyEffects) { }

        //Where Particles can initialized with values
        protected override void InitializeConstants()
        {
            // Upward, an eighth of a circle either side of straight up.
            minAngle = -MathHelper.Pi * 0.75f;
            maxAngle = -MathHelper.Pi * 0.25f;
            minInitialSpeed = 20;
            maxInitialSpeed = 100;
            minAcceleration = 0;
            maxAcceleration = 0;
            minLifetime = 1;
            maxLifetime = 2.5f;
            minScale = 1;
            maxScale = 3;
            minNumParticles = 2;
            maxNumParticles = 4;
            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;
        }

        protected override void InitializeParticle(XNParticle p, Vector2 where, Color colour)
        {
            base.InitializeParticle(p, where, colour);
            // The smoke slows as it rises.
            p.Acceleration = -p.Velocity / 2;
        }
    }
}
