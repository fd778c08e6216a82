namespace PyroManic
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using XNVision;

    /// <summary>
    /// Controls the Medal.
    /// Levels the Medal Bar.
    /// </summary>
    internal class Medal : XNAnimatedSprite
    {
        /// <summary>
        /// The game's content manager.
        /// </summary>
        private static ContentManager content;

        /// <summary>
        /// The medals available.
        /// Is loaded into animations.
        /// </summary>
        private static List<Texture2D> textures;

        /// <summary>
        /// The level of the medal.
        /// </summary>
        private int level;

        /// <summary>
        /// Initializes a new instance of the <see cref="Medal"/> class.
        /// </summary>
        public Medal()
            : base()
        {
            // A single empty animation is added so that Initialise can fill slot 0 later. Before
            // that, the medal has nothing to draw.
            this.AddAnimation(new XNAnimation());
        }

        /// <summary>
        /// Initialises the defaults of the Medal.
        /// </summary>
        /// <param name="level">The level of medal required.</param>
        public void Initialise(int level)
        {
            // The level is clamped to between 1 and 10 so that it always picks one of the ten
            // loaded textures.
            this.level = MathHelper.Clamp(level, 1, 10);
            // The textures list is static, so Medal.Initialise(ContentManager) must have been
            // called before any medal is initialised.
            this.Animations[0].Initialise(Medal.textures[this.level - 1], new Vector2(260, 112), "Idle", 0.1f, XNAnimationDirection.RIGHT, true);
            this.SetAnimation(0);
            this.Play();
        }

        /// <summary>
        /// Initialises the defaults of the Medal.
        /// </summary>
        /// <param name="baseScore">The base score required to level up the medal.</param>
        /// <param name="score">The score earned.</param>
        public void Initialise(int baseScore, int score)
        {
            int scorePerMedal = baseScore;
            int total = 0;
            int level = 0;
            // The thresholds grow by one base amount each level, so the totals are cumulative.
            // With a base of 100, the levels fall at 100, 300, 600 and so on.
            while (total < score)
            {
                total += scorePerMedal;
                scorePerMedal += baseScore;

                // The level is counted only if the total has been fully reached. For example, with
                // a base of 100 and a score of 350, the level is 2.
                if (total <= score)
                {
                    level++;
                }
            }

            // A score below the first threshold still shows the level 1 medal, because of the
            // clamp.
            this.level = MathHelper.Clamp(level, 1, 10);
            this.Animations[0].Initialise(Medal.textures[this.level - 1], new Vector2(260, 112), "Idle", 0.1f, XNAnimationDirection.RIGHT, true);
            this.SetAnimation(0);
            this.Play();
        }

        /// <summary>
        /// Initialises defaults for the whole class.
        /// </summary>
        /// <param name="contentManager">The content manager to load content with.</param>
        public static void Initialise(ContentManager contentManager)
        {
            content = contentManager;
            textures = new List<Texture2D>();
            LoadContent();
        }

        /// <summary>
        /// Loads the content for the whole class.
        /// </summary>
        private static void LoadContent()
        {
            // This loads medal1 to medal10 in order, so list index n corresponds to level n + 1.
            for (int i = 1; i < 11; i++)
            {
                textures.Add(content.Load<Texture2D>("Sprites/Medals/medal" + i));
            }
        }
    }
}
