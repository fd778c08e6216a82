/*
 * Emits a ring of sparks for the title's spinning wheel, cycling through four colours and
 * alternating between a short-lived tight spray and a longer-lived burst. InitializeParticle keeps
 * per-particle counters that choose the colour and the mode. It also pins the base system's angle
 * range to one random direction and starts each particle 100 units out along that direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XNVision;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace PyroManic
{
    public class ParticleCatherineWheel : XNParticleSystem
    {
        List<Color> colours = new List<Color>();
        /// <summary>
        /// count is the number of particles since the last reset, index is the current colour, and
        /// burst says whether long-lived particles are being emitted.
        /// </summary>
        int count = 0, index = 0;
        bool burst = false;

        public ParticleCatherineWheel(Texture2D texture, int howManyEffects)
            : base(texture, howManyEffects) { }

        //Where Particles can initialized with values
        protected override void InitializeConstants()
        {
            minAngle = 0;
            maxAngle = MathHelper.TwoPi;
            minInitialSpeed = 400;
            maxInitialSpeed = 400;
            minAcceleration = 0;
            maxAcceleration = 0;
            minLifetime = 0.1f;
            maxLifetime = 0.5f;
            minScale = 0.6f;
            maxScale = 1;
            minNumParticles = 150;
            maxNumParticles = 250;
            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            colours.Add(Color.Red);
            colours.Add(Color.Orange);
            colours.Add(Color.Yellow);
            colours.Add(Color.White);
        }

        protected override void InitializeParticle(XNParticle p, Vector2 where, Color colour)
        {
            count++;

            // The colour advances every 250 particles, so the four colours take 1000 particles per
            // full cycle.
            if (count % 250 == 0)
            {
                index++;

                if (index == colours.Count)
                    index = 0;

                // At 5000 the count wraps to 0 and burst flips on, since it is always off by then.
                // Burst is switched off again at 750 after the wrap, giving a 750-particle burst
                // every 5000 particles.
                if (count == 5000)
                {
                    count = 0;
                    burst = !burst;
                }

                //end bursting
                if (count == 750)
                    burst = false;
            }

            Color alternate = colours[index];
            float random = XNMath.RandomBetween(0, MathHelper.TwoPi);
            // Setting min and max to the same value forces the base's launch direction to this one
            // angle.
            minAngle = random;
            maxAngle = random;

            // The passed colour is ignored in favour of the cycle colour, and the start point lies
            // on a circle of radius 100 around where.
            base.InitializeParticle(p, new Vector2((where.X + (float)Math.Cos(random) * 100), (where.Y + (float)Math.Sin(random) * 100)), alternate);

            if (burst)
            {
                // Acceleration opposite to velocity slows each spark; at -1 times velocity it
                // slows less than at -2 times, so burst sparks travel further.
                p.Acceleration = -p.Velocity;

                minLifetime = 0.5f;
                maxLifetime = 1.5f;
            }
            else
            {
                p.Acceleration = -p.Velocity * 2;

                minLifetime = 0.1f;
                maxLifetime = 0.5f;
            }

            // A downward pull of 600 is added in both modes.
            p.Acceleration.Y += 600;
        }
    }
}
