/*
 * Runs a fifteen-second wave in which one randomly chosen active column at a time fires a single
 * projectile of a random type, followed by a colour change. Initialise speeds all columns up,
 * queues a normal wave to follow and picks the firing interval from the number of active columns.
 * Update fires whenever that interval has passed while the wave is active.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using XNVision;
using Microsoft.Xna.Framework.Audio;

namespace PyroManic
{
    class SwitchItUpWave : Wave
    {
        #region Members

        //Determines how long (until a column will fire)
        private TimeSpan columnFireTime;
        /// <summary>
        /// Seconds between fire attempts. It stays 0 unless 5, 7 or 9 columns are active, and at 0
        /// an attempt happens on every update.
        /// </summary>
        private float delay;

        #endregion

        #region Ctor

        public SwitchItUpWave() : base(TimeSpan.FromSeconds(15), false, false)
        {
            Initialise(ContentManager.Load<Texture2D>("Sprites/Waves/Switch"), new Vector2(600, 200), "Switch It Up!", "Hint: Use [A][B][X][Y]");
        }

        #endregion

        #region Methods

        protected override void Initialise()
        {
            base.Initialise();

            //Tweak all columns - velocity and gravity
            foreach (Column c in Column.Columns)
            {
                c.Gravity = 1.5f;
                c.Velocity = 0.3f;
            }

            //Next wave is a normal one
            Wave.NextWave = new NormalWave();

            // More columns give shorter gaps: 5 columns wait 1.5 s, 7 wait 1 s and 9 wait 0.65 s.
            switch (Column.ActiveColumns.Count)
            {
                case 5:
                    delay = 1.5f;
                    break;
                case 7:
                    delay = 1;
                    break;
                case 9:
                    delay = 0.65f;
                    break;
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (this.State == WaveState.Active)
            {
                // columnFireTime starts at zero, so the first attempt comes as soon as total game
                // time exceeds the delay.
                if (gameTime.TotalGameTime.TotalSeconds - columnFireTime.TotalSeconds > delay)
                {
                    // The upper bound of Next is exclusive, so the type value is 1, 2 or 3.
                    ProjectileType type = (ProjectileType)XNMath.Random.Next(1, 4);
                    Column column = Column.ActiveColumns[XNMath.Random.Next(Column.ActiveColumns.Count)];
                    
                    if (!column.IsFiring)
                    {
                        const int noOfProjectiles = 1;
                        column.AddNewProjectileString(type, noOfProjectiles, ProjectileType.ColourChange);
                    }

                    // The timer restarts even when the chosen column was busy, so that attempt is
                    // skipped until the next interval.
                    columnFireTime = gameTime.TotalGameTime;
                }
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch batch)
        {
            base.Draw(gameTime, batch);
        }

        #endregion
    }
}
