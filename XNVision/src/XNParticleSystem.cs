using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNVision
{
    /// <summary>
    /// Bursts of particles drawn from one texture. A derived system sets its ranges in
    /// InitializeConstants; room is kept for howManyEffects bursts of the largest size at once.
    /// </summary>
    public abstract class XNParticleSystem
    {
        private readonly Texture2D texture;
        private readonly Vector2 origin;
        private readonly XNParticle[] particles;
        private readonly Queue<XNParticle> freeParticles;

        protected float minAngle;
        protected float maxAngle;
        protected float minInitialSpeed;
        protected float maxInitialSpeed;
        protected float minAcceleration;
        protected float maxAcceleration;
        protected float minLifetime;
        protected float maxLifetime;
        protected float minScale;
        protected float maxScale;
        protected int minNumParticles;
        protected int maxNumParticles;
        protected float minRotationSpeed;
        protected float maxRotationSpeed;

        protected XNParticleSystem(Texture2D texture, int howManyEffects)
        {
            this.texture = texture;
            origin = new Vector2(texture.Width / 2f, texture.Height / 2f);

            InitializeConstants();

            particles = new XNParticle[maxNumParticles * howManyEffects];
            freeParticles = new Queue<XNParticle>(particles.Length);
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i] = new XNParticle();
                freeParticles.Enqueue(particles[i]);
            }
        }

        /// <summary>
        /// Sets the ranges every particle is drawn from.
        /// </summary>
        protected abstract void InitializeConstants();

        public void AddParticles(Vector2 where)
        {
            AddParticles(where, Color.White);
        }

        public void AddParticles(Vector2 where, Color colour)
        {
            AddParticles(where, colour, colour);
        }

        /// <summary>
        /// Adds a burst whose particles are each one of the two colours.
        /// </summary>
        public void AddParticles(Vector2 where, Color colour1, Color colour2)
        {
            int numParticles = XNMath.Random.Next(minNumParticles, maxNumParticles + 1);
            for (int i = 0; i < numParticles && freeParticles.Count > 0; i++)
            {
                XNParticle p = freeParticles.Dequeue();
                InitializeParticle(p, where, XNMath.Random.Next(2) == 0 ? colour1 : colour2);
            }
        }

        /// <summary>
        /// Adds a burst aimed between the two angles given, for this burst only.
        /// </summary>
        public void AddParticles(Vector2 where, Color colour1, Color colour2, float minAngle, float maxAngle)
        {
            float oldMin = this.minAngle;
            float oldMax = this.maxAngle;
            this.minAngle = minAngle;
            this.maxAngle = maxAngle;
            AddParticles(where, colour1, colour2);
            this.minAngle = oldMin;
            this.maxAngle = oldMax;
        }

        /// <summary>
        /// Starts a particle at where, heading between the angles with a random speed, an
        /// acceleration along that heading, a lifetime, a scale and a spin.
        /// </summary>
        protected virtual void InitializeParticle(XNParticle p, Vector2 where, Color colour)
        {
            float angle = XNMath.RandomBetween(minAngle, maxAngle);
            Vector2 direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));

            float velocity = XNMath.RandomBetween(minInitialSpeed, maxInitialSpeed);
            float acceleration = XNMath.RandomBetween(minAcceleration, maxAcceleration);
            float lifetime = XNMath.RandomBetween(minLifetime, maxLifetime);
            float scale = XNMath.RandomBetween(minScale, maxScale);
            float rotationSpeed = XNMath.RandomBetween(minRotationSpeed, maxRotationSpeed);

            p.Initialise(where, velocity * direction, acceleration * direction, lifetime, scale, rotationSpeed, colour);
        }

        /// <summary>
        /// Moves and ages the live particles, freeing those that have lived their lifetime.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            foreach (XNParticle p in particles)
            {
                if (p.Active)
                {
                    p.Update(dt);
                    if (!p.Active)
                        freeParticles.Enqueue(p);
                }
            }
        }

        /// <summary>
        /// Draws the live particles inside the caller's open batch, fading them over their life.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (XNParticle p in particles)
            {
                if (!p.Active)
                    continue;

                float normalizedLifetime = p.TimeSinceStart / p.Lifetime;
                float alpha = 4 * normalizedLifetime * (1 - normalizedLifetime);
                Color colour = new Color(p.Colour, MathHelper.Clamp(alpha, 0, 1) * (p.Colour.A / 255f));
                float scale = p.Scale * (.75f + .25f * normalizedLifetime);

                spriteBatch.Draw(texture, p.Position, null, colour, p.Rotation, origin, scale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Frees every particle at once.
        /// </summary>
        public void Clear()
        {
            freeParticles.Clear();
            foreach (XNParticle p in particles)
            {
                p.TimeSinceStart = p.Lifetime;
                freeParticles.Enqueue(p);
            }
        }
    }
}
