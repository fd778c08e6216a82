/*
 * A beam sprite that slides down the screen and switches itself off at a set height. The static
 * Initialise loads the shared textures and has to run before any Beam is constructed, because the
 * constructor builds its sprite from the static beam texture. Each instance's Initialise then sets
 * width, start, end height and colour and activates it. Update moves it down each frame, and Draw
 * shows it only while it is active.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XNVision;

namespace PyroManic
{
    class Beam
    {
        static ContentManager content;
        static Texture2D beamTexture;
        static Texture2D whiteTexture;

        XNSprite beam;
        Color colour;
        float endY;
        bool isActive;

        public Color Colour                     { get { return colour; } }
        public bool IsActive                    { get { return isActive; } }

        public Beam()
        {
            beam = new XNSprite(beamTexture);
        }

        public static void Initialise(ContentManager contentManager)
        {
            content = contentManager;
            LoadContent();
        }

        static void LoadContent()
        {
            beamTexture = content.Load<Texture2D>("Sprites/Beam");
            whiteTexture = content.Load<Texture2D>("Backgrounds/blank");
        }


        public void Initialise(float width, Vector2 start, float endY, Color colour)
        {
            this.endY = endY;
            this.colour = colour;
            // Horizontal scale is the wanted width over the texture width, so width 48 on a
            // 96-pixel texture gives 0.5; height stays unscaled.
            beam.Scale = new Vector2(width / beam.Texture.Width, 1);
            beam.Position = start;
            beam.Colour = colour;
            isActive = true;
        }

        public void Update(GameTime gameTime)
        {
            if (isActive)
            {
                // Moves down 2 pixels per elapsed millisecond, about 33 in a 16.7 ms frame, and
                // Min stops it at endY instead of overshooting.
                beam.Position = new Vector2(beam.Position.X, MathHelper.Min(beam.Position.Y + (2f * (float)gameTime.ElapsedGameTime.TotalMilliseconds), endY));

                // The clamp sets Y to exactly endY on arrival, so this exact comparison reliably
                // ends the beam.
                if (beam.Position.Y == endY)
                {
                    isActive = false;
                }
            }
        }

        public void Draw(SpriteBatch batch)
        {
            if (isActive)
            {
                beam.Draw(batch);
            }
        }
    }
}
