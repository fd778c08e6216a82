#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XNVision;
#endregion

namespace PyroManic
{
    /// <summary>
    /// What the player fires up the column: a coloured shot that plays once, or the flame and the
    /// GiggaBeam, which loop until finished. Its frames are 512 high, the distance from the
    /// muzzle to the top of the screen.
    /// </summary>
    class PlayerProjectile : XNAnimatedSprite
    {
        private static Texture2D[] textures;

        private PlayerProjectileType type;
        private bool active;

        /// <summary>
        /// The art is loaded later by the static Initialise, so only an empty animation is kept.
        /// </summary>
        public PlayerProjectile()
        {
            AddAnimation(new XNAnimation());
        }

        /// <summary>
        /// Loads the art of every player projectile type.
        /// </summary>
        public static void Initialise(ContentManager content)
        {
            textures = new Texture2D[]
            {
                content.Load<Texture2D>("Sprites/Player/Shot"),
                content.Load<Texture2D>("Sprites/Player/Flame"),
                content.Load<Texture2D>("Sprites/Player/GiggaBeam"),
            };
        }

        /// <summary>
        /// Starts the projectile: a shot plays once, the flame and GiggaBeam loop.
        /// </summary>
        public void Initialise(PlayerProjectileType type)
        {
            this.type = type;
            Animations[0].Initialise(textures[(int)type], new Vector2(64, 512), type.ToString(), 0.05f,
                XNAnimationDirection.RIGHT, type != PlayerProjectileType.Shot);
            SetAnimation(0);
            Play(true);

            Colour = Color.White;
            Scale = Vector2.One;
            active = true;
        }

        /// <summary>
        /// Ends the projectile, which is then no longer drawn.
        /// </summary>
        public void Finish()
        {
            active = false;
        }

        public PlayerProjectileType Type
        {
            get { return type; }
        }

        public bool Active
        {
            get { return active; }
        }

        /// <summary>
        /// The energy a hit drains from a projectile: a shot clears a coloured projectile at once,
        /// the flame and GiggaBeam drain it each frame they are held on it.
        /// </summary>
        public float Strength
        {
            get
            {
                switch (type)
                {
                    case PlayerProjectileType.Flame:
                        return 0.5f;
                    default:
                        return 2;
                }
            }
        }
    }
}
