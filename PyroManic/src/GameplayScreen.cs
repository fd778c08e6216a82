/*
 * Runs one game session as a screen. LoadContent builds the track, barrier, bars, player, nine
 * columns and the first wave, hooks a medal-up handler and starts the music. Update then steps
 * through a Starting, Countdown, Playing, GameOver state machine before advancing the shared
 * objects each frame. Draw renders the score, streak and play field under a background shake and
 * copies the back buffer into a texture for the shockwave effect. It then draws the wave, bars and
 * flash under a separate foreground shake. Shake and flash state is static, so other code can
 * trigger it through Shake and Flash without holding the screen.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XNVision;

namespace PyroManic
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    class GameplayScreen : XNScreen
    {
        #region Fields

        /// <summary>
        /// The states are declared in play order, and Update depends on that order when it compares
        /// state with Playing.
        /// </summary>
        enum GameState
        {
            Starting,
            Countdown,
            Playing,
            GameOver
        }

        ContentManager content;
        public Player player;
        Track track;
        Barrier barrier;
        GiggaBeamBar giggaBeamBar;
        MedalBar medalBar;
        Song music;
        GameTime gameTime;
        /// <summary>
        /// Time left between the player's destruction and the summary screen; set to four seconds
        /// on entering GameOver.
        /// </summary>
        TimeSpan waitDuration;
        GameState state;

        /// <summary>
        /// Copied from the screen manager in LoadContent and passed to each object that lays itself
        /// out on screen.
        /// </summary>
        Rectangle hudSafeArea;

        ShockwaveEffect shockwaveEffect;
        /// <summary>
        /// Sized to the viewport in Initialise; Draw copies the back buffer through the array into
        /// this texture each frame, so the array length must equal width times height, e.g. 1280 by
        /// 720 gives 921,600 colours.
        /// </summary>
        Texture2D resolveTexture;
        Color[] resolveData;

        XNText score;
        XNText streak;
        XNText multiplier;
        /// <summary>
        /// Streak seen on the previous Draw, used to highlight the streak text in the frame where
        /// it changes.
        /// </summary>
        int playerStreak;
        XNSprite medalUp;
        XNAnimatedSprite scorePadlock;
        XNAnimatedSprite streakPadlock;
        Texture2D blank;
        bool medalUpActive;

        /// <summary>
        /// Static so the static Shake and Flash methods can set them; background and foreground
        /// each have their own flag, amount and time left.
        /// </summary>
        static bool shakeBG;
        static bool shakeFG;
        static float shakeBGAmount;
        static float shakeFGAmount;
        static TimeSpan shakeBGDuration;
        static TimeSpan shakeFGDuration;
        static bool flash;
        static Color flashColour;
        Random random = new Random((int)DateTime.Now.Ticks);

        #endregion

        #region Properties

        /// <summary>
        /// Fixed layout size used to place the HUD text and the flash rectangle, not read from the
        /// viewport.
        /// </summary>
        public int Width { get { return 1280; } }
        public int Height { get { return 720; } }
        #endregion

        #region Initialization

        public GameplayScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Draw uses resolveTexture and resolveData, so this has to have run before the first Draw.
        /// </summary>
        public override void Initialise()
        {
            // What's the X and Y resolution of our render target?
            int resolveWidth = this.ScreenManager.GraphicsDevice.Viewport.Width;
            int resolveHeight = this.ScreenManager.GraphicsDevice.Viewport.Height;

            // Create the texture to which we will resolve the back buffer
            resolveTexture = new Texture2D(
                this.ScreenManager.GraphicsDevice,
                resolveWidth,
                resolveHeight,
                false, // don't create a mipmap
                SurfaceFormat.Color);
            resolveData = new Color[resolveWidth * resolveHeight];
            
        }

        public override void LoadContent()
        {
            // Created once and kept, so a repeated LoadContent reuses the same manager.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            hudSafeArea = ScreenManager.SafeArea;

            // Load assets.
            music = content.Load<Song>("Music/main");
            track = new Track(content, hudSafeArea);
            giggaBeamBar = new GiggaBeamBar(content, hudSafeArea);
            barrier = new Barrier(content, hudSafeArea);
            medalBar = new MedalBar(100000, content, hudSafeArea);
            // The handler is added to a static event on MedalBar, and UnloadContent takes it off
            // again.
            MedalBar.MedalUp += new MedalUpDelegate(OnMedalUp);
            // ControllingPlayer.Value throws if the nullable is empty, so this screen must be
            // added with a controlling player.
            player = new Player(ControllingPlayer.Value, content, barrier, giggaBeamBar, medalBar);
            // The score text is placed at the barrier's position, so the barrier has to be built
            // before this line.
            score           = new XNText(ScreenManager.Font2, "", barrier.Sprite.Position, 0f, new Vector2(1.5f, 1.5f), new Color(Color.OrangeRed, 100), XNTextAlignment.Centered);
            streak          = new XNText(ScreenManager.Font2, "", new Vector2(Width / 2, Height / 2 - 100), 0f, new Vector2(4f), new Color(1f, 1f, 1f, 0.2f), XNTextAlignment.Centered);
            multiplier      = new XNText(ScreenManager.Font2, "x", new Vector2(Width / 2, Height / 3 - 50), 0f, new Vector2(2f), new Color(Color.OrangeRed, 0.3f), XNTextAlignment.Centered);
            scorePadlock    = new XNAnimatedSprite();
            scorePadlock.AddAnimation(new XNAnimation(content.Load<Texture2D>("Sprites/Padlock"), new Vector2(128, 128), "Idle", 0.1f, XNAnimationDirection.RIGHT, true));
            scorePadlock.SetAnimation(0);
            scorePadlock.Play();
            scorePadlock.Scale = new Vector2(0.5f);
            scorePadlock.Colour = new Color(1f,1f,1f,0.3f);
            streakPadlock    = new XNAnimatedSprite();
            streakPadlock.AddAnimation(new XNAnimation(content.Load<Texture2D>("Sprites/Padlock"), new Vector2(128, 128), "Idle", 0.1f, XNAnimationDirection.RIGHT, true));
            streakPadlock.SetAnimation(0);
            streakPadlock.Play();
            streakPadlock.Colour = new Color(1f,1f,1f,0.3f);
            medalUp = new XNSprite(content.Load<Texture2D>("Sprites/MedalUp"));
            shockwaveEffect = new ShockwaveEffect(ScreenManager.GraphicsDevice, content);

            // Initiliase the projectiles.
            Projectile.Initialise(content);
            PlayerProjectile.Initialise(content);

            // Spawn some columns.
            Column.Initialise(player, content, hudSafeArea, shockwaveEffect);
            // Nine columns 103 pixels apart: startX lies four spacings left of the centre, and
            // subtracting 48, half the 96-pixel width, turns each centre into a left edge. On a
            // 1280-wide viewport startX is 640 - 412 = 228, giving left edges from 180 to 1004
            // with the fifth column centred.
            float trackCenter = ScreenManager.Game.GraphicsDevice.Viewport.Width / 2;
            float columnSpacing = 103;
            float startX = trackCenter - columnSpacing * 4;
            for (int i = 0; i < 9; i++)
            {
                new Column(new Vector2(96, hudSafeArea.Bottom - track.Height), new Vector2(startX + (i * columnSpacing) - 48, 0));
            }

            Wave.Initialise(player, track, giggaBeamBar, medalBar, base.ScreenManager, content, hudSafeArea);

            Wave.ActiveWave = new NormalWave();
            player.AssignToColumn(Column.Columns[4]); // Start in the middle.

            // Clears any shake left in the static fields from an earlier session and stops rumble.
            StopShake();

            blank = content.Load<Texture2D>("Backgrounds/blank");

            GC.Collect();

            // Start the music.
            MediaPlayer.Volume = 0.7f;
            MediaPlayer.Play(music);
        }

        public override void UnloadContent()
        {
            MediaPlayer.Stop();
            // A new delegate for the same instance and method compares equal to the one added, so
            // this detaches the handler; otherwise the static event would keep calling this screen
            // after unload.
            MedalBar.MedalUp -= new MedalUpDelegate(OnMedalUp);
            resolveTexture.Dispose();
            content.Unload();
        }

        /// <summary>
        /// Restarts the medal-up sprite at the screen centre; the Playing case of Update then makes
        /// it rise and fade.
        /// </summary>
        void OnMedalUp()
        {
            medalUp.Position = new Vector2(Width / 2, Height / 2);
            medalUpActive = true;
        }


        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool screenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, screenHasFocus, coveredByOtherScreen);
            this.gameTime = gameTime;
            // Milliseconds, which the medal-up movement and fade rates below are scaled by.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (IsActive)
            {
                switch (state)
                {
                    // Track and player emerge first, the barrier only once both are done, and the
                    // countdown screen is added only once the barrier has emerged too.
                    case GameState.Starting:
                        track.Emerge();
                        player.Emerge();

                        if (track.Emerged && player.Emerged)
                        {
                            barrier.Emerge();

                            if (barrier.Emerged)
                            {
                                track.SetActive(5);
                                ScreenManager.AddScreen(new GameStartScreen(), ControllingPlayer);
                                state = GameState.Countdown;
                            }
                        }
                        break;
                    case GameState.Countdown:
                        // Play begins once the screen manager holds exactly two screens again,
                        // after the added start screen has gone.
                        if (ScreenManager.GetScreens().Length == 2)
                        {
                            track.GuidesAreActive = true;
                            state = GameState.Playing;
                        }
                        break;
                    case GameState.Playing:
                        if (medalUpActive)
                        {
                            // Rises 0.4 pixels and loses 0.3 alpha per millisecond, so from full
                            // alpha 255 it fades out in 850 ms after rising about 340 pixels; the
                            // clamp lets alpha reach exactly 0.
                            medalUp.Position = new Vector2(Width / 2, medalUp.Position.Y - 0.4f * elapsed);
                            medalUp.Colour = new Color(medalUp.Colour, (byte)MathHelper.Clamp(medalUp.Colour.A - 0.3f * elapsed, 0, 255));

                            if (medalUp.Colour.A == 0)
                            {
                                // Alpha is reset to opaque so the next medal-up starts fully
                                // visible.
                                medalUp.Colour = Color.White;
                                medalUpActive = false;
                            }
                        }

                        // On destruction the wave, columns and firing are stopped, and a
                        // four-second wait starts before the summary.
                        if (player.Destroyed)
                        {
                            Wave.Stop();
                            Column.DestroyAll(true, false);
                            Column.StopAllActive(true);
                            player.StopFiring();
                            waitDuration = TimeSpan.FromSeconds(4);
                            state = GameState.GameOver;
                        }
                        break;
                    case GameState.GameOver:
                        // The wait counts down in game time, so it does not run while this screen
                        // is inactive.
                        waitDuration -= gameTime.ElapsedGameTime;

                        if (waitDuration.TotalSeconds <= 0)
                            ScreenManager.AddScreen(new GameSummaryScreen(player), ControllingPlayer);
                        break;
                }

                medalBar.Update(gameTime);
                player.Update(gameTime);

                // Uses enum order, so the active wave keeps updating in GameOver as well as
                // Playing.
                if (state >= GameState.Playing)
                    Wave.ActiveWave.Update(gameTime);

                barrier.Update(gameTime);
                track.Update(gameTime);
                shockwaveEffect.Update(gameTime);
                UpdateShake(gameTime);
                UpdateFlash(gameTime);
            }
        }

        public override void HandleInput(XNInput input)
        {
            GamePadState gamePad = input.CurrentGamePadStates[(int)ControllingPlayer.Value];
            // A pad that was connected and is no longer pauses the game.
            bool gamePadDisconnected = !gamePad.IsConnected && input.GamePadWasConnected[(int)ControllingPlayer.Value];
            if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
            }
            else
            {
                // The player gets input only during Countdown and Playing, so input is ignored
                // while emerging and after game over.
                if (state == GameState.Countdown || state == GameState.Playing)
                    player.HandleInput(input);
            }
        }

        /// <summary>
        /// Each shake counts down on its own and switches off when its time runs out; its amount is
        /// left as it was.
        /// </summary>
        private void UpdateShake(GameTime gameTime)
        {
            if (shakeBG)
            {
                shakeBGDuration -= gameTime.ElapsedGameTime;
                if (shakeBGDuration.TotalSeconds <= 0)
                    shakeBG = false;
            }
            if (shakeFG)
            {
                shakeFGDuration -= gameTime.ElapsedGameTime;
                if (shakeFGDuration.TotalSeconds <= 0)
                    shakeFG = false;
            }
        }

        /// <summary>
        /// Both layers get the same amount and duration, and each call also starts a rumble at 0.5
        /// for that duration.
        /// </summary>
        public static void Shake(PlayerIndex player, float amount, TimeSpan duration)
        {
            ShakeBackground(player, amount, duration);
            ShakeForeground(player, amount, duration);
        }
        static void ShakeBackground(PlayerIndex player, float amount, TimeSpan duration)
        {
            shakeBGAmount   = amount;
            shakeBGDuration = duration;
            shakeBG         = true;
            XNInput.Rumble(player, duration, 0.5f);
        }
        static void ShakeForeground(PlayerIndex player, float amount, TimeSpan duration)
        {
            shakeFGAmount   = amount;
            shakeFGDuration = duration;
            shakeFG         = true;
            XNInput.Rumble(player, duration, 0.5f);
        }
        public static void StopShake()
        {
            shakeBG = false;
            shakeFG = false;
            XNInput.StopRumble(null);
        }

        private void UpdateFlash(GameTime gameTime)
        {
            if (flash)
            {
                // The float alpha drops by 2 per second, so a fully opaque flash fades out in half
                // a second; Max keeps it from going below zero.
                flashColour = new Color(flashColour, MathHelper.Max(flashColour.ToVector4().W - (2f * (float)gameTime.ElapsedGameTime.TotalSeconds), 0));
                if (flashColour.A == 0)
                    flash = false;
            }
        }

        /// <summary>
        /// The starting alpha comes from the colour passed in, so a colour with zero alpha switches
        /// off on the next update.
        /// </summary>
        public static void Flash(Color colour)
        {
            flashColour = colour;
            flash = true;
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Matrix bgShake = Matrix.Identity;
            Matrix fgShake = Matrix.Identity;
            // Shifts x and y each by a uniform random amount in [-shakeBGAmount, shakeBGAmount),
            // chosen anew every frame; amount 5 gives offsets between -5 and 5 pixels.
            if (shakeBG)
                bgShake = Matrix.CreateTranslation(new Vector3((float)(XNMath.Random.NextDouble() * shakeBGAmount * 2 - shakeBGAmount), (float)(XNMath.Random.NextDouble() * shakeBGAmount * 2 - shakeBGAmount), 0));

            // Everything drawn in this batch moves with the background shake.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, bgShake);
            
            if (player.Streak > 0)
            {
                if (Wave.ActiveWave.UsesMedalBar)
                {
                    streak.Text         = player.Streak.ToString();
                    streak.Colour       = new Color(1f, 1f, 1f, 0.2f);
                    streak.Scale        = new Vector2(4f);
                    // A changed streak is drawn once in opaque orange red at scale 5 and goes back
                    // to faint white at scale 4 on the next frame.
                    if (player.Streak != playerStreak)
                    {
                        streak.Colour   = new Color(Color.OrangeRed, 1f);
                        streak.Scale    = new Vector2(5f);
                    }
                    playerStreak = player.Streak;
                    streak.Draw(spriteBatch);
                }
                else
                {
                    streak.Text       = player.Streak.ToString();
                    streak.Colour     = new Color(1f, 1f, 1f, 0.1f);
                    streak.Scale      = new Vector2(4f);
                    streak.Draw(spriteBatch);
                    // Text is centred, so half its width from the position puts the padlock on the
                    // right edge of the number.
                    streakPadlock.Position = new Vector2(streak.Position.X + (streak.Size.X / 2), streak.Position.Y);
                    streakPadlock.Draw(gameTime, spriteBatch);
                }
                // The multiplier is shown only while there is a streak and it is above 1.
                if (player.Multiplier > 1)
                {
                    multiplier.Text   = "x" + player.Multiplier.ToString();
                    multiplier.Draw(spriteBatch);
                }
            }
            //Draw score
            score.Text          = player.Score.ToString();
            score.Draw(spriteBatch);
            if (!(Wave.ActiveWave.UsesMedalBar))
            {
                // Same right-edge placement as the streak padlock, shown only for waves that do
                // not use the medal bar.
                scorePadlock.Position = new Vector2(score.Position.X + (score.Size.X / 2), score.Position.Y);
                scorePadlock.Draw(gameTime, spriteBatch);
            }
            //Draw everything in between with background shake.

            //Draw barrier
            barrier.Draw(gameTime, spriteBatch);

            //Draw track
            track.Draw(gameTime, spriteBatch);

            //Draw player
            player.Draw(gameTime, spriteBatch);

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);

            // Resolve the scene into a texture
            ScreenManager.GraphicsDevice.GetBackBufferData(resolveData);
            resolveTexture.SetData(resolveData);
            
            //Draw the shockwave effect
            shockwaveEffect.Draw(resolveTexture, spriteBatch);

            // Foreground shake is picked independently of the background one, so the two layers
            // can move apart.
            if (shakeFG)
                fgShake = Matrix.CreateTranslation(new Vector3((float)(XNMath.Random.NextDouble() * shakeFGAmount * 2 - shakeFGAmount), (float)(XNMath.Random.NextDouble() * shakeFGAmount * 2 - shakeFGAmount), 0));

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, fgShake);

            if (medalUpActive)
            {
                medalUp.Draw(spriteBatch);
            }

            Wave.ActiveWave.Draw(gameTime, spriteBatch);
            giggaBeamBar.Draw(gameTime, spriteBatch);
            medalBar.Draw(gameTime, spriteBatch);

            // Draw the flash
            if (flash)
                spriteBatch.Draw(blank, new Rectangle(0, 0, Width, Height), flashColour);

            spriteBatch.End();


            
        }

        #endregion
    }
}
