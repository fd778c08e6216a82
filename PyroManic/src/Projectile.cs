/*
 * A falling sprite whose texture, frame size, trail colour, score and energy depend on its
 * ProjectileType. Static Initialise must run before any instance is built: it stores the shared
 * ContentManager and loads 13 textures in an order that the instance Initialise indexes by enum
 * value. The instance Initialise resets every per-use field and clears the trail, so an instance
 * can be re-initialised as another type. Update emits and advances a coloured trail except for
 * small tokens, and Draw renders the trail beneath the sprite.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XNVision;
#endregion

namespace PyroManic
{
    class Projectile : XNAnimatedSprite
    {
        /// <summary>
        /// Shared by every projectile; set by static Initialise, which must come first because the
        /// constructor loads the trail texture through it.
        /// </summary>
        private static ContentManager content;
        private static List<Texture2D> projectileTextures;

        private ProjectileType type;
        private float energy;
        private int scoreValue;
        private Vector2 velocity;
        private XNParticleSystem trail;
        private Color trailColour;
        private bool secondChance;

        public Projectile()
        {
            AddAnimation(new XNAnimation());
            // A single-effect trail, kept for the life of the instance and cleared on each
            // Initialise.
            trail = new ParticleTrail(content.Load<Texture2D>("Particles/trail"), 1);
        }

        public void Initialise(ProjectileType type)
        {
            Vector2 animationSize;
            // Frame size follows the texture index: 0-4 use 64 px, 5-11 use 96 px, 12 and above
            // use 48 px.
            if ((int)type < 5)
                animationSize = new Vector2(64, 64);
            else if ((int)type < 12)
                animationSize = new Vector2(96, 96);
            else
                animationSize = new Vector2(48, 48);
            // Re-initialises the existing animation instead of adding one, so repeated calls still
            // leave exactly one animation.
            Animations[0].Initialise(projectileTextures[(int)type], animationSize, "Idle", 0.05f, XNAnimationDirection.RIGHT, true);
            SetAnimation(0);
            Play(true);

            this.type = type;
            this.trailColour = Color.White;
            this.scoreValue = 0;

            // Types not listed keep a white trail and a score of 0.
            switch (type)
            {
                case ProjectileType.Red:
                    trailColour = new Color(253, 33, 10);
                    scoreValue = 100;
                    break;

                case ProjectileType.Green:
                    trailColour = new Color(10, 253, 65);
                    scoreValue = 100;
                    break;

                case ProjectileType.Blue:
                    trailColour = new Color(30, 144, 255);
                    scoreValue = 100;
                    break;

                case ProjectileType.Yellow:
                    trailColour = new Color(255, 253, 8);
                    scoreValue = 100;
                    break;

                case ProjectileType.Black:
                    trailColour = new Color(0, 191, 255);
                    scoreValue = 100;
                    break;

                case ProjectileType.Meteor:
                    trailColour = new Color(0, 200, 255);
                    scoreValue = 200;
                    break;

                case ProjectileType.Token:
                    scoreValue = 10000;
                    break;

                case ProjectileType.SmallToken:
                    scoreValue = 500;
                    break;
            }

            // Rotation and scale are reset because Draw may have set the scale to 2 on an earlier
            // use.
            this.Rotation = 0;
            this.Scale = new Vector2(1);

            // Checked in order: any value below 4 gets 2 before the Black and Meteor cases are
            // tried; all remaining types get 1.
            if ((int)type < 4)
                this.energy = 2;
            else if (type == ProjectileType.Black)
                this.energy = 4;
            else if (type == ProjectileType.Meteor)
                energy = 10;
            else
                this.energy = 1;

            // Every freshly initialised projectile starts with its second chance available.
            secondChance = true;

            // Drops particles left over from the previous use of this instance.
            trail.Clear();
        }

        public static void Initialise(ContentManager contentManager)
        {
            // A new list on each call means reinitialising reloads the textures instead of
            // appending duplicates.
            projectileTextures = new List<Texture2D>();

            content = contentManager;
            LoadContent();
        }

        /// <summary>
        /// List order must match the ProjectileType values, since an entry's index is the enum
        /// value it is drawn for.
        /// </summary>
        private static void LoadContent()
        {
            projectileTextures.Add(content.Load<Texture2D>("Sprites/Projectiles/Red"));
            projectileTextures.Add(content.Load<Texture2D>("Sprites/Projectiles/Green"));
            projectileTextures.Add(content.Load<Texture2D>("Sprites/Projectiles/Blue"));
            projectileTextures.Add(content.Load<Texture2D>("Sprites/Projectiles/Yellow"));
            projectileTextures.Add(content.Load<Texture2D>("Sprites/Projectiles/Special"));
            projectileTextures.Add(content.Load<Texture2D>("Sprites/Projectiles/Meteor"));
            projectileTextures.Add(content.Load<Texture2D>("Sprites/Projectiles/Bomb"));
            projectileTextures.Add(content.Load<Texture2D>("Sprites/Projectiles/ColourChange"));
            projectileTextures.Add(content.Load<Texture2D>("Sprites/Projectiles/GigaBeam"));
            projectileTextures.Add(content.Load<Texture2D>("Sprites/Projectiles/Time"));
            projectileTextures.Add(content.Load<Texture2D>("Sprites/Projectiles/Token"));
            projectileTextures.Add(content.Load<Texture2D>("Sprites/Projectiles/Multiply"));
            projectileTextures.Add(content.Load<Texture2D>("Sprites/Projectiles/TokenSmall"));
        }

        public void Update(GameTime gameTime)
        {
            // Small tokens neither emit nor advance a trail; Draw still draws it, but Initialise
            // has cleared it.
            if (type != ProjectileType.SmallToken)
            {
                trail.AddParticles(Position, this.trailColour);
                trail.Update(gameTime);
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch batch)
        {
            trail.Draw(gameTime, batch);

            // Once SecondChance is cleared, the sprite is drawn at double size on every frame.
            if (!secondChance)
                Scale = new Vector2(2f);

            base.Draw(gameTime, batch);
        }

        public ProjectileType Type
        {
            get { return type; }
        }

        public float Energy
        {
            get { return energy; }
            set
            {
                // Energy is floored at zero, so any hit that overshoots leaves exactly 0.
                if (value <= 0)
                {
                    energy = 0;
                    return;
                }

                energy = value;
            }
        }

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public int ScoreValue
        {
            get { return scoreValue; }
            set { scoreValue = value; }
        }

        public Color TrailColour
        {
            get { return trailColour; }
        }

        public bool SecondChance
        {
            get { return secondChance; }
            set { secondChance = value; }
        }
    }
}
