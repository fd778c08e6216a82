namespace PyroManic
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using XNVision;

    /// <summary>
    /// Handles the Juggle wave.
    /// Drops indestructible projectile strings that the player has to keep up.
    /// </summary>
    internal class JuggleWave : Wave
    {
        /// <summary>
        /// Whether the wave has just started.
        /// </summary>
        private bool starting;

        /// <summary>
        /// The first column given lighter gravity.
        /// </summary>
        private int start;

        /// <summary>
        /// The last column given lighter gravity.
        /// </summary>
        private int end;

        /// <summary>
        /// Initializes a new instance of the <see cref="JuggleWave"/> class.
        /// </summary>
        public JuggleWave()
            : base(TimeSpan.FromSeconds(15), false, false)
        {
            // The wave lasts 15 seconds. The sprite, banner text and hint are set up here in the
            // constructor instead of in the overridden Initialise.
            this.Initialise(ContentManager.Load<Texture2D>("Sprites/Waves/Juggle"), new Vector2(600, 200), "Keep 'em Up!", "Hint: Use [RT]");
        }

        /// <summary>
        /// Initialises defaults for the wave.
        /// </summary>
        protected override void Initialise()
        {
            base.Initialise();

            int index = 0;
            // Only 5, 7 and 9 active columns are handled. Any other count leaves start and end at
            // zero, so column 0 would get the lighter gravity.
            int columns = Column.ActiveColumns.Count;
            switch (columns)
            {
                // The start and end indices are positions in Column.Columns, not in the active
                // list. For 5 columns, indices 2 and 6 are the two edges.
                case 5: this.start = 2; this.end = 6; break;
                case 7: this.start = 1; this.end = 7; break;
                case 9: this.start = 0; this.end = 8; break;
            }

            // This loop runs over every column, including inactive ones, so they all become
            // indestructible and get new speeds for this wave.
            foreach (Column column in Column.Columns)
            {
                column.Velocity = XNMath.RandomBetween(0.25f, 0.35f);
                if (index == this.start || index == this.end)
                {
                    // The two outermost active columns get gravity 0.4 instead of 0.5, so their
                    // strings fall a little more slowly.
                    column.Gravity = 0.4f;
                }
                else
                {
                    column.Gravity = 0.5f;
                }

                column.Indestructible = true;
                index++;
            }

            NextWave = new NormalWave();
            this.starting = true;
        }

        /// <summary>
        /// Updates the wave.
        /// Is regularly called.
        /// </summary>
        /// <param name="gameTime">The game's GameTime object.</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (this.State == WaveState.Active)
            {
                // The opening strings are spawned on the first Active update instead of in
                // Initialise, so they appear only once the wave has become active.
                if (this.starting)
                {
                    foreach (Column column in Column.ActiveColumns)
                    {
                        // Each active column gets a string of five projectiles of one random
                        // colour from the first four types, with no special projectile.
                        column.AddNewProjectileString((ProjectileType)XNMath.Random.Next(0, 4), 5, null);
                        // Every string is moved by a random amount between 0 and 299 pixels, in
                        // the negative direction, so the strings do not fall in step.
                        column.MoveProjectiles(-XNMath.Random.Next(300));
                    }

                    this.starting = false;
                }
            }
            else if (this.State == WaveState.Finished)
            {
                // Once the wave is finished, every column can be destroyed again so that the next
                // wave plays normally.
                for (int i = 0; i < Column.Columns.Count; i++)
                {
                    Column.Columns[i].Indestructible = false;
                }
            }
        }

        /// <summary>
        /// Draws the wave.
        /// </summary>
        /// <param name="gameTime">The game's GameTime object.</param>
        /// <param name="batch">The batch to draw with.</param>
        public override void Draw(GameTime gameTime, SpriteBatch batch)
        {
            base.Draw(gameTime, batch);
        }
    }
}
