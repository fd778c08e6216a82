#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XNVision;
#endregion

namespace PyroManic
{
    /// <summary>
    /// The player's shield, a band across the track above the player's head. Projectiles come to
    /// rest on its top edge and beams end there; its energy runs from 100 down to 0.
    /// </summary>
    class Barrier
    {
        private XNSprite sprite;
        private XNSprite pulse;
        private float energy = 100;

        private bool emerge;
        private bool emerged;
        private float tween = 1;

        private Color hitColour;
        private float hitAlpha;
        private bool pulseActive;

        public Barrier(ContentManager content, Rectangle safeArea)
        {
            Texture2D texture = content.Load<Texture2D>("Sprites/Barrier");
            // Rests 280 above the bottom of the safe area, above the player's head.
            sprite = new XNSprite(texture, new Vector2(safeArea.Center.X, safeArea.Bottom - 280));
            sprite.Colour = Color.Transparent;
            pulse = new XNSprite(texture, sprite.Position);
        }

        /// <summary>
        /// Lowers the energy and, with showHit, flashes the barrier in the colour given.
        /// </summary>
        public void Hit(float amount, Color colour, bool showHit)
        {
            energy = MathHelper.Max(energy - amount, 0);

            if (showHit)
            {
                hitColour = colour;
                hitAlpha = 1;
            }
        }

        /// <summary>
        /// Plays the barrier's pulse.
        /// </summary>
        public void Repulse()
        {
            pulse.Scale = Vector2.One;
            pulse.Colour = Color.White;
            pulseActive = true;
        }

        /// <summary>
        /// Fades the barrier in.
        /// </summary>
        public void Emerge()
        {
            if (!emerged)
                emerge = true;
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (emerge)
            {
                tween = MathHelper.Max(tween - 0.7f * elapsed, 0);

                if (tween == 0)
                {
                    emerge = false;
                    emerged = true;
                }
            }

            // The hit flash fades in half a second.
            hitAlpha = MathHelper.Max(hitAlpha - 2 * elapsed, 0);

            // Fainter as the energy runs out.
            Color colour = Color.Lerp(Color.White, hitColour, hitAlpha);
            sprite.Colour = new Color(colour, (1 - tween * tween) * (0.3f + 0.7f * energy / 100));

            if (pulseActive)
            {
                pulse.Scale = new Vector2(pulse.Scale.X + elapsed, pulse.Scale.Y + 10 * elapsed);
                pulse.Colour = new Color(Color.White, MathHelper.Max(pulse.Colour.ToVector4().W - 2 * elapsed, 0));
                if (pulse.Colour.A == 0)
                    pulseActive = false;
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch batch)
        {
            sprite.Draw(batch);

            if (pulseActive)
                pulse.Draw(batch);
        }

        public XNSprite Sprite
        {
            get { return sprite; }
        }

        public float Energy
        {
            get { return energy; }
        }

        public bool Emerged
        {
            get { return emerged; }
        }
    }
}
