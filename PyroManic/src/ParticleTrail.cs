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
            this.minAngle = (float)6.1f;
            this.maxAngle = (float)6.46f;
            this.minInitialSpeed = (float)(0);
            this.maxInitialSpeed = (float)0;
            this.minAcceleration = (float)0;
            this.maxAcceleration = (float)0;
            // The minimum lifetime here is larger than the maximum.
            this.minLifetime = (float)0.5f;
            this.maxLifetime = (float)0.2f;
            this.minScale = (float)4f;
            this.maxScale = (float)4f;
            this.minNumParticles = (int)5;
            this.maxNumParticles = (int)5;
            // Spin limits are plus or minus about a quarter of pi radians per second.
            this.minRotationSpeed = (float)-0.785398102;
            this.maxRotationSpeed = (float)0.785398102;
        }
    }
}
