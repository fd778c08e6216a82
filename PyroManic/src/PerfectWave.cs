#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNVision;
#endregion

namespace PyroManic
{
    /// <summary>
    /// The bonus after a perfect special wave: for a short time Token collectibles fall from the
    /// active columns for the player to catch, scoring on the medal bar.
    /// </summary>
    class PerfectWave : Wave
    {
        private TimeSpan tokenFireTime;

        public PerfectWave()
            : base(TimeSpan.FromSeconds(10), false, true)
        {
        }

        protected override void Initialise()
        {
            base.Initialise();

            // A perfect wave never earns another one.
            PerfectConditionsMet = false;

            NextWave = new NormalWave();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (State != WaveState.Active)
                return;

            // A token drops from a random active column every half second.
            if (gameTime.TotalGameTime.TotalSeconds - tokenFireTime.TotalSeconds >= 0.5)
            {
                Column column = Column.ActiveColumns[XNMath.Random.Next(Column.ActiveColumns.Count)];
                Column.AddCollectible(ProjectileType.Token, new Vector2(column.Center.X, column.Position.Y), 255);

                tokenFireTime = gameTime.TotalGameTime;
            }
        }
    }
}
