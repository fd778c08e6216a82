using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNVision
{
    /// <summary>
    /// A texture drawn around its position with a scale, rotation and colour.
    /// </summary>
    public class XNSprite
    {
        private Texture2D texture;
        private Vector2 position;
        private Vector2? origin;
        private Vector2 scale = Vector2.One;
        private float rotation;
        private Color colour = Color.White;
        private SpriteEffects effect = SpriteEffects.None;

        public XNSprite()
        {
        }

        public XNSprite(Texture2D texture)
        {
            Initialise(texture);
        }

        public XNSprite(Texture2D texture, Vector2 position)
        {
            Initialise(texture);
            this.position = position;
        }

        /// <summary>
        /// Sets the texture and puts the sprite back to its defaults.
        /// </summary>
        public void Initialise(Texture2D texture)
        {
            this.texture = texture;
            origin = null;
            scale = Vector2.One;
            rotation = 0;
            colour = Color.White;
            effect = SpriteEffects.None;
        }

        /// <summary>
        /// Draws the sprite inside the caller's open batch.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            if (texture == null)
                return;

            spriteBatch.Draw(texture, position, null, colour, rotation, Origin, scale, effect, 0);
        }

        #region Properties

        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// The point drawn at Position, the centre of the frame unless set.
        /// </summary>
        public Vector2 Origin
        {
            get { return origin ?? DefaultOrigin; }
            set { origin = value; }
        }

        protected virtual Vector2 DefaultOrigin
        {
            get { return texture == null ? Vector2.Zero : new Vector2(texture.Width / 2f, texture.Height / 2f); }
        }

        public Vector2 Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public Color Colour
        {
            get { return colour; }
            set { colour = value; }
        }

        public SpriteEffects Effect
        {
            get { return effect; }
            set { effect = value; }
        }

        /// <summary>
        /// The unscaled size of what is drawn.
        /// </summary>
        protected virtual Vector2 FrameSize
        {
            get { return texture == null ? Vector2.Zero : new Vector2(texture.Width, texture.Height); }
        }

        public float Width
        {
            get { return FrameSize.X * scale.X; }
        }

        public float Height
        {
            get { return FrameSize.Y * scale.Y; }
        }

        /// <summary>
        /// The scaled rectangle covered around Position.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                Vector2 topLeft = position - Origin * scale;
                return new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)Width, (int)Height);
            }
        }

        #endregion
    }
}
