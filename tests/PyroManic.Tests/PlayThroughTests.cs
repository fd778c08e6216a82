using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XNVision;
using Xunit;

namespace PyroManic.Tests
{
    /// <summary>
    /// One test for each thing a player does in the game, run through Main as Program starts it.
    /// </summary>
    public class PlayThroughTests
    {
        [Fact]
        public void StartLeadsFromTheCompanyScreenToTheMainMenu()
        {
            using (Harness h = new Harness())
            {
                // At start the back buffer is 1280 by 720, and the company screen is the only
                // screen.
                Assert.Equal(1280, h.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, h.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.IsType<CompanyScreen>(h.Manager.GetScreens().Single());

                // Without a press the company screen gives way after its fade-in and four seconds.
                h.RunUntil<MainMenuScreen>(8);
                Assert.Equal(new[] { typeof(MainMenuBackgroundScreen), typeof(MainMenuScreen) },
                    h.Manager.GetScreens().Select(s => s.GetType()));
            }
        }

        [Fact]
        public void MainMenuMovesBetweenEntriesAndQuitsWhenConfirmed()
        {
            using (Harness h = new Harness())
            {
                MainMenuScreen menu = h.ToMainMenu();
                // Two presses down from Play reach the entry that opens ControlsMenuScreen. It is
                // already on the stack after A, before any frame runs.
                Harness.Press(menu, Buttons.DPadDown);
                Harness.Press(menu, Buttons.DPadDown);
                Harness.Press(menu, Buttons.A);
                Assert.IsType<ControlsMenuScreen>(h.Manager.GetScreens().Last());
                // B leaves the controls screen, and the same menu object becomes active again and
                // keeps taking input.
                Harness.Press(h.RunUntil<ControlsMenuScreen>(), Buttons.B);
                h.RunUntil<MainMenuScreen>();

                bool exiting = false;
                // The Exiting handler is attached before quitting. B on the menu asks to quit and
                // A confirms; the exit is carried out by the next RunOneFrame, so the flag is
                // checked after it.
                h.Game.Exiting += (s, e) => exiting = true;
                Harness.Press(menu, Buttons.B);
                Harness.Press(h.RunUntil<MessageBoxScreen>(), Buttons.A);
                h.Game.RunOneFrame();
                Assert.True(exiting);
            }
        }

        [Fact]
        public void PlayAsksForAProfileThenStartsAGame()
        {
            using (Harness h = new Harness())
            {
                Harness.SignIn(false);
                MainMenuScreen menu = h.ToMainMenu();
                Harness.Press(menu, Buttons.A);

                // A at the "Not signed-in!" box signs in; Play then loads the game.
                Harness.Press(h.RunUntil<MessageBoxScreen>(), Buttons.A);
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
                h.RunUntil<MainMenuScreen>();
                Harness.Press(menu, Buttons.A);

                // The menu background may finish its logo switch in the frame that removes it.
                MainMenuBackgroundScreen background = h.Manager.GetScreens().OfType<MainMenuBackgroundScreen>().Single();
                // These fields place the logo switch and the screen's own transition one step from
                // done. One frame of Run then finishes both together, and the screen must be gone
                // after that frame.
                Harness.SetField(background, "switching", true);
                Harness.SetField(background, "cogTween", 0.99f);
                // transitionPosition is private to XNScreen. GetField on the derived type does not
                // find a base class's private field, so the declaring type is passed.
                Harness.SetField(background, "transitionPosition", 0.99f, typeof(XNScreen));
                h.Run(0.05);
                Assert.DoesNotContain(background, h.Manager.GetScreens());
                h.RunUntil<GameplayScreen>();
                // Once loading is done, the stack holds only the gameplay background and
                // GameplayScreen.
                Assert.Equal(new[] { typeof(BackgroundScreen), typeof(GameplayScreen) },
                    h.Manager.GetScreens().Select(s => s.GetType()));
            }
        }

        [Fact]
        public void PlayWithoutAProfileStartsAGameWhenCancelled()
        {
            using (Harness h = new Harness())
            {
                Harness.SignIn(false);
                Harness.Press(h.ToMainMenu(), Buttons.A);
                // B declines to sign in, and the game starts anyway with no profile on pad one.
                Harness.Press(h.RunUntil<MessageBoxScreen>(), Buttons.B);
                h.RunUntil<GameplayScreen>();
                Assert.Null(Gamer.SignedInGamers[PlayerIndex.One]);
            }
        }

        [Fact]
        public void AGamePlaysANormalWaveIntoTheNextAndLosingOpensTheSummary()
        {
            using (Harness h = new Harness())
            {
                GameplayScreen gameplay = h.ToGame();
                Assert.IsType<NormalWave>(Wave.ActiveWave);

                // The first shot at the lowest projectile of the player's column scores.
                Column column = Column.Columns[4];
                // As Loaded does in GameRuleTests, every column is cleared and one blue projectile
                // is lowered into range. A streak of 1 after X shows the shot cleared it.
                Column.DestroyAll(true, false);
                column.AddNewProjectileString(ProjectileType.Blue, 1);
                column.MoveProjectiles(300);
                gameplay.HandleInput(Harness.Input(Buttons.X));
                Assert.Equal(1, gameplay.player.Streak);
                Assert.True(gameplay.player.Score > 0);

                // A full GiggaBeam bar taken below empty goes back to idle at its normal size.
                GiggaBeamBar bar = gameplay.player.GiggaBeamBar;
                // Setting 100 and then taking 125 pushes the energy below zero. It is held at 0,
                // and the private energy sprite is back at scale one.
                bar.Energy = 100;
                bar.Energy -= 125;
                Assert.Equal(0, bar.Energy);
                Assert.Equal(Vector2.One, Harness.Field<XNAnimatedSprite>(bar, "energy").Scale);

                // The normal wave lasts 30 seconds, then ends over three; the test keeps the
                // columns clear meanwhile, as a player would.
                h.RunUntil(() =>
                {
                    // The condition is checked every 0.1 s and empties every column each time. No
                    // projectile reaches the barrier during the 30 s wave and its 3 s ending, and
                    // 40 s is the limit.
                    Column.DestroyAll(true, false);
                    return Wave.ActiveWave is RainbowWave;
                }, 40);
                Assert.False(gameplay.player.Destroyed);

                // A hit of 100 destroys the player, who was still alive after the wave, and the
                // summary must appear within 6 s.
                gameplay.player.Hit(100);
                Assert.True(gameplay.player.Destroyed);
                h.RunUntil<GameSummaryScreen>(6);
            }
        }

        [Fact]
        public void PauseOffersContinueRestartAndQuitToTheMenu()
        {
            using (Harness h = new Harness())
            {
                GameplayScreen gameplay = h.ToGame();
                // Start opens the pause menu, and the gameplay screen stays on the stack beneath
                // it.
                Harness.Press(gameplay, Buttons.Start);
                PauseMenuScreen pause = h.RunUntil<PauseMenuScreen>();
                Assert.Contains(gameplay, h.Manager.GetScreens());

                // Continue, Restart, Quit: the third entry asks first.
                Harness.Press(pause, Buttons.DPadDown);
                Harness.Press(pause, Buttons.DPadDown);
                Harness.Press(pause, Buttons.A);
                Harness.Press(h.RunUntil<MessageBoxScreen>(), Buttons.A);
                h.RunUntil<MainMenuScreen>();
                Assert.DoesNotContain(h.Manager.GetScreens(), s => s is GameplayScreen);

                // The game unloaded takes its medal handler off MedalBar's static event.
                Assert.Null(typeof(MedalBar).GetField("MedalUp", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            }
        }

        /// <summary>
        /// A skips the summary's counting, the next A continues.
        /// </summary>
        static void SkipAndContinue(Harness h, GameSummaryScreen summary)
        {
            Harness.Press(summary, Buttons.A);
            // 2.5 s of frames run between the two presses, longer than the 2 s GameRuleTests waits
            // after a skip before reading the settled total.
            h.Run(2.5);
            Harness.Press(summary, Buttons.A);
        }

        [Fact]
        public void SummaryRecordsTheHighScoreWhenBoughtAndSignedIn()
        {
            using (Harness h = new Harness())
            {
                GameplayScreen gameplay = h.ToGame();
                // 123457 points are added, then a hit of 100 ends the game, and the summary must
                // appear within 6 s.
                gameplay.player.AddToScore(123457, false);
                gameplay.player.Hit(100);
                GameSummaryScreen summary = h.RunUntil<GameSummaryScreen>(6);

                // Guide's flag is static, so it is set back to trial mode in finally and later
                // tests start in trial mode.
                Guide.SetTrialModeForTest(false);
                try
                {
                    SkipAndContinue(h, summary);
                }
                finally
                {
                    Guide.SetTrialModeForTest(true);
                }

                // The high-score screen shows the page holding the entry recorded and highlights it.
                HighScoresMenuScreen screen = h.RunUntil<HighScoresMenuScreen>();
                // A further 0.1 s runs before the screen's private fields are read.
                h.Run(0.1);
                XNHighscore entry = Harness.Field<XNHighscore>(screen, "scoreToHighlight");
                int page = Harness.Field<int>(screen, "scorePage");
                // A page holds ten scores, so the entry must lie in the slice starting at page ×
                // 10. For example, page 1 covers indices 10 to 19.
                Assert.Contains(entry, Harness.Field<XNHighscore[]>(screen, "scores").Skip(page * 10).Take(10));
                Assert.Equal(Gamer.SignedInGamers[PlayerIndex.One].Gamertag, entry.Gamer);
                Assert.Equal(Harness.Field<int>(summary, "totalScore"), entry.Score);
                Assert.True(entry.Score >= 123457);
            }
        }

        [Fact]
        public void SummaryInTrialModeGoesBackToTheMenu()
        {
            using (Harness h = new Harness())
            {
                GameplayScreen gameplay = h.ToGame();
                gameplay.player.Hit(100);
                // Trial mode stays on here, so continuing from the summary returns to the main
                // menu and no high-score screen opens.
                SkipAndContinue(h, h.RunUntil<GameSummaryScreen>(6));
                h.RunUntil<MainMenuScreen>();
                Assert.DoesNotContain(h.Manager.GetScreens(), s => s is HighScoresMenuScreen);
            }
        }

        [Fact]
        public void HighScoresOpenFromTheMenuAndGoBack()
        {
            using (Harness h = new Harness())
            {
                MainMenuScreen menu = h.ToMainMenu();
                // One press down from Play reaches High Scores. X and DPadDown are pressed on that
                // screen before B, and B must remove it within 2 s, leaving the main menu on top.
                Harness.Press(menu, Buttons.DPadDown);
                Harness.Press(menu, Buttons.A);
                HighScoresMenuScreen scores = h.RunUntil<HighScoresMenuScreen>();
                Harness.Press(scores, Buttons.X);
                Harness.Press(scores, Buttons.DPadDown);
                h.Run(0.1);
                Harness.Press(scores, Buttons.B);
                h.RunUntil(() => !h.Manager.GetScreens().Contains(scores), 2);
                Assert.IsType<MainMenuScreen>(h.Manager.GetScreens().Last());
            }
        }

        [Fact]
        public void HowToPlayGoesFromControlsToObjectiveAndBack()
        {
            using (Harness h = new Harness())
            {
                MainMenuScreen menu = h.ToMainMenu();
                Harness.Press(menu, Buttons.DPadDown);
                Harness.Press(menu, Buttons.DPadDown);
                Harness.Press(menu, Buttons.A);

                // Moves from Controls to Objective, back with B, and forward again, so both
                // directions work more than once.
                Harness.Press(h.RunUntil<ControlsMenuScreen>(), Buttons.A);
                Harness.Press(h.RunUntil<ObjectiveMenuScreen>(), Buttons.B);
                Harness.Press(h.RunUntil<ControlsMenuScreen>(), Buttons.A);
                ObjectiveMenuScreen objective = h.RunUntil<ObjectiveMenuScreen>();
                // A on the objective page returns to the main menu. Leaving the page must dispose
                // the texture held in its private field.
                Harness.Press(objective, Buttons.A);
                h.RunUntil(() => h.Manager.GetScreens().Last() is MainMenuScreen, 2);
                Assert.True(Harness.Field<Texture2D>(objective, "texture").IsDisposed);
            }
        }

        [Fact]
        public void CreditsOpenAndGoBack()
        {
            using (Harness h = new Harness())
            {
                MainMenuScreen menu = h.ToMainMenu();
                // One press up from Play reaches Credits, and B must bring the main menu back to
                // the top within 2 s.
                Harness.Press(menu, Buttons.DPadUp);
                Harness.Press(menu, Buttons.A);
                Harness.Press(h.RunUntil<CreditsMenuScreen>(), Buttons.B);
                h.RunUntil(() => h.Manager.GetScreens().Last() is MainMenuScreen, 2);
            }
        }

        [Fact]
        public void BuyInTrialModeOpensTheNagScreenWhichStaysUnpaid()
        {
            using (Harness h = new Harness())
            {
                // Signed in, Y on the main menu opens the nag screen, which is then the only
                // screen on the stack.
                Harness.SignIn(true);
                Harness.Press(h.ToMainMenu(), Buttons.Y);
                NagScreen nag = h.RunUntil<NagScreen>();
                Assert.Single(h.Manager.GetScreens());

                // Input waits two seconds; A with a profile allowed to purchase then asks the
                // marketplace, and opens no message box.
                h.Run(2);
                Harness.Press(nag, Buttons.A);
                h.Run(0.5);
                Assert.DoesNotContain(h.Manager.GetScreens(), s => s is MessageBoxScreen);
                Harness.Press(nag, Buttons.B);
                h.RunUntil<MainMenuScreen>();
            }
        }

        [Fact]
        public void NagScreenOffersSignInWithoutAProfile()
        {
            using (Harness h = new Harness())
            {
                Harness.SignIn(false);
                Harness.Press(h.ToMainMenu(), Buttons.Y);
                NagScreen nag = h.RunUntil<NagScreen>();
                h.Run(2);
                Harness.Press(nag, Buttons.A);
                Harness.Press(h.RunUntil<MessageBoxScreen>(), Buttons.A);
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
            }
        }

        [Fact]
        public void CircleTouchesARectangleItOverlaps()
        {
            Rectangle rectangle = new Rectangle(0, 0, 10, 10);
            // A centre inside the rectangle touches it. A centre 2 past the right edge with radius
            // 3 also touches, but one 10 past it with radius 3 does not.
            Assert.True(new Circle(new Vector2(5, 5), 1).Intersects(rectangle));
            Assert.True(new Circle(new Vector2(12, 5), 3).Intersects(rectangle));
            Assert.False(new Circle(new Vector2(20, 5), 3).Intersects(rectangle));

            // Beyond a corner the distance to the corner counts, not the rectangle grown by the radius.
            Assert.False(new Circle(new Vector2(12, 12), 2).Intersects(rectangle));
            // (11.5, 11.5) is √4.5 ≈ 2.12 from the corner, still beyond 2. The rectangle grown by
            // 2 would contain it.
            Assert.False(new Circle(new Vector2(11.5f, 11.5f), 2).Intersects(rectangle));
            // Radius 3 is more than 2.83, so it reaches the corner.
            Assert.True(new Circle(new Vector2(12, 12), 3).Intersects(rectangle));
        }
    }
}
