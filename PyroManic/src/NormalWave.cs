/*
 * Runs the standard timed wave. On start it sets column gravity and destructibility and queues the
 * next wave in rotation. Each active frame it sets column speed from difficulty and the player's
 * streak, and periodically launches a projectile string down one column. Two static counters
 * persist across instances: a drop total that yields a multiply string each time it reaches 100,
 * and a special-type cursor cycling through values 6 to 10. Both are reset only when no next wave
 * is set.
 */
#region Using Statements
using System;
using System.Linq;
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
    class NormalWave : Wave
    {
        /// <summary>
        /// Game time of the last launch. Launches wait 3 - DifficultyDelta * 5 seconds, never under
        /// 0.5: a delta of 0.2 gives 2 s, and 0.5 or more gives 0.5 s.
        /// </summary>
        private TimeSpan columnFireTime;
        private static int totalDrops;

        private static int special;

        public NormalWave()
            : base(TimeSpan.FromSeconds(30), true, true)
        {
        }

        protected override void Initialise()
        {
            base.Initialise();

            // Specific
            foreach (Column c in Column.Columns)
            {
                c.Gravity = 1.5f;
                c.Indestructible = false;
            }

            PerfectConditionsMet = false;

            // A null NextWave marks a fresh start; otherwise the counters carry on from earlier
            // waves.
            if (NextWave == null)
            {
                // Reset these values after load lose/game over...
                special = 6;
                totalDrops = 0;
            }

            // Point the stage to the next wave we'll draw from
            NextWave = NextWaveInRotation();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Movement, launches and difficulty changes only happen while the wave is active.
            if (State != WaveState.Active)
                return;

            // Move the columns
            foreach (Column c in Column.Columns)
            {
                // Scale movement along with difficulty, and add a little touch more...
                c.Velocity = DifficultyDelta + (Player.Streak * 0.001f);
            }

            // Fire off new projectiles down the columns
            if (gameTime.TotalGameTime.TotalSeconds - columnFireTime.TotalSeconds >= MathHelper.Max(3 - DifficultyDelta * 5, 0.5f))
            {
                // Pick a column to fire the new projectile down
                Column pickedColumn;
                // Empty columns are preferred; a column that already holds projectiles is picked
                // only when none is empty.
                if (Column.EmptyCount > 0)
                    pickedColumn = Column.EmptyColumns.ElementAt(XNMath.Random.Next(Column.EmptyCount));
                else
                    pickedColumn = Column.ActiveColumns[XNMath.Random.Next(Column.ActiveColumns.Count)];

                // The upper bound is exclusive, so a string has 3 to 6 projectiles.
                int howMany = XNMath.Random.Next(3, 7);

                // The overflow past 100 is kept: at 97 with 5 more the total becomes 2, and this
                // string is a multiply string.
                if (totalDrops + howMany >= 100)
                {
                    totalDrops = (totalDrops + howMany) - 100;

                    // Add new multiply projectile string...
                    pickedColumn.AddNewProjectileString(howMany, PerformanceLevel, ProjectileType.Multiply);
                }
                else
                {
                    // Below the threshold, 1 in 10 strings is black; of the rest, 1 in 5 is
                    // special, giving roughly 10% black, 18% special and 72% plain.
                    totalDrops += howMany;

                    // Add new random projectile string...
                    if (XNMath.Random.Next(1, 11) == 1)
                        pickedColumn.AddNewProjectileString(ProjectileType.Black, howMany);
                    else
                    {
                        if (XNMath.Random.Next(1, 6) == 1)
                        {
                            // The cursor is cast to a ProjectileType and steps 6, 7, 8, 9, 10,
                            // then wraps back to 6.
                            pickedColumn.AddNewProjectileString(howMany, PerformanceLevel, (ProjectileType)special);

                            special += 1;
                            if (special > 10)
                                special = 6;
                        }
                        else
                            pickedColumn.AddNewProjectileString(howMany, PerformanceLevel);
                    }
                }

                // The timer restarts only when a string is actually launched.
                columnFireTime = gameTime.TotalGameTime;
            }

            // Adjust difficulty over time...
            AdjustDifficulty(gameTime, false);
        }

        /// <summary>
        /// Empty overrides: this wave adds nothing on a barrier hit or a wrong move.
        /// </summary>
        protected override void OnBarrierHit()
        {
        }

        protected override void OnWrongMove()
        {
        }
    }
}
