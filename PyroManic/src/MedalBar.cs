namespace PyroManic
{
    using System;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using XNVision;

    /// <summary>
    /// Delegate for levelling up.
    /// </summary>
    internal delegate void MedalUpDelegate();

    /// <summary>
    /// Handles the Medal Bar.
    /// </summary>
    internal class MedalBar
    {
        /// <summary>
        /// Occurs when the bar levels up.
        /// </summary>
        public static event MedalUpDelegate MedalUp;

        /// <summary>
        /// The game's content manager.
        /// </summary>
        private ContentManager content;

        /// <summary>
        /// The progress bar of thr medal bar.
        /// </summary>
        private XNAnimatedSprite bar;

        /// <summary>
        /// The left cog for the bar.
        /// </summary>
        private XNSprite cogL;

        /// <summary>
        /// The right cog for the bar.
        /// </summary>
        private XNSprite cogR;

        /// <summary>
        /// The track or base of the bar.
        /// </summary>
        private XNSprite track;

        /// <summary>
        /// The medal.
        /// </summary>
        private Medal medal;

        /// <summary>
        /// The sound played when the bar levels up.
        /// </summary>
        private SoundEffect sound;

        /// <summary>
        /// The particles for the left cog.
        /// </summary>
        private XNParticleSystem cogSparksL;

        /// <summary>
        /// The particles for the right cog.
        /// </summary>
        private XNParticleSystem cogSparksR;

        /// <summary>
        /// The game's safe area.
        /// </summary>
        private Rectangle safeArea;

        /// <summary>
        /// The base amount of score that must be earned per medal.
        /// </summary>
        private int baseScorePerMedal;

        /// <summary>
        /// The amount of score that must be earned to level up the bar.
        /// </summary>
        private int scorePerMedal;

        /// <summary>
        /// The score earned for this bar.
        /// </summary>
        private int score;

        /// <summary>
        /// The current level of the bar.
        /// </summary>
        private int level;

        /// <summary>
        /// Initializes a new instance of the <see cref="MedalBar"/> class.
        /// </summary>
        /// <param name="scorePerMedal">The amount of score that each medal should take.</param>
        /// <param name="content">The content manager to load with.</param>
        /// <param name="safeArea">The game's safe area.</param>
        public MedalBar(int scorePerMedal, ContentManager content, Rectangle safeArea)
        {
            this.content = content;
            this.safeArea = safeArea;
            this.LoadContent();
            this.medal = new Medal();
            this.scorePerMedal = scorePerMedal;
            this.baseScorePerMedal = scorePerMedal;
            // The bar starts 200 pixels past the right edge of the safe area, off screen, so the
            // caller can move it into view.
            this.Position = new Vector2(safeArea.Right + 200, safeArea.Height - this.track.Height - 75);
        }

        /// <summary>
        /// Loads content for this bar.
        /// </summary>
        private void LoadContent()
        {
            this.bar = new XNAnimatedSprite();
            this.bar.AddAnimation(new XNAnimation(this.content.Load<Texture2D>("Sprites/DropBar/DropBar_Idle"), new Vector2(100, 443), "Idle", 0.05f, XNAnimationDirection.RIGHT, true));
            this.bar.AddAnimation(new XNAnimation(this.content.Load<Texture2D>("Sprites/DropBar/DropBar"), new Vector2(100, 443), "Active", 0.05f, XNAnimationDirection.RIGHT, true));
            // The bar starts on its active animation and switches to idle only when level 10 is
            // reached.
            this.bar.SetAnimation((int)MedalBarAnimation.ACTIVE);
            this.bar.Play();

            this.track = new XNSprite(this.content.Load<Texture2D>("Sprites/DropBar/DropBar_Stick"), Vector2.Zero);
            this.cogL = new XNSprite(this.content.Load<Texture2D>("Sprites/DropBar/DropBar_Cog"), Vector2.Zero);
            this.cogR = new XNSprite(this.content.Load<Texture2D>("Sprites/DropBar/DropBar_Cog"), Vector2.Zero);
            this.sound = content.Load<SoundEffect>("Sounds/MedalUp");
            this.cogSparksL = new ParticleWheelSparks(this.content.Load<Texture2D>("Particles/explosion"), 1);
            this.cogSparksR = new ParticleWheelSparks(this.content.Load<Texture2D>("Particles/explosion"), 1);
        }

        /// <summary>
        /// Updates the bar.
        /// Is regularly called.
        /// </summary>
        /// <param name="gameTime">The game's GameTime object.</param>
        public void Update(GameTime gameTime)
        {
            // The sparks are emitted on every update, whatever the score. The left and right cogs
            // use mirrored angle ranges.
            this.cogSparksL.AddParticles(this.cogL.Position, Color.White, Color.White, MathHelper.Pi, 3.3f);
            this.cogSparksR.AddParticles(this.cogR.Position, Color.White, Color.White, 2.9f, MathHelper.Pi);
            this.cogSparksL.Update(gameTime);
            this.cogSparksR.Update(gameTime);
        }

        /// <summary>
        /// Adds score to the bar.
        /// </summary>
        /// <param name="amount">The amount of score to add.</param>
        public void AddScore(int amount)
        {
            // Once level 10 is reached, further score is ignored and the bar no longer moves.
            if (level < 10)
            {
                // If the amount of score added is enough to level up the bar, level the bar up.
                if (score + amount >= this.scorePerMedal)
                {
                    // Adjust the amount left over if the bar is lower than level 10.
                    if (this.level < 9)
                    {
                        // The leftover score carries into the next level. For example, with 400
                        // needed, a score of 350 plus 100 leaves 50.
                        this.score = score + amount - scorePerMedal;
                    }
                    else
                    {
                        // On the final level-up nothing carries over, so the bar rests at its base
                        // position.
                        this.score = 0;
                    }

                    this.level++;

                    // Adjust bar depending on the level.
                    this.medal.Initialise(this.level);
                    this.medal.Scale = new Vector2(0.2f);
                    this.sound.Play();
                    // Each level needs one more base amount than the level before. With a base of
                    // 100, the levels need 100, 200, 300 and so on.
                    scorePerMedal += baseScorePerMedal;

                    // Invoke the levelling up event.
                    MedalUp();

                    // A leftover that still fills the next level levels the bar up again.
                    this.AddScore(0);
                }
                else
                {
                    score += amount;
                }

                // If we are level 10, stop the track from updating.
                if (level == 10)
                {
                    this.bar.SetAnimation((int)MedalBarAnimation.IDLE);
                    this.bar.Play();
                }

                // Positions are recalculated on every scoring call. This also turns the cogs, so
                // they spin only while score is being added.
                this.AdjustPositions();
            }
        }

        private void AdjustPositions()
        {
            float barY = this.track.Position.Y + (this.track.Height / 2) + 20 - (this.bar.Height / 2);
            float height = this.track.Height - 20;
            // The bar rises in proportion to the score within the current level. With a track
            // height of 420 and 200 needed, a score of 100 lifts it 200 pixels.
            this.bar.Position = new Vector2(this.track.Position.X, barY - ((height / this.scorePerMedal) * this.score));
            this.medal.Position = new Vector2(this.bar.Position.X, this.bar.Position.Y + 85); 
            // The cogs sit on either side of the track at the bar's height. Both use the left
            // cog's width, since the two share one texture.
            this.cogL.Position = new Vector2(this.track.Position.X - (this.cogL.Width / 2) - 6, this.bar.Position.Y + (this.bar.Height / 2) - 28);
            this.cogR.Position = new Vector2(this.track.Position.X + (this.cogL.Width / 2) + 6, this.bar.Position.Y + (this.bar.Height / 2) - 28);
            this.cogL.Rotation -= 0.2f;
            this.cogR.Rotation += 0.2f;
        }

        public void Draw(GameTime gameTime, SpriteBatch batch)
        {
            this.track.Draw(batch);
            this.cogL.Draw(batch);
            this.cogR.Draw(batch);
            this.bar.Draw(gameTime, batch);

            // No medal is drawn before the first level-up, because until then it has no texture.
            if (this.level > 0)
            {
                this.medal.Draw(gameTime, batch);
            }

            this.cogSparksL.Draw(gameTime, batch);
            this.cogSparksR.Draw(gameTime, batch);
        }

        /// <summary>
        /// Gets and sets the position of the bar.
        /// </summary>
        public Vector2 Position
        {
            get { return this.track.Position; }
            // Setting the track position re-lays out the bar, medal and cogs relative to it, and
            // turns the cogs by one step.
            set { this.track.Position = value; this.AdjustPositions(); }
        }

        /// <summary>
        /// Gets the score required for each level.
        /// </summary>
        public int ScorePerMedal
        {
            get { return this.scorePerMedal; }
        }

        /// <summary>
        /// Gets the current level of the bar.
        /// </summary>
        public int Level
        {
            get { return this.level; }
        }

        /// <summary>
        /// Gets and adjusts animations for the bar.
        /// </summary>
        private enum MedalBarAnimation
        {
            /// <summary>
            /// The idle animation.
            /// </summary>
            IDLE ,

            /// <summary>
            /// The active animation.
            /// </summary>
            ACTIVE,
        }
    }
}
