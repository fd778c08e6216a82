#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
#endregion

namespace PyroManic
{
    /// <summary>
    /// A fifteen-second wave that makes every column heavier and fires a black string topped by a
    /// meteor down each active column every two seconds. It can never count as perfect, and it
    /// always queues a normal wave next.
    /// </summary>
    class PyroManiacWave : Wave
    {
        private TimeSpan columnFireTime;

        public PyroManiacWave()
            : base(TimeSpan.FromSeconds(15), false, true)
        {
            Initialise(ContentManager.Load<Texture2D>("Sprites/Waves/Pyro"), new Vector2(500, 200), "Survive!", "Hint: Use [RT]");
        }

        protected override void Initialise()
        {
            base.Initialise();

            // Up the gravity on all the columns to make it harder
            foreach (Column c in Column.Columns)
            {
                c.Gravity = 1.25f;
                c.Velocity = 0.25f;
            }

            // Impossible to get a perfect with this wave
            PerfectConditionsMet = false;

            // Reset wave back to normal after this one
            Wave.NextWave = new NormalWave();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (State == WaveState.Active)
            {
                // columnFireTime starts at zero and is measured against total game time. The first
                // volley therefore comes on the first active frame after the game's second second,
                // and later volleys follow every 2000 ms.
                if (gameTime.TotalGameTime.TotalMilliseconds - columnFireTime.TotalMilliseconds > 2000)
                {
                    foreach (Column c in Column.ActiveColumns)
                    {
                        c.AddNewProjectileString(ProjectileType.Black, 3, ProjectileType.Meteor);
                    }

                    // Stamping the time after firing, rather than adding 2000, drops any lateness
                    // instead of firing extra volleys to catch up.
                    columnFireTime = gameTime.TotalGameTime;
                }

                AdjustDifficulty(gameTime, true);
            }
        }

        protected override void OnBarrierHit()
        {
            // Wave failed so do nothing
        }

        public override void Draw(GameTime gameTime, SpriteBatch batch)
        {
            base.Draw(gameTime, batch);
        }
    }
}
