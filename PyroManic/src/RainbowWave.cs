#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace PyroManic
{
    /// <summary>
    /// A 20-second special wave that fires a rainbow down every active column. The wave succeeds
    /// when all columns are empty and fails once any column lands.
    /// </summary>
    class RainbowWave : Wave
    {
        private bool starting;

        public RainbowWave()
            : base(TimeSpan.FromSeconds(20), false, false)
        {
            Initialise(ContentManager.Load<Texture2D>("Sprites/Waves/Rainbow"), new Vector2(600, 200), "Unravel The Rainbow!", "Hint: Use [A][B][X][Y]");
        }

        protected override void Initialise()
        {
            base.Initialise();

            // Reset these columns
            foreach (Column c in Column.Columns)
            {
                // Enable gravity with a bit of a boost
                c.Gravity = 1.5f;
                // Movement never changes
                c.Velocity = 0.075f;
                // They cannot be altered once landed (else the rainbow effect is destroyed)
                c.IncorrectAreIndestructible = true;
            }

            // The first column to land anywhere terminates the wave
            FailAfterCountdown = true;

            // Next wave "normal"
            NextWave = new NormalWave();

            starting = true;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            bool driftChoice;
            ProjectileString speedString = null;

            // Active?
            if (State == WaveState.Active)
            {
                // The rainbow is fired only on the first active frame. After that the flag stays
                // false.
                if (starting)
                {
                    // Start a rainbow going down every active column...
                    driftChoice = false;

                    foreach (Column c in Column.ActiveColumns)
                    {
                        // Attach this speed string into the rainbow for every other column
                        if (speedString == null)
                            speedString = c.AddNewProjectileString(15, 2);
                        else
                            c.AddNewProjectileString(speedString);

                        // Choose a drift versatility manually, to ensure they all line up
                        driftChoice = !driftChoice;
                        // Every other column is shifted by -50 so neighbouring rainbows line up.
                        if (driftChoice)
                            c.MoveProjectiles(-50);
                    }

                    starting = false;
                }

                // Has the last column emptied?
                if (Column.IsAllEmpty)
                    EndWave(WaveEndState.Success);
            }
            else if (State == WaveState.Finished)
            {
                // Make them destructible once again...
                for (int c = 0; c < Column.Columns.Count; c++)
                    Column.Columns[c].IncorrectAreIndestructible = false;
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch batch)
        {
            base.Draw(gameTime, batch);
        }
    }
}
