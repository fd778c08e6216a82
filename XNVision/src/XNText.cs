/*
 * Holds one line of text with its position, rotation, scale, colour and alignment, and draws it
 * into a sprite batch the caller has already begun. A text made without a font falls back to the
 * shared DefaultFont, which the screen manager sets while loading its content. Until then such a
 * text draws nothing and measures as zero. Every constructor but the empty one goes through the
 * full constructor, which stores the font and hands the rest to Initialise.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNVision
{
    /// <summary>
    /// A line of text drawn left, centred or right on its position.
    /// </summary>
    public class XNText
    {
        /// <summary>
        /// The screen manager's Font1, used by texts made without a font.
        /// </summary>
        internal static SpriteFont DefaultFont;

        private SpriteFont font;
        private string text = "";
        private Vector2 position;
        private float rotation;
        private Vector2 scale = Vector2.One;
        private Color colour = Color.White;
        private XNTextAlignment alignment = XNTextAlignment.Left;

        public XNText()
        {
        }

        public XNText(string text, Vector2 position)
            : this(null, text, position, 0, Vector2.One, Color.White, XNTextAlignment.Left)
        {
        }

        public XNText(string text, Vector2 position, Color colour, XNTextAlignment alignment)
            : this(null, text, position, 0, Vector2.One, colour, alignment)
        {
        }

        public XNText(string text, Vector2 position, Vector2 scale, Color colour)
            : this(null, text, position, 0, scale, colour, XNTextAlignment.Left)
        {
        }

        public XNText(string text, Vector2 position, Vector2 scale, Color colour, XNTextAlignment alignment)
            : this(null, text, position, 0, scale, colour, alignment)
        {
        }

        /// <summary>
        /// A null font here means the text follows DefaultFont rather than keeping a font of its
        /// own.
        /// </summary>
        public XNText(SpriteFont font, string text, Vector2 position, float rotation, Vector2 scale, Color colour, XNTextAlignment alignment)
        {
            this.font = font;
            Initialise(text, position, rotation, scale, colour, alignment);
        }

        /// <summary>
        /// Resets everything but the font, so one instance can be reused for another line.
        /// </summary>
        public void Initialise(string text, Vector2 position, float rotation, Vector2 scale, Color colour, XNTextAlignment alignment)
        {
            this.text = text;
            this.position = position;
            this.rotation = rotation;
            this.scale = scale;
            this.colour = colour;
            this.alignment = alignment;
        }

        /// <summary>
        /// Draws the text inside the caller's open batch.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            SpriteFont drawFont = Font;
            // Draws nothing, without error, when there is no font or the text is null or empty.
            if (drawFont == null || string.IsNullOrEmpty(text))
                return;

            Vector2 measured = drawFont.MeasureString(text);
            // Half the measured height puts Position at the line's vertical middle; X is 0 for
            // left, half the width for centred, the full width for right. For a measured (120, 20)
            // centred text, the origin is (60, 10).
            Vector2 origin = new Vector2(0, measured.Y / 2);
            if (alignment == XNTextAlignment.Centered)
                origin.X = measured.X / 2;
            else if (alignment == XNTextAlignment.Right)
                origin.X = measured.X;

            spriteBatch.DrawString(drawFont, text, position, colour, rotation, origin, scale, SpriteEffects.None, 0);
        }

        #region Properties

        private SpriteFont Font
        {
            // DefaultFont is read on every call, so a text made before fonts load picks the font
            // up once they do.
            get { return font ?? DefaultFont; }
        }

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector2 Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Color Colour
        {
            get { return colour; }
            set { colour = value; }
        }

        /// <summary>
        /// The measured text times the scale.
        /// </summary>
        public Vector2 Size
        {
            // Scale applies per axis: a measured (120, 20) at scale (2, 1) gives (240, 20).
            get { return Font == null ? Vector2.Zero : Font.MeasureString(text) * scale; }
        }

        #endregion
    }
}
