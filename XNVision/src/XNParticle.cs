using Microsoft.Xna.Framework;

namespace XNVision
{
    /// <summary>
    /// One particle of a particle system: where it is, how it moves and how long it lives.
    /// </summary>
    public class XNParticle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Acceleration;

        internal float Lifetime;
        internal float TimeSinceStart;
        internal float Scale;
        internal float Rotation;
        internal float RotationSpeed;
        internal Color Colour;

        /// <summary>
        /// A particle is alive until it has lived its lifetime.
        /// </summary>
        internal bool Active
        {
            get { return TimeSinceStart < Lifetime; }
        }

        internal void Initialise(Vector2 position, Vector2 velocity, Vector2 acceleration,
            float lifetime, float scale, float rotationSpeed, Color colour)
        {
            Position = position;
            Velocity = velocity;
            Acceleration = acceleration;
            Lifetime = lifetime;
            Scale = scale;
            RotationSpeed = rotationSpeed;
            Colour = colour;
            TimeSinceStart = 0;
            Rotation = XNMath.RandomBetween(0, MathHelper.TwoPi);
        }

        /// <summary>
        /// Moves and ages the particle by dt seconds.
        /// </summary>
        internal void Update(float dt)
        {
            Velocity += Acceleration * dt;
            Position += Velocity * dt;
            Rotation += RotationSpeed * dt;
            TimeSinceStart += dt;
        }
    }
}
