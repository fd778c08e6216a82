/*
 * Runs one wave of play as a staged state that is stepped by Update and drawn by Draw. Resources
 * shared by all waves live in static fields set by the static Initialise, which must run before
 * any wave is constructed because the constructor places text from the safe area. A wave moves
 * from Fresh or Starting to Active, then Ending, then Finished. Starting hooks the column events,
 * slides the two HUD bars in or out and may show a message screen. Active counts down timed waves,
 * column events or the countdown call EndWave, Ending animates the result for three seconds, and
 * Finished hands the static active slot to the next wave.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System;
using XNVision;

namespace PyroManic {

    /// <summary>
    /// Wave class represents the state of the game while a wave is occuring. 
    /// Waves determine the rules of play and contain some visual/audio queues for constructing player messages.
    /// 
    /// Rather than create a state machine for the states of the game as a whole, each particular wave represents
    /// a state, eg. JuggleWave or RainbowWave etc...
    /// 
    /// Wave is an abstract class that defines the stages of start, active and end that a wave goes through during gameplay.
    /// Deriving classes can implement specific functionality to 'gird' the waves with more specific rules.
    /// 
    /// The waves in rotation:
    /// 
    /// Wave 1 - RainbowWave
    /// 
    /// Wave 2 - SwitchItUpWave
    /// 
    /// Wave 3 - JuggleWave
    /// 
    /// Wave 4 - PyroManiacWave
    /// </summary>
    abstract class Wave
    {
        #region Fields
        /// <summary>
        /// From the main game-screen's screen manager, which provides all resources and controls for managing screens.
        /// </summary>
        static XNScreenManager screenManager;

        /// <summary>
        /// From the main game-screen's content manager which provides content for loading.
        /// </summary>
        static ContentManager contentManager;

        /// <summary>
        /// The screen showing this wave's message before play begins.
        /// </summary>
        XNScreen waveMessageScreen;

        /// <summary>
        /// Statically and only ever have a single active wave at any given time...
        /// </summary>
        static Wave activeWave = null;

        /// <summary>
        /// Becomes the active wave when this one reaches Finished; EndWave overwrites it with a
        /// PerfectWave after a perfect success.
        /// </summary>
        static Wave nextWave = null;

        /// <summary>
        /// The wave maintains level information, static player object reference, etc.
        /// </summary>
        static Player player = null;

        /// <summary>
        /// Each Wave has a reference to the static instance of the Track class, created by the main game screen
        /// The track fascilitates access and control of all of the columns in the game.
        /// </summary>
        static Track track = null;

        static SoundEffect three = null;
        static SoundEffect two = null;
        static SoundEffect one = null;
        static SoundEffect perfectSound = null;
        static SoundEffect clashSound = null;
        /// <summary>
        /// Shared so that the ending sounds play once per ending; EndWave clears it before each
        /// ending stage.
        /// </summary>
        static bool soundPlayed = false;
        /// <summary>
        /// Static clock summed on every Update call of any wave; the ending stage measures its
        /// one-second steps from startTime against it, and only the static Initialise resets it.
        /// </summary>
        static TimeSpan totalTimeElapsed = TimeSpan.Zero;

        /// <summary>
        /// The point in game time that the current state began
        /// </summary>
        TimeSpan startTime;

        /// <summary>
        /// The length of time to play through a wave
        /// </summary>
        TimeSpan duration;

        /// <summary>
        /// The amount of time remaining to play through a wave
        /// </summary>
        TimeSpan remaining;
        static XNSprite success;
        static XNSprite failed;
        static XNSprite perfect;
        /// <summary>
        /// Set from one to two seconds into the ending, and only for waves without the medal bar;
        /// Draw shows the result sprite while it holds.
        /// </summary>
        bool showWaveEndSprite = false;
        static GiggaBeamBar giggaBeamBar;
        static MedalBar medalBar;
        bool useGiggaBeamBar;
        bool useMedalBar;

        /// <summary>
        /// Resting on-screen positions of the two bars; the starting tween offsets them by up to
        /// 200 pixels, left for the gigga beam bar and right for the medal bar.
        /// </summary>
        static Vector2 giggaBeamBarPosition;
        static Vector2 medalBarPosition;
        /// <summary>
        /// The default state of a wave is 'fresh'
        /// </summary>
        WaveState state = WaveState.Fresh;
        WaveEndState endState;

        /// <summary>
        /// True only when a duration was given; untimed waves stay Active until something calls
        /// EndWave.
        /// </summary>
        bool timeBased;

        /// <summary>
        /// Guards the one-time setup of the starting stage; the ending stage clears it so Restart
        /// runs the setup again.
        /// </summary>
        bool started = false;

        XNText nextWaveIn;
        XNText remainingText;


        /// <summary>
        /// Falls from 1 to 0 at 1.5 per second, so a bar slide lasts about 0.67 seconds.
        /// </summary>
        float tween = 0;
        bool skipGiggaBeamBarTween = false;
        bool skipMedalBarTween = false;
        #endregion


        static Rectangle safeArea;
        /// <summary>
        /// Each Wave maintains its own message because they may involve separate content.
        /// </summary>
        XNAnimatedSprite message;
        string messageText;
        string hintText;
        bool hasWaveMessage = false;

        /// <summary>
        /// Grows by 0.001 times the elapsed seconds of each AdjustDifficulty call that is not
        /// limited to track size; only the static Initialise resets it.
        /// </summary>
        private static float difficultyDelta = 0.1f;
        /// <summary>
        /// Player streak divided by 100 with integer division, so a streak of 250 gives 2.
        /// </summary>
        private static int performanceLevel = 0;

        /// <summary>
        /// Starts true and is cleared by a barrier touch or by a countdown ending in failure; it
        /// decides between the perfect and success sprites.
        /// </summary>
        bool perfectConditionsMet = true;
        /// <summary>
        /// When set, reaching the end of the countdown fails the wave instead of passing it.
        /// </summary>
        bool failAfterCountdown;

        #region Constructors

        /// <summary>
        /// A null duration makes an untimed wave with no remaining-time or next-wave text; Draw
        /// reads those texts only for timed waves, so the two cases match.
        /// </summary>
        public Wave(TimeSpan? duration, bool useGiggaBeamBar, bool useMedalBar)
        {
            this.useGiggaBeamBar = useGiggaBeamBar;
            this.useMedalBar = useMedalBar;
            if (duration != null)
            {
                this.duration = duration.Value;
                this.remaining = duration.Value;
                this.timeBased = true;
                // Placed near the lower right of the safe area, which the static Initialise must
                // already have set.
                remainingText = new XNText("", new Vector2(safeArea.Right - 450, safeArea.Top + safeArea.Height - 240), new Vector2(1.4f), new Color(1, 1, 1, 0.2f), XNTextAlignment.Left);
                if (useMedalBar)
                {
                    nextWaveIn = new XNText("Next Wave In", new Vector2(safeArea.Right - 450, remainingText.Position.Y - 50), new Vector2(.8f), new Color(1, 1, 1, .4f), XNTextAlignment.Left);
                }
            }
            
        }
        #endregion 

        /// <summary>
        /// Initialises the resources shared by all waves and resets the wave progress
        /// </summary>
        public static void Initialise(Player p, Track t, GiggaBeamBar gbb, MedalBar mb, XNScreenManager manager, ContentManager content, Rectangle hudSafeArea)
        {
            // Replaces all shared references, zeroes the clock, difficulty and success counters,
            // and clears both wave slots, so a new game starts from the first wave in the
            // rotation.
            player = p;
            track = t;
            giggaBeamBar = gbb;
            medalBar = mb;
            screenManager = manager;
            contentManager = content;

            safeArea = hudSafeArea;
            // The gigga beam bar rests near the top left of the safe area and the medal bar near
            // the top right, lower down.
            giggaBeamBarPosition = new Vector2(safeArea.Left + 60, safeArea.Top + 200);
            medalBarPosition = new Vector2(safeArea.Right - 60, safeArea.Top + 320);
            
            totalTimeElapsed = TimeSpan.Zero;
            difficultyDelta = 0.1f;
            performanceLevel = 0;
            successfulJuggleWaves = 0;
            successfulPyroWaves = 0;
            successfulRainbowWaves = 0;
            successfulSwitchWaves = 0;

            waveIndex = 0;

            activeWave = null;
            nextWave = null;

            LoadContent();
        }

        /// <summary>
        /// Loads the shared result sprites centred in the safe area with full alpha, plus the
        /// countdown and ending sounds; the ending stage fades and grows these sprites and then
        /// restores them.
        /// </summary>
        private static void LoadContent()
        {
            success = new XNSprite(contentManager.Load<Texture2D>("Sprites/Waves/Pass"), new Vector2(safeArea.Center.X, safeArea.Center.Y));
            success.Colour = new Color(Color.Gold, 255);

            failed = new XNSprite(contentManager.Load<Texture2D>("Sprites/Waves/Fail"), new Vector2(safeArea.Center.X, safeArea.Center.Y));
            failed.Colour = new Color(Color.Red, 255);

            perfect = new XNSprite(contentManager.Load<Texture2D>("Sprites/Waves/Perfect"), new Vector2(safeArea.Center.X, safeArea.Center.Y));
            perfect.Colour = new Color(Color.OrangeRed, 255);

            three = contentManager.Load<SoundEffect>("Sounds/Three");
            two = contentManager.Load<SoundEffect>("Sounds/Two");
            one = contentManager.Load<SoundEffect>("Sounds/One");
            perfectSound = contentManager.Load<SoundEffect>("Sounds/Perfect");
            clashSound = contentManager.Load<SoundEffect>("Sounds/Clash");
        }

        /// <summary>
        /// Initialise sets up the wave's animated message, its text and hint for the message screen
        /// </summary>
        protected void Initialise(Texture2D messageTexture, Vector2 frameSize, string messageText, string hintText)
        {
            // A single looping animation at 0.15 seconds per frame is made current.
            message = new XNAnimatedSprite();
            message.AddAnimation(new XNAnimation(messageTexture, frameSize, "Idle", 0.15f, XNAnimationDirection.RIGHT, true));
            message.SetAnimation(0);

            // Centres the message horizontally and lifts it by half its height, less 10 pixels.
            message.Position = new Vector2(safeArea.Center.X, safeArea.Center.Y - message.Height / 2f + 10);
            this.messageText = messageText;
            this.hintText = hintText;
            // With a message set, the starting stage adds a WaveMessageScreen and waits for that
            // screen to exit before going Active.
            hasWaveMessage = true;
            
        }

        /// <summary>
        /// Hook run once during the starting stage, after the shared setup, for derived waves to
        /// prepare their own play.
        /// </summary>
        protected virtual void Initialise()
        {
           
        }

        /// <summary>
        /// Ends the wave with the given result, records successful waves and begins the ending stage.
        /// </summary>
        /// <param name="waveEndState"></param>
        public void EndWave(WaveEndState waveEndState)
        {
            endState = waveEndState;
            // A perfect success replaces whatever wave was queued with a PerfectWave.
            if (endState == WaveEndState.Success && perfectConditionsMet)
            {
                nextWave = new PerfectWave();
            }
            if (endState == WaveEndState.Success)
            {
                // Counts by the type of the static active wave, not by this instance.
                if (activeWave is JuggleWave)
                    successfulJuggleWaves++;
                if (activeWave is PyroManiacWave)
                    successfulPyroWaves++;
                if (activeWave is RainbowWave)
                    successfulRainbowWaves++;
                if (activeWave is SwitchItUpWave)
                    successfulSwitchWaves++;
            }

            // Removes the handlers added when the wave started, so a wave that has ended no longer
            // reacts to column events.
            Column.BarrierTouched -= new BarrierTouchedDelegate(OnBarrierTouched);
            Column.BarrierHit -= new BarrierHitDelegate(OnBarrierHit);
            Column.WrongMove -= new WrongMoveDelegate(OnWrongMove);

            Column.DestroyAll(true, false);

            soundPlayed = false;

            state = WaveState.Ending;
            // The ending stage times its one, two and three second steps from this point on the
            // shared clock.
            startTime = totalTimeElapsed;
        }

        /// <summary>
        /// Players jumped in too early/hit a column barrier
        /// </summary>
        protected virtual void OnBarrierTouched()
        {
            // Only loses the perfect result; the wave goes on.
            perfectConditionsMet = false;
        }

        /// <summary>
        /// The player missed a ball completely
        /// </summary>
        protected virtual void OnBarrierHit()
        {
            EndWave(WaveEndState.Failed);
        }

        /// <summary>
        /// The player pressed a button for the wrong move
        /// </summary>
        protected virtual void OnWrongMove()
        {
            EndWave(WaveEndState.Failed);
        }

        static int waveIndex = 0;
        /// <summary>
        /// The static index rises before use and wraps after 4, so the first call after the static
        /// Initialise gives RainbowWave and the fifth gives it again.
        /// </summary>
        public Wave NextWaveInRotation()
        {
            waveIndex++;
            if (waveIndex > 4)
            {
                waveIndex = 1;
            }

            switch(waveIndex)
            {
                case 1:
                    return new RainbowWave();
                case 2:
                    return new SwitchItUpWave();
                case 3:
                    return new JuggleWave();
                case 4:
                    return new PyroManiacWave();
            }
            return null;
        }

        /// <summary>
        /// Restart sets the wave back to its starting stage
        /// </summary>
        public void Restart()
        {
            // Since the ending stage clears started, the starting setup, event hooks and tweens
            // all run again.
            state = WaveState.Starting;
        }

        public static void Stop()
        {
            // Idle has no case in Update, so the wave stops changing state while its columns keep
            // updating and drawing.
            activeWave.state = WaveState.Idle;
        }

        /// <summary>
        /// All class specific functionality occurs in derived versions of this method or else the base method is called
        /// before derived functionality if that functionality must be shared
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            // The shared clock advances in every state, including Idle.
            totalTimeElapsed += gameTime.ElapsedGameTime;


            switch (state)
            {
                case WaveState.Fresh:
                case WaveState.Starting:
                    if (!started)
                    {
                        // Removed again in EndWave; without that removal each restart would add a
                        // second copy of each handler.
                        Column.BarrierTouched += new BarrierTouchedDelegate(OnBarrierTouched);
                        Column.BarrierHit += new BarrierHitDelegate(OnBarrierHit);
                        Column.WrongMove += new WrongMoveDelegate(OnWrongMove);

                        tween = 1;
                        // The slide is skipped when the bar is already where it should end up: at
                        // rest if it is used, away from rest if it is not.
                        if ((useGiggaBeamBar && giggaBeamBar.Position == giggaBeamBarPosition) || (!useGiggaBeamBar && giggaBeamBar.Position != giggaBeamBarPosition))
                        {
                            skipGiggaBeamBarTween = true;
                        }
                        else
                        {
                            skipGiggaBeamBarTween = false;
                        }
                        if ((useMedalBar && medalBar.Position == medalBarPosition) || (!useMedalBar && medalBar.Position != medalBarPosition))
                        {
                            skipMedalBarTween = true;
                        }
                        else
                        {
                            skipMedalBarTween = false;
                        }

                        if (hasWaveMessage)
                        {
                            waveMessageScreen = new WaveMessageScreen(message, messageText, hintText);
                            screenManager.AddScreen(waveMessageScreen, null);
                        }
                        
                        player.StopFiring();
                        // Firing and active columns are stopped so that no play carries over into
                        // the new wave's start.
                        Column.StopAllActive(true);
                        
                        Initialise();
                        started = true;
                    }
                    if (!skipGiggaBeamBarTween || !skipMedalBarTween)
                    {
                        tween -= 1.5f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                        tween = MathHelper.Max(tween, 0);

                        if (!skipGiggaBeamBarTween)
                        {
                            // A used bar slides in and an unused one slides out, both on a
                            // quadratic curve. With tween at 0.5 both give t = 0.25, a 50 pixel
                            // offset; the used bar's offset falls from 200 to 0 and the unused
                            // bar's rises from 0 to 200.
                            double t = useGiggaBeamBar ? Math.Pow(tween, 2) : Math.Pow(1 - tween, 2);
                            var pos = giggaBeamBarPosition;
                            pos.X -= (float)t * 200;
                            giggaBeamBar.Position = pos;
                        }
                        if (!skipMedalBarTween)
                        {
                            double t = useMedalBar ? Math.Pow(tween, 2) : Math.Pow(1 - tween, 2);
                            var pos = medalBarPosition;
                            pos.X += (float)t * 200;
                            medalBar.Position = pos;
                        }

                        // Without a message the wave goes Active once the slide ends; with a
                        // message it waits for the message screen instead.
                        if (tween == 0 && !hasWaveMessage)
                        {
                            state = WaveState.Active;
                        }
                    }
                    else if(!hasWaveMessage)
                    {
                        state = WaveState.Active;
                    }
                    if(hasWaveMessage && waveMessageScreen.IsExiting)
                    {
                        state = WaveState.Active;
                    }
                    if(state == WaveState.Active)
                        AdjustDifficulty(gameTime, false);
                    break;

                case WaveState.Active:
                    if (timeBased)
                    {
                        // Each sound plays on the one frame where remaining crosses 3, 2 or 1
                        // second. With 3.01 s left and a 0.0167 s frame, 2.993 is at most 3 while
                        // 3.01 is above it, so three plays; the else-if chain allows one sound per
                        // frame.
                        if (remaining - gameTime.ElapsedGameTime <= TimeSpan.FromSeconds(3) && remaining > TimeSpan.FromSeconds(3))
                        {
                            three.Play();
                        }
                        else if (remaining - gameTime.ElapsedGameTime <= TimeSpan.FromSeconds(2) && remaining > TimeSpan.FromSeconds(2))
                        {
                            two.Play();
                        }
                        else if (remaining - gameTime.ElapsedGameTime <= TimeSpan.FromSeconds(1) && remaining > TimeSpan.FromSeconds(1))
                        {
                            one.Play();
                        }
                        else if (remaining <= TimeSpan.Zero)
                        {
                            remaining = TimeSpan.Zero;
                            if (!failAfterCountdown)
                            {
                                EndWave(WaveEndState.Success);
                            }
                            else
                            {
                                // A countdown that runs out in a fail-after-countdown wave also
                                // rules out the perfect result.
                                this.perfectConditionsMet = false;
                                EndWave(WaveEndState.Failed);
                            }
                        }

                        remaining -= gameTime.ElapsedGameTime;
                    }
                    break;
                case WaveState.Ending:
                    // Elapsed time since EndWave: from 0 to 1 s nothing new happens, from 1 to 2 s
                    // the sounds play and the result sprite shows, from 2 to 3 s it grows and
                    // fades, and at 3 s the wave finishes.
                    if ((totalTimeElapsed.TotalSeconds - startTime.TotalSeconds) >= 1 && (totalTimeElapsed.TotalSeconds - startTime.TotalSeconds) < 2)
                    {
                        // Waves with the medal bar get no ending sound or result sprite.
                        if (!useMedalBar)
                        {
                            if(!soundPlayed)
                            {
                                // A perfect success adds its own sound; the clash sound plays for
                                // every result.
                                if(endState == WaveEndState.Success && perfectConditionsMet)
                                    perfectSound.Play();
                                clashSound.Play();
                                soundPlayed = true;
                            }
                            showWaveEndSprite = true;
                        }
                    }
                    else if ((totalTimeElapsed.TotalSeconds - startTime.TotalSeconds) >= 2 && (totalTimeElapsed.TotalSeconds - startTime.TotalSeconds) < 3)
                    {
                        switch (endState)
                        {
                            case WaveEndState.Success:
                                if(perfectConditionsMet)
                                {
                                    // Same grow-and-fade as the start countdown: scale rises 10
                                    // per second and alpha falls 2 per millisecond, reaching 0 in
                                    // about 128 ms.
                                    perfect.Scale = new Vector2(perfect.Scale.X + 10 * (float)gameTime.ElapsedGameTime.TotalSeconds);
                                    perfect.Colour = new Color(perfect.Colour, (byte)MathHelper.Clamp(perfect.Colour.A - (float)gameTime.ElapsedGameTime.TotalMilliseconds * 2, 0, 255));
                                }
                                else
                                {
                                    success.Scale = new Vector2(success.Scale.X + 10 * (float)gameTime.ElapsedGameTime.TotalSeconds);
                                    success.Colour = new Color(success.Colour, (byte)MathHelper.Clamp(success.Colour.A - (float)gameTime.ElapsedGameTime.TotalMilliseconds * 2, 0, 255));
                                }
                                break;
                            case WaveEndState.Failed:
                                failed.Scale = new Vector2(failed.Scale.X + 10 * (float)gameTime.ElapsedGameTime.TotalSeconds);
                                failed.Colour = new Color(failed.Colour, (byte)MathHelper.Clamp(failed.Colour.A - (float)gameTime.ElapsedGameTime.TotalMilliseconds * 2, 0, 255));
                                break;
                        }
                    }
                    else if ((totalTimeElapsed.TotalSeconds - startTime.TotalSeconds) >= 3)
                    {
                        state = WaveState.Finished;
                        remaining = duration;
                        showWaveEndSprite = false;
                        // The result sprites are static and shared by every wave, so their scale
                        // and alpha are restored here for the next ending.
                        perfect.Scale = new Vector2(1);
                        perfect.Colour = new Color(perfect.Colour, 255);
                        success.Scale = new Vector2(1);
                        success.Colour = new Color(success.Colour, 255);
                        failed.Scale = new Vector2(1);
                        failed.Colour = new Color(failed.Colour, 255);
                        // Cleared so that Restart, or a wave that is started again, runs the
                        // one-time setup.
                        started = false;
                    }
                    break;
                case WaveState.Finished:
                    // Hands the static slot to the queued wave, which becomes null if none was
                    // queued.
                    activeWave = nextWave;
                    break;
            }

            // Columns update on every call, whatever the stage.
            Column.UpdateAll(gameTime);
        }

        /// <summary>
        /// Maps the streak to a track width: below 75 gives 5 columns, 75 to 149 gives 7, and 150
        /// or more gives 9. Outer columns 0, 1, 7 and 8 are switched so the middle ones stay in
        /// play, and nothing changes when the count already matches. A streak of 100 gives 7
        /// columns with 0 and 8 off; trackSizeOnly leaves the difficulty and performance values
        /// untouched.
        /// </summary>
        protected static void AdjustDifficulty(GameTime gameTime, bool trackSizeOnly)
        {
            if (!trackSizeOnly)
            {
                difficultyDelta += (float)gameTime.ElapsedGameTime.TotalSeconds * 0.001f;
                performanceLevel = player.Streak / 100;
            }
            if(player.Streak < 75)
            {
                if(Column.ActiveColumns.Count != 5)
                {
                    track.SetActive(5);
                    Column.Columns[0].Active = false;
                    Column.Columns[1].Active = false;
                    Column.Columns[7].Active = false;
                    Column.Columns[8].Active = false;

                }
            }
            else if (player.Streak < 150)
            {
                if (Column.ActiveColumns.Count != 7)
                {
                    track.SetActive(7);
                    Column.Columns[0].Active = false;
                    Column.Columns[8].Active = false;

                    Column.Columns[1].Active = true;
                    Column.Columns[7].Active = true;

                }
            }
            else if(player.Streak >= 150)
            {
                if (Column.ActiveColumns.Count != 9)
                {
                    track.SetActive(9);
                    Column.Columns[0].Active = true;
                    Column.Columns[1].Active = true;
                    Column.Columns[7].Active = true;
                    Column.Columns[8].Active = true;
                }
            }
        }

        /// <summary>
        /// Allows deriving classes to provide drawing functionality specific to the current state/wave of the game
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="batch"></param>
        public virtual void Draw(GameTime gameTime, SpriteBatch batch)
        {
            // Columns are drawn in every stage, before any overlay.
            Column.DrawAll(gameTime, batch);

            if (state == WaveState.Active || state == WaveState.Ending)
            {
                if (state == WaveState.Active && timeBased)
                {
                    if (useMedalBar)
                    {
                        nextWaveIn.Draw(batch);
                    }
                    // Seconds and Milliseconds are TimeSpan components, not totals, so 4.25 s
                    // shows as "4 : 250".
                    remainingText.Text = remaining.Seconds.ToString() + " : " + remaining.Milliseconds.ToString();
                    remainingText.Draw(batch);
                }
                
                // Only set during the ending of waves without the medal bar.
                if (showWaveEndSprite)
                {
                    switch (endState)
                    {
                        case WaveEndState.Success:
                            if (perfectConditionsMet)
                            {
                                perfect.Draw(batch);
                            }
                            else
                            {
                                success.Draw(batch);
                            }
                            break;
                        case WaveEndState.Failed:
                            failed.Draw(batch);
                            break;
                    }
                }
            }
        }
        #region Properties

        /// <summary>
        /// Gives derived waves access to the static resources set by the static Initialise.
        /// </summary>
        protected ContentManager ContentManager
        {
            get { return contentManager; }
        }

        protected Player Player
        {
            get { return player; }
        }

        protected Track Track
        {
            get { return track; }
        }

        protected MedalBar MedalBar
        {
            get { return medalBar; }
        }

        public WaveState State
        {
            get { return state; }
        }

        public float DifficultyDelta
        {
            get { return difficultyDelta; }
        }

        public int PerformanceLevel
        {
            get{ return performanceLevel; }
        }

        public bool PerfectConditionsMet
        {
            get { return perfectConditionsMet; }
            set { perfectConditionsMet = value; }
        }

        public bool FailAfterCountdown
        {
            get { return failAfterCountdown; }
            set { failAfterCountdown = value; }
        }

        public bool UsesGiggaBeamBar
        {
            get { return useGiggaBeamBar; }
        }

        public bool UsesMedalBar
        {
            get { return useMedalBar; }
        }

        /// <summary>
        /// Shared slot read and written by outside code; Update replaces it with NextWave once the
        /// current wave finishes.
        /// </summary>
        public static Wave ActiveWave
        {
            get { return Wave.activeWave; }
            set { Wave.activeWave = value; }
        }

        public static Wave NextWave
        {
            get { return Wave.nextWave; }
            set { Wave.nextWave = value; }
        }

        /// <summary>
        /// Zeroed by the static Initialise and raised in EndWave on each success, by the type of
        /// the active wave.
        /// </summary>
        private static int successfulJuggleWaves;
        private static int successfulPyroWaves;
        private static int successfulRainbowWaves;
        private static int successfulSwitchWaves;

        public static int SuccessfulJuggleWaves
        {
            get { return successfulJuggleWaves; }
        }
        public static int SuccessfulPyroWaves
        {
            get { return successfulPyroWaves; }
        }
        public static int SuccessfulRainbowWaves
        {
            get { return successfulRainbowWaves; }
        }
        public static int SuccessfulSwitchWaves
        {
            get { return successfulSwitchWaves; }
        }
        /// <summary>
        /// Total of the four per-type counters.
        /// </summary>
        public static int SuccessfulWaves
        {
            get { return successfulJuggleWaves + SuccessfulPyroWaves + SuccessfulRainbowWaves + SuccessfulSwitchWaves; }
        }

        #endregion
    }
}
