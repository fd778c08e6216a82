namespace PyroManic
{
    using System;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using XNVision;

    /// <summary>
    /// Controls the projectile strings.
    /// </summary>
    internal class ProjectileString
    {
        /// <summary>
        /// The projectiles in this string.
        /// </summary>
        private XNPool<Projectile> projectiles;

        /// <summary>
        /// The special projectile for this string.
        /// </summary>
        private Projectile special;

        /// <summary>
        /// The column this string is in.
        /// </summary>
        private Column column;

        private float projectileScaleAdjust;

        private float velocity;

        /// <summary>
        /// Initialises a new instance of the <see cref="ProjectileString"/> class.
        /// </summary>
        public ProjectileString()
        {
            // The pool holds ten projectiles, which caps how many a string can ever contain,
            // including any special projectile.
            this.projectiles = new XNPool<Projectile>(10);
        }

        /// <summary>
        /// Initialises defaults for this projectile string.
        /// </summary>
        /// <param name="column">The column this string is apart of.</param>
        /// <param name="position">The position of the string.</param>
        /// <param name="type">The type of projectile for the string.</param>
        /// <param name="amount">The amount of projectiles in the string.</param>
        /// <param name="special">An optional special type of projectile to add to the string.</param>
        public void Initialise(Column column, Vector2 position, ProjectileType type, int amount, ProjectileType? special)
        {
            this.column = column;

            // Limit the maximum amount of projectiles in the string to what is currently available,
            // keeping one free for the special.
            int available = this.projectiles.AvailableCount - (special != null ? 1 : 0);
            amount = available >= amount ? amount : available;
            Projectile projectile;

            // The loop runs one extra time so that a special can be appended above the normal
            // projectiles, or the special field can be cleared.
            for (int i = 1; i <= amount + 1; i++)
            {
                // If we can add another projetile, add.
                if (i <= amount)
                {
                    projectile = this.projectiles.Get().Item;
                    projectile.Initialise(type);
                }

                // Otherwise, if we can add a special.
                else if (special != null)
                {
                    // The special is always taken last, so it becomes the final and highest node
                    // in the pool's ordered list.
                    projectile = this.projectiles.Get().Item;
                    projectile.Initialise(special.Value);
                    this.special = projectile;
                }

                // Otherwise, no more can be added.
                else
                {
                    this.special = null;
                    break;
                }

                // Each projectile is centred half a height above the running position, and each
                // following one stacks upward from it.
                projectile.Position = new Vector2(position.X, position.Y - (projectile.Height / 2));
                // New projectiles start mostly transparent, and Update makes them opaque once they
                // have moved below the top of the screen.
                projectile.Colour = new Color(1, 1, 1, 0.2f);
                position.Y -= projectile.Height;
            }

            this.projectileScaleAdjust = 0.01f;
            this.velocity = 0.2f;
        }

        /// <summary>
        /// Initialises defaults for this projectile string.
        /// </summary>
        /// <param name="column">The column this string is apart of.</param>
        /// <param name="position">The position of the string.</param>
        /// <param name="amount">The amount of projectiles in the string.</param>
        /// <param name="complexity">How complex the string is.</param>
        /// <param name="special">An optional special type of projectile to add to the string.</param>
        public void Initialise(Column column, Vector2 position, int amount, int complexity, ProjectileType? special)
        {
            this.column = column;

            // Determine the initial projectile type.
            ProjectileType type = ProjectileType.Red;

            // Limit the maximum amount of projectiles in the string to what is currently available,
            // keeping one free for the special.
            int available = this.projectiles.AvailableCount - (special != null ? 1 : 0);
            amount = available >= amount ? amount : available;
            Projectile projectile;

            for (int i = 1; i <= amount + 1; i++)
            {
                // If we can add another projetile, add.
                if (i <= amount)
                {
                    // The first projectile's type is random. Each later one keeps the previous
                    // type with a probability of (10 - complexity) in 10, and otherwise rerolls.
                    if (i > 1)
                    {
                        // Start adding chance for two types.
                        if (complexity > 10)
                        {
                            // Complexity is capped at 10, where every projectile is rerolled. At
                            // 0, the whole string keeps the first type.
                            complexity = 10;
                        }

                        type = XNMath.Random.Next(10) < ((10 - complexity)) ? type : (ProjectileType)XNMath.Random.Next(4);
                    }
                    else
                    {
                        type = (ProjectileType)XNMath.Random.Next(4);
                    }

                    projectile = this.projectiles.Get().Item;
                    projectile.Initialise(type);
                }

                // Otherwise, if we can add a special.
                else if (special != null)
                {
                    projectile = this.projectiles.Get().Item;
                    projectile.Initialise(special.Value);
                    this.special = projectile;
                }

                // Otherwise, no more can be added.
                else
                {
                    this.special = null;
                    break;
                }

                projectile.Position = new Vector2(position.X, position.Y - (projectile.Height / 2));
                projectile.Colour = new Color(1, 1, 1, 0.2f);
                position.Y -= projectile.Height;
            }

            this.projectileScaleAdjust = 0.01f;
            this.velocity = 0.2f;
        }

        /// <summary>
        /// Initialises defaults for this projectile string.
        /// </summary>
        /// <param name="column">The column this string is apart of.</param>
        /// <param name="position">The position of the string.</param>
        /// <param name="cloneProjectileString">The string to clone.</param>
        public void Initialise(Column column, Vector2 position, ProjectileString cloneProjectileString)
        {
            this.column = column;
            Projectile projectile;
            // The clone copies every node of the source, including its special, with no check
            // against the space left in this string's pool.
            foreach (var node in cloneProjectileString.Projectiles.OrderedList)
            {
                projectile = this.projectiles.Get().Item;
                projectile.Initialise(node.Item.Type);
                projectile.Position = new Vector2(position.X, position.Y - (projectile.Height / 2));
                projectile.Colour = new Color(1, 1, 1, 0.2f);
                position.Y -= projectile.Height;
            }

            // The special reference points at the source string's projectile, not at the copy made
            // in this string.
            this.special = cloneProjectileString.Special;
            this.projectileScaleAdjust = 0.01f;
            this.velocity = 0.2f;
        }

        /// <summary>
        /// Replaces all the projectiles with a new type.
        /// </summary>
        /// <param name="type">The new type.</param>
        public void ReplaceAll(ProjectileType type)
        {
            int i = 0;
            foreach (XNPool<Projectile>.Node node in this.projectiles.OrderedList)
            {
                // The loop stops before the last node when a special exists, so the special keeps
                // its own type.
                if (i == this.projectiles.ActiveCount - 1 && this.special != null)
                {
                    break;
                }

                // Black projectiles are never recoloured.
                if (node.Item.Type != ProjectileType.Black)
                {
                    node.Item.Initialise(type);
                }

                i++;
            }
        }

        /// <summary>
        /// Updates the string.
        /// </summary>
        /// <param name="gameTime">The game's GameTime object.</param>
        public void Update(GameTime gameTime)
        {
            // Gravity accelerates the string every frame. The result is clamped to plus or minus
            // the column's Velocity, which makes that value the top speed in either direction.
            this.velocity = MathHelper.Clamp(this.velocity + (column.Gravity * (float)gameTime.ElapsedGameTime.TotalSeconds), -column.Velocity, column.Velocity);

            // Update each projectile.
            foreach (Projectile projectile in this.projectiles)
            {
                if (!this.column.StringsArePaused)
                {
                    // The velocity is measured in pixels per millisecond, so 0.2 moves the string
                    // 200 pixels per second.
                    projectile.Position = new Vector2(projectile.Position.X, projectile.Position.Y + (this.velocity * (float)gameTime.ElapsedGameTime.TotalMilliseconds));
                }

                projectile.Update(gameTime);

                // Check if the projectile is visible.
                if (projectile.Position.Y - projectile.Height / 2 > 0)
                {
                    projectile.Colour = Color.White;
                }

                // One scale direction is shared by the whole string. Whichever projectile crosses
                // the 0.85 or 1.2 bounds flips it for all of them.
                if (projectile.Scale.X <= 0.85f)
                {
                    this.projectileScaleAdjust = 0.0012f;
                }
                else if (projectile.Scale.X >= 1.2f)
                {
                    this.projectileScaleAdjust = -0.0012f;
                }

                projectile.Scale = new Vector2(projectile.Scale.X + (this.projectileScaleAdjust * (float)gameTime.ElapsedGameTime.TotalMilliseconds));
            }
        }

        /// <summary>
        /// Removes a projectile from the end of the string.
        /// </summary>
        /// <param name="node">The node to remove.</param>
        public void RemoveProjectile(XNPool<Projectile>.Node node)
        {
            this.projectiles.Return(node);
        }

        /// <summary>
        /// Removes the special projectile if there is one.
        /// </summary>
        public void RemoveSpecial()
        {
            if (this.special != null)
            {
                // The special is assumed to be the last active node, which holds as long as the
                // order set by Initialise is kept.
                this.projectiles.Return(this.projectiles.OrderedList[this.projectiles.ActiveCount - 1]);
                this.special = null;
            }
        }

        /// <summary>
        /// Draws the string.
        /// </summary>
        /// <param name="gameTime">The game's GameTime object.</param>
        /// <param name="batch">The batch to draw with.</param>
        public void Draw(GameTime gameTime, SpriteBatch batch)
        {
            // Draw each projectile.
            foreach (XNPool<Projectile>.Node node in this.projectiles.OrderedList)
            {
                node.Item.Draw(gameTime, batch);
            }
        }

        /// <summary>
        /// Gets the projectile pool for this string.
        /// </summary>
        public XNPool<Projectile> Projectiles
        {
            get { return this.projectiles; }
        }

        /// <summary>
        /// Gets the lowest projectile in the string.
        /// </summary>
        public Projectile LowestProjectile
        {
            // The first node is the lowest because the Initialise methods place projectiles from
            // the bottom upward. This throws if the string is empty.
            get { return this.projectiles.OrderedList[0].Item; }
        }

        /// <summary>
        /// Gets the highest projectile in the string.
        /// </summary>
        public Projectile HighestProjectile
        {
            get { return this.projectiles.OrderedList[this.projectiles.ActiveCount - 1].Item; }
        }

        /// <summary>
        /// Gets the special projectile for the string.
        /// </summary>
        public Projectile Special
        {
            get { return this.special; }
        }

        /// <summary>
        /// Gets the column this string is in.
        /// </summary>
        public Column Column
        {
            get { return this.column; }
        }

        /// <summary>
        /// Gets whether the projectile is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return this.projectiles.ActiveCount == 0; }
        }

        /// <summary>
        /// Gets and sets the velocity of the string.
        /// Naturally constrained between the gravity and velocity of the string's column.
        /// </summary>
        public float Velocity
        {
            get { return this.velocity; }
            set { this.velocity = value; }
        }
    }
}
