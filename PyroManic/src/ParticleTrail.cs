#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNVision;
#endregion

namespace PyroManic
{
    public class ParticleTrail : XNParticleSystem
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="howManyEffects"></param>
        public ParticleTrail(Texture2D texture, int howManyEffects)
            : base(texture, howManyEffects)
        { }


        /// <summary>
        /// Sets the particle system constants.
        /// </summary>
        protected override void InitializeConstants()
        {
            // Emit angles span about 6.1 to 6.46 radians, close to a full circle; with zero speed
            // and acceleration the particles stay where they are emitted.
            this.minAngle = 6.1f;
            this.maxAngle = 6.46f;
            this.minInitialSpeed = 0;
            this.maxInitialSpeed = 0;
            this.minAcceleration = 0;
            this.maxAcceleration = 0;
            // The minimum lifetime here is larger than the maximum.
            this.minLifetime = 0.5f;
            this.maxLifetime = 0.2f;
            this.minScale = 4f;
            this.maxScale = 4f;
            this.minNumParticles = 5;
            this.maxNumParticles = 5;
            // Spin limits are plus or minus a quarter of pi radians per second.
            this.minRotationSpeed = -MathHelper.PiOver4;
            this.maxRotationSpeed = MathHelper.PiOver4;
        }
    }
}
