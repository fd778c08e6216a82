using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XNVision;

namespace PyroManic
{
    internal delegate void BarrierTouchedDelegate();

    internal delegate void BarrierHitDelegate();

    internal delegate void WrongMoveDelegate();

    /// <summary>
    /// Owns every column through static lists, so Initialise must run before any column is built:
    /// the constructor loads from the shared content manager and adds itself to those lists.
    /// </summary>
    class Column
    {
        /// <summary>
        /// Fired when a touch event is detected at the bottom of the first touched column.
        /// </summary>
        public static event BarrierTouchedDelegate BarrierTouched;

        /// <summary>
        /// Fired when a paused projectile has stayed on the barrier long enough to hit it.
        /// </summary>
        public static event BarrierHitDelegate BarrierHit;

        /// <summary>
        /// Fired when a beam reaches the barrier.
        /// </summary>
        public static event WrongMoveDelegate WrongMove;

        #region Private Fields

        private Vector2 position;
        private Vector2 center;
        private Vector2 size;

        private static List<Column> columns;
        private static List<Column> activeColumns;

        private static ContentManager content;
        private static Texture2D shockwaveTexture;
        private static XNSprite clock;
        private static XNSprite clockHand;

        private static Player player;
        private bool playerActive;

        private XNAnimatedSprite collisionArrow;

        private static Rectangle safeArea;
        private float velocity    =  0.2f;
        private float gravity     =  1.0f;

        // Game time
        private static GameTime gameTime;

        // The highlight sprite
        private XNSprite highlight;

        // The napalm clump
        private Napalm napalm;

        // A pool of projectile strings
        private XNPool<ProjectileString> projectileStrings;

        // A pool of nodes that contain active beam sprites
        private static XNPool<Beam> beams;

        // A pool of nodes that contain collectibles
        private static XNPool<Projectile> collectibles;

        // A pool of nodes that contain collected projectiles
        private static XNPool<Projectile> collected;

        // A pool of shockwaves
        private static XNPool<XNSprite> shockwaveSprites;

        // A pool of floating text
        private static XNPool<XNText> floatingText;

        // The length of time that the projectile strings are stopped when an
        // active column hits the barrier
        private TimeSpan pauseTime = TimeSpan.Zero;

        // The status of the projectile strings in this column
        private bool stringsArePaused;

        // Sounds

        private static SoundEffect rightSound;
        private static SoundEffect wrongSound;
        private static SoundEffect collectSound;
        private static SoundEffect timeSound;
        private static SoundEffect explosionSound;

        // Particles
        
        private static XNParticleSystem explosion;
        private static XNParticleSystem explosionSparks;
        private static XNParticleSystem splash;

        // Special projectile effect

        private static bool slowTimeActive;
        private static TimeSpan slowTimeDuration;
        
        private static bool colourChangeActive;
        private static TimeSpan colourChangeDuration;
        private static ProjectileType colourChangeType;

        private static ShockwaveEffect shockwaveEffect;

        private bool highlightActive;
        private TimeSpan highlightDuration;
        private int highlightDivision;

        private bool indestructible;
        private bool incorrectAreIndestructible;

        private bool active;

        #endregion

        /// <summary>
        /// Constructor, initialises a column with a size and position.
        /// </summary>
        /// <param name="size">The size of the column.</param>
        /// <param name="position">The position of the column.</param>
        public Column(Vector2 size, Vector2 position)
        {
            this.size = size;
            this.position = position;

            // Calculate center
            center = new Vector2(position.X + size.X / 2, position.Y + size.Y / 2);

            // Must come after center is set, because the highlight, collision arrow and napalm are
            // all placed from it.
            LoadContent();

            // A new column is always registered as both existing and active. Only the Active
            // setter removes it from the active list.
            columns.Add(this);
            activeColumns.Add(this);
            active = true;

            // Create projectile string pool
            projectileStrings = new XNPool<ProjectileString>(5);
        }

        /// <summary>
        /// Loads content.
        /// </summary>
        private void LoadContent()
        {
            // Highlight
            highlight = new XNSprite(content.Load<Texture2D>("Backgrounds/blank"), center);
            // The highlight height tracks the column height. For example, a column 720 tall gives
            // a Y scale of 720 * 1.1 / 4 = 198.
            highlight.Scale = new Vector2(25, size.Y * 1.1f / 4);
            highlight.Colour = new Color(0.8f, 0.8f, 1f, 0.1f);

            // Collision arrow

            collisionArrow = new XNAnimatedSprite();
            collisionArrow.AddAnimation(new XNAnimation(
                content.Load<Texture2D>("Sprites/CollisionArrow"),
                new Vector2(96, 200), "Idle", 0.05f, XNAnimationDirection.RIGHT,
                true));
            collisionArrow.SetAnimation(0);
            collisionArrow.Play();
            // Placed from size.Y, not position.Y, so it sits 50 above the column's bottom only
            // when the column starts at Y = 0.
            collisionArrow.Position = new Vector2(center.X, size.Y - 50);

            // Napalm

            napalm = new Napalm(new Vector2(center.X, size.Y + 27), 230,
                content);

        }

        #region Static Methods

        /// <summary>
        /// Static initialiser
        /// </summary>
        /// <param name="p">The level's player.</param>
        /// <param name="contentManager">The level's content manager.</param>
        /// <param name="hudSafeArea">The safe are to use for the HUD.</param>
        /// <param name="effect">The shockwave effect.</param>
        public static void Initialise(Player p, ContentManager contentManager,
            Rectangle hudSafeArea, ShockwaveEffect effect)
        {
            player = p;
            // Lists from a previous level are emptied before being replaced. Old columns are then
            // no longer updated or drawn.
            if (columns != null)
            {
                columns.Clear();
                activeColumns.Clear();
            }

            columns = new List<Column>();
            activeColumns = new List<Column>();
            content = contentManager;
            safeArea = hudSafeArea;
            shockwaveEffect = effect;

            LoadStaticContent();

            // Global power-up effects are switched off for each level. Their timers are reset only
            // when an effect is activated.
            colourChangeActive = false;
            slowTimeActive = false;
        }

        /// <summary>
        /// Loads static content.
        /// </summary>
        private static void LoadStaticContent()
        {
            Beam.Initialise(content);
            // Pool sizes are fixed caps. Most add methods check AvailableCount and silently skip
            // the add when a pool is full.
            beams = new XNPool<Beam>(5);

            collectibles = new XNPool<Projectile>(200);
            collected = new XNPool<Projectile>(5);

            shockwaveSprites = new XNPool<XNSprite>(200);

            floatingText = new XNPool<XNText>(50);

            clock = new XNSprite(content.Load<Texture2D>("Sprites/Clock"),
                new Vector2(safeArea.Center.X, safeArea.Center.Y - 100));
            clock.Colour = new Color(Color.White, 110);
            clockHand = new XNSprite(content.Load<Texture2D>("Sprites/ClockHand"));
            clockHand.Origin = new Vector2(clockHand.Width / 2f, clockHand.Height - 20f);
            clockHand.Position = clock.Position;
            clockHand.Colour = new Color(Color.White, 110);

            shockwaveTexture = content.Load<Texture2D>("Sprites/Shockwave");

            explosion = new ParticleExplosion(content.Load<Texture2D>(
                "Particles/explosion"), 50);
            explosionSparks = new ParticleSparks(content.Load<Texture2D>(
                "Particles/explosion"), 50);
            splash = new ParticleSplash(content.Load<Texture2D>(
                "Particles/explosion"), 50);

            rightSound = content.Load<SoundEffect>("Sounds/GemCollected");
            wrongSound = content.Load<SoundEffect>("Sounds/GemCollected");
            collectSound = content.Load<SoundEffect>("Sounds/Collected");
            timeSound = content.Load<SoundEffect>("Sounds/Time");
            explosionSound = content.Load<SoundEffect>("Sounds/Explosion");
        }
        #endregion
        #region Public Instance Methods

        /// <summary>
        /// Adds a new projectile string.
        /// </summary>
        /// <param name="type">The projectile string type.</param>
        /// <param name="amount">The amount of projectiles in the string.</param>
        /// <param name="special">An optional special projectile.</param>
        /// <returns>The string that was added.</returns>
        public ProjectileString AddNewProjectileString(ProjectileType type,
            int amount, ProjectileType? special = null)
        {
            Vector2 fireFrom;
            // A string fired while another is still entering is stacked on top of the highest
            // projectile. For example, a top projectile at Y = -30 with height 40 gives Y = -50.
            // Otherwise the string starts 50 above the column top.
            if (IsFiring)
            {
                fireFrom = new Vector2(center.X, HighestProjectile.Position.Y -
                    HighestProjectile.Height / 2f);
            }
            else
            {
                fireFrom = new Vector2(center.X, position.Y - 50);
            }
            // Returns null when all five string slots are in use, so callers must handle a null
            // string.
            if (projectileStrings.AvailableCount > 0)
            {
                ProjectileString ps = projectileStrings.Get().Item;
                ps.Initialise(this, fireFrom, type, amount, special);
                ConformProjectileString(ps);
                return ps;
            }
            return null;
        }

        /// <summary>
        /// Adds a new projectile string.
        /// </summary>
        /// <param name="amount">The amount of projectiles in the string.</param>
        /// <param name="complexity">The complexity of the string; how many
        /// projectile types will make up the string.</param>
        /// <param name="special">An optional special projectile.</param>
        /// <returns>The string that was added.</returns>
        public ProjectileString AddNewProjectileString(int amount, int complexity,
            ProjectileType? special = null)
        {
            Vector2 fireFrom;
            // Same placement rule as the other overload.
            if (IsFiring)
            {
                fireFrom = new Vector2(center.X, HighestProjectile.Position.Y -
                    HighestProjectile.Height / 2f);
            }
            else
            {
                fireFrom = new Vector2(center.X, position.Y - 50);
            }
            // Null when the five-string pool is full.
            if (projectileStrings.AvailableCount > 0)
            {
                ProjectileString ps = projectileStrings.Get().Item;
                ps.Initialise(this, fireFrom, amount, complexity, special);
                ConformProjectileString(ps);
                return ps;
            }
            return null;
        }

        /// <summary>
        /// Adds a new projectile string.
        /// </summary>
        /// <param name="cloneProjectileString">The projectile string to clone.</param>
        /// <returns>The string that was added.</returns>
        public ProjectileString AddNewProjectileString(ProjectileString
            cloneProjectileString)
        {
            Vector2 fireFrom;
            // Same placement rule as the other overloads.
            if (IsFiring)
            {
                fireFrom = new Vector2(center.X, HighestProjectile.Position.Y -
                    HighestProjectile.Height / 2f);
            }
            else
            {
                fireFrom = new Vector2(center.X, position.Y - 50);
            }
            // Null when the five-string pool is full.
            if (projectileStrings.AvailableCount > 0)
            {
                ProjectileString ps = projectileStrings.Get().Item;
                ps.Initialise(this, fireFrom, cloneProjectileString);
                ConformProjectileString(ps);
                return ps;
            }
            return null;
        }

        /// <summary>
        /// Conforms a projectile string to the rules of the column if there
        /// are special effects active, to their respective type, etc.
        /// </summary>
        /// <param name="ps">The projectile string to conform.</param>
        private void ConformProjectileString(ProjectileString ps)
        {
            // While colour change runs, new strings take the forced colour too, so they match the
            // strings already recoloured.
            if (colourChangeActive)
            {
                ps.ReplaceAll(colourChangeType);
            }
            // The new string is already counted as active, so a count above 1 means an older
            // string exists. It copies the lowest string's speed so the strings keep their
            // spacing. A lone string takes the column velocity, which slow time may have halved.
            if (projectileStrings.ActiveCount > 1)
            {
                // Give new strings the velocity of the first string
                ps.Velocity = projectileStrings.OrderedList[0].Item.Velocity;
            }
            else
            {
                ps.Velocity = Velocity;
            }
            // Every new string restarts the column flash. Update fades it out.
            highlightActive = true;
        }

        /// <summary>
        /// Adds a collectible projectile.
        /// </summary>
        /// <param name="type">The type of projectile.</param>
        /// <param name="position">The position it starts at.</param>
        /// <param name="alpha">The starting alpha.</param>
        public static void AddCollectible(ProjectileType type,
            Vector2 position, byte alpha)
        {
            if (collectibles.AvailableCount > 0)
            {
                Projectile c = collectibles.Get().Item;
                c.Initialise(type);
                c.Position = position;
                // Collectibles pop upward at 2 to 5 per frame with a slight sideways drift.
                // UpdateAll then pulls them down.
                c.Velocity = new Vector2(XNMath.RandomBetween (-0.1f, 0.1f),
                    XNMath.RandomBetween(-2f, -5f));
                c.Colour = new Color(Color.White, alpha);
            }
        }

        /// <summary>
        /// Fires a player projectile.
        /// </summary>
        /// <param name="projectile">The player projectile.</param>
        /// <param name="applyType">If this is a number, then a beam expolsion
        /// will apply this type as a filter.</param>
        public void FirePlayer(PlayerProjectile projectile, ProjectileType? applyType)
        {
            // There is nothing to shoot at in an empty column.
            if (IsEmpty)
                return;

            // Check if there is a projectile  we can fire at
            ProjectileString ps = projectileStrings.OrderedList[0].Item;
            Projectile p = ps.LowestProjectile;
            // The shot only counts once the lowest projectile has at least partly crossed below
            // the top of the screen (Y = 0).
            if (p.Position.Y - (p.Height / 2f) <= 0)
                return;

            // At this point we know that we have a projectile in range and
            // we can fire, now check the player type

            // If the player used a type 1 or GigaBeam projectile, then this
            // was a successful shot, so nudge all projectiles to signal that
            // the colun is destroying a projectile

            if (projectile.Type == PlayerProjectileType.Flame ||
                projectile.Type == PlayerProjectileType.GiggaBeam)
            {
                // Every shot in range changes the string speeds, correct or not. A beam subtracts
                // 0.1 and other shots subtract 0.4. For example, a speed of 0.2 nudged by 0.4
                // becomes -0.2.
                NudgeProjectiles(0.1f);
            }
            else
            {
                NudgeProjectiles(0.4f);
            }

            // If the projectile strings were paused due to the bottom colliding
            // with the barrier, resume it because we fired at the barrior
            // (its getting destroyed)
            if (stringsArePaused && ps.Velocity < 0)
            {
                pauseTime = TimeSpan.Zero;
                stringsArePaused = false;
            }

            // Indestructible columns still get the nudge and unpause but never lose energy.
            if (indestructible)
                return;

            // Drain this projectile's energy by the player's projectile strength
            p.Energy -= projectile.Strength;

            // Check if this projectile is ready to despawn
            if (p.Energy == 0)
            {
                // Special case 1, the projectile is a black hole
                if (p.Type == ProjectileType.Black)
                {
                    // Black projectiles are scored whatever shot type was used, and they add 2 to
                    // the GiggaBeam bar.
                    if (Wave.ActiveWave.UsesGiggaBeamBar && !player.GiggaBeamActive)
                    {
                        player.GiggaBeamBar.Energy += 2; // Boost the GiggaBeamBar!
                    }

                    // Give the player the projectile's score
                    if (Wave.ActiveWave.UsesMedalBar)
                    {
                        player.AddToScore(p.ScoreValue, true);
                        player.Streak++;
                        AddFloatingText("+" + p.ScoreValue, p.Position, 0,
                            new Vector2(.3f), Color.White, XNTextAlignment.Centered);
                    }

                    // Play right sound
                    rightSound.Play(1, -0.05f, 0);

                    // Remove projectile
                    CreateExplosion(p.Position, p.Type, false);
                    RemoveLowestProjectile();
                    pauseTime = TimeSpan.Zero;
                    stringsArePaused = false;
                    return;
                }

                // Special case 2, the projectile is a meteor
                if (p.Type == ProjectileType.Meteor)
                {
                    // Give the player the projectile's score
                    if (Wave.ActiveWave.UsesMedalBar)
                    {
                        player.AddToScore(p.ScoreValue, true);
                        player.Streak++;
                        AddFloatingText("+" + p.ScoreValue, p.Position, 0,
                            new Vector2(.3f), Color.White, XNTextAlignment.Centered);
                    }
                    rightSound.Play(1, -0.1f, 0);
                    // Remove projectile
                    CreateExplosion(p.Position, p.Type, false);
                    RemoveLowestProjectile();
                    pauseTime = TimeSpan.Zero;
                    stringsArePaused = false;
                    return;
                }

                // Check if there is a custom type to use
                if (projectile.Type == PlayerProjectileType.GiggaBeam)
                {
                    // A GiggaBeam takes the target's own type, so it always counts as a correct
                    // match.
                    applyType = p.Type;
                }

                // With no type to compare, the drained projectile simply stays.
                if (applyType != null)
                {
                    // Correct match: score, a bar bonus of 5, then removal.
                    if (applyType == p.Type)
                    {
                        if (Wave.ActiveWave.UsesGiggaBeamBar && !player.GiggaBeamActive)
                        {
                            player.GiggaBeamBar.Energy += 5; // Boost the GiggaBeamBar!
                        }

                        // The player is correct

                        // Give the player the projectile's score
                        if (Wave.ActiveWave.UsesMedalBar)
                        {
                            player.AddToScore(p.ScoreValue, true);
                            player.Streak++;
                            AddFloatingText("+" + p.ScoreValue, p.Position, 0,
                                new Vector2(.3f), Color.White, XNTextAlignment.Centered);
                        }

                        rightSound.Play(1, 0, 0);

                        // Check if this is the last projectile and that we have a special
                        if (ps.Special != null && ps.Projectiles.ActiveCount == 2)
                        {
                            AddCollectible(ps.Special.Type, ps.Special.Position, 200);
                            CreateExplosion(ps.Special.Position, ps.Special.Type, true);
                            ps.RemoveSpecial();
                        }

                        // Remove projectile
                        CreateExplosion(p.Position, p.Type, false);

                        // A GiggaBeam kill also throws out three small tokens at the same spot.
                        if (projectile.Type == PlayerProjectileType.GiggaBeam)
                        {
                            AddCollectible(ProjectileType.SmallToken, p.Position, 200);
                            AddCollectible(ProjectileType.SmallToken, p.Position, 200);
                            AddCollectible(ProjectileType.SmallToken, p.Position, 200);
                        }

                        // Clearing the pause here means the next lowest projectile must touch the
                        // barrier again before it can start a new countdown.
                        pauseTime = TimeSpan.Zero;
                        stringsArePaused = false;
                        RemoveLowestProjectile();
                    }
                    else
                    {
                        // When wrong shots are ignored, a mismatch only costs the energy already
                        // drained.
                        if (!incorrectAreIndestructible)
                        {
                            // The player is wrong
                            if (p.SecondChance)
                            {
                                // Give the player a second chance!
                                AddFloatingText("oops!", p.Position, 0,
                                    new Vector2(.3f), Color.Red, 
                                    XNTextAlignment.Centered);
                                p.SecondChance = false;
                                return;
                            }
                            else
                            {
                                AddFloatingText("wrong!", p.Position, 0,
                                    new Vector2(.3f), Color.Red, XNTextAlignment.Centered);
                            }

                            wrongSound.Play(1, -1, 0);

                            // If this string has a special, explode it!
                            if (ps.Special != null)
                            {
                                CreateExplosion(ps.Special.Position, ps.Special.Type, true);
                                ps.RemoveSpecial();
                            }

                            // Remove projectile
                            CreateExplosion(p.Position, p.Type, false);
                            RemoveLowestProjectile();
                            pauseTime = TimeSpan.Zero;
                            stringsArePaused = false;

                            // Send beam towards player
                            CreateBeam(p.TrailColour);
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Adds a shockwave sprite to the shockwave pool.
        /// </summary>
        /// <param name="position">The position of the shockwave sprite.</param>
        /// <param name="colour">The colour of the shockwave sprite.</param>
        private static void AddShockwaveSprite(Vector2 position, Color colour)
        {
            // Shockwaves beyond the 200-slot pool are dropped.
            if (shockwaveSprites.AvailableCount > 0)
            {
                XNSprite ss = shockwaveSprites.Get().Item;
                ss.Initialise(shockwaveTexture);
                ss.Position = position;
                ss.Scale = new Vector2(0.1f);
                ss.Colour = colour;
            }
        }

        /// <summary>
        /// Adds floating text to the floating text pool.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="position">The position.</param>
        /// <param name="rotation">The rotation.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="colour">The colour.</param>
        /// <param name="alignment">The alignment.</param>
        private static void AddFloatingText(string text, Vector2 position,
            float rotation, Vector2 scale, Color colour, XNTextAlignment alignment)
        {
            // Text beyond the 50-slot pool is dropped.
            if (floatingText.AvailableCount > 0)
            {
                XNText xt = floatingText.Get().Item;
                xt.Initialise(text, position, rotation, scale, colour, alignment);
            }
        }

        /// <summary>
        /// Activates a bomb, destroying all projectiles and projectile strings
        /// in all columns.
        /// </summary>
        /// <param name="position">The poisition of the collectible that started
        /// this.</param>
        private static void ActivateBomb(Vector2 position)
        {
            // The bomb scores every projectile and frees the specials as collectibles. The
            // position argument is not used.
            DestroyAll(false, true);
        }

        /// <summary>
        /// Activates colour change, changes all active projectiles and
        /// strings to the same colour.
        /// </summary>
        private static void ActivateColourChange()
        {
            // Collecting this again restarts the 10-second timer and picks a new colour.
            colourChangeDuration = TimeSpan.Zero;
            colourChangeActive = true;

            // Next(0, 4) yields 0 to 3, so only the first four projectile types can be chosen.
            colourChangeType = (ProjectileType)XNMath.Random.Next(0, 4);

            foreach (Column c in columns)
            {
                foreach (ProjectileString ps in c.ProjectileStrings)
                {
                    ps.ReplaceAll(colourChangeType);
                    foreach (Projectile p in ps.Projectiles)
                    {
                        AddShockwaveSprite(p.Position, p.TrailColour);
                    }
                }
            }
        }

        /// <summary>
        /// Activates the player's multiplier.
        /// </summary>
        private static void ActivateMultiplier()
        {
            player.Multiplier++;
        }

        /// <summary>
        /// Activates slow time, slowing down all columns.
        /// </summary>
        private static void ActivateSlowTime()
        {
            // Speeds are halved only on the first pickup, so stacked pickups just extend the time.
            if (!slowTimeActive)
            {
                foreach (Column c in columns)
                {
                    // This must run before slowTimeActive is set, because the Velocity setter
                    // ignores writes while slow time is on.
                    c.Velocity = c.Velocity / 2;
                }
            }

            slowTimeDuration = TimeSpan.Zero;
            // Each pickup restarts the clock hand and the 10-second timer.
            clockHand.Rotation = 0;
            slowTimeActive = true;

            timeSound.Play();
        }

        /// <summary>
        /// Removes the lowest projectile in the column. Deletes the projectile
        /// string if it's empty.
        /// </summary>
        private void RemoveLowestProjectile()
        {
            // Assumes the column is not empty. Callers check IsEmpty or an active string first.
            XNPool<ProjectileString>.Node psn = projectileStrings.OrderedList[0];
            XNPool<Projectile>.Node pn = psn.Item.Projectiles.OrderedList[0];
            psn.Item.RemoveProjectile(pn);

            if (psn.Item.IsEmpty)
            {
                // An emptied string is handed back so its slot can be reused by
                // AddNewProjectileString.
                projectileStrings.Return(psn);
            }
        }

        /// <summary>
        /// Destroys all projectiles and projectile strings in the column.
        /// </summary>
        /// <param name="destroySpecials">Whether or not to destroy any of the specials.</param>
        /// <param name="addScore">Whether or not to add scores.</param>
        public void Destroy(bool destroySpecials, bool addScore)
        {
            foreach (ProjectileString ps in projectileStrings)
            {
                // Unless told to destroy them, specials drop as collectibles the player can still
                // catch.
                if (!destroySpecials && ps.Special != null)
                {
                    AddCollectible(ps.Special.Type, ps.Special.Position, 200);
                }
                foreach (Projectile p in ps.Projectiles)
                {
                    if (addScore)
                    {
                        player.AddToScore(p.ScoreValue, true);
                        player.Streak++;
                        AddFloatingText("+" + p.ScoreValue, p.Position, 0,
                            new Vector2(.3f), Color.White, XNTextAlignment.Centered);
                    }
                    CreateExplosion(p.Position, p.Type, true);
                }
                // The projectiles are cleared before the string pool itself, so returned strings
                // hold no stale projectiles.
                ps.Projectiles.Clear();
            }
            projectileStrings.Clear();
            // The column is empty afterwards, so any barrier countdown is cancelled.
            pauseTime = TimeSpan.Zero;
            stringsArePaused = false;
        }

        /// <summary>
        /// Destroys all projectiles and projectile strings in all columns.
        /// </summary>
        /// <param name="destroySpecials">Whether or not to destroy any of the specials.</param>
        /// <param name="addScore">Whether or not to add scores.</param>
        public static void DestroyAll(bool destroySpecials, bool addScore)
        {
            // Inactive columns are included, because this walks all columns and not just active
            // ones.
            foreach (Column c in columns)
            {
                c.Destroy(destroySpecials, addScore);
            }
            explosionSound.Play();

            // Do a really long screen shake
            GameplayScreen.Shake(player.PlayerIndex, 10,
                TimeSpan.FromSeconds(0.5));

            // The flash and the long shake happen once, however many columns were cleared.
            GameplayScreen.Flash(new Color(0.8f, 0.8f, 1f));
        }

        /// <summary>
        /// Stops all columns from what ever they are doing. Optionally
        /// destroys all active collectibles.
        /// </summary>
        /// <param name="destroyCollectibles">Set to true to destroy active collectibles.</param>
        public static void StopAllActive(bool destroyCollectibles)
        {
            foreach (Column c in columns)
            {
                // Napalm in every column is put out, and both global effects stop without their
                // timers being reset.
                c.napalm.Extinguish();
            }
            slowTimeActive = false;
            colourChangeActive = false;

            if (destroyCollectibles)
            {
                foreach (XNPool<Projectile>.Node pn in collectibles.ActiveNodes)
                {
                    CreateExplosion(pn.Item.Position, pn.Item.Type, true);
                    collectibles.Return(pn);
                }
            }
        }

        /// <summary>
        /// Creates a beam and fires it into the barrier.
        /// </summary>
        /// <param name="colour">The colour of the beam.</param>
        private void CreateBeam(Color colour)
        {
            Beam b = beams.Get().Item;
            // The beam spans the 1280-wide playfield from just above the top (Y = -25) down to the
            // barrier's top edge.
            b.Initialise(1280, new Vector2(640, -25), 
                player.Barrier.Sprite.BoundingRectangle.Top, colour);
        }

        /// <summary>
        /// Creates an explosion.
        /// </summary>
        /// <param name="position">The position to explode from.</param>
        /// <param name="type">The type of the projectile that is exploding.</param>
        /// <param name="contained">Set to true to make the explosion have no 
        /// colour and no shockwave.</param>
        private static void CreateExplosion(Vector2 position, ProjectileType type, bool contained)
        {
            Color colour1;
            Color colour2;

            // Non-colour types fall through to white particles.
            GetParticleColours(type, out colour1, out colour2);

            // Explosions

            if (!contained)
            {
                explosion.AddParticles(position, colour1, colour2);
                shockwaveEffect.Add(position);
            }
            explosionSparks.AddParticles(position);

            // Shockwave

            AddShockwaveSprite(position, Color.White);
        }

        /// <summary>
        /// Creates a splash, showing a deficit.
        /// </summary>
        /// <param name="position">The position to create the splash from.</param>
        /// <param name="type">The type of projectile causing the deficit.</param>
        private static void CreateSplash(Vector2 position, ProjectileType type)
        {
            Color colour1;
            Color colour2;

            GetParticleColours(type, out colour1, out colour2);
            // A splash uses the same colour pair as an explosion of that type.
            splash.AddParticles(position, colour1, colour2);
        }

        /// <summary>
        /// Gets the particle colours for a projectile type.
        /// </summary>
        /// <param name="type">The projectile type.</param>
        /// <param name="colour1">The first particle colour.</param>
        /// <param name="colour2">The second particle colour.</param>
        private static void GetParticleColours(ProjectileType type,
            out Color colour1, out Color colour2)
        {
            // White is the fallback for every type not listed below.
            colour1 = Color.White;
            colour2 = Color.White;

            switch (type)
            {
                case ProjectileType.Red:
                    colour1 = new Color(253, 33, 10);
                    colour2 = new Color(255, 53, 30);
                    break;
                case ProjectileType.Green:
                    colour1 = new Color(10, 253, 65);
                    colour2 = new Color(30, 255, 95);
                    break;
                case ProjectileType.Blue:
                    colour1 = new Color(30, 144, 255);
                    colour2 = new Color(50, 164, 255);
                    break;
                case ProjectileType.Yellow:
                    colour1 = new Color(255, 253, 8);
                    colour2 = new Color(255, 255, 28);
                    break;
                case ProjectileType.Black:
                    colour1 = new Color(0, 191, 255);
                    colour2 = new Color(176, 196, 222);
                    break;
                case ProjectileType.Meteor:
                    colour1 = new Color(0, 200, 255);
                    colour2 = new Color(50, 250, 255);
                    break;
            }
        }

        /// <summary>
        /// Nudges the projectiles in all projectile strings by a specified amount.
        /// Will create the effect of the projectiles "progressing" w/o affecting
        /// velocity (unless the nudge is too extreme)
        /// </summary>
        /// <param name="amount">The amount to nudge by.</param>
        public void NudgeProjectiles(float amount)
        {
            // Velocity is lowered by the amount rather than moving positions directly.
            foreach (ProjectileString ps in projectileStrings)
            {
                ps.Velocity -= amount;
            }
        }

        /// <summary>
        /// Moves the projectiles in the projectile string, does not change the velocity
        /// so if the positions are jumped to far this will always end up in disaster!
        /// </summary>
        /// <param name="amount">The amount to move.</param>
        public void MoveProjectiles(int amount)
        {
            // Positions jump, velocity is unchanged.
            foreach (ProjectileString ps in projectileStrings)
            {
                foreach (Projectile p in ps.Projectiles)
                {
                    p.Position = new Vector2(p.Position.X, p.Position.Y + amount);
                }
            }
        }

        #region Update and Draw

        /// <summary>
        /// Updates the column.
        /// </summary>
        /// <param name="gameTime"></param>
        private void Update(GameTime gameTime)
        {
            // Update projectile strings
            if (projectileStrings.ActiveCount > 0)
            {
                // Strings move before the barrier check, so the check sees this frame's positions.
                foreach (ProjectileString ps in projectileStrings)
                {
                    ps.Update(gameTime);
                }

                // Get the first string that we are going to check for a collision
                // with the barrier
                ProjectileString ps0 = projectileStrings.OrderedList[0].Item;
                {
                    // Get the projectile that is going to respond
                    Projectile p0 = ps0.LowestProjectile;

                    // If the barrier has enery
                    if (player.Barrier.Energy > 0)
                    {
                        // Check if the lowest projectile has hit the top of the
                        // barrier
                        if (p0.Position.Y >= player.Barrier.Sprite.BoundingRectangle.Top)
                        {
                            // The first frame of contact fires BarrierTouched and starts the
                            // pause. pauseTime is zero here, so the countdown begins on the next
                            // frame.
                            if (!stringsArePaused && pauseTime == TimeSpan.Zero)
                            {
                                // Stop all the otherstrings
                                BarrierTouched();
                                stringsArePaused = true;
                            }
                            else if (stringsArePaused)
                            {
                                // Contact must last more than one second of game time before the
                                // barrier takes damage.
                                pauseTime += gameTime.ElapsedGameTime;

                                // Check if the pause time has passed, in which case,
                                // the barrier is hit!
                                if (pauseTime.TotalSeconds > 1)
                                {
                                    // Create a deficit
                                    player.Hit(5, p0.Type);

                                    // Remove special
                                    if (ps0.Special != null)
                                    {
                                        CreateExplosion(ps0.Special.Position,
                                            ps0.Special.Type, true);
                                        ps0.RemoveSpecial();
                                    }

                                    // Remove projectile
                                    if (!ps0.IsEmpty)
                                    {
                                        CreateSplash(p0.Position, p0.Type);
                                        RemoveLowestProjectile();
                                    }
                                    else
                                    {
                                        // Remove the whole string
                                        projectileStrings.Return(
                                            projectileStrings.OrderedList[0]);
                                    }

                                    // Notify that the barrier was hit
                                    BarrierHit();

                                    // The countdown is reset, so the next lowest projectile must
                                    // touch the barrier again to start its own.
                                    pauseTime = TimeSpan.Zero;
                                    stringsArePaused = false;

                                    // Add to napalm if the player is inactive
                                    if (!PlayerActive)
                                    {
                                        // Each unanswered hit while the player is inactive grows
                                        // this column's napalm by 1.
                                        napalm.FlameSize += 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Update highlight

            if (highlightActive)
            {
                // Alpha falls as 0.8 / (steps + 1): 0.8, then 0.4, down to 0.04 at step 19. A step
                // passes after each stretch of more than 50 ms, so the flash lasts about a second.
                highlight.Colour = new Color(0.8f, 0.8f, 1f,
                    0.8f / (highlightDivision + 1));
                highlightDuration += gameTime.ElapsedGameTime;
                if (highlightDuration.TotalMilliseconds > 50)
                {
                    highlightDivision++;
                    if (highlightDivision == 20)
                    {
                        highlightActive = false;
                        highlightDivision = 0;
                    }
                    highlightDuration = TimeSpan.Zero;
                }
            }

            // Update napalm
            napalm.Update(gameTime);
            // A maxed flame damages the player in proportion to elapsed time, which is 1 per
            // second of play.
            if (napalm.IsFlameMaxed)
            {
                // Damage the player
                player.Hit((float)gameTime.ElapsedGameTime.TotalSeconds);
            }
        }

        /// <summary>
        /// Updates all columns.
        /// </summary>
        /// <param name="time"></param>
        public static void UpdateAll(GameTime time)
        {
            // Kept in a static field for the per-column updates.
            gameTime = time;
            foreach (Column c in columns)
            {
                c.Update(gameTime);
            }

            // Update beams
            foreach (XNPool<Beam>.Node n in beams.ActiveNodes)
            {
                n.Item.Update(gameTime);
                // A beam that has finished its travel counts as a hit on the player.
                if (!n.Item.IsActive)
                {
                    // Hit the player with the beam
                    player.Hit(2, n.Item);

                    // Return this node to the pool
                    beams.Return(n);

                    if (WrongMove != null)
                    {
                        WrongMove();
                    }
                }
            }

            // Update collectible projectile pool
            foreach (XNPool<Projectile>.Node n in collectibles.ActiveNodes)
            {
                Projectile p = n.Item;
                p.Update(gameTime);

                // Update the collectible
                p.Velocity = new Vector2(p.Velocity.X * (1.02f + 
                    (float)gameTime.ElapsedGameTime.TotalSeconds),
                    p.Velocity.Y + 15 * (float)gameTime.ElapsedGameTime.TotalSeconds);
                p.Position = Vector2.Add(p.Position, p.Velocity);

                // Check if it has fallen past the screen
                if (p.Position.Y >= columns[0].Size.Y)
                {
                    collectibles.Return(n);
                    CreateSplash(p.Position, p.Type);
                }
                else if (p.BoundingRectangle.Intersects(player.BoundingRectangle))
                {
                    bool addToCollected = true;

                    switch (p.Type)
                    {
                        case ProjectileType.Bomb:
                            collectSound.Play();
                            AddFloatingText("BOMB!!", p.Position, 0, new Vector2(1f),
                                Color.White, XNTextAlignment.Centered);
                            CreateExplosion(p.Position, p.Type, true);
                            ActivateBomb(p.Position);
                            break;
                        case ProjectileType.ColourChange:
                            collectSound.Play();
                            AddFloatingText("SWITCH!!", p.Position, 0, new Vector2(1f),
                                Color.White, XNTextAlignment.Centered);
                            CreateExplosion(p.Position, p.Type, true);
                            ActivateColourChange();
                            break;
                        case ProjectileType.GiggaBeam:
                            collectSound.Play();
                            AddFloatingText("GIGGA BEAM!!", p.Position, 0, new Vector2(1f),
                                Color.White, XNTextAlignment.Centered);
                            CreateExplosion(p.Position, p.Type, true);
                            player.GiggaBeamBar.Energy = 100;
                            break;
                        case ProjectileType.Multiply:
                            collectSound.Play();
                            AddFloatingText("MULTIPLIER!!", p.Position, 0, new Vector2(1f),
                                Color.White, XNTextAlignment.Centered);
                            CreateExplosion(p.Position, p.Type, true);
                            ActivateMultiplier();
                            break;
                        case ProjectileType.Time:
                            collectSound.Play();
                            AddFloatingText("SLOW TIME!!", p.Position, 0, new Vector2(1f),
                                Color.White, XNTextAlignment.Centered);
                            CreateExplosion(p.Position, p.Type, true);
                            ActivateSlowTime();
                            break;
                        case ProjectileType.Token:
                            rightSound.Play(1, 0.25f, 0);
                            AddFloatingText("BIG POINTS!!", p.Position, 0, new Vector2(1.5f),
                                Color.Gold, XNTextAlignment.Centered);
                            CreateExplosion(p.Position, p.Type, true);
                            break;
                        default:
                            rightSound.Play(1, 0.25f, 0);
                            AddFloatingText("+" + p.ScoreValue, p.Position, 0, new Vector2(1f),
                                Color.White, XNTextAlignment.Centered);
                            CreateExplosion(p.Position, p.Type, true);
                            // Plain score pickups skip the collected animation on the player.
                            addToCollected = false;
                            break;
                    }

                    collectibles.Return(n);

                    // Show the collected effect on the player
                    if (addToCollected)
                    {
                        // The copy follows the player while it grows and fades out.
                        Projectile cp = collected.Get().Item;
                        cp.Initialise(p.Type);
                        cp.Colour = Color.White;
                    }

                    // Add score if the wave uses the medal bar
                    if (Wave.ActiveWave.UsesMedalBar)
                    {
                        // Pickups score with false where shots pass true, and they don't touch the
                        // streak.
                        player.AddToScore(p.ScoreValue, false);
                    }
                }
            }

            // Update collected projectiles
            foreach (XNPool<Projectile>.Node n in collected.ActiveNodes)
            {
                Projectile p = n.Item;
                p.Position = player.Position;
                p.Scale = new Vector2(p.Scale.X +
                    10 * (float)gameTime.ElapsedGameTime.TotalSeconds);
                p.Rotation += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Alpha drops by 2 per second, so a fully opaque copy is gone in about half a
                // second.
                p.Colour = new Color(Color.White, MathHelper.Clamp(
                    p.Colour.ToVector4().W -
                    2 * (float)gameTime.ElapsedGameTime.TotalSeconds, 0, 1));
                if (p.Colour.A == 0)
                {
                    collected.Return(n);
                }
                p.Update(gameTime);
            }

            // Continue slow time if it's still active
            if (slowTimeActive)
            {
                // 0.01 per millisecond turns the hand 10 radians per second, counter-clockwise.
                clockHand.Rotation -= 0.01f * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                slowTimeDuration += gameTime.ElapsedGameTime;
                // Slow time lasts 10 seconds from the latest pickup. Ending it only re-enables the
                // Velocity setter.
                if (slowTimeDuration.TotalSeconds >= 10)
                {
                    slowTimeActive = false;
                }
            }

            // Continue colour change if it's still active
            if (colourChangeActive)
            {
                colourChangeDuration += gameTime.ElapsedGameTime;
                // Colour change also lasts 10 seconds, after which new strings keep their own
                // colours.
                if (colourChangeDuration.TotalSeconds >= 10)
                {
                    colourChangeActive = false;
                }
            }

            // Update particle explosions
            explosion.Update(gameTime);
            explosionSparks.Update(gameTime);
            splash.Update(gameTime);

            // Update shockwave pool
            foreach (XNPool<XNSprite>.Node n in shockwaveSprites.ActiveNodes)
            {
                Vector4 col = n.Item.Colour.ToVector4();
                // Fades at 2 alpha per second while the ring grows 5 scale per second. It is
                // returned once the alpha reaches zero.
                col.W = col.W > 0 ? (col.W -
                    2 * (float)gameTime.ElapsedGameTime.TotalSeconds) : 0;
                n.Item.Colour = new Color(col);

                n.Item.Scale = new Vector2(n.Item.Scale.X +
                    5 * (float)gameTime.ElapsedGameTime.TotalSeconds);

                if (col.W == 0)
                {
                    shockwaveSprites.Return(n);
                }
            }

            // Update floating text pool
            foreach (XNPool<XNText>.Node n in floatingText.ActiveNodes)
            {
                Vector4 col = n.Item.Colour.ToVector4();
                col.W = col.W > 0 ? (col.W -
                    2 * (float)gameTime.ElapsedGameTime.TotalSeconds) : 0;
                n.Item.Colour = new Color(col);

                // The text rises 0.1 per millisecond, which is 100 per second, while fading over
                // about half a second.
                n.Item.Position = new Vector2(n.Item.Position.X,
                    n.Item.Position.Y - 0.1f * 
                    (float)gameTime.ElapsedGameTime.TotalMilliseconds);

                n.Item.Scale = new Vector2(n.Item.Scale.X +
                    (2 * (float)gameTime.ElapsedGameTime.TotalSeconds));

                if (col.W == 0)
                {
                    floatingText.Return(n);
                }
            }
        }

        /// <summary>
        /// Draws the column.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        private void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Highlight
            if (highlightActive)
                highlight.Draw(spriteBatch);

            // Collision arrow
            if (stringsArePaused)
            {
                // The arrow shows only while a projectile is resting on the barrier.
                collisionArrow.Draw(gameTime, spriteBatch);
            }

            // There may be multiple projectile strings - draw all of them
            foreach (ProjectileString ps in projectileStrings)
            {
                ps.Draw(gameTime, spriteBatch);
            }

            // Draw napalm
            napalm.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// Draws all columns.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        public static void DrawAll(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draw the clock
            if (slowTimeActive)
            {
                // The clock is drawn first so it sits behind the columns.
                clock.Draw(spriteBatch);
                clockHand.Draw(spriteBatch);
            }

            // Draw columns
            foreach (Column c in columns)
            {
                c.Draw(gameTime, spriteBatch);
            }

            // Draw beams
            foreach (Beam b in beams)
            {
                b.Draw(spriteBatch);
            }

            // Draw the shockwaves
            foreach (XNSprite ss in shockwaveSprites)
            {
                ss.Draw(spriteBatch);
            }

            explosion.Draw(gameTime, spriteBatch);
            explosionSparks.Draw(gameTime, spriteBatch);
            splash.Draw(gameTime, spriteBatch);

            // Draw the collectibles
            foreach (Projectile c in collectibles)
            {
                c.Draw(gameTime, spriteBatch);
            }

            // Draw the collected collectibles
            foreach (Projectile c in collected)
            {
                c.Draw(gameTime, spriteBatch);
            }

            // Draw the floating text
            foreach (XNText xt in floatingText)
            {
                xt.Draw(spriteBatch);
            }
        }

        #endregion

        #endregion

        #region Properties

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector2 Center
        {
            get { return center; }
            set { center = value; }
        }

        public Vector2 Size
        {
            get { return size; }
            set { size = value; }
        }

        public static List<Column> Columns
        {
            get { return columns; }
        }

        public static List<Column> ActiveColumns
        {
            get { return activeColumns; }
        }

        /// <summary>
        /// Only active columns are considered.
        /// </summary>
        public static IEnumerable<Column> EmptyColumns
        {
            get
            {
                foreach (Column c in activeColumns)
                {
                    if (c.IsEmpty)
                        yield return c;
                }
            }
        }

        /// <summary>
        /// Counts the same set as EmptyColumns.
        /// </summary>
        public static int EmptyCount
        {
            get
            {
                int total = 0;
                foreach (Column c in activeColumns)
                {
                    if (c.IsEmpty)
                        total++;
                }
                return total;
            }
        }

        /// <summary>
        /// Gets whether or not the column is firing projectiles
        /// </summary>
        public bool IsFiring
        {
            get
            {
                // The column counts as firing while its top projectile is still above the column's
                // top edge, which means a string is still entering.
                if (!IsEmpty && HighestProjectile.Position.Y < position.Y)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets whether or not the column is empty
        /// </summary>
        public bool IsEmpty
        {
            get { return (projectileStrings.ActiveCount == 0); }
        }

        /// <summary>
        /// Checks all columns, including inactive ones.
        /// </summary>
        public static bool IsAllEmpty
        {
            get
            {
                foreach (Column c in columns)
                {
                    if (!c.IsEmpty)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets or sets whether or not player is active (and not being hit).
        /// Setting it extinguishes any active napalm in the column.
        /// </summary>
        public bool PlayerActive
        {
            get { return playerActive; }
            set
            {
                // Any napalm is put out whenever the flag is written, whatever the new value.
                if (napalm.IsActive)
                {
                    napalm.Extinguish();
                }
                playerActive = value;
            }
        }

        /// <summary>
        /// Gets the column's projectile strings
        /// </summary>
        public XNPool<ProjectileString> ProjectileStrings
        {
            get { return projectileStrings; }
        }

        public Projectile HighestProjectile
        {
            get
            {
                if (!IsEmpty)
                {
                    // The last ordered string holds the highest projectile. The first string holds
                    // the lowest.
                    return 
                        projectileStrings.OrderedList[projectileStrings.ActiveCount - 1].Item.HighestProjectile;
                }
                return null;
            }
        }

        public Projectile LowestProjectile
        {
            get
            {
                if (projectileStrings.ActiveCount > 0)
                {
                    return projectileStrings.OrderedList[0].Item.LowestProjectile;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the column's velocity. All projectiles in this column
        /// have this default velocity for any new ProjectileStrings
        /// </summary>
        public float Velocity
        {
            get { return velocity; }
            set 
            {
                // Writes are ignored while slow time runs, which keeps the halved speed fixed.
                if (!slowTimeActive)
                    velocity = value; 
            }
        }

        /// <summary>
        /// Gets or sets the column's gravity.
        /// </summary>
        public float Gravity
        {
            get { return gravity; }
            set { gravity = value; }
        }

        /// <summary>
        /// Gets or sets whether or not that projectiles in this column cannot
        /// be destroyed if the player if they're correct
        /// </summary>
        public bool Indestructible
        {
            get { return indestructible; }
            set { indestructible = value; }
        }

        /// <summary>
        /// Gets or sets whether or not that projectiles in this column cannot
        /// be destroyed if the player if they're incorrect
        /// </summary>
        public bool IncorrectAreIndestructible
        {
            get { return incorrectAreIndestructible; }
            set { incorrectAreIndestructible = value; }
        }

        /// <summary>
        /// Gets or sets whether or not that the column is active
        /// </summary>
        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
                if (active)
                {
                    // The Contains check keeps a column from being listed twice when it is
                    // reactivated.
                    if (!activeColumns.Contains(this))
                    {
                        activeColumns.Add(this);
                    }
                }
                else
                {
                    // Deactivating a column clears it with no score and destroys its specials.
                    Destroy(true, false);
                    activeColumns.Remove(this);
                } 
            }
        }

        /// <summary>
        /// Gets whether or not the projectile strings are paused
        /// </summary>
        public bool StringsArePaused
        {
            get { return stringsArePaused; }
        }
        #endregion
    }
}
