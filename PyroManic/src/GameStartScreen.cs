/*
 * Runs the "ready, go" countdown as a popup over the screen beneath it. Time is summed only while
 * the screen is Active, so the transitions on and off do not count. In the first second it plays
 * the ready sound once and shows the ready sprite. From one to two seconds it shows go, plays the
 * go sound once, and grows and fades ready. From two to three seconds it grows and fades go, and
 * at three seconds the screen removes itself.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using XNVision;

namespace PyroManic
{
    class GameStartScreen : XNScreen
    {
        ContentManager content;
        /// <summary>
        /// Counts only Active time; the 1, 2 and 3 second phase bounds in Update are measured
        /// against it.
        /// </summary>
        TimeSpan totalTimeElapsed = TimeSpan.Zero;
        XNSprite ready;
        XNSprite go;

        SoundEffect readySound;
        SoundEffect goSound;

        /// <summary>
        /// The phase checks run on every update, so these flags keep each sound to a single play.
        /// </summary>
        bool readyPlayed = false;
        bool goPlayed = false;

        public GameStartScreen()
        {
            IsPopup = true;
            AllowInputToScreenBelow = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            content = new ContentManager(ScreenManager.Game.Services, "Content");
            Viewport viewPort = ScreenManager.GraphicsDevice.Viewport;
            ready = new XNSprite(content.Load<Texture2D>("Sprites/Ready"), new Vector2(viewPort.Width / 2, viewPort.Height / 2));
            go = new XNSprite(content.Load<Texture2D>("Sprites/Go"), new Vector2(viewPort.Width / 2, viewPort.Height / 2));
            // Go starts fully transparent, so only ready is visible in the first second until
            // Update sets go to opaque white.
            go.Colour = new Color(Color.White, 0);
            readySound = content.Load<SoundEffect>("Sounds/Ready");
            goSound = content.Load<SoundEffect>("Sounds/Go");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool screenHasFocus, bool coveredByOtherScreen)
        {
            // False is passed in place of coveredByOtherScreen, so the base update is never told
            // that this screen is covered.
            base.Update(gameTime, screenHasFocus, false);

            if (ScreenState == XNScreenState.Active)
            {
                totalTimeElapsed += gameTime.ElapsedGameTime;

                if(!readyPlayed)
                {
                    readySound.Play();
                    readyPlayed = true;
                }
                if(totalTimeElapsed.TotalSeconds >= 1 && totalTimeElapsed.TotalSeconds < 2)
                {
                    go.Colour = Color.White;
                    // Scale grows by 10 per second. Alpha falls by 2 per millisecond, about 33 per
                    // frame at 60 fps, so it drops from 255 to 0 in roughly 128 ms; the clamp
                    // keeps the byte cast from wrapping below zero.
                    ready.Scale = new Vector2(ready.Scale.X + 10 * (float)gameTime.ElapsedGameTime.TotalSeconds);
                    ready.Colour = new Color(ready.Colour, (byte)MathHelper.Clamp(ready.Colour.A - (float)gameTime.ElapsedGameTime.TotalMilliseconds * 2, 0, 255));
                    if(!goPlayed)
                    {
                        goSound.Play();
                        goPlayed = true;
                    }
                    
                }
                else if(totalTimeElapsed.TotalSeconds >= 2 && totalTimeElapsed.TotalSeconds < 3)
                {
                    go.Scale = new Vector2(go.Scale.X + 10 * (float)gameTime.ElapsedGameTime.TotalSeconds);
                    go.Colour = new Color(go.Colour, (byte) MathHelper.Clamp(go.Colour.A - (float)gameTime.ElapsedGameTime.TotalMilliseconds * 2, 0, 255));
                }
                else if(totalTimeElapsed.TotalSeconds >= 3)
                {
                    // Resetting elapsed time stops the next frame from seeing the time spent on
                    // this removal as one long step.
                    ScreenManager.RemoveScreen(this);
                    ScreenManager.Game.ResetElapsedTime();
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;           

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // Sprites are drawn only while Active, so nothing of the countdown shows during the
            // transitions.
            if(ScreenState == XNScreenState.Active)
            {
                ready.Draw(spriteBatch);
                go.Draw(spriteBatch);
            }
            spriteBatch.End();
        }

    }
}
