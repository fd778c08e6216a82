using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using XNVision;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace PyroManic {
    /// <summary>
    /// Summary popup that counts score, waves, streak and time into a total over states 0 to 6,
    /// awards a medal at 100000 or more, and then submits the total.
    /// </summary>
    class GameSummaryScreen : MenuScreen {

        ContentManager content;     // Content manager to load assets

        Player player;              // Player to indicate final score
        XNText continueText;        // Press a to Continue

        XNText scoreText;           // Score text
        XNText wavesText;           // Waves text
        XNText longestStreakText;   // Longest streak text
        XNText timeText;            // Time text
        XNText totalText;           // Total score text

        XNText score;               // Score value
        XNText waves;               // Waves value
        XNText longestStreak;       // Longest streak value
        XNText time;                // Time value
        XNText total;               // Score value

        /// <summary>
        /// 0 delay, 1 score, 2 waves, 3 streak, 4 time, 5 medal fade-in, 6 waiting for Continue
        /// with particles.
        /// </summary>
        int state;                  // State of screen (Animating text, medal etc.)

        int scoreValue = 0;         // Counter for score incrementing
        int wavesValue = 0;         // Counter for waves incrementing
        int streakValue = 0;        // Counter for streak incrementing
        int timeValue = 0;          // Counter for time incrementing
        int totalScore = 0;         // Total score

        XNText wavesCompleted;      // Text for waves completed summary
        XNText juggle;              // Text to show juggle waves completed
        XNText pyroManiac;          // Text to show Pyro Maniac waves completed
        XNText rainbow;             // Text to show rainbow waves completed
        XNText switchItUp;          // Text to show Switch it Up waves completed

        XNSprite jugglePlaque;      // Plaque for Juggle wave completions
        XNSprite pyroPlaque;        // Plaque for Pyro Maniac wave completions
        XNSprite rainbowPlaque;      // Plaque for Rainbow wave completions
        XNSprite switchPlaque;      // Plaque for Switch it Up wave completions

        Medal medal;                // Medal object
        XNText medalText;           // Medal awarded text
        XNText noMedalText;         // No medal awarded text

        XNSprite medalBox;          // Rounded rectangle to place medal in center of.

        XNParticleSystem particles; // Particles to put around medal 

        TimeSpan delayDuration;     // Delay this screen appears from starting game

        bool medalAwarded;          // Medal was/will be awarded
        bool skip;                  // Skip animating score

        float multiplier = 1f;      // Multiplier for score animations

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="player">Player to indicate final score</param>
        public GameSummaryScreen(Player player)
            : base("Summary") {
            IsPopup = true;

            this.player = player;
        }

        /// <summary>
        /// Create summary texts and starting values
        /// </summary>
        public override void Initialise() {

            base.Initialise();

            TitlePosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2,
                                            ScreenManager.SafeArea.Top + 70);

            continueText = new XNText("[A] Skip", new Vector2(500, 650));

            //
            // Create all texts and set constant values.
            //

            scoreText = new XNText("Score", new Vector2(400, 400), new Vector2(0.8f),
                Color.Orange, XNTextAlignment.Right);
            score = new XNText(player.Score.ToString(), new Vector2(425, 400),
                new Vector2(0.8f), Color.White, XNTextAlignment.Left);
            scoreValue = player.Score;

            wavesText = new XNText("Waves", new Vector2(400, 425), new Vector2(0.8f),
                Color.Orange, XNTextAlignment.Right);
            // Each successful wave is worth 10000, e.g. 3 waves shows and adds 30000.
            waves = new XNText((Wave.SuccessfulWaves * 10000).ToString(),
                new Vector2(425, 425), new Vector2(0.8f), Color.White, XNTextAlignment.Left);
            wavesValue = Wave.SuccessfulWaves * 10000;

            longestStreakText = new XNText("Max Streak", new Vector2(400, 450),
                new Vector2(0.8f), Color.Orange, XNTextAlignment.Right);
            longestStreak = new XNText(player.LongestStreak.ToString(), new Vector2(425, 450),
                new Vector2(0.8f), Color.White, XNTextAlignment.Left);
            streakValue = player.LongestStreak;

            timeText = new XNText("Time", new Vector2(400, 475), new Vector2(0.8f),
                Color.Orange, XNTextAlignment.Right);
            time = new XNText(player.SurvivalTime.Minutes.ToString() + "m "
                + player.SurvivalTime.Seconds.ToString() + "s", new Vector2(425, 475),
                new Vector2(0.8f), Color.White, XNTextAlignment.Left);
            // Counted down as whole seconds; each second is worth 100 points in the total.
            timeValue = (int)player.SurvivalTime.TotalSeconds;

            totalText = new XNText("TOTAL", new Vector2(400, 560),
                Color.OrangeRed, XNTextAlignment.Right);
            total = new XNText("000000", new Vector2(425, 560),
                Color.White, XNTextAlignment.Left);

            medal = new Medal();

            delayDuration = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Load graphics content
        /// </summary>
        public override void LoadContent() {

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            jugglePlaque = new XNSprite(content.Load<Texture2D>("Sprites/WavePlaques/JuggleMedal"));
            pyroPlaque = new XNSprite(content.Load<Texture2D>("Sprites/WavePlaques/PyroMedal"));
            rainbowPlaque = new XNSprite(content.Load<Texture2D>("Sprites/WavePlaques/RainbowMedal"));
            switchPlaque = new XNSprite(content.Load<Texture2D>("Sprites/WavePlaques/SwitchMedal"));

            jugglePlaque.Position = new Vector2((ScreenManager.GraphicsDevice.Viewport.Width / 2)
                - (jugglePlaque.Width * 2.4f), 180);

            pyroPlaque.Position = new Vector2((ScreenManager.GraphicsDevice.Viewport.Width / 2)
                - (jugglePlaque.Width * 1.2f), 180);

            rainbowPlaque.Position = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2,
                180);

            switchPlaque.Position = new Vector2((ScreenManager.GraphicsDevice.Viewport.Width / 2)
                + (jugglePlaque.Width * 1.2f), 180);

            wavesCompleted = new XNText("Waves Completed",
                new Vector2(jugglePlaque.Position.X - (jugglePlaque.Width/2),
                    jugglePlaque.Position.Y - (jugglePlaque.Height)), new Vector2(0.5f),
                    Color.Orange, XNTextAlignment.Left);
            juggle = new XNText(Wave.SuccessfulJuggleWaves.ToString(),
                new Vector2(jugglePlaque.Position.X, jugglePlaque.Position.Y
                    + (jugglePlaque.Height)), new Vector2(0.8f), Color.White);
            pyroManiac = new XNText(Wave.SuccessfulPyroWaves.ToString(),
                new Vector2(pyroPlaque.Position.X, pyroPlaque.Position.Y
                    + (pyroPlaque.Height)), new Vector2(0.8f), Color.White);
            rainbow = new XNText(Wave.SuccessfulRainbowWaves.ToString(),
                new Vector2(rainbowPlaque.Position.X, rainbowPlaque.Position.Y
                    + (rainbowPlaque.Height)), new Vector2(0.8f), Color.White);
            switchItUp = new XNText(Wave.SuccessfulSwitchWaves.ToString(),
                new Vector2(switchPlaque.Position.X, switchPlaque.Position.Y
                    + (switchPlaque.Height)), new Vector2(0.8f), Color.White);

            // Create rounded rectangle for medal display
            medalBox = new XNSprite(content.Load<Texture2D>
                ("Backgrounds/RoundedRectangle"));
            medalBox.Position = new Vector2(930, 450);
            medalBox.Colour = new Color(255, 255, 255, 200);

            // Create medal and no medal texts
            medalText = new XNText("Medal Awarded", 
                new Vector2(medalBox.Position.X - (medalBox.Width / 2),
                    medalBox.Position.Y - (medalBox.Height / 2) - 10),
                new Vector2(0.5f), Color.Orange, XNTextAlignment.Left);
            noMedalText = new XNText("No Medal Awarded", medalBox.Position,
                new Vector2(0.8f), Color.White, XNTextAlignment.Centered);

            // Create the particle system.
            particles = new ParticleMedal(content.Load<Texture2D>
                ("Particles/sparks"), 1);
        }

        /// <summary>
        /// Skip to next section of summary
        /// </summary>
        /// <param name="input">Current input state.</param>
        public override void HandleInput(XNInput input) {

            // Skip all counting texts (score, waves etc.)
            PlayerIndex playerIndex;
            if(input.IsMenuSelect(ControllingPlayer, out playerIndex)) {

                // Before state 6 a press only sets skip, which makes every remaining counting
                // state add its remainder in one frame. Skip is never cleared, so one press
                // finishes all the counting.
                if (state < 6) {
                    skip = true;
                    return;
                }
                Continue();
            }
        }

        /// <summary>
        /// When game completes - finished screen
        /// </summary>
        void Continue() {

            // Scores are recorded only outside trial mode, and only when the scoring player's pad
            // has a signed-in gamer; otherwise it goes straight back to the menu.
            if (!Guide.IsTrialMode) {

                bool localPlayer = false;
                foreach (SignedInGamer gamer in Gamer.SignedInGamers) {
                    if (gamer.PlayerIndex == player.PlayerIndex) {
                        localPlayer = true;
                        break;
                    }
                }
                // Not Xbox Live Gamer - don't submit high score
                if (localPlayer) {
                    // The total passed here is the counted total, not the raw game score. The
                    // handle is kept so the new entry can be highlighted.
                    XNHighscore highScore = XNHighscoreManager.Global.SetNewScore(
                        (PlayerIndex)ControllingPlayer, totalScore,
                        (int)player.SurvivalTime.TotalSeconds);

                    // Exit gameplay and return to menu
                    foreach (XNScreen s in ScreenManager.GetScreens()) {
                        s.ExitScreen();
                    }

                    ScreenManager.AddScreen(new MainMenuBackgroundScreen(), null);
                    ScreenManager.AddScreen(new MainMenuScreen(), null);

                    HighScoresMenuScreen highScoresScreen = new HighScoresMenuScreen();

                    ScreenManager.AddScreen(highScoresScreen, ControllingPlayer);
                    highScoresScreen.HighlightScore(highScore);
                }
                else {
                    LoadingScreen.Load(ScreenManager, false, null,
                        new MainMenuBackgroundScreen(), new MainMenuScreen());
                }
            }
            // Exit gameplay and return to menu
            else {
                LoadingScreen.Load(ScreenManager, false, null,
                    new MainMenuBackgroundScreen(), new MainMenuScreen());
            }  
        }

        /// <summary>
        /// Update the summary screen content
        /// </summary>
        /// <param name="gameTime">Game time elapsed duration</param>
        /// <param name="screenHasFocus">Screen has focus</param>
        /// <param name="coveredByOtherScreen">Screen is covered by another screen</param>
        public override void Update(GameTime gameTime, bool screenHasFocus,
            bool coveredByOtherScreen) {

            base.Update(gameTime, screenHasFocus, coveredByOtherScreen);

            switch(state) {

                // Menu text fades in before animating scores
                case 0:
                    delayDuration -= gameTime.ElapsedGameTime;
                    if(delayDuration.TotalSeconds <= 0)
                        state++;
                    break;

                // Animate score text
                case 1:

                    if (!skip) {
                        multiplier += 0.1f;
                        // The step grows by 10 each frame (110, 120, ...). On the last step the
                        // counter goes negative and only the part that remained is added, so the
                        // total gains exactly player.Score.
                        scoreValue -= (int)(100 * multiplier);
                        totalScore += scoreValue < 0 ? (int)(100 * multiplier) + scoreValue
                            : (int)(100 * multiplier);
                    }

                    // Round has been skipped to summary - add score to total
                    else {
                        totalScore += scoreValue;
                        scoreValue = 0;
                    }

                    // The final text is restored from the source value, because the counter ends
                    // at or below zero.
                    if (scoreValue <= 0) {
                        score.Text = player.Score.ToString();
                        score.Colour = new Color(100, 100, 100);
                        multiplier = 1f;
                        state++;
                    }
                    else
                        score.Text = scoreValue.ToString();                    
                    break;

                // Animate waves text
                case 2:

                    if (!skip) {
                        multiplier += 0.1f;
                        // Same countdown as the score: the total gains exactly SuccessfulWaves *
                        // 10000.
                        wavesValue -= (int)(100 * multiplier);
                        totalScore += wavesValue < 0 ? (int)(100 * multiplier) + wavesValue
                            : (int)(100 * multiplier);
                    }

                    // Round has been skipped to summary - add score to total
                    else {
                        totalScore += wavesValue;
                        wavesValue = 0;
                    }
                    if (wavesValue <= 0) {
                        waves.Text = (Wave.SuccessfulWaves * 10000).ToString();
                        waves.Colour = new Color(100, 100, 100);
                        multiplier = 1f;
                        state++;
                    }
                    else
                        waves.Text = wavesValue.ToString();
                    break;

                // Animate streak text
                case 3:

                    if (!skip) {
                        multiplier += 0.1f;
                        // Steps of 11, 12, ... streak units, each worth 10 points, so the total
                        // gains LongestStreak * 10; e.g. a streak of 25 adds 250.
                        streakValue -= (int)(10 * multiplier);
                        totalScore += streakValue < 0 ? ((int)(10 * multiplier) + streakValue) * 10
                            : (int)(10 * multiplier) * 10;
                    }

                    // Round has been skipped to summary - add score to total
                    else {
                        totalScore += streakValue * 10;
                        streakValue = 0;
                    }
                    if (streakValue <= 0) {
                        longestStreak.Text = player.LongestStreak.ToString();
                        longestStreak.Colour = new Color(100, 100, 100);
                        multiplier = 1f;
                        state++;
                    }
                    else
                        longestStreak.Text = streakValue.ToString();                
                    break;

                // Animate time text
                case 4:

                    if (!skip) {
                        multiplier += 0.1f;
                        // Steps of 66, 72, ... seconds, each worth 100, so the total gains whole
                        // survival seconds * 100; e.g. 90 seconds adds 9000.
                        timeValue -= (int)(60 * multiplier);
                        totalScore += timeValue < 0 ? ((int)(60 * multiplier) + timeValue) * 100
                            : (int)(60 * multiplier) * 100;
                    }

                    // Round has been skipped to summary - add score to total
                    else {
                        totalScore += timeValue * 100;
                        timeValue = 0;
                    }
                    if (timeValue <= 0) {
                        time.Text = player.SurvivalTime.Minutes.ToString() + "m "
                                + player.SurvivalTime.Seconds.ToString() + "s";
                        time.Colour = new Color(100, 100, 100);

                        // Work out whether medal earned
                        medalAwarded = totalScore >= 100000;

                        // If medal is earned create medal to animate.
                        // Set alpha values to zero for fade in on entry
                        if (medalAwarded) {
                            medal.Initialise(100000, totalScore);
                            medal.Position = medalBox.Position;
                            // Alpha starts at zero so state 5 can fade the medal in.
                            medal.Colour = new Color(medal.Colour, 0);
                        }

                        state++;
                    }
                    else {
                        TimeSpan t = TimeSpan.FromSeconds(timeValue);
                        time.Text = t.Minutes.ToString() + "m "
                            + t.Seconds.ToString() + "s";
                    }
                    break;

                // Wait for input - so player can see medal if it has been won
                // If not fade out and wait for input for end game
                case 5:

                    // If medal is awarded entering final state, fade in medal.
                    if (medalAwarded) {
                        Vector4 alpha = medal.Colour.ToVector4();
                        // Alpha rises by 2 per second and is capped at exactly 1, so the equality
                        // test below is reached after about half a second.
                        alpha.W = alpha.W < 1 ?
                            alpha.W + (2 * (float)gameTime.ElapsedGameTime.TotalSeconds) : 1;
                        medal.Colour = new Color(alpha);

                        // Scale shrinks at 5 per second and is clamped to between 1 and 2.
                        medal.Scale = new Vector2(MathHelper.Clamp(
                            medal.Scale.X - (5 * (float)gameTime.ElapsedGameTime.TotalSeconds),
                            1, 2));

                        // When faded in completely change the continue text
                        if (alpha.W == 1) {
                            continueText.Text = "[A] Continue";
                            state++;
                        }
                    }

                    // Where no medal to fade in - change the continue text going to last state
                    else {
                        continueText.Text = "[A] Continue";
                        state++;
                    }
                    break;

                // Update the sparkling particles on the medal
                case 6:
                    if (medalAwarded) {
                        particles.AddParticles(medal.Position, new Color(0.7f, 0.7f, 1f, 0.3f));
                        particles.Update(gameTime);
                    }
                    break;
            }

            // Refreshed every frame so the total follows whichever state is counting.
            total.Text = totalScore.ToString();
        }

        /// <summary>
        /// Draw game summary screen
        /// </summary>
        /// <param name="gameTime">Game time elapsed duration</param>
        public override void Draw(GameTime gameTime) {
            // Darkens the gameplay beneath, capped at 200 so it stays partly visible behind the
            // popup.
            ScreenManager.FadeBackBufferToBlack((byte)MathHelper.Min(TransitionAlpha, 200));

            base.Draw(gameTime);

            SpriteBatch batch = ScreenManager.SpriteBatch;

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            jugglePlaque.Draw(batch);
            pyroPlaque.Draw(batch);
            rainbowPlaque.Draw(batch);
            switchPlaque.Draw(batch);

            medalBox.Draw(batch);

            // Particles are drawn before the medal so the sparks sit behind it.
            if (medalAwarded) {
                particles.Draw(gameTime, batch);
                medal.Draw(gameTime, batch);
            }
            else
                noMedalText.Draw(batch);

            juggle.Draw(batch);
            pyroManiac.Draw(batch);
            rainbow.Draw(batch);
            switchItUp.Draw(batch);

            continueText.Draw(batch);

            wavesCompleted.Draw(batch);
            medalText.Draw(batch);

            scoreText.Draw(batch);
            score.Draw(batch);

            wavesText.Draw(batch);
            waves.Draw(batch);

            longestStreakText.Draw(batch);
            longestStreak.Draw(batch);

            timeText.Draw(batch);
            time.Draw(batch);

            totalText.Draw(batch);
            total.Draw(batch);

            batch.End();
        }
    }
}
