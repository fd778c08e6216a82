using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using XNVision;

namespace PyroManic {
    /// <summary>
    /// Track running along bottom of screen which each serves item can emerge from
    /// </summary>
    class Track : XNAnimatedSprite {

        ContentManager content;     // Content manager to load graphics asset
        XNSprite inactiveTrack;     // Track shown when inactive
        XNSprite support;           // Support beam under track
        XNAnimatedSprite guideL;    // Guide to left of track when active
        XNAnimatedSprite guideR;    // Guide to right of track when active

        bool emerge;                // Indicate whether track should emerge
        bool emerged;               // Indicates whether track has emerged

        float tween = 1.0f;         // Tween parameter for track item emerging

        bool adjustGuides;          // Indicates when guides need to adjust

        bool guidesActive;          // Indicates whether guides should be active

        Rectangle safeArea;         // Safe area to use if frame is larger than this

        /// <summary>
        /// Construct track with given content manager and safe area
        /// </summary>
        /// <param name="content">Content manager to load assets</param>
        /// <param name="safeArea">Safe area to use if frame is larger</param>
        public Track(ContentManager content, Rectangle safeArea) {

            this.content = content;
            this.safeArea = safeArea;

            LoadContent();
        }

        /// <summary>
        /// Load graphics content needed to display track
        /// </summary>
        private void LoadContent() {

            // Animation for active track
            AddAnimation(new XNAnimation(content.Load<Texture2D>
                ("Sprites/Track/Track"), new Vector2(1030, 50), "Idle", 0.05f,
                XNAnimationDirection.RIGHT, true));
            // Animation frames are 1030 by 50; SetActive assumes this 50-pixel height for its
            // frames.
            SetAnimation(0);
            Play();

            // Inactive track sprite
            inactiveTrack = new XNSprite(content.Load<Texture2D>
                ("Sprites/Track/Track_Offline"));

            // Track support sprite
            support = new XNSprite(content.Load<Texture2D>
            ("Sprites/Track/Track_Support"));

            // Guides
            guideL = new XNAnimatedSprite();
            guideL.AddAnimation(new XNAnimation(content.Load<Texture2D>
                ("Sprites/Track/Guide"), new Vector2(80, 720), "Idle", 0.1f,
                XNAnimationDirection.RIGHT, true));
            guideL.SetAnimation(0);
            guideL.Play();

            guideR = new XNAnimatedSprite();
            guideR.AddAnimation(new XNAnimation(content.Load<Texture2D>
                ("Sprites/Track/Guide"), new Vector2(80, 720), "Idle", 0.1f,
                XNAnimationDirection.RIGHT, true));
            guideR.SetAnimation(0);
            guideR.Play();
        }

        /// <summary>
        /// Indicate that track item should emerge
        /// </summary>
        public void Emerge() {
            // Once emerged, the track never emerges again, because tween is never reset from zero.
            if(!emerged)
                emerge = true;
        }

        /// <summary>
        /// Set whether track is active based on column count
        /// </summary>
        /// <param name="columnCount">Column count for which track is active</param>
        public void SetActive(int columnCount) {

            Rectangle frame;
            switch(columnCount) {
                // The frame width is centred on half the sprite width; only its Width is used
                // below, to set the guides half a frame either side of the track centre. Any count
                // other than 5 or 7 falls back to the widest frame.
                case 5: frame = new Rectangle((int)(Width / 2) - 258, 0, 515, 50); break;
                case 7: frame = new Rectangle((int)(Width / 2) - 361, 0, 721, 50); break;
                case 6:
                default:
                    frame = new Rectangle((int)(Width / 2) - 464, 0, 927, 50);
                    break;
            }

            // The guides are placed from the current Position, so call this after the track has
            // reached its resting place, or the guides stay at a stale height.
            guideL.Position = new Vector2(
                Position.X - (frame.Width / 2),
                Position.Y - (guideL.Height / 2) + 5);
            guideR.Position = new Vector2(
                Position.X + (frame.Width / 2),
                Position.Y - (guideR.Height / 2) + 5);
        }

        /// <summary>
        /// Update track items emerging
        /// </summary>
        /// <param name="gameTime">Game time elapsed duration</param>
        public void Update(GameTime gameTime) {

            // Update tween
            if (emerge) {

                // At 0.7 per second the tween runs from 1 to 0 in about 1.43 seconds. It is
                // clamped at zero so the squared offset below never turns back upward.
                tween -= (float)gameTime.ElapsedGameTime.TotalSeconds * 0.7f;
                tween = MathHelper.Max(tween, 0);
                // Squaring eases the rise: at tween 0.5 the track sits 0.25 * 200 = 50 pixels
                // below its resting place, at 0 it rests on the safe-area bottom.
                float quadratic = (float)Math.Pow(tween, 2);

                Vector2 position = new Vector2(safeArea.Center.X,
                    safeArea.Bottom - (Height / 2));
                position.Y += quadratic * 200.0f;

                Position = position;

                // Track has emerged - no need to continue
                if (tween == 0) {
                    emerge = false;
                    emerged = true;
                }
            }
        }

        /// <summary>
        /// Draw track
        /// </summary>
        /// <param name="gameTime">Game time elapsed duration</param>
        /// <param name="batch">Sprite batch</param>
        public override void Draw(GameTime gameTime, SpriteBatch batch) {

            // Draw support beam
            support.Draw(batch);

            // Draw inactive track
            inactiveTrack.Draw(batch);

            // Draw guides
            if (guidesActive) {
                guideL.Draw(gameTime, batch);
                guideR.Draw(gameTime, batch);
            }

            // Drawn last so the animated active track sits over the offline sprite at the same
            // position.
            base.Draw(gameTime, batch);
        }

        #region Public Properties

        /// <summary>
        /// Posiition of track
        /// </summary>
        public new Vector2 Position {
            // Hides the base Position so the offline track and the support beam move with the
            // track. The beam hangs under the track, overlapped by 14 pixels.
            set {
                base.Position = value;
                inactiveTrack.Position = value;
                support.Position = new Vector2(value.X,
                    value.Y + (inactiveTrack.Height / 2) +
                    (support.Height / 2) - 14);
            }
            get {
                return base.Position;
            }
        }

        /// <summary>
        /// Guides are active
        /// </summary>
        public bool GuidesAreActive {
            get {
                return guidesActive;
            }
            set {
                guidesActive = value;
            }
        }
        
        /// <summary>
        /// Track has emerged
        /// </summary>
        public bool Emerged {
            get {
                return emerged;
            }
        }
        #endregion
    }
}
