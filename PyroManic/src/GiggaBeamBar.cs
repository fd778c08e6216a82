namespace PyroManic
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using XNVision;

    /// <summary>
    /// Contols the Giggabeam Bar.
    /// </summary>
    internal class GiggaBeamBar
    {
        /// <summary>
        /// The full bar.
        /// </summary>
        private XNAnimatedSprite bar;

        /// <summary>
        /// The net amount of energy.
        /// </summary>
        private XNAnimatedSprite energy;

        /// <summary>
        /// The needle for the bar.
        /// </summary>
        private XNSprite needle;

        /// <summary>
        /// The amount of energy currently in the bar.
        /// </summary>
        private float energyAmount;

        /// <summary>
        /// The sound played when the bar becomes full.
        /// </summary>
        private SoundEffect sound;

        /// <summary>
        /// The game's content manager.
        /// </summary>
        private ContentManager content;

        /// <summary>
        /// The game's safe area.
        /// </summary>
        private Rectangle safeArea;

        /// <summary>
        /// Initializes a new instance of the <see cref="GiggaBeamBar"/> class.
        /// </summary>
        /// <param name="content">The content manager to load the content with.</param>
        /// <param name="safeArea">The safe area of the game.</param>
        public GiggaBeamBar(ContentManager content, Rectangle safeArea)
        {
            this.content = content;
            this.safeArea = safeArea;
            this.LoadContent();
            // The bar starts off screen at (-200, -200). The caller is expected to set Position to
            // slide it into view.
            this.Position = new Vector2(-200, -200);
        }

        /// <summary>
        /// Load content for this bar.
        /// </summary>
        private void LoadContent()
        {
            this.bar = new XNAnimatedSprite();
            this.bar.AddAnimation(new XNAnimation(this.content.Load<Texture2D>("Sprites/EnergyBar/EnergyBar"), new Vector2(110, 500), "Idle", 0.05f, XNAnimationDirection.RIGHT, true));
            this.bar.SetAnimation((int)GiggaBeamBarAnimation.IDLE);
            this.bar.Play();
            // The needle sits 200 pixels below the bar's origin. The Position setter repeats this
            // same offset and must be kept in step with it.
            this.needle = new XNSprite(this.content.Load<Texture2D>("Sprites/EnergyBar/Needle"), new Vector2(this.bar.Position.X, this.bar.Position.Y + 200));
            // The needle pivots 5 pixels above its bottom edge, so rotating it swings the tip
            // around its base.
            this.needle.Origin = new Vector2(this.needle.Origin.X, this.needle.Height - 5);
            this.needle.Rotation = MathHelper.PiOver2;

            this.energy = new XNAnimatedSprite();
            // The idle and full energy animations have the same 100x334 frame, because the Energy
            // setter crops both using those dimensions.
            this.energy.AddAnimation(new XNAnimation(this.content.Load<Texture2D>("Sprites/EnergyBar/Energy"), new Vector2(100, 334), "Idle", 0.05f, XNAnimationDirection.RIGHT, true));
            this.energy.AddAnimation(new XNAnimation(this.content.Load<Texture2D>("Sprites/EnergyBar/EnergyFull"), new Vector2(100, 334), "Idle", 0.05f, XNAnimationDirection.RIGHT, true));
            this.energy.SetAnimation((int)GiggaBeamBarAnimation.IDLE);
            this.energy.Play();
            // Energy is set to zero here so that the initial crop and needle angle are applied.
            // This relies on the sound being loaded afterwards, which is safe only because the
            // value 0 never reaches the full branch.
            this.Energy = 0;

            // The energy fill sits 159 pixels below the bar's origin, the same offset the Position
            // setter uses.
            this.energy.Position = new Vector2(this.bar.Position.X, this.bar.Position.Y + 159);
            this.sound = content.Load<SoundEffect>("Sounds/Giggabeam");
        }

        public void Draw(GameTime time, SpriteBatch batch)
        {
            this.bar.Draw(time, batch);
            this.energy.Draw(time, batch);
            this.needle.Draw(batch);
        }

        /// <summary>
        /// Gets and sets the position for the bar.
        /// </summary>
        public Vector2 Position
        {
            get { return this.bar.Position; }

            set
            {
                this.bar.Position = value;
                this.needle.Position = new Vector2(this.bar.Position.X, this.bar.Position.Y + 200);
                this.energy.Position = new Vector2(this.bar.Position.X, this.bar.Position.Y + 159);
            }
        }

        /// <summary>
        /// Gets and sets the energy for the bar.
        /// </summary>
        public float Energy
        {
            get
            {
                return this.energyAmount;
            }

            set
            {
                // Set the energy.
                // Below empty counts as empty, so a full bar still goes back to idle below.
                if (value < 0)
                {
                    value = 0;
                }

                if (value >= 100)
                {
                    // The full animation, the enlarged scale and the sound are triggered only when
                    // the bar crosses into full, not again while it stays at 100.
                    if (this.energyAmount < 100)
                    {
                        this.energy.SetAnimation((int)GiggaBeamBarAnimation.FULL);
                        this.energy.Play();
                        this.energy.Scale = new Vector2(1.4f, 1.08f);
                        this.sound.Play();
                    }

                    // Values above 100 are capped at 100, so any excess energy is lost.
                    this.energyAmount = 100;
                }
                else
                {
                    // Dropping from full restores the idle animation and normal scale. The exact
                    // comparison works because the full state always stores 100 exactly.
                    if (this.energyAmount == 100)
                    {
                        this.energy.SetAnimation((int)GiggaBeamBarAnimation.IDLE);
                        this.energy.Play();
                        this.energy.Scale = new Vector2(1);
                    }

                    this.energyAmount = value;
                }

                // Adjust the value of the bar visually.
                this.energy.CurrentAnimation.FrameRect = new Rectangle(0, 334 - (int)(3.34f * this.energyAmount), 100, (int)(3.34f * this.energyAmount));
                // The origin is anchored to the bottom of the cropped frame, so the fill grows
                // upward from a fixed base.
                this.energy.CurrentAnimation.FrameOrigin = new Vector2(this.energy.CurrentAnimation.FrameOrigin.X, this.energy.CurrentAnimation.FrameRect.Height);

                // Adjust the needle.
                this.needle.Rotation = -MathHelper.PiOver2 + (this.energyAmount * ((MathHelper.PiOver2) / 50));
            }
        }

        /// <summary>
        /// Gets and adjusts animations for the bar.
        /// </summary>
        private enum GiggaBeamBarAnimation
        {
            /// <summary>
            /// The idle animation.
            /// </summary>
            IDLE,

            /// <summary>
            /// The full animation.
            /// </summary>
            FULL,
        }
    }
}
