/*
 * A growing flame sprite tied to a fixed base point. FlameSize is clamped between zero and a
 * maximum derived from the requested height, and drives the sprite's vertical scale and position.
 * Once set above zero, Update grows the flame by one unit of scale per second until the cap.
 * Extinguish drops it to zero and bursts dark smoke from the base. The smoke system is updated and
 * drawn even when the flame is out, so a puff can finish.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XNVision;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace PyroManic
{
    class Napalm : XNAnimatedSprite
    {
        private SoundEffect hitSound;

        private Vector2 startPosition;
        private float maxScale;

        private float flameScale;

        private XNParticleSystem smoke;

        public Napalm(Vector2 position, int maxFlameHeight, ContentManager content)
        {
            LoadContent(content);

            Play();

            startPosition = position;
            base.Position = position;
            // Scale at which the texture reaches maxFlameHeight, e.g. a 102 px limit on a 51 px
            // tall texture gives 2. flameScale starts at 0, so the flame stays inactive until
            // FlameSize is set.
            maxScale = (float)maxFlameHeight / CurrentAnimation.Texture.Height;
        }

        private void LoadContent(ContentManager content)
        {
            AddAnimation(new XNAnimation(content.Load<Texture2D>("Sprites/Track/Napalm"), new Vector2(128, 51), "Idle", 0.05f, XNAnimationDirection.RIGHT, true));
            SetAnimation(0);

            // A single-effect explosion, reused for the smoke when the flame is put out.
            smoke = new ParticleExplosion(content.Load<Texture2D>("Particles/explosion"), 1);
        }

        public void Extinguish()
        {
            // The guard means calling Extinguish on an unlit flame adds no more smoke.
            if (FlameSize > 0)
            {
                FlameSize = 0;

                smoke.AddParticles(startPosition, Color.Black, Color.DarkGray);
            }
        }

        public void Update(GameTime gameTime)
        {
            if (FlameSize > 0)
                FlameSize += 1f * (float)(gameTime.ElapsedGameTime.TotalSeconds);

            smoke.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch batch)
        {
            if (IsActive)
                base.Draw(gameTime, batch);

            smoke.Draw(gameTime, batch);
        }

        public bool IsActive
        {
            get
            {
                return FlameSize > 0;
            }
        }

        public bool IsFlameMaxed
        {
            // Exact equality holds because the setter clamps to exactly maxScale.
            get { return FlameSize == maxScale; }
        }

        public float FlameSize
        {
            get { return flameScale; }
            set
            {
                if (value > maxScale)
                    value = maxScale;
                if (value < 0)
                    value = 0;

                flameScale = value;

                // Only the vertical scale changes; the width keeps whatever X scale was already
                // set.
                Scale = new Vector2(Scale.X, flameScale);
                // Rebuilt from startPosition rather than the current position, so repeated resizes
                // do not drift.
                Position = new Vector2(startPosition.X, startPosition.Y - Height / 2);
            }
        }
    }
}
