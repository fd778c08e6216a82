/*
 * Checks the game's rules by driving real game objects straight from the test. Each test builds a
 * Harness, which deletes the stored high-score file and starts Main; most then reach a running
 * game through ToGame and stop the wave, so that only the test changes Column's static state.
 * Loaded clears every column and puts a single string into Column.Columns[4]. Handlers added to
 * Column's static events are taken off again, because every later test in the same process sees
 * the same statics.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XNVision;
using Xunit;

namespace PyroManic.Tests
{
    /// <summary>
    /// The game's rules that play rests on: hits, the barrier, wave rotation, the summary's totals
    /// and medals.
    /// </summary>
    public class GameRuleTests
    {
        /// <summary>
        /// Builds a projectile of the given type with Initialise alone, so it can be handed
        /// straight to FirePlayer. One instance may be reused across many calls, as the flame loop
        /// does.
        /// </summary>
        static PlayerProjectile Fired(PlayerProjectileType type)
        {
            PlayerProjectile projectile = new PlayerProjectile();
            projectile.Initialise(type);
            return projectile;
        }

        /// <summary>
        /// A game with its wave stopped and the player's column holding one string, lowered into
        /// range.
        /// </summary>
        static Column Loaded(ProjectileType type, int amount, ProjectileType? special = null)
        {
            Column column = Column.Columns[4];
            // DestroyAll empties every column first, so the string added next is the only one
            // there.
            Column.DestroyAll(true, false);
            column.AddNewProjectileString(type, amount, special);
            // Lowers the new string by 300 so the player's shots reach its lowest projectile. The
            // barrier test lowers it further from this position.
            column.MoveProjectiles(300);
            return column;
        }

        [Fact]
        public void ShotsScoreOnAMatchAndGiveOneSecondChanceOnAMismatch()
        {
            using (Harness h = new Harness())
            {
                Player player = h.ToGame().player;
                // ToGame has already signed player one in and run until the first wave was active.
                // Stopping the wave keeps it from adding or moving strings while the test drives
                // the column.
                Wave.Stop();
                PlayerProjectile shot = Fired(PlayerProjectileType.Shot);

                // A match clears a coloured projectile at once and scores it.
                Column column = Loaded(ProjectileType.Red, 1);
                // In a fresh game the score and streak start from zero, so 100 and 1 are what a
                // single matched projectile adds.
                column.FirePlayer(shot, ProjectileType.Red);
                Assert.True(column.IsEmpty);
                Assert.Equal(100, player.Score);
                Assert.Equal(1, player.Streak);

                // A first mismatch only says "oops!"; the second removes it and sends a beam.
                int wrongMoves = 0;
                // The counter sits on Column's static WrongMove event only until the counts below
                // are read.
                WrongMoveDelegate counter = () => wrongMoves++;
                Column.WrongMove += counter;
                column = Loaded(ProjectileType.Green, 1);
                column.FirePlayer(shot, ProjectileType.Red);
                Assert.False(column.IsEmpty);
                // After one mismatch the projectile is still there with SecondChance false. The
                // second mismatch then removes it.
                Assert.False(column.LowestProjectile.SecondChance);
                column.FirePlayer(shot, ProjectileType.Red);
                Assert.True(column.IsEmpty);
                // One second of UpdateAll lets the beam take effect before anything is read.
                // WrongMove has fired once for the two mismatches, and the barrier has gone from
                // 100 to 98.
                Column.UpdateAll(Harness.Elapsed(1));
                Column.WrongMove -= counter;
                Assert.Equal(1, wrongMoves);
                Assert.Equal(98, player.Barrier.Energy);

                // Where wrong shots are ignored the projectile stays, and no beam is sent.
                column = Loaded(ProjectileType.Green, 1);
                // The column object lives on into later steps and tests, so the flag is reset
                // right after the two wrong shots.
                column.IncorrectAreIndestructible = true;
                column.FirePlayer(shot, ProjectileType.Red);
                column.FirePlayer(shot, ProjectileType.Red);
                column.IncorrectAreIndestructible = false;
                Assert.False(column.IsEmpty);

                // An indestructible column never loses a projectile.
                column = Loaded(ProjectileType.Red, 1);
                // Indestructible blocks even a matching shot, so the red stays.
                column.Indestructible = true;
                column.FirePlayer(shot, ProjectileType.Red);
                column.Indestructible = false;
                Assert.False(column.IsEmpty);
            }
        }

        [Fact]
        public void BlackAndMeteorProjectilesTakeTheFlameOrSeveralShots()
        {
            using (Harness h = new Harness())
            {
                Player player = h.ToGame().player;
                Wave.Stop();

                // A black projectile takes two shots of any colour.
                Column column = Loaded(ProjectileType.Black, 1);
                // The colour passed does not matter against a black: two green shots remove it.
                column.FirePlayer(Fired(PlayerProjectileType.Shot), ProjectileType.Green);
                Assert.False(column.IsEmpty);
                column.FirePlayer(Fired(PlayerProjectileType.Shot), ProjectileType.Green);
                Assert.True(column.IsEmpty);
                // The black counts as one projectile cleared, so the streak is 1.
                Assert.Equal(1, player.Streak);

                // The flame drains half a unit a frame: eight frames for a black, then twenty for
                // the meteor above it.
                column = Loaded(ProjectileType.Black, 1, ProjectileType.Meteor);
                // The same flame is fired with no colour, one call for each frame the comment
                // counts. At half a unit a call, the black takes 8 calls and the meteor 20, so the
                // meteor outlasts 19 calls and the 20th removes it.
                PlayerProjectile flame = Fired(PlayerProjectileType.Flame);
                for (int i = 0; i < 8; i++)
                    column.FirePlayer(flame, null);
                Assert.Equal(ProjectileType.Meteor, column.LowestProjectile.Type);
                for (int i = 0; i < 19; i++)
                    column.FirePlayer(flame, null);
                Assert.False(column.IsEmpty);
                column.FirePlayer(flame, null);
                Assert.True(column.IsEmpty);
                // The game and player persist across steps, so the black and the meteor each add
                // one to the streak of 1 from above.
                Assert.Equal(3, player.Streak);

                // A string as long as the pool holds still keeps room for its special on top.
                column = Loaded(ProjectileType.Black, 10, ProjectileType.Meteor);
                Assert.Equal(ProjectileType.Meteor, column.HighestProjectile.Type);
            }
        }

        [Fact]
        public void AProjectileRestingOnTheBarrierForOverASecondDrainsIt()
        {
            using (Harness h = new Harness())
            {
                Player player = h.ToGame().player;
                Wave.Stop();
                Column column = Loaded(ProjectileType.Blue, 1);
                float top = player.Barrier.Sprite.BoundingRectangle.Top;
                // Moves the lowest projectile to just below the barrier sprite's top edge. For
                // example, with a top at 600 and Y at 300.4, (int)299.6 + 1 = 300 moves it to
                // 600.4.
                column.MoveProjectiles((int)(top - column.LowestProjectile.Position.Y) + 1);

                int touched = 0, hit = 0;
                BarrierTouchedDelegate onTouched = () => touched++;
                BarrierHitDelegate onHit = () => hit++;
                // The handlers are removed in finally, so a failing assertion leaves no handler on
                // Column's static events.
                Column.BarrierTouched += onTouched;
                Column.BarrierHit += onHit;
                try
                {
                    // The first 0.1 s frame reports the touch once and pauses the strings.
                    Column.UpdateAll(Harness.Elapsed(0.1));
                    Assert.Equal(1, touched);
                    Assert.True(column.StringsArePaused);
                    // Eleven frames of 0.1 s so far, yet no hit and the energy still at 100. The
                    // drain waits for more than a second of resting.
                    for (int i = 0; i < 10; i++)
                        Column.UpdateAll(Harness.Elapsed(0.1));
                    Assert.Equal(0, hit);
                    Assert.Equal(100, player.Barrier.Energy);
                    // The twelfth frame passes the limit. It gives one hit, takes 5 energy (100 to
                    // 95) and removes the projectile.
                    Column.UpdateAll(Harness.Elapsed(0.1));
                }
                finally
                {
                    Column.BarrierTouched -= onTouched;
                    Column.BarrierHit -= onHit;
                }
                Assert.Equal(1, hit);
                Assert.Equal(95, player.Barrier.Energy);
                Assert.True(column.IsEmpty);
            }
        }

        [Fact]
        public void WavesRotateAndAPerfectSpecialWaveEarnsAPerfectWave()
        {
            using (Harness h = new Harness())
            {
                h.ToGame();
                // After ToGame the active wave is a NormalWave and a RainbowWave is queued.
                Wave normal = Wave.ActiveWave;
                Assert.IsType<NormalWave>(normal);
                Assert.IsType<RainbowWave>(Wave.NextWave);
                // Each call to NextWaveInRotation advances the rotation, even on the same wave.
                // After SwitchItUp, Juggle and PyroManiac, the fourth call wraps back to Rainbow.
                Assert.IsType<SwitchItUpWave>(normal.NextWaveInRotation());
                Assert.IsType<JuggleWave>(normal.NextWaveInRotation());
                Assert.IsType<PyroManiacWave>(normal.NextWaveInRotation());
                Assert.IsType<RainbowWave>(normal.NextWaveInRotation());

                // A normal wave is never perfect: its queued wave follows it.
                Wave juggle = new JuggleWave();
                // Setting NextWave by hand replaces the rotation's choice for the next wave.
                Wave.NextWave = juggle;
                normal.EndWave(WaveEndState.Success);
                // EndWave only starts the ending. The queued wave takes over during later frames,
                // so the harness runs for up to 10 s.
                Assert.Equal(WaveState.Ending, normal.State);
                h.RunUntil(() => Wave.ActiveWave == juggle && juggle.State == WaveState.Active, 10);

                // A special wave won without touching the barrier is followed by a perfect wave,
                // which is not perfect itself and leads back to a normal wave.
                juggle.EndWave(WaveEndState.Success);
                Assert.Equal(1, Wave.SuccessfulJuggleWaves);
                Assert.IsType<PerfectWave>(Wave.NextWave);
                h.RunUntil(() => Wave.ActiveWave is PerfectWave && Wave.ActiveWave.State == WaveState.Active, 10);
                // The perfect wave's conditions are not met, so it cannot lead to another perfect
                // wave. A NormalWave is queued after it.
                Assert.False(Wave.ActiveWave.PerfectConditionsMet);
                Assert.IsType<NormalWave>(Wave.NextWave);
            }
        }

        [Fact]
        public void LosingTheControllingPadPausesTheGame()
        {
            using (Harness h = new Harness())
            {
                h.ToMainMenu();
                // Loading the game directly for PlayerIndex.Two makes pad two the controlling pad.
                // ToGame is not used because it starts from player one's press.
                LoadingScreen.Load(h.Manager, false, PlayerIndex.Two, new BackgroundScreen(), new GameplayScreen());
                GameplayScreen gameplay = h.RunUntil<GameplayScreen>();

                // Pad one is still connected; pad two, which plays, no longer is.
                XNInput input = Harness.Input(0);
                // Pad one was connected and, with the state Input gives it, still is. Nothing was
                // lost, so no pause appears.
                input.GamePadWasConnected[0] = true;
                gameplay.HandleInput(input);
                Assert.DoesNotContain(h.Manager.GetScreens(), s => s is PauseMenuScreen);
                // Pad two now counts as connected last frame, but its current state is a default
                // one. Because that is the controlling pad, the pause menu opens.
                input.GamePadWasConnected[1] = true;
                gameplay.HandleInput(input);
                Assert.Contains(h.Manager.GetScreens(), s => s is PauseMenuScreen);
            }
        }

        [Fact]
        public void SummaryCountsTheTotalAndAwardsAMedalFrom100000()
        {
            using (Harness h = new Harness())
            {
                Player player = h.ToGame().player;
                // The expected total below still uses 25 after WrongMove, so the summary's streak
                // term is not cut by a wrong move.
                player.AddToScore(5000, false);
                player.Streak = 25;
                player.WrongMove();

                // Counted in full, without a skip.
                GameSummaryScreen summary = new GameSummaryScreen(player);
                h.Manager.AddScreen(summary, PlayerIndex.One);
                // The total is the score, plus 10000 for each successful wave, 10 for each point
                // of streak, and 100 for each whole second survived. For example, 5000 points, no
                // waves won and 12.7 s survived give 5000 + 0 + 250 + 1200 = 6450.
                int expected = player.Score + Wave.SuccessfulWaves * 10000 + 25 * 10 +
                    (int)player.SurvivalTime.TotalSeconds * 100;
                // Six seconds of frames let the counting finish by itself. The total stays below
                // 100000, so no medal is given.
                h.Run(6);
                Assert.Equal(expected, Harness.Field<int>(summary, "totalScore"));
                Assert.False(Harness.Field<bool>(summary, "medalAwarded"));
                h.Manager.RemoveScreen(summary);

                // Skipped, and past 100000.
                player.AddToScore(100000, false);
                summary = new GameSummaryScreen(player);
                h.Manager.AddScreen(summary, PlayerIndex.One);
                Harness.Press(summary, Buttons.A);
                h.Run(2);
                Assert.Equal(expected + 100000, Harness.Field<int>(summary, "totalScore"));
                Assert.True(Harness.Field<bool>(summary, "medalAwarded"));
            }
        }

        [Fact]
        public void MedalLevelsRiseWithEachCumulativeThreshold()
        {
            using (Harness h = new Harness())
            {
                Medal medal = new Medal();
                // With a step of 100000, level 2 comes at 300000 and level 3 at 600000. This fits
                // level L needing 100000 × (1 + 2 + … + L). Scores below 300000, including 0, show
                // medal1, and a very large score shows medal10.
                int[] scores = { 0, 100000, 299999, 300000, 600000, 100000000 };
                int[] levels = { 1, 1, 1, 2, 3, 10 };
                for (int i = 0; i < scores.Length; i++)
                {
                    medal.Initialise(100000, scores[i]);
                    // ContentManager returns the cached instance for an asset it has already
                    // loaded, so Assert.Same can require that very texture object.
                    Assert.Same(h.Game.Content.Load<Texture2D>("Sprites/Medals/medal" + levels[i]),
                        medal.CurrentAnimation.Texture);
                }
            }
        }
    }
}
