/*
 * Animates the main-menu title art. LoadContent loads the textures, lays the pieces out from a few
 * anchor positions and starts the menu music; UnloadContent stops the music and frees the assets.
 * Update runs a repeating cycle in which the large and small cogs ease through half a turn in
 * opposite directions over two seconds, then rest for three seconds. During that rest a slam sound
 * plays and the screen shakes for half a second. Update also keeps the P cog, R cogs and O
 * spinning, rocks the Y and feeds sparks at the O. Draw layers everything in one immediate batch,
 * offset by the shake and faded by the transition.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using XNVision;

namespace PyroManic
{
    /// <summary>
    /// Background for the main menu.
    /// </summary>
    class MainMenuBackgroundScreen : XNScreen
    {
        /// <summary>
        /// Created once and reused if LoadContent runs again; every asset loaded through it is
        /// released together in UnloadContent.
        /// </summary>
        ContentManager content;
        Texture2D bg;
        XNSprite p, plunger, y, r, rCogTop, rCogBottom, o, pCog;
        XNSprite cogS, cogL;
        /// <summary>
        /// Time left before the next cog switch. It starts at zero, so the first Update begins a
        /// switch at once.
        /// </summary>
        TimeSpan switchDuration;
        /// <summary>
        /// True while the cogs are easing through a switch; while it is set, switchDuration is not
        /// counted down.
        /// </summary>
        bool switching;
        SoundEffect switchSound;
        /// <summary>
        /// Cog angle at the start of the current switch; each switch ends half a turn past it.
        /// </summary>
        float cogRotation;
        float plungerAdjust;
        /// <summary>
        /// Rocking rate of the Y in radians per millisecond, either 0.001 or -0.001; it also drives
        /// the plunger's sideways drift.
        /// </summary>
        float yAdjust;
        XNParticleSystem catherineWheel;
        /// <summary>
        /// cogTween is the 0 to 1 progress of the current switch.
        /// </summary>
        float tween, cogTween;
        /// <summary>
        /// Set for the half second after a switch lands; shakeDuration counts time within it and is
        /// zeroed when it ends.
        /// </summary>
        bool shake;
        TimeSpan shakeDuration;
        Song music;

        /// <summary>
        /// Ctor
        /// </summary>
        public MainMenuBackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        
        #region Loading and Unloading

        /// <summary>
        /// Load sprites etc.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            bg = content.Load<Texture2D>("Backgrounds/title_bg");
            p = new XNSprite(content.Load<Texture2D>("Sprites/Title/p"));
            plunger = new XNSprite(content.Load<Texture2D>("Sprites/Title/plunger"));
            y = new XNSprite(content.Load<Texture2D>("Sprites/Title/y"));
            r = new XNSprite(content.Load<Texture2D>("Sprites/Title/r"));
            rCogTop = new XNSprite(content.Load<Texture2D>("Sprites/Title/r_cog"));
            // Both R cogs share one texture; the bottom one is mirrored below and spins the other
            // way in Update.
            rCogBottom = new XNSprite(content.Load<Texture2D>("Sprites/Title/r_cog"));
            o = new XNSprite(content.Load<Texture2D>("Sprites/Title/o"));
            pCog = new XNSprite(content.Load<Texture2D>("Sprites/Title/p_cog"));
            cogS = new XNSprite(content.Load<Texture2D>("Sprites/Title/cog_small"));
            cogL = new XNSprite(content.Load<Texture2D>("Sprites/Title/cog_large"));

            // The small cog shares the large cog's centre, and the P and Y are pinned to pCog and
            // cogL, so moving these anchors moves those pieces too.
            cogL.Position = new Vector2(270, 160);
            cogS.Position = cogL.Position;
            pCog.Position = new Vector2(150, 130);

            p.Origin = new Vector2(86, 90);
            p.Position = pCog.Position;
            // The plunger's X includes half its own width, so its placement depends on the texture
            // size; Update then slides it sideways every frame.
            plunger.Position = new Vector2(p.Position.X + 77 + plunger.Width / 2, p.Position.Y + 157);

            // Origin is the pivot that Rotation turns about, so the Y rocks about this point while
            // sitting on the large cog's centre.
            y.Origin = new Vector2(57, 58);
            y.Position = cogL.Position;

            r.Position = new Vector2(422, 193);
            // The R cogs and the O are placed by offsets from r, so moving r moves all four
            // together.
            rCogTop.Position = new Vector2(r.Position.X - 63, r.Position.Y - 88);
            rCogBottom.Position = new Vector2(r.Position.X - 63, r.Position.Y - 9);
            rCogBottom.Effect = SpriteEffects.FlipHorizontally;
            o.Position = new Vector2(r.Position.X + 79, r.Position.Y - 64);

            // Spark effect drawn at the O; 3 is passed to the base system as its effect count.
            catherineWheel = new ParticleCatherineWheel(content.Load<Texture2D>("Particles/sparks"), 3);
            switchSound = content.Load<SoundEffect>("Sounds/CogSlam");

            music = content.Load<Song>("Music/menu");
            // Music starts with the screen and is stopped again in UnloadContent.
            MediaPlayer.Play(music);
        }

        /// <summary>
        /// Unloads the content.
        /// </summary>
        public override void UnloadContent()
        {
            MediaPlayer.Stop();
            content.Unload();
        }

        #endregion

        public override void Update(GameTime gameTime, bool screenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false instead of coveredByOtherScreen means the base never sees this screen
            // as covered by the menu drawn above it.
            base.Update(gameTime, screenHasFocus, false);

            // Once the screen has transitioned off, base.Update has removed it and unloaded its
            // content, so the switch sound can no longer be played.
            if (IsExiting && TransitionPosition == 1)
                return;

            if (switching)
            {
                // Progress rises by 0.0005 per millisecond, so a switch takes 2000 ms. At about
                // 16.7 ms per frame that is roughly 0.0083 a frame.
                cogTween += 0.0005f * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                cogTween = MathHelper.Clamp(cogTween, 0, 1);

                //tween the rotation on the cogs
                float quadratic = (float)Math.Pow(cogTween, 2);

                float rotation = cogRotation;
                // Squaring the progress makes the turn start slowly and speed up. At halfway the
                // cogs have covered a quarter of π, and at the end they sit exactly half a turn
                // past cogRotation.
                rotation += quadratic * MathHelper.Pi;

                cogL.Rotation = rotation;
                // The small cog turns by the same amount in the opposite direction, as meshed
                // gears would.
                cogS.Rotation = -rotation;

                // The exact comparison works because the clamp above pins the final value to 1.
                if (cogTween == 1)
                {
                    cogTween = 0;
                    switching = false;
                    // Three seconds of rest follow; the sound and the shake mark the moment the
                    // cogs land.
                    switchDuration = TimeSpan.FromSeconds(3);
                    switchSound.Play(0.25f, -1, 0);
                    shake = true;
                }
            }
            else
                switchDuration -= gameTime.ElapsedGameTime;

            //switch the logo around
            if (!switching && switchDuration.TotalSeconds <= 0)
            {
                // Each switch adds π, so starting from 0 the cogs reach π and then 2π. At 2π the
                // start angle resets to 0, which keeps the angle within one turn instead of
                // growing forever.
                cogRotation = cogL.Rotation >= MathHelper.TwoPi ? 0 : cogL.Rotation;
                switching = true;
            }

            if (shake)
            {
                shakeDuration += gameTime.ElapsedGameTime;

                // The shake ends on the first frame past half a second, and its timer is zeroed
                // for the next switch.
                if (shakeDuration.TotalSeconds > 0.5)
                {
                    shake = false;
                    shakeDuration = TimeSpan.Zero;
                }
            }

            // The plunger moves left at 0.1 px per millisecond while the Y's rotation increases
            // and right while it decreases. Equal times each way keep it within a fixed range.
            plunger.Position = new Vector2(plunger.Position.X - (yAdjust * 100 * (float)gameTime.ElapsedGameTime.TotalMilliseconds), plunger.Position.Y);

            //update the little cog on the P
            pCog.Rotation -= 0.002f * (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            //bounce the little Y
            if (y.Rotation <= 0)
                yAdjust = 0.001f;
            else if (y.Rotation >= 0.2f)
                yAdjust = -0.001f;

            // The Y rocks between 0 and 0.2 radians at 0.001 rad/ms, about 200 ms each way. It can
            // pass a limit by one frame's step before the checks above reverse it.
            y.Rotation += yAdjust * (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            //spin the R's cogs
            rCogTop.Rotation += 0.002f * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // Same rate as the top cog, 0.002 rad/ms, but in the opposite direction.
            rCogBottom.Rotation -= 0.002f * (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            //spin the catherine wheel
            o.Rotation += 0.006f * (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // New sparks are added every frame at the O's centre, so the emission rate follows the
            // frame rate.
            catherineWheel.AddParticles(o.Position);
            catherineWheel.Update(gameTime);
        }

        /// <summary>
        /// Draws the background screen behind the main menu.  This must draw the screen over the *entire* viewport.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Get a SpriteBatch from our ScreenManager
            SpriteBatch sb = ScreenManager.SpriteBatch;

            // Get the resolution from the graphics device
            Viewport view = ScreenManager.GraphicsDevice.Viewport;

            // Create a rectangle that is the exact size of the window with a top left point of (0, 0)
            Rectangle spriteRectangle = new Rectangle(0, 0, view.Width, view.Height);

            // All four channels take TransitionAlpha, so under non-premultiplied blending the
            // sprites both darken and fade while the screen transitions.
            Color clr = new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha);

            //perform a shake?
            Matrix trans = Matrix.Identity;
            if (shake)
                trans = Matrix.CreateTranslation(new Vector3((float)(XNMath.Random.NextDouble() * 6 - 3), (float)(XNMath.Random.NextDouble() * 6 - 3), 0));

            // Draw the background
            string copyright = "PyroManic - Solo copyright (C)2009 valvonia. All rights reserved.";
            // Immediate sorting draws in call order, so the sequence below sets the layering:
            // background, cogs, O, plunger, P, Y, sparks, then R on top.
            sb.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, trans);
            sb.Draw(bg, spriteRectangle, new Color(Color.White, TransitionAlpha));
            cogL.Colour = clr;
            cogL.Draw(sb);
            cogS.Colour = clr;
            cogS.Draw(sb); pCog.Colour = clr;
            pCog.Draw(sb);            
            rCogTop.Colour = clr;
            rCogTop.Draw(sb);
            rCogBottom.Colour = clr;
            rCogBottom.Draw(sb);
            o.Colour = clr;
            o.Draw(sb);
            plunger.Colour = clr;
            plunger.Draw(sb);
            p.Colour = clr;
            p.Draw(sb);
            y.Colour = clr;
            y.Draw(sb);
            catherineWheel.Draw(gameTime, sb);
            r.Colour = clr;
            r.Draw(sb);
            // At scale 0.5 the text is drawn at half its measured width, so right minus width/2
            // minus 20 puts its right end 20 px inside the safe area, and it sits 25 px above the
            // safe-area bottom.
            sb.DrawString(ScreenManager.Font1, copyright, new Vector2(ScreenManager.SafeArea.Right - ScreenManager.Font1.MeasureString(copyright).X / 2 - 20, ScreenManager.SafeArea.Bottom - 25), Color.LightGray, 0, new Vector2(0), new Vector2(.5f), SpriteEffects.None, 0);
            sb.End();
        }
    }
}
