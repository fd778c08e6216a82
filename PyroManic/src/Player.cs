/*
 * Runs one gamepad-controlled player: a wheeled sprite that slides between columns, fires
 * projectiles into the column it occupies, and takes damage through its barrier. HandleInput reads
 * the pad, updates moveSpeed, picks a destination column and requests projectiles through Fire.
 * Update then moves the sprite, plays the emergence rise, sizes and places the projectile, times
 * the gigga beam, fades the shockwave and advances the particle systems. The player keeps the
 * shared Column.PlayerActive flags in step so that only the column it occupies is marked. Hits
 * drain the barrier, and when its energy reaches zero Destroy sets the flag that Update and Draw
 * read.
 */
#region Using Statements
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

using XNVision;
#endregion

namespace PyroManic
{
    class Player : XNAnimatedSprite
    {
        /// <summary>
        /// The values are indices into the animation list, so they must match the order of the
        /// AddAnimation calls in LoadContent: normal first, then enhanced.
        /// </summary>
        private enum PlayerAnimations : int
        {
            NORMAL = 0,
            ENHANCED = 1,
        }

        private PlayerIndex playerIndex;
        private GameTime gameTime;
        /// <summary>
        /// True only while the rise from the lava is playing; Update clears it and sets emerged
        /// when the rise ends.
        /// </summary>
        private bool emerge;
        private bool emerged;
        private TimeSpan totalTimeElapsed;
        private ContentManager content;
        private int score;
        /// <summary>
        /// The column the player counts as occupying. While moving, it switches to the destination
        /// at the halfway point, before the sprite arrives.
        /// </summary>
        private Column column;
        /// <summary>
        /// Non-null while a move is in progress; HandleInput picks a new move only while this is
        /// null, and Update clears it once the sprite snaps to the destination centre.
        /// </summary>
        private Column destinationColumn;
        private Barrier barrier;
        private GiggaBeamBar giggaBeamBar;
        private MedalBar medalBar;
        /// <summary>
        /// Set to -1 for left or 1 for right and read only while destinationColumn is set; Update
        /// treats any value that is not negative as right.
        /// </summary>
        private int direction;
        /// <summary>
        /// Latch for the two-trigger action, so holding both triggers spends bar energy once per
        /// press rather than once per frame.
        /// </summary>
        private ButtonState dualTriggers;
        /// <summary>
        /// Remembers that the right trigger was held, so its release finishes the flame once
        /// instead of on every idle frame.
        /// </summary>
        private ButtonState buttonRT;
        private XNAnimatedSprite smoke;
        private XNSprite wheelL;
        private XNSprite wheelR;
        private XNSprite light;
        private int streak;
        private int longestStreak;
        private XNParticleSystem wheelSparks;
        private XNParticleSystem wheelSparksLarge;
        private XNParticleSystem damageSmoke;
        private XNParticleSystem fireSpew;
        /// <summary>
        /// Horizontal speed in pixels per millisecond; HandleInput keeps it between 0.66 and 2.
        /// </summary>
        private float moveSpeed;
        private PlayerProjectile projectile;
        private bool giggaBeamActive;
        private TimeSpan giggaBeamDuration;
        private XNSprite shockwave;
        private SoundEffect giggabeamSound;
        private SoundEffect explodeSound;
        private SoundEffectInstance giggabeamSoundInstance;
        private bool shockwaveActive;
        private bool destroyed;
        /// <summary>
        /// Emergence progress, counting down from 1 to 0.
        /// </summary>
        private float tween = 1f;
        private int multiplier = 1;

        /// <summary>
        /// Content must be loaded before Position is first set, because the Position setter moves
        /// the wheel, smoke and light sprites that LoadContent creates.
        /// </summary>
        public Player(PlayerIndex playerIndex, ContentManager content, Barrier barrier, GiggaBeamBar giggaBeamBar, MedalBar medalBar)
        {
            this.playerIndex = playerIndex;
            this.content = content;
            this.barrier = barrier;
            this.giggaBeamBar = giggaBeamBar;
            this.medalBar = medalBar;
        
            LoadContent();

            // Parks the sprite off the visible area until the emergence rise places it.
            this.Position = new Vector2(-200, -200);

            this.projectile = new PlayerProjectile();
        }

        /// <summary>
        /// Loads content
        /// </summary>
        public void LoadContent()
        {
            // Added in the same order as the PlayerAnimations values, so casting an enum value to
            // int selects the matching animation.
            base.AddAnimation(new XNAnimation(content.Load<Texture2D>("Sprites/Player/Player"), new Vector2(192, 192), "normal", .05f, XNAnimationDirection.RIGHT, true));
            base.AddAnimation(new XNAnimation(content.Load<Texture2D>("Sprites/Player/PlayerEnhanced"), new Vector2(192, 192), "enhanced", .05f, XNAnimationDirection.RIGHT, true));
            base.SetAnimation((int)PlayerAnimations.NORMAL);
            base.Play();

            this.smoke = new XNAnimatedSprite();
            this.smoke.AddAnimation(new XNAnimation(content.Load<Texture2D>("Sprites/Player/Player_Smoke"), new Vector2(192, 192), "Idle", .05f, XNAnimationDirection.RIGHT, true));
            this.smoke.SetAnimation(0);
            this.smoke.Play();

            this.wheelL = new XNSprite(content.Load<Texture2D>("Sprites/Player/Player_Wheel"));
            this.wheelR = new XNSprite(content.Load<Texture2D>("Sprites/Player/Player_Wheel"));
            this.light = new XNSprite(content.Load<Texture2D>("Sprites/Player/Highlight"));
            // An alpha of 0.3 leaves the highlight mostly transparent over whatever is behind it.
            this.light.Colour = new Color(1.0f, 1.0f, 1.0f, 0.3f);

            this.shockwave = new XNSprite(content.Load<Texture2D>("Sprites/Shockwave"));

            // Each system is built with 1 for howManyEffects and the same explosion texture, and
            // differs only in its subclass.
            this.wheelSparks = new ParticleWheelSparks(content.Load<Texture2D>("Particles/explosion"), 1);
            this.wheelSparksLarge = new ParticleWheelSparksLarge(content.Load<Texture2D>("Particles/explosion"), 1);
            this.damageSmoke = new ParticleSmoke(content.Load<Texture2D>("Particles/explosion"), 1);
            this.fireSpew = new ParticleSpew(content.Load<Texture2D>("Particles/explosion"), 1);

            giggabeamSound = content.Load<SoundEffect>("Sounds/GiggabeamPulse");
            // A single looped instance is kept so that StopFiring can stop the pulse that
            // ActivateGiggaBeam started; the explosion is played straight from its SoundEffect
            // with no instance kept.
            giggabeamSoundInstance = giggabeamSound.CreateInstance();
            giggabeamSoundInstance.IsLooped = true;

            explodeSound = content.Load<SoundEffect>("Sounds/Explode");
        }

        /// <summary>
        /// Updates the player.
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // Kept because HandleInput reads this field to ramp moveSpeed, so Update must have run
            // at least once before HandleInput is called.
            this.gameTime = gameTime;

            // Added up on every call and exposed as SurvivalTime.
            this.totalTimeElapsed += gameTime.ElapsedGameTime;

            // Get the miliseconds
            float milliseconds = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Are we emerging from the lava?
            if(emerge)
            {
                // Drops by 0.7 per second, so the rise from 1 to 0 takes about 1.43 seconds.
                tween -= 0.7f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                tween = MathHelper.Max(tween, 0);

                // Squaring the tween eases the rise so it slows toward the end. With tween 0.5 the
                // offset is 0.25 * 200 = 50 pixels below Y 585, and at the start it is the full
                // 200.
                float quadratic = (float)Math.Pow(tween, 2);

                // The rise always happens over the centre of the fifth column, so Column.Columns
                // must hold at least five entries by then.
                Vector2 pos = new Vector2(Column.Columns[4].Center.X, 585);
                pos.Y += quadratic * 200;

                this.Position = pos;

                // Stop emerging when we're done
                if (tween == 0)
                {
                    emerge = false;
                    emerged = true;
                }
            }

            // Update destination column motion is applicable
            if (destinationColumn != null)
            {
                // Check if we're moving left
                if (direction < 0)
                {
                    // Turn faster when we're moving faster
                    wheelL.Rotation -= 0.01f * milliseconds; 
                    wheelR.Rotation -= 0.01f * milliseconds;
                    // The step is speed times frame time. At the minimum 0.66 and a 16.7 ms frame,
                    // the sprite moves about 11 pixels.
                    this.Position = new Vector2(Position.X - moveSpeed * milliseconds, Position.Y);

                    // Check if we're changing columns
                    if (column != destinationColumn)
                    {
                        // Check if we're past halfway between the columns
                        if (Position.X <= column.Center.X - (column.Center.X - destinationColumn.Center.X) / 2 &&
                            Position.X > destinationColumn.Center.X)
                        {
                            column.PlayerActive = false;
                            column = destinationColumn;
                            column.PlayerActive = true;
                        }
                    }
                    else if (Position.X <= destinationColumn.Center.X)
                    {
                        // Snaps to the centre because a frame's step can overshoot it.
                        Position = new Vector2(destinationColumn.Center.X, Position.Y);
                        destinationColumn = null;
                    }

                    // Emit some sparks
                    wheelSparks.AddParticles(wheelR.Position, Color.Yellow, Color.White, -4.7f, -5.5f);

                    // Starting from 0.66 and gaining 1.75 per second, the speed passes 1.3 after
                    // the stick has been held for about 0.37 seconds.
                    if (moveSpeed > 1.3f)
                    {
                        wheelSparksLarge.AddParticles(wheelR.Position, Color.Yellow, Color.OrangeRed, -4.7f, -5.5f);
                    }
                }
                // Or right?
                else
                {
                    // Turn faster when we're moving faster
                    wheelL.Rotation += 0.01f * milliseconds;
                    wheelR.Rotation += 0.01f * milliseconds;
                    this.Position = new Vector2(Position.X + moveSpeed * milliseconds, Position.Y);

                    // Check if we're changing columns
                    if (column != destinationColumn)
                    {
                        // Check if we're past halfway between the columns
                        if (Position.X >= destinationColumn.Center.X - (destinationColumn.Center.X - column.Center.X) / 2 &&
                            Position.X < destinationColumn.Center.X)
                        {
                            column.PlayerActive = false;
                            column = destinationColumn;
                            column.PlayerActive = true;
                        }
                    }
                    else if (Position.X >= destinationColumn.Center.X)
                    {
                        // Snaps to the centre because a frame's step can overshoot it.
                        Position = new Vector2(destinationColumn.Center.X, Position.Y);
                        destinationColumn = null;
                    }

                    // Emit some sparks
                    wheelSparks.AddParticles(wheelL.Position, Color.Yellow, Color.White, -0.78f, -1.5f);

                    if (moveSpeed > 1.3f)
                    {
                        wheelSparksLarge.AddParticles(wheelL.Position, Color.Yellow, Color.OrangeRed, -0.78f, -1.5f);
                    }
                }
            }

            // This is done to make sure the projectile fires in the middle of the lava (or projectiles)
            if (projectile.Active)
            {
                if (column != null)
                {
                    if (column.ProjectileStrings.ActiveCount > 0)
                    {
                        // Vertical scale is (frame height - lowest projectile Y) / frame height.
                        // With a 720-pixel frame and the lowest projectile at Y 300, that is 420 /
                        // 720, about 0.58.
                        projectile.Scale = new Vector2(1, (1.0f / projectile.CurrentAnimation.FrameSize.Y) * (projectile.CurrentAnimation.FrameSize.Y - column.LowestProjectile.Position.Y));
                    }
                    else
                    {
                        projectile.Scale = new Vector2(1, 1);
                    }
                }
                else
                {
                    projectile.Scale = new Vector2(1, 1);
                }

                // Follows the player every frame: 73 pixels above its position, then a further
                // half of the projectile's height up.
                projectile.Position = new Vector2(this.Position.X, this.Position.Y - 73 - projectile.Height / 2);

                // Check if the projectile has finished
                if (!projectile.AnimationController.Animation.IsLooping && projectile.AnimationController.FrameIndex == projectile.AnimationController.Animation.FrameCount - 1)
                {
                    projectile.Finish();
                }

                // Gigga beam logic
                if (giggaBeamActive)
                {
                    // Count up gigga beam time
                    giggaBeamDuration += gameTime.ElapsedGameTime;

                    // Check if 10 seconds has elapsed
                    if (giggaBeamDuration.TotalSeconds >= 10)
                    {
                        StopFiring();
                    }
                }
            }

            // Update the shockwave
            if (shockwaveActive)
            {
                // Alpha falls by 0.2 per millisecond, about 3.3 per 16.7 ms frame, and the byte
                // cast drops the fraction. A fade from 255 therefore takes roughly 1.3 seconds or
                // a little less.
                shockwave.Colour = new Color(shockwave.Colour, (byte)MathHelper.Max(shockwave.Colour.A - 0.2f * (float)gameTime.ElapsedGameTime.TotalMilliseconds, 0));
                // The single-argument Vector2 sets both axes, so the ring grows evenly at 12 scale
                // units per second.
                shockwave.Scale = new Vector2(shockwave.Scale.X + 12 * (float)gameTime.ElapsedGameTime.TotalSeconds);

                // Once it fades out, end the shockwave
                if (shockwave.Colour.A == 0)
                {
                    shockwaveActive = false;
                }
            }

            // Add smoke particles if we've been destroyed
            if(destroyed)
            {
                // Smoke is added every frame for as long as the player stays destroyed.
                damageSmoke.AddParticles(Position, new Color(100, 100, 100), Color.Black);
            }

            // The particle systems update every frame, even when no new particles were added, so
            // bursts already on screen keep moving and expire.
            wheelSparks.Update(gameTime);
            wheelSparksLarge.Update(gameTime);
            damageSmoke.Update(gameTime);
            fireSpew.Update(gameTime);
        }

        /// <summary>
        /// Handles player input.
        /// </summary>
        /// <param name="input"></param>
        public void HandleInput(XNInput input)
        {
            // Reads the pad for the player's index. The IsNewButtonPress calls below write their
            // out argument straight into this same field.
            GamePadState state = input.CurrentGamePadStates[(int)playerIndex];

            // Fire logic
            if (column != null)
            {
                if (giggaBeamActive)
                {
                    // While the beam lasts, Fire is requested every frame; repeating the same type
                    // keeps the running projectile and only adds particles and calls FirePlayer
                    // again.
                    Fire(PlayerProjectileType.GiggaBeam);
                }
                // Check which trigger(s) are pressed, if any, unless the gigga beam is active in which case the fire button means something different
                else
                {
                    if (state.Triggers.Left >= 0.5f && state.Triggers.Right >= 0.5f && dualTriggers == ButtonState.Released)
                    {
                        if (Wave.ActiveWave.UsesGiggaBeamBar)
                        {
                            // A full bar of 100 buys a repulse that drops tokens plus the gigga
                            // beam, and empties the bar. From 33 to 99 it buys a plain repulse for
                            // 25; for example, 40 becomes 15. Below 33 nothing happens, but the
                            // latch is still set.
                            if (giggaBeamBar.Energy == 100)
                            {
                                ActivateRepulse(true);
                                ActivateGiggaBeam();
                                giggaBeamBar.Energy = 0;
                            }
                            else if (giggaBeamBar.Energy >= 33)
                            {
                                ActivateRepulse(false);
                                giggaBeamBar.Energy -= 25;
                            }

                            // The latch is set only when the wave uses the bar, so in other waves
                            // the release branch below never has anything to reset.
                            dualTriggers = ButtonState.Pressed;
                        }
                    }
                    else if (state.Triggers.Left < 0.5f && state.Triggers.Right < 0.5f && dualTriggers == ButtonState.Pressed)
                    {
                        dualTriggers = ButtonState.Released;
                    }

                    // Any pressure on the right trigger keeps the flame going. Face-button shots
                    // are only checked while the trigger is fully released.
                    if (state.Triggers.Right > 0)
                    {
                        // Fire special
                        Fire(PlayerProjectileType.Flame);

                        XNInput.Rumble(playerIndex, TimeSpan.FromMilliseconds(100), 0.2f);

                        buttonRT = ButtonState.Pressed;
                    }
                    else
                    {
                        // Fire(null) finishes the flame once, on the first frame after release.
                        if (state.Triggers.Right == 0 && buttonRT == ButtonState.Pressed)
                        {
                            Fire(null);
                            XNInput.StopRumble();
                            buttonRT = ButtonState.Released;
                        }

                        // Each face button fires a basic shot in its own colour: A green, X blue,
                        // Y yellow, B red.
                        if (input.IsNewButtonPress(Buttons.A, playerIndex, out playerIndex))
                        {
                            // Fire basic shot
                            Fire(PlayerProjectileType.Shot, ProjectileType.Green);
                            XNInput.Rumble(playerIndex, TimeSpan.FromMilliseconds(100), 0.5f);
                        }

                        if (input.IsNewButtonPress(Buttons.X, playerIndex, out playerIndex))
                        {
                            // Fire basic shot
                            Fire(PlayerProjectileType.Shot, ProjectileType.Blue);
                            XNInput.Rumble(playerIndex, TimeSpan.FromMilliseconds(100), 0.5f);
                        }

                        if (input.IsNewButtonPress(Buttons.Y, playerIndex, out playerIndex))
                        {
                            // Fire basic shot
                            Fire(PlayerProjectileType.Shot, ProjectileType.Yellow);
                            XNInput.Rumble(playerIndex, TimeSpan.FromMilliseconds(100), 0.5f);
                        }

                        if (input.IsNewButtonPress(Buttons.B, playerIndex, out playerIndex))
                        {
                            // Fire basic shot
                            Fire(PlayerProjectileType.Shot, ProjectileType.Red);
                            XNInput.Rumble(playerIndex, TimeSpan.FromMilliseconds(100), 0.5f);
                        }
                    }
                }

                // Determine if the left thumbstick is held left or right to move
                if (Math.Abs(state.ThumbSticks.Left.X) > 0.35f)
                {
                    // Speed grows by 1.75 per second while the stick is pushed past 0.35, from
                    // 0.66 to the cap of 2 in about 0.77 seconds. Using the D-pad alone leaves it
                    // at 0.66.
                    moveSpeed = MathHelper.Clamp(moveSpeed + 1.75f * (float)gameTime.ElapsedGameTime.TotalSeconds, 0.66f, 2);
                }
                else
                {
                    moveSpeed = 0.66f;
                }

                // Can't change columns if already moving to one
                if (destinationColumn == null)
                {
                    // The stick takes precedence over the D-pad, and left is checked before right.
                    float x = state.ThumbSticks.Left.X;
                    int columnIndex = Column.Columns.IndexOf(column);

                    if (x < -0.35f || state.DPad.Left == ButtonState.Pressed)
                    {
                        // Can we move left?
                        if (columnIndex > 0)
                        {
                            destinationColumn = Column.Columns[columnIndex - 1];
                            direction = -1;
                        }
                    }
                    else if (x > 0.35f || state.DPad.Right == ButtonState.Pressed)
                    {
                        // Can we move right?
                        if (columnIndex < Column.Columns.Count - 1)
                        {
                            destinationColumn = Column.Columns[columnIndex + 1];
                            direction = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Causes the player to emerge from the lava.
        /// </summary>
        public void Emerge()
        {
            if(!emerged)
            {
                // Calls made after the rise has finished have no effect, so the rise plays once.
                emerge = true; // This is required to animate properly! Using this flag means we only need to activate this from the Wave base class
            }
        }

        /// <summary>
        /// Fires a player projectile.
        /// </summary>
        /// <param name="type"></param>
        private void Fire(PlayerProjectileType? type)
        {
            // With no colour, a Shot initialises nothing; this overload is used for Flame,
            // GiggaBeam and null.
            Fire(type, null);
        }

        /// <summary>
        /// Fires a player projectile.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="applyType"></param>
        private void Fire(PlayerProjectileType? type, ProjectileType? applyType)
        {
            // Stop firing on null, finish()
            if (type == null)
            {
                projectile.Finish();
            }
            else
            {
                Vector2 projectilePos = new Vector2(Position.X, Position.Y - 73);

                // Setup the projectile type
                if (type == PlayerProjectileType.Flame || type == PlayerProjectileType.GiggaBeam)
                {
                    // Can't do anything if already firing this type
                    if (projectile.Active)
                    {
                        if (type != projectile.Type)
                        {
                            projectile.Finish();
                        }
                    }

                    if (!projectile.Active)
                    {
                        projectile.Initialise((PlayerProjectileType)type);
                    }

                    if (type == PlayerProjectileType.Flame)
                    {
                        fireSpew.AddParticles(projectilePos, Color.Magenta, Color.DeepSkyBlue);
                    }
                    else
                    {
                        fireSpew.AddParticles(projectilePos, Color.Chartreuse, Color.Yellow);
                    }
                }
                else
                {
                    // Can it be activated?
                    if (applyType != null)
                    {
                        // The same single projectile object is re-initialised for every shot.
                        projectile.Initialise((PlayerProjectileType)type);

                        switch (applyType)
                        {
                            case ProjectileType.Green:
                                projectile.Colour = new Color(10, 253, 65);
                                break;
                            case ProjectileType.Blue:
                                projectile.Colour = new Color(30, 144, 255);
                                break;
                            case ProjectileType.Yellow:
                                projectile.Colour = new Color(255, 253, 8);
                                break;
                            case ProjectileType.Red:
                                projectile.Colour = new Color(253, 33, 10);
                                break;
                        }

                        fireSpew.AddParticles(projectilePos, projectile.Colour);
                    }
                }

                if (column != null)
                {
                    if (column.ProjectileStrings.ActiveCount > 0)
                    {
                        // Same height rule as in Update, but the current horizontal scale is kept.
                        projectile.Scale = new Vector2(projectile.Scale.X, (1.0f / projectile.CurrentAnimation.FrameSize.Y) * (projectile.CurrentAnimation.FrameSize.Y - column.LowestProjectile.Position.Y));
                    }
                    else
                    {
                        projectile.Scale = new Vector2(projectile.Scale.X, 1);
                    }

                    // For Flame and GiggaBeam the colour passed on is null.
                    column.FirePlayer(projectile, applyType);
                }
                else
                {
                    projectile.Scale = new Vector2(projectile.Scale.X, 1);
                }

                // We also need to attach the projectile to the player so it always stays perfectly on top
                projectile.Position = new Vector2(projectilePos.X, projectilePos.Y - projectile.Height / 2);
            }
        }

        /// <summary>
        /// Stops the player from firing the gigga beam or flamethrower.
        /// </summary>
        public void StopFiring()
        {
            // Undoes the shake, enhanced animation and looping sound that ActivateGiggaBeam
            // started.
            if(giggaBeamActive)
            {
                GameplayScreen.StopShake();
                giggaBeamActive = false;
                base.SetAnimation((int)PlayerAnimations.NORMAL);
                base.Play();

                giggabeamSoundInstance.Stop();
            }

            // Called whether or not the beam was active, so this also ends a flame.
            projectile.Finish();
        }

        /// <summary>
        /// Fires a repulse blast that can destroy all projectiles and optionally create collectibles for them.
        /// </summary>
        public void ActivateRepulse(bool addTokens)
        {
            // If the repulse causes collateral collectibles
            if (addTokens)
            {
                // Add the tokens!
                foreach (Column cc in Column.ActiveColumns)
                {
                    // Each projectile in every active column yields three SmallToken collectibles
                    // at its position. This runs before DestroyAll, so positions are read from the
                    // projectiles as they stood.
                    foreach (ProjectileString ps in cc.ProjectileStrings)
                    {
                        foreach (Projectile p in ps.Projectiles)
                        {
                            Column.AddCollectible(ProjectileType.SmallToken, p.Position, 200);
                            Column.AddCollectible(ProjectileType.SmallToken, p.Position, 200);
                            Column.AddCollectible(ProjectileType.SmallToken, p.Position, 200);
                        }
                    }
                }
            }

            Column.DestroyAll(false, false);
            barrier.Repulse();
        }

        /// <summary>
        /// Activates the gigga beam to fire.
        /// </summary>
        public void ActivateGiggaBeam()
        {
            // Resetting the duration restarts the 10-second limit that Update checks; the
            // 10-second shake matches it.
            giggaBeamDuration = TimeSpan.Zero;
            giggaBeamActive = true;
            GameplayScreen.Flash(new Color(Color.OrangeRed, 0.5f));
            GameplayScreen.Shake(playerIndex, 5, TimeSpan.FromSeconds(10));
            shockwave.Position = Position;
            // The shockwave starts small and opaque, and Update then grows and fades it.
            shockwave.Scale = new Vector2(0.1f);
            shockwave.Colour = Color.White;
            shockwaveActive = true;
            base.SetAnimation((int)PlayerAnimations.ENHANCED);
            base.Play();

            giggabeamSoundInstance.Play();
        }

        /// <summary>
        /// Assigns the player to a column.
        /// </summary>
        /// <param name="c"></param>
        public void AssignToColumn(Column c)
        {
            if (column != null)
            {
                // Clearing the old column first keeps only one column marked as holding the
                // player.
                column.PlayerActive = false;
            }

            column = c;
            column.PlayerActive = true;

            // Clear the destination anyway cause we just put the player here
            if (destinationColumn != null && !destinationColumn.Active)
            {
                // Only an inactive destination is dropped. An active one is kept, and Update keeps
                // steering toward it from the newly assigned column.
                destinationColumn = null;
            }
        }

        /// <summary>
        /// Hits a player with collateral damage.
        /// </summary>
        /// <param name="amount"></param>
        public void Hit(float amount)
        {
            // Collateral damage does not call WrongMove, so the streak and multiplier are kept.
            barrier.Hit(amount, Color.Red, false);

            // Nothing stops Destroy from running again, so each further hit that finds energy at
            // zero repeats the flash, shake and explosion sound.
            if (barrier.Energy == 0)
            {
                Destroy();
            }
        }

        /// <summary>
        /// Hits a player with a projectile.
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="type"></param>
        public void Hit(float amount, ProjectileType type)
        {
            // Applied before the damage, so every projectile hit costs streak and multiplier in
            // waves that use the medal bar.
            WrongMove();

            // Check the projectile type
            Color c = Color.White;
            // The colour only tints the barrier hit; a Black projectile shows as orange, and types
            // not listed stay white.
            switch (type)
            {
                case ProjectileType.Red:
                    c = Color.Red;
                    break;
                case ProjectileType.Green:
                    c = Color.LightGreen;
                    break;
                case ProjectileType.Blue:
                    c = Color.LightBlue;
                    break;
                case ProjectileType.Yellow:
                    c = Color.Yellow;
                    break;
                case ProjectileType.Black:
                    c = Color.Orange;
                    break;
            }

            barrier.Hit(amount, c, true);

            if (barrier.Energy == 0)
            {
                Destroy();
            }
        }

        /// <summary>
        /// Hits a player with a beam.
        /// </summary>
        /// <param name="amount"></param>
        public void Hit(float amount, Beam beam)
        {
            // Same as the projectile hit, except that the barrier is tinted with the beam's own
            // colour.
            WrongMove();

            barrier.Hit(amount, beam.Colour, true);

            if (barrier.Energy == 0)
            {
                Destroy();
            }
        }

        /// <summary>
        /// Destroys a player.
        /// </summary>
        private void Destroy()
        {
            // This flag stops the highlight from being drawn and makes Update emit smoke every
            // frame.
            destroyed = true;

            // If this is their longest streak, update it
            if (streak > longestStreak)
            {
                // Recorded here because the run ends with the destruction.
                longestStreak = streak;
            }

            GameplayScreen.Flash(new Color(Color.Red, 0.8f));
            GameplayScreen.Shake(playerIndex, 5, TimeSpan.FromSeconds(1));
            shockwave.Position = Position;
            shockwave.Scale = new Vector2(0.1f);
            shockwave.Colour = Color.OrangeRed;
            shockwaveActive = true;

            explodeSound.Play();
        }

        /// <summary>
        /// Adds to the player's score, optionally applying the streak and multiplier.
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="applyBonuses"></param>
        public void AddToScore(int amount, bool applyBonuses)
        {
            if (applyBonuses)
            {
                // The streak is added before multiplying: amount 10, streak 5 and multiplier 3
                // give (10 + 5) * 3 = 45.
                amount = (amount + this.streak) * multiplier;
            }

            this.score += amount;

            // The medal bar receives the same adjusted amount as the score.
            this.medalBar.AddScore(amount);
        }

        /// <summary>
        /// Reduces the streak and resets the multiplier after a wrong move.
        /// </summary>
        public void WrongMove()
        {
            // In waves without the medal bar, a wrong move changes nothing.
            if (Wave.ActiveWave.UsesMedalBar)
            {
                // If this is their longest streak, update it
                if (streak > longestStreak)
                {
                    // Recorded before the cut below so the longest run is not lost.
                    longestStreak = streak;
                }

                // Integer division removes a tenth rounded down: a streak of 25 becomes 23, and
                // any streak under 10 stays the same.
                this.streak -= streak / 10;
                this.multiplier = 1;
            }
        }

        /// <summary>
        /// Draws the player.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="batch"></param>
        public override void Draw(GameTime gameTime, SpriteBatch batch)
        {
            // The projectile or highlight is drawn first so the body, wheels and smoke cover its
            // base; the highlight is hidden while firing or once destroyed.
            if (projectile.Active)
            {
                projectile.Draw(gameTime, batch);
            }
            else if (!destroyed)
            {
                light.Draw(batch);
            }

            base.Draw(gameTime, batch);
            wheelL.Draw(batch);
            wheelR.Draw(batch);
            smoke.Draw(gameTime, batch);

            if (shockwaveActive)
            {
                shockwave.Draw(batch);
            }

            // Particles and the shockwave are drawn after the body so they show on top of it.
            wheelSparksLarge.Draw(gameTime, batch);
            wheelSparks.Draw(gameTime, batch);
            damageSmoke.Draw(gameTime, batch);
            fireSpew.Draw(gameTime, batch);
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        /// <summary>
        /// Returns true if the player has emerged from the lava yet.
        /// </summary>
        public bool Emerged
        {
            get { return emerged; }
        }

        /// <summary>
        /// Returns the player's current score.
        /// </summary>
        public int Score
        {
            get { return score; }
        }

        /// <summary>
        /// Returns the players current streak.
        /// </summary>
        public int Streak
        {
            get { return streak; }
            set { streak = value; }
        }

        /// <summary>
        /// Returns the player's longest streak.
        /// </summary>
        public int LongestStreak
        {
            get { return longestStreak; }
        }

        /// <summary>
        /// Returns the player's survival time.
        /// </summary>
        public TimeSpan SurvivalTime
        {
            get { return totalTimeElapsed; }
        }

        public int Multiplier
        {
            get { return multiplier; }
            set { multiplier = value; }
        }

        /// <summary>
        /// The new keyword hides the base property, so only assignments made through a Player-typed
        /// reference move the attached sprites.
        /// </summary>
        public new Vector2 Position
        {
            get { return base.Position; }
            set 
            { 
                base.Position = value;
                // The wheels sit a third of the sprite width either side of centre and 55 pixels
                // lower.
                wheelL.Position = new Vector2(value.X - base.Width / 3, value.Y + 55);
                wheelR.Position = new Vector2(value.X + base.Width / 3, value.Y + 55);
                smoke.Position = new Vector2(Position.X, Position.Y + 30);
                // The highlight sits above the sprite's top edge, moved 20 pixels down so that it
                // overlaps it.
                light.Position = new Vector2(value.X, value.Y - base.Height / 2 - light.Height / 2 + 20);
            }
        }

        public Barrier Barrier
        {
            get { return barrier; }
        }

        public GiggaBeamBar GiggaBeamBar
        {
            get { return giggaBeamBar; }
        }

        public bool GiggaBeamActive
        {
            get { return giggaBeamActive; }
        }

        public MedalBar MedalBar
        {
            get { return medalBar; }
        }

        public bool Destroyed
        {
            get { return destroyed; }
        }
    }
}
